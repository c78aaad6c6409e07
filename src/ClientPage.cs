/*
 * Collects a name, company details and a consent tick from a user whom sign-in marked as new. It
 * posts them, with the sign-in token, to the verification server, and Next stays disabled until
 * that post succeeds. The consent wording is built on activation and kept in Shared, so the server
 * receives exactly the text the box showed.
 */
using System;
using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	/// <summary>
	/// Asks a newly signed-in user for their details and consent and sends them to the
	/// registration server.
	/// </summary>
	class ClientPage : PageBase
	{
		internal readonly TextBox name, companyName, companySize;
		internal readonly CheckBox consent = new CheckBox { Width = 560, Height = 40 };
		internal readonly Button sendButton = new Button { Text = "Send", AutoSize = true };
		readonly Label info = new Label { AutoSize = true };

		internal ClientPage()
		{
			Title = "About you";
			var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill };
			Controls.Add(panel);
			name = AddField(panel, "Name");
			companyName = AddField(panel, "Company name");
			companySize = AddField(panel, "Company size");
			panel.Controls.AddRange(new Control[] { consent, sendButton, info });
			sendButton.Click += (sender, e) => Send();
		}

		internal override bool ShouldSkipPage()
		{
			// An empty or null Token skips the page whatever NewUser says, and so does a user who
			// is not new.
			return !Shared.NewUser || string.IsNullOrEmpty(Shared.Token);
		}

		internal override void Activate()
		{
			Shared.ConsentText = "I agree that the maker of " + Shared.Config.ProgramName + " keeps these details and may write to me about it.";
			Invoke((MethodInvoker)(() => consent.Text = Shared.ConsentText));
		}

		void Send()
		{
			// Company name and size may be left blank; only the name and the consent tick are
			// required.
			if (name.Text.Trim() == "" || !consent.Checked)
			{
				info.Text = "Type your name and check the box.";
				return;
			}
			var result = Shared.verificationServer.UpdateClient(Shared.Token, name.Text.Trim(), companyName.Text.Trim(), companySize.Text.Trim(), Shared.ConsentText, Shared.Config.ProgramName, DateTime.UtcNow);
			info.Text = result.Success ? "Thank you." : "Sending failed; try again.";
			nextButton.Enabled = result.Success;
		}
	}
}
