/*
 * Runs the sign-in page against the server process and against an unused port. The first test
 * walks through a full code login, the client page, and a second run that must find the saved
 * token, hide the code form and go past the client page. The second test checks that an absent
 * service still lets the user go on.
 */
using System;
using Xunit;
using static BRAROZA.TSPluginInstaller.Tests.InstallerFormTests;

namespace BRAROZA.TSPluginInstaller.Tests
{
	public class SignInPageTests
	{
		static InstallerForm ShowSignInPage(Configuration config)
		{
			var form = new InstallerForm(config);
			form.Show();
			// Waits for the opening page to enable Next; one click then lands on the sign-in page,
			// because the licence is turned off in both tests.
			WaitFor(() => form.NextButton.Enabled);
			form.NextButton.PerformClick();
			Assert.IsType<SignInPage>(form.Pages[form.Current]);
			return form;
		}

		[Fact]
		public void SignInPage_LogsInWithTheCodeThenFindsTheStoredToken()
		{
			using (var standIn = new RegistrationStandIn())
			{
				var config = new Configuration { ServerUri = standIn.Uri, ApiKey = RegistrationStandIn.ApiKey, CredentialApplicationName = "test-" + Guid.NewGuid(), ShowLicense = false, ProgramName = "Test" };
				var email = Guid.NewGuid() + "@example.com";
				try
				{
					var form = ShowSignInPage(config);
					var page = (SignInPage)form.Pages[form.Current];
					WaitFor(() => page.email.Visible);
					page.email.Text = email;
					page.sendButton.PerformClick();
					var code = standIn.CodeFor(email);
					// Appending a digit makes a wrong code, which must leave Next off.
					page.code.Text = code + "0";
					page.loginButton.PerformClick();
					Assert.False(form.NextButton.Enabled);
					page.code.Text = code;
					page.loginButton.PerformClick();
					Assert.True(form.NextButton.Enabled && form.Shared.NewUser);
					Assert.True(new Vault(config.CredentialApplicationName).IsTokenOnComputer(out var storedEmail, out var token));
					Assert.Equal((email, form.Shared.Token), (storedEmail, token));

					form.NextButton.PerformClick();
					var client = (ClientPage)form.Pages[form.Current];
					WaitFor(() => client.consent.Text.Contains("Test"));
					client.name.Text = "Ann";
					client.sendButton.PerformClick();
					Assert.False(form.NextButton.Enabled);
					client.consent.Checked = true;
					client.sendButton.PerformClick();
					Assert.True(form.NextButton.Enabled);
					Assert.Equal("client " + email + ": Ann", standIn.NextLine());
					form.Close();

					var second = ShowSignInPage(config);
					WaitFor(() => second.NextButton.Enabled);
					Assert.False(((SignInPage)second.Pages[second.Current]).email.Visible);
					Assert.Equal(token, second.Shared.Token);
					second.NextButton.PerformClick();
					// Reaching TeklaPage shows that ClientPage was skipped, since no code was sent
					// in this form to set NewUser.
					Assert.IsType<TeklaPage>(second.Pages[second.Current]);
					second.Close();
				}
				finally
				{
					// Removes the saved token even when the test fails, so a rerun starts without
					// it.
					new Vault(config.CredentialApplicationName).RemoveCredentials();
				}
			}
		}

		[Fact]
		public void SignInPage_GoesOnWithoutAnAvailableService()
		{
			var form = ShowSignInPage(new Configuration { ServerUri = new Uri($"http://127.0.0.1:{RegistrationStandIn.FreePort()}/v1/client/"), ShowLicense = false });
			WaitFor(() => form.NextButton.Enabled);
			Assert.True(form.Shared.ServiceUnavaiable);
			form.Close();
		}
	}
}
