/*
 * Builds the installer settings for one add-on and registers two embedded files, each with its own
 * version span. It then runs the wizard form on those settings until the form closes.
 */
using BRAROZA.TSPluginInstaller;
using System;
using System.Windows.Forms;

namespace ExampleInstaller
{
	/// <summary>
	/// A sample installer of one made-up extension, Example Tools; its files are embedded from
	/// Resources/.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			var config = new Configuration
			{
				ProgramName = "Example Tools",
				ProgramTag = "example-tools",
				ApiKey = "example-key",
				ServerUri = new Uri("http://localhost:5001/v1/client/"),
				CredentialApplicationName = "example-tools",
				MinSupportedTeklaVersion = new Version(2021, 0),
				MAXSupportedTeklaVersion = new Version(2025, 0),
				LicenseFile = new LicenseFile("License.txt"),
				WelcomePicture = new InstallationPicture("Welcome.png"),
				Icon = new InstallationPicture("Icon.png"),
				FinishPicture = new InstallationPicture("Finish.png"),
				OpenThankYouPageUrl = true,
			};
			// Each span is inclusive and written as "major.minor" text, and the two spans do not
			// overlap. A selected 2022.1 therefore gets only OldTools.txt, and 2024.0 gets only
			// NewTools.txt.
			config.InstallationFiles.Add(new InstallationFile("OldTools.txt", "2021.0", "2022.1"));
			config.InstallationFiles.Add(new InstallationFile("NewTools.txt", "2023.0", "2025.0"));
			Application.EnableVisualStyles();
			Application.Run(new InstallerForm(config));
		}
	}
}
