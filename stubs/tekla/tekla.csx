// Stand-in for installed Tekla Structures versions, where the CAD program can't be had.
// Usage: csharp -s stubs/tekla/tekla.csx add|remove ROOT VERSION...
// add writes HKLM\SOFTWARE\Tekla\Structures\VERSION\setup (Version, MainDir, EnvDir and
// TSVersionDir) and creates ROOT/VERSION/Environments/VERSION/Extensions; remove deletes the keys.
using System.IO;
using Microsoft.Win32;

foreach (var version in Args.Skip(2))
{
	var key = @"SOFTWARE\Tekla\Structures\" + version;
	Registry.LocalMachine.DeleteSubKeyTree(key, false);
	if (Args[0] == "remove")
		continue;
	var dir = Path.Combine(Path.GetFullPath(Args[1]), version);
	var setup = Registry.LocalMachine.CreateSubKey(key + @"\setup");
	setup.SetValue("Version", version);
	setup.SetValue("MainDir", dir);
	setup.SetValue("EnvDir", Path.Combine(dir, "Environments"));
	setup.SetValue("TSVersionDir", version);
	setup.Close();
	Directory.CreateDirectory(Path.Combine(dir, "Environments", version, "Extensions"));
	Console.WriteLine("Tekla Structures " + version + " in " + dir);
}
