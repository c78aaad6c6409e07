/*
 * Puts a sign-in token into Shared for the pages after it. On activation it first probes the
 * server; if the server cannot be reached, it records that in Shared and enables Next at once.
 * Otherwise a token stored on the computer under the configured credential name is checked with
 * the server and reused, or removed if refused. Only then is the e-mail and code form shown.
 * Sending a code records whether the server saw a new user, and a correct code stores the returned
 * token both in Shared and on the computer.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	/// <summary>
	/// Signs the user in with the token kept on the computer or else with a code that the
	/// registration server e-mails; the install goes on without it when the server is unavailable.
	/// </summary>
	class SignInPage : PageBase
	{
		internal readonly TextBox email, code;
		internal readonly Button sendButton = new Button { Text = "Send code", AutoSize = true };
		internal readonly Button loginButton = new Button { Text = "Sign in", AutoSize = true };
		readonly Label info = new Label { AutoSize = true, MaximumSize = new Size(580, 0) };
		readonly FlowLayoutPanel asking = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Visible = false };

		internal SignInPage()
		{
			Title = "Sign in";
			var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill };
			panel.Controls.Add(info);
			panel.Controls.Add(asking);
			Controls.Add(panel);
			email = AddField(asking, "E-mail");
			asking.Controls.Add(sendButton);
			code = AddField(asking, "Code from the e-mail");
			asking.Controls.Add(loginButton);
			sendButton.Click += (sender, e) => SendCode();
			loginButton.Click += (sender, e) => Login();
		}

		internal override bool ShouldSkipPage()
		{
			return !Shared.Config.ShowEmailPage;
		}

		internal override void Activate()
		{
			var server = Shared.verificationServer;
			Shared.ServiceUnavaiable = !server.IsAvaiable();
			if (Shared.ServiceUnavaiable)
			{
				Say("The registration service is unavailable; the installation goes on without signing in.", false);
				Set_NextButton_Enable(true);
				return;
			}
			var vault = new Vault(Shared.Config.CredentialApplicationName);
			if (vault.IsTokenOnComputer(out string storedEmail, out string token))
			{
				if (server.CheckToken(token))
				{
					Shared.Token = token;
					Say("Signed in as " + storedEmail + ".", false);
					Set_NextButton_Enable(true);
					return;
				}
				// A refused token is deleted, so the next run asks for a code instead of trying
				// that token again.
				vault.RemoveCredentials();
			}
			Say("Type your e-mail and ask for a code, then type the code that was sent to you.", true);
		}

		void Say(string text, bool ask)
		{
			// The text and the form's visibility change together on the UI thread, whichever
			// thread calls.
			Invoke((MethodInvoker)(() => { info.Text = text; asking.Visible = ask; }));
		}

		void SendCode()
		{
			var address = email.Text.Trim();
			if (address == "")
			{
				Say("Type your e-mail.", true);
				return;
			}
			var result = Shared.verificationServer.RegisterOrLoginAndSendCode(address);
			// Set on every send, so a later send for another address replaces the earlier answer;
			// ClientPage reads this value to decide whether to show.
			Shared.NewUser = result.NewUser;
			Say(result.Success ? "A code was sent to " + address + "." : "The code could not be sent; try again.", true);
		}

		void Login()
		{
			var address = email.Text.Trim();
			if (address == "" || code.Text.Trim() == "")
			{
				Say("Type your e-mail and the code.", true);
				return;
			}
			var result = Shared.verificationServer.TryToLogin(address, code.Text.Trim());
			if (!result.Success)
			{
				Say("The code is wrong; try again.", true);
				return;
			}
			Shared.Token = result.Content;
			new Vault(Shared.Config.CredentialApplicationName).TryToStoreToken(address, Shared.Token);
			Say("Signed in as " + address + ".", false);
			nextButton.Enabled = true;
		}
	}
}
