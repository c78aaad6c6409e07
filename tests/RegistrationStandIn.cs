/*
 * Starts VerificationServer.exe under mono on a loopback port with a fixed key. It queues each
 * line the process prints and lets tests take them in order, and Dispose kills the process. The
 * constructor returns only after the first line starts with "listening on", so later requests find
 * the listener running.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace BRAROZA.TSPluginInstaller.Tests
{
	/// <summary>
	/// Runs the registration server stand-in on a free loopback port and reads what it writes.
	/// </summary>
	sealed class RegistrationStandIn : IDisposable
	{
		internal const string ApiKey = "test-key";
		internal readonly Uri Uri = new Uri($"http://127.0.0.1:{FreePort()}/v1/client/");
		readonly Process process;
		readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		internal RegistrationStandIn()
		{
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VerificationServer.exe");
			process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {Uri} {ApiKey}") { UseShellExecute = false, RedirectStandardOutput = true });
			process.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
			process.BeginOutputReadLine();
			Assert.StartsWith("listening on", NextLine());
		}

		internal static int FreePort()
		{
			// Port 0 lets the system pick a free port, which is released again for the server
			// process to take.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		internal string NextLine()
		{
			Assert.True(lines.TryTake(out var line, 20000), "the stand-in wrote nothing");
			return line;
		}

		internal string CodeFor(string email)
		{
			var line = NextLine();
			Assert.StartsWith("code for " + email + ": ", line);
			// The code is the text after the last space of the "code for EMAIL: CODE" line.
			return line.Substring(line.LastIndexOf(' ') + 1);
		}

		public void Dispose()
		{
			process.Kill();
		}
	}
}
