/*
 * Loads an image embedded in the entry assembly, chosen by the end of its manifest resource name.
 * The constructor throws when nothing matches, so every instance holds a loaded Image. The matched
 * assembly and resource name are kept so GetStream can reopen the raw resource.
 */
using System;
using System.Reflection;
using System.Resources;

namespace BRAROZA.TSPluginInstaller
{
  public class InstallationPicture
  {
    private string _Name = string.Empty;
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }

    public System.Drawing.Image Image { get; private set; }

    public string ResourceName { get; private set; }

    public System.Reflection.Assembly Assembly { get; private set; }

    public InstallationPicture(string name)
    {
      Name = name ?? throw new ArgumentNullException("name");
      if (GetFromResources() == false)
        throw new ArgumentException("Could not find picture " + Name + " in resources");
    }

    private bool GetFromResources()
    {
      Assembly = System.Reflection.Assembly.GetEntryAssembly();
      foreach (var resourceName in Assembly.GetManifestResourceNames())
      {
        // The match is case-sensitive and the first listed resource ending in Name wins, so the
        // name logo.png also matches a resource ending in biglogo.png.
        if (resourceName.EndsWith(Name, StringComparison.InvariantCulture))
        {
          ResourceName = resourceName;
          // The image reads from its stream for as long as it lives, so the stream stays open.
          Image = System.Drawing.Image.FromStream(GetStream());
          return true;
        }
      }
      return false;
    }
    public System.IO.Stream GetStream()
    {
      return Assembly.GetManifestResourceStream(ResourceName);
    }
  }
}
