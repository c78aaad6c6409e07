/*
 * For every selected installed version, writes each configured file whose span covers that version
 * into its ToBeInstalled folder, and lists each path. For a signed-in user it then sends the
 * program tag, plus the Windows name when that is not empty. Closing and Back are blocked while
 * this runs. Any exception stops the work and is listed, which leaves Next disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	/// <summary>
	/// Writes the add-on files into each selected version's "To be installed" folder, then tags the
	/// signed-in client.
	/// </summary>
	class InstallPage : PageBase
	{
		readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

		internal InstallPage()
		{
			Title = "Installing";
			Controls.Add(list);
		}

		internal override void Activate()
		{
			BlockClosing = true;
			Set_BackButton_Enable(false);
			var config = Shared.Config;
			try
			{
				foreach (var tekla in Shared.InstalledTeklas.FindAll(tekla => tekla.Selected))
					foreach (var file in config.InstallationFiles.FindAll(file => file.IsForThisVersion(tekla.Version)))
					{
						var path = Path.Combine(tekla.Tekla.ToBeInstalled, file.Name);
						file.WriteToFile(path);
						AddLine(path);
					}
				if (!string.IsNullOrEmpty(Shared.Token))
				{
					var tags = new List<TagDTO> { new TagDTO { Name = config.ProgramTag } };
					var windows = new Registry().WindowsFriendlyName();
					if (windows != "")
						tags.Add(new TagDTO { Name = windows });
					Shared.verificationServer.TryToUpdateTags(Shared.Token, tags);
				}
				AddLine("Done.");
				Set_NextButton_Enable(true);
			}
			catch (Exception exception)
			{
				AddLine("Installation failed: " + exception.Message);
			}
			// Reached on success and on failure, so the form can be closed again either way.
			BlockClosing = false;
		}

		void AddLine(string line)
		{
			Invoke((MethodInvoker)(() => list.Items.Add(line)));
		}
	}
}
