/*
 * Checks the configuration's version test and the classes that read embedded resources. These are
 * InstallationFile's version parsing, inclusive span and writing to disk, and the licence and
 * picture readers. The assembly attribute turns off parallel runs for every test class. Tests that
 * touch the registry, the credential store, ports and forms therefore run one at a time.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRAROZA.TSPluginInstaller.Tests
{
	public class FileTests
	{
		[Fact]
		public void IsVersionSupported_AcceptsTheRangeAndTheListedVersions()
		{
			var config = new Configuration { MinSupportedTeklaVersion = new Version(2020, 0), MAXSupportedTeklaVersion = new Version(2022, 0) };
			config.AdditionalSupportedTeklaVersion.Add(new Version(2019, 1));
			Assert.True(config.IsVersionSupported(new Version(2021, 0)));
			Assert.False(config.IsVersionSupported(new Version(2023, 0)));
			Assert.True(config.IsVersionSupported(new Version(2019, 1)));
		}

		[Fact]
		public void InstallationFile_RefusesUnparsedVersionsAndUnknownNames()
		{
			// A version given as a bare year is refused, and so is a file name with no embedded
			// resource.
			Assert.Throws<ArgumentException>(() => new InstallationFile("Addon.txt", "2021", "2022.0"));
			Assert.Throws<ArgumentException>(() => new InstallationFile("Missing.txt", "2021.0", "2022.0"));
		}

		[Fact]
		public void InstallationFile_IsForThisVersion_IncludesBothBounds()
		{
			var file = new InstallationFile("Addon.txt", "2021.0", "2022.0");
			Assert.True(file.IsForThisVersion(new Version(2021, 0)));
			Assert.True(file.IsForThisVersion(new Version(2022, 0)));
			Assert.False(file.IsForThisVersion(new Version(2022, 1)));
		}

		[Fact]
		public void InstallationFile_WriteToFile_WritesTheResourceIntoANewFolder()
		{
			// The temporary folder is new and the "sub" level does not exist, so writing must
			// create both folders. A relative path is refused.
			var file = new InstallationFile("Addon.txt", new Version(2021, 0), new Version(2022, 0));
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "sub", "Addon.txt");
			file.WriteToFile(path);
			Assert.Equal("An add-on file.\n", File.ReadAllText(path));
			Assert.Throws<ArgumentException>(() => file.WriteToFile("relative/Addon.txt"));
		}

		[Fact]
		public void LicenseFileAndInstallationPicture_ReadEmbeddedResources()
		{
			Assert.Equal("Test licence.\nUse it as you like.\n", new LicenseFile("License.txt").Content);
			Assert.Equal(1, new InstallationPicture("Blank.png").Image.Width);
			Assert.Throws<ArgumentException>(() => new LicenseFile("Missing.txt"));
		}
	}
}
