using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	/// <summary>
	/// Lists the installed Tekla Structures versions that the configuration supports; the checked
	/// ones are installed into.
	/// </summary>
	class TeklaPage : PageBase
	{
		readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
		readonly Label line = new Label { Dock = DockStyle.Top, Height = 30 };

		internal TeklaPage()
		{
			Title = "Tekla Structures versions";
			Controls.Add(list);
			Controls.Add(line);
			list.ItemCheck += (sender, e) =>
			{
				Shared.InstalledTeklas[e.Index].Selected = e.NewValue == CheckState.Checked;
				nextButton.Enabled = Shared.InstalledTeklas.Exists(tekla => tekla.Selected);
			};
		}

		internal override void Activate()
		{
			Shared.InstalledTeklas = InstalledTekla.GetAll().FindAll(tekla => Shared.Config.IsVersionSupported(tekla.Version)).ConvertAll(tekla => new SelectedTekla(tekla));
			Invoke((MethodInvoker)(() =>
			{
				list.Items.Clear();
				foreach (var tekla in Shared.InstalledTeklas)
					list.Items.Add(tekla.Tekla, tekla.Selected);
				// Mono draws the checks of items after the first only on a repaint.
				list.Invalidate();
				line.Text = Shared.InstalledTeklas.Count == 0 ? "No supported Tekla Structures version is installed." : "Install into the checked versions:";
			}));
			Set_NextButton_Enable(Shared.InstalledTeklas.Exists(tekla => tekla.Selected));
		}
	}
}
