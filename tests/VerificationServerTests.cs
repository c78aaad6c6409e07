/*
 * Exercises VerificationServer against the server process. It registers twice (first a new user,
 * then a known one), tries a wrong and a right login code, checks tokens, and reads client and tag
 * updates back from the process output. It also tries a wrong API key. It then checks the answers
 * when nothing is listening, and the refusal of a base address without a trailing slash.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace BRAROZA.TSPluginInstaller.Tests
{
	public class VerificationServerTests
	{
		[Fact]
		public void VerificationServer_RegistersLogsInAndUsesTheToken()
		{
			using (var standIn = new RegistrationStandIn())
			{
				var server = new VerificationServer(standIn.Uri, RegistrationStandIn.ApiKey);
				var email = Guid.NewGuid() + "@example.com";
				Assert.True(server.IsAvaiable());
				var first = server.RegisterOrLoginAndSendCode(email);
				Assert.True(first.Success && first.NewUser);
				// Each register sends a fresh code, so the first code is read off and discarded
				// before the second is used.
				standIn.CodeFor(email);
				var second = server.RegisterOrLoginAndSendCode(email);
				Assert.True(second.Success && !second.NewUser);
				var code = standIn.CodeFor(email);

				var wrong = server.TryToLogin(email, code + "0");
				// A wrong code reports the server as reachable with empty content, unlike an
				// absent server.
				Assert.True(wrong.ServerAvaiable && !wrong.Success && wrong.Content == "");
				var token = server.TryToLogin(email, code).Content;
				Assert.True(server.CheckToken(token));
				Assert.False(server.CheckToken("made-up"));
				Assert.True(server.UpdateClient(token, "Ann", "Firm", "10", "I agree.", "Test", DateTime.UtcNow).Success);
				Assert.Equal("client " + email + ": Ann", standIn.NextLine());
				server.TryToUpdateTags(token, new List<TagDTO> { new TagDTO { Name = "tag1" }, new TagDTO { Name = "tag2" } });
				Assert.Equal("tags for " + email + ": tag1, tag2", standIn.NextLine());
				Assert.False(new VerificationServer(standIn.Uri, "wrong-key").RegisterOrLoginAndSendCode(email).Success);
			}
		}

		[Fact]
		public void VerificationServer_ReportsAnAbsentServerAndRefusesABaseWithoutSlash()
		{
			var server = new VerificationServer(new Uri($"http://127.0.0.1:{RegistrationStandIn.FreePort()}/v1/client/"), "key");
			Assert.False(server.IsAvaiable());
			Assert.False(server.RegisterOrLoginAndSendCode("a@example.com").ServerAvaiable);
			Assert.Throws<ArgumentException>(() => new VerificationServer(new Uri("http://127.0.0.1/v1/client"), "key"));
		}
	}
}
