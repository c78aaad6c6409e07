/*
 * Looks up installed application versions in the local machine registry, scanning both the 32-bit
 * and 64-bit views, and builds a readable Windows product name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace BRAROZA.TSPluginInstaller
{
	class Registry
	{
		public Registry()
		{
			
		}

		public List<string> GetRegistryKeyPathesFromInstalledTeklaStructures()
		{
			var teklaPathes = GetTeklaFromRegistryKey(@"SOFTWARE\Tekla\Structures\");
			// Results from both base paths are concatenated into one list, with entries from the
			// first path coming first.
			teklaPathes.AddRange(GetTeklaFromRegistryKey(@"SOFTWARE\TRIMBLE\Tekla Structures\"));
			return teklaPathes;
		}

		List<string> GetTeklaFromRegistryKey(string baseRegistryKey)
		{
			var teklaPathes = new List<string>();
			// The 32-bit view is scanned first, and the 64-bit view below repeats the same scan.
			using var hklm = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
			using var hklm_soft = hklm.OpenSubKey(baseRegistryKey);

			if (hklm_soft != null){
				foreach (var teklaVersion in hklm_soft.GetSubKeyNames())
				{
					var teklaVersionKey = Path.Combine(baseRegistryKey, teklaVersion);
					using var setup = hklm.OpenSubKey(Path.Combine(teklaVersionKey, "setup"));
					// A version subkey counts only if it has a "setup" subkey holding a string
					// "Version" value. The stored path is relative to the hive, for example
					// "SOFTWARE\X\" combined with "V1" gives "SOFTWARE\X\V1".
					if (setup != null && setup.GetValue("Version") is string) teklaPathes.Add(teklaVersionKey);
				}
			}

			// This scan does not remove duplicates, so a version found in both views is listed
			// twice.
			using var hklm64 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
			using var hklm_64soft = hklm64.OpenSubKey(baseRegistryKey);

			if (hklm_64soft != null)
			{
				foreach (var teklaVersion in hklm_64soft.GetSubKeyNames())
				{
					var teklaVersionKey = Path.Combine(baseRegistryKey, teklaVersion);
					using var setup = hklm64.OpenSubKey(Path.Combine(teklaVersionKey, "setup"));
					if (setup != null && setup.GetValue("Version") is string) teklaPathes.Add(teklaVersionKey);
				}
			}

			return teklaPathes;
		}

		public string GetValueFromRegistryPath(string registryPath, string valueName)
		{
			var hklm = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
			// If the key exists in the 32-bit view, that view's answer is final, even when the
			// value is missing there and so comes back as an empty string.
			using (hklm = hklm.OpenSubKey(registryPath))
				if (hklm != null)
				{
					return hklm.GetValue(valueName) as string ?? string.Empty;
				}

			var hklm64 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
			using (hklm64 = hklm64.OpenSubKey(registryPath))
				return hklm64.GetValue(valueName) as string ?? string.Empty;
		}

		string HKLM_GetString(string path, string key)
		{
			try
			{
				using RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
				if (rk == null) return "";
				// A value that is not a string makes the cast throw, and the catch below then
				// returns "".
				return (string)rk.GetValue(key);
			}
			catch (Exception) { return ""; }
		}

		public string WindowsFriendlyName()
		{
			var ProductName = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
			var CSDVersion = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
			if (ProductName != "")
			{
				// "Microsoft " is added only when the name lacks it, and CSDVersion is appended
				// after a space when it is not empty. For example, "Windows 10 Pro" with an empty
				// CSDVersion gives "Microsoft Windows 10 Pro".
				return (ProductName.StartsWith("Microsoft") ? "" : "Microsoft ") + ProductName +
				       (CSDVersion != "" ? " " + CSDVersion : "");
			}
			return "";
		}
	}
}
