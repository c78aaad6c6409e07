/*
 * Writes test setup entries into the local-machine registry and checks which of them
 * InstalledTekla.GetAll reports, with what version and which install folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BRAROZA.TSPluginInstaller.Tests
{
	public class InstalledTeklaTests
	{
		/// <summary>
		/// Writes the setup values of one version under HKLM\key, given as name and value pairs.
		/// </summary>
		internal static void WriteSetup(string key, params string[] pairs)
		{
			// Writes under HKLM, so the test needs rights to create keys there.
			using (var setup = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key + @"\setup"))
				for (int i = 0; i < pairs.Length; i += 2)
					setup.SetValue(pairs[i], pairs[i + 1]);
		}

		[Fact]
		public void GetAll_FindsVersionsWithASetupVersionUnderBothRoots()
		{
			var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			var keys = new[] { @"SOFTWARE\Tekla\Structures\test-a", @"SOFTWARE\Tekla\Structures\test-b", @"SOFTWARE\TRIMBLE\Tekla Structures\test-c", @"SOFTWARE\Tekla\Structures\test-d", @"SOFTWARE\Tekla\Structures\test-e" };
			WriteSetup(keys[0], "Version", "2099.1", "MainDir", root, "EnvDir", root + "/a", "TSVersionDir", "dir-a");
			WriteSetup(keys[1], "Version", "2098.0", "MainDir", root, "EnvDir", root + "/b");
			WriteSetup(keys[2], "Version", "2021 SP3", "MainDir", root, "EnvDir", root + "/c", "TSVersionDir", "2021.0");
			WriteSetup(keys[3], "MainDir", root, "EnvDir", root + "/d");
			WriteSetup(keys[4], "Version", "next", "MainDir", root, "EnvDir", root + "/e");
			try
			{
				// Filtering on the unique MainDir ignores real installations, and Distinct drops
				// an entry that is found more than once.
				var found = InstalledTekla.GetAll().Where(tekla => tekla.MainDir == root).Select(tekla => tekla.Version + " " + tekla.ToBeInstalled).Distinct().OrderBy(text => text);
				// test-d has no Version and is left out. "2021 SP3" reads as 2021.0 and "next"
				// reads as 0.0. The folder part is TSVersionDir when that is set, and otherwise
				// the version text, as with "2098.0" for test-b.
				Assert.Equal(new[] {
					"0.0 " + Path.Combine(root + "/e", "next", "Extensions", "To be installed"),
					"2021.0 " + Path.Combine(root + "/c", "2021.0", "Extensions", "To be installed"),
					"2098.0 " + Path.Combine(root + "/b", "2098.0", "Extensions", "To be installed"),
					"2099.1 " + Path.Combine(root + "/a", "dir-a", "Extensions", "To be installed") }, found);
			}
			finally
			{
				// Runs even when the assertion fails, so no test keys stay in the registry.
				foreach (var key in keys)
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key, false);
			}
		}
	}
}
