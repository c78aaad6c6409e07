/*
 * Describes each installation listed by the registry helper. GetAll reads four setup values per
 * key into a new record and parses the version text. The path properties combine those values on
 * every read. The constructor is private, so GetAll is the only way to get instances.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace BRAROZA.TSPluginInstaller
{
  public class InstalledTekla
  {
    public string VersionTxt { get; private set; } = string.Empty;
    public string TSVersionDir { get; private set; } = string.Empty;
    public string MainDir { get; private set; } = string.Empty;
    public string EnvDir { get; private set; } = string.Empty;
    public Version Version { get; private set; } = new Version();

    public string InstallationDirectory
    {
      get
      {
        return Path.Combine(MainDir, TSVersionDir);
      }
    }

    public string Environments
    {
      get
      {
        // Example: EnvDir D:\Env and TSVersionDir 20.1 give D:\Env\20.1\Environments, and
        // Extensions and ToBeInstalled build on the same base.
        return Path.Combine(EnvDir, TSVersionDir, "Environments");
      }
    }

    public string Extensions
    {
      get
      {
        return Path.Combine(EnvDir, TSVersionDir, "Extensions");
      }
    }

    public string ToBeInstalled
    {
      get
      {
        return Path.Combine(Extensions, "To be installed");
      }
    }

    public override string ToString()
    {
      return "Tekla Structures " + VersionTxt + " " + InstallationDirectory;
    }

    private InstalledTekla()
    {

    }

    public static List<InstalledTekla> GetAll()
    {
      List<InstalledTekla> teklas = new List<InstalledTekla>();

      var registry = new Registry();
      var installationKeys = registry.GetRegistryKeyPathesFromInstalledTeklaStructures();
      foreach (var key in installationKeys)
      {
        var tekla = new InstalledTekla();
        var keyDir = Path.Combine(key, "setup");
        tekla.MainDir = registry.GetValueFromRegistryPath(keyDir, "MainDir");
        tekla.EnvDir = registry.GetValueFromRegistryPath(keyDir, "EnvDir");
        tekla.VersionTxt = registry.GetValueFromRegistryPath(keyDir, "Version");
        tekla.TSVersionDir = registry.GetValueFromRegistryPath(keyDir, "TSVersionDir");
        // A blank TSVersionDir falls back to the Version value, so the folder name then equals the
        // version text.
        if (string.IsNullOrWhiteSpace(tekla.TSVersionDir))
          tekla.TSVersionDir = registry.GetValueFromRegistryPath(keyDir, "Version");

        tekla.Version = ParseVersion(tekla.VersionTxt);

        teklas.Add(tekla);
      }

      return teklas;
    }

    private static Version ParseVersion(string versionTxt)
    {
      var version = new Version();
      // Text like 20.1 parses directly. A failed TryParse leaves version null, which the final
      // line turns into 0.0.
      if (Version.TryParse(versionTxt, out version))
      {
        return version;
      }

      // Example: 20 SP3 fails TryParse, splits into 20 and SP3, and gives 20.0. A first piece that
      // is not a number gives 0.0.
      var split = versionTxt.Split('.', ' ');
      int firstVersionNumber = 0;
      if (int.TryParse(split[0], out firstVersionNumber))
      {
        version = new Version(firstVersionNumber, 0);
      }
      return version ?? new Version();
    }
  }
}
