using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	/// <summary>
	/// The welcome page or, with finish set, the closing page: the configured picture and a line.
	/// </summary>
	class PicturePage : PageBase
	{
		readonly bool finish;
		readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
		readonly Label line = new Label { Dock = DockStyle.Bottom, Height = 40 };

		internal PicturePage(bool finish)
		{
			this.finish = finish;
			Title = finish ? "Finished" : "Welcome";
			Controls.Add(picture);
			Controls.Add(line);
		}

		internal override void Activate()
		{
			var config = Shared.Config;
			Invoke((MethodInvoker)(() =>
			{
				picture.Image = (finish ? config.FinishPicture : config.WelcomePicture)?.Image;
				line.Text = finish ? config.ProgramName + " is installed. Thank you." : "This wizard installs " + config.ProgramName + ".";
			}));
			// Going back from the closing page would install again.
			if (finish)
				Set_BackButton_Enable(false);
			base.Activate();
		}
	}
}
