/*
 * Shows the configured licence text and ties Next to the accept box, both on activation and
 * whenever the box changes. The page is passed over when the licence is turned off or none is
 * given.
 */
using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	/// <summary>
	/// Shows the licence; Next is enabled only while it is accepted.
	/// </summary>
	class LicensePage : PageBase
	{
		internal readonly CheckBox accept = new CheckBox { Dock = DockStyle.Bottom, Text = "I accept the licence" };
		readonly TextBox text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

		internal LicensePage()
		{
			Title = "Licence";
			Controls.Add(text);
			Controls.Add(accept);
			accept.CheckedChanged += (sender, e) => nextButton.Enabled = accept.Checked;
		}

		internal override bool ShouldSkipPage()
		{
			return !Shared.Config.ShowLicense || Shared.Config.LicenseFile == null;
		}

		internal override void Activate()
		{
			Invoke((MethodInvoker)(() => text.Text = Shared.Config.LicenseFile.Content));
			// Keeps an earlier tick in force when the user comes back to this page.
			Set_NextButton_Enable(accept.Checked);
		}
	}
}
