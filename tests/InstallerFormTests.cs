/*
 * Drives the whole wizard, with the sign-in page turned off, against two registry setups: one
 * inside the supported range and one outside it. It checks that the file lands only in the
 * supported version. WaitFor pumps the message loop so that page activations can finish between
 * clicks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BRAROZA.TSPluginInstaller.Tests
{
	public class InstallerFormTests
	{
		/// <summary>
		/// Runs the form's messages until the condition holds.
		/// </summary>
		internal static void WaitFor(Func<bool> condition)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				// Fails the test after 20 seconds instead of looping for ever.
				Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		[Fact]
		public void InstallerForm_InstallsIntoTheSupportedVersionOnly()
		{
			var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			var keys = new[] { @"SOFTWARE\Tekla\Structures\test-1901", @"SOFTWARE\Tekla\Structures\test-1999" };
			InstalledTeklaTests.WriteSetup(keys[0], "Version", "1901.0", "MainDir", root, "EnvDir", root + "/1901");
			InstalledTeklaTests.WriteSetup(keys[1], "Version", "1999.0", "MainDir", root, "EnvDir", root + "/1999");
			// Both versions lie inside the file's 1900.0–2000.0 span, but 1999.0 lies outside the
			// configuration's range and is expected to get nothing.
			var config = new Configuration { ShowEmailPage = false, LicenseFile = new LicenseFile("License.txt"), MinSupportedTeklaVersion = new Version(1900, 0), MAXSupportedTeklaVersion = new Version(1902, 0) };
			config.InstallationFiles.Add(new InstallationFile("Addon.txt", "1900.0", "2000.0"));
			try
			{
				var form = new InstallerForm(config);
				form.Show();
				WaitFor(() => form.NextButton.Enabled);
				form.NextButton.PerformClick();
				var licensePage = (LicensePage)form.Pages[form.Current];
				var watch = Stopwatch.StartNew();
				// Gives the licence page half a second to activate, because its Next stays off and
				// there is no other condition to wait for.
				WaitFor(() => watch.ElapsedMilliseconds > 500);
				Assert.False(form.NextButton.Enabled);
				licensePage.accept.Checked = true;
				Assert.True(form.NextButton.Enabled);
				form.NextButton.PerformClick();
				WaitFor(() => form.NextButton.Enabled);
				form.NextButton.PerformClick();
				Assert.IsType<InstallPage>(form.Pages[form.Current]);
				WaitFor(() => form.NextButton.Enabled);
				form.NextButton.PerformClick();
				WaitFor(() => form.NextButton.Enabled);
				form.NextButton.PerformClick();
				// Next on the last page closes and disposes the form.
				Assert.True(form.IsDisposed);
				Assert.True(File.Exists(Path.Combine(root, "1901", "1901.0", "Extensions", "To be installed", "Addon.txt")));
				Assert.False(Directory.Exists(Path.Combine(root, "1999")));
			}
			finally
			{
				foreach (var key in keys)
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key, false);
			}
		}
	}
}
