/*
 * Hosts the wizard: one Shared object handed to every page, a fixed page list, and Back, Next and
 * Cancel buttons that every page is bound to. Go moves Current one step at a time, passing over
 * pages whose ShouldSkipPage is true. It then shows the page it lands on with Next disabled and
 * starts that page's activation. Stepping past the last page opens the thank-you address if the
 * configuration asks for it and closes the form. The form's Load event makes the first step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	/// <summary>
	/// The installer wizard: shows the pages in order, skipping those that ask for it, with Back,
	/// Next and Cancel; Next on the last page closes it.
	/// </summary>
	public class InstallerForm : Form
	{
		internal readonly Shared Shared;
		internal readonly List<PageBase> Pages;
		internal readonly Button BackButton = new Button { Text = "< Back", Dock = DockStyle.Right };
		internal readonly Button NextButton = new Button { Text = "Next >", Dock = DockStyle.Right };
		/// <summary>
		/// -1 means no page is shown yet; the first Go(1), from Load, moves it to 0.
		/// </summary>
		internal int Current = -1;
		readonly Button cancelButton = new Button { Text = "Cancel", Dock = DockStyle.Right };
		readonly Label titleLabel = new Label { Dock = DockStyle.Top, Height = 40, Font = new Font(SystemFonts.DefaultFont.FontFamily, 14) };
		readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10) };

		public InstallerForm(Configuration config)
		{
			Shared = new Shared { Config = config, verificationServer = new VerificationServer(config.ServerUri, config.ApiKey) };
			Text = config.ProgramName + " installer";
			if (config.Icon != null)
				Icon = Icon.FromHandle(new Bitmap(config.Icon.Image).GetHicon());
			Size = new Size(640, 480);
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
			buttons.Controls.AddRange(new Control[] { BackButton, NextButton, cancelButton });
			Controls.AddRange(new Control[] { pagePanel, titleLabel, buttons });
			Pages = new List<PageBase> { new PicturePage(false), new LicensePage(), new SignInPage(), new ClientPage(), new TeklaPage(), new InstallPage(), new PicturePage(true) };
			foreach (var page in Pages)
			{
				page.Shared = Shared;
				page.Dock = DockStyle.Fill;
				page.Bind_Next_Back_Buttons(BackButton, NextButton);
				page.TitleChanged += (sender, e) => titleLabel.Text = Pages[Current].Title;
			}
			BackButton.Click += (sender, e) => Go(-1);
			NextButton.Click += (sender, e) => Go(1);
			cancelButton.Click += (sender, e) => Close();
			// While the shown page sets BlockClosing, both Cancel and the window's own close
			// button are refused.
			FormClosing += (sender, e) => e.Cancel = Current >= 0 && Pages[Current].BlockClosing;
			Load += (sender, e) => Go(1);
		}

		void Go(int step)
		{
			// Only Next can reach Pages.Count. With 7 pages, Next on index 6 gives 7, so the
			// wizard ends here instead of indexing past the list.
			if (Current + step == Pages.Count)
			{
				if (Shared.Config.OpenThankYouPageUrl)
				{
					var address = Shared.Config.ThankYouPageUri.ToString();
					// Mono's shell execute hands no address on, so there xdg-open is asked directly.
					if (Environment.OSVersion.Platform == PlatformID.Unix)
						Process.Start("xdg-open", address);
					else
						Process.Start(address);
				}
				Close();
				return;
			}
			do
				Current += step;
			while (Pages[Current].ShouldSkipPage());
			var page = Pages[Current];
			titleLabel.Text = page.Title;
			NextButton.Enabled = false;
			BackButton.Enabled = Current > 0;
			pagePanel.Controls.Clear();
			pagePanel.Controls.Add(page);
			page.ActivateAsync();
		}
	}
}
