/*
 * Reads a text resource from the entry assembly into Content when constructed. It picks the first
 * manifest resource name that ends with the given name, matched case-sensitively, and the
 * constructor throws if none matches.
 */
using System;
using System.IO;
using System.Reflection;

namespace BRAROZA.TSPluginInstaller
{
  public class LicenseFile
  {
    private string _Name = string.Empty;
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }

    private string _Content = string.Empty;

    public string Content
    {
      get { return _Content; }
      set { _Content = value; }
    }

    public LicenseFile(string name)
    {
      Name = name ?? throw new ArgumentNullException("name");
      if (GetFromResources() == false)
        throw new ArgumentException("Could not find license file " + Name + " in resources");
    }

    private bool GetFromResources()
    {
      var assembly = Assembly.GetEntryAssembly();
      foreach (var resourceName in assembly.GetManifestResourceNames())
      {
        if (resourceName.EndsWith(Name, StringComparison.InvariantCulture))
        {
          // Unlike the picture, the text is read in full at once, so the stream and reader are
          // disposed straight after.
          using (var stream = assembly.GetManifestResourceStream(resourceName))
          {
            using (var reader = new StreamReader(stream))
            {
              Content = reader.ReadToEnd();
            }
          }
          return true;
        }
      }
      return false;
    }
  }
}
