/*
 * Represents one file embedded as a manifest resource in the entry assembly, meant for an
 * inclusive range of Tekla versions. Both constructors check their arguments and then look up the
 * resource at once, throwing ArgumentException when no resource name ends with Name. Because of
 * that lookup, a constructed instance always has the assembly and FullResourceName that
 * WriteToFile uses to copy the resource to disk.
 */
using System;
using System.IO;
using System.Reflection;

namespace BRAROZA.TSPluginInstaller {
    public class InstallationFile {
        public string Name { get; set; } = string.Empty;
        public Version MinTeklaVersion { get; set; } = new Version(0, 0);
        public Version MaxTeklaVersion { get; set; } = new Version(0, 0);
        public string FullResourceName { get; private set; } = string.Empty;
        private Assembly assembly = null;

        public InstallationFile(string name, Version minTeklaVersion, Version maxTeklaVersion) {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            MinTeklaVersion = minTeklaVersion ?? throw new ArgumentNullException(nameof(minTeklaVersion));
            MaxTeklaVersion = maxTeklaVersion ?? throw new ArgumentNullException(nameof(maxTeklaVersion));
            // The resource lookup runs after Name is set, because matching depends on it.
            if(!GetFromResources())
                throw new ArgumentException($"Could not find file {Name} in resources");
        }
        public InstallationFile(string name, string minTeklaVersion, string maxTeklaVersion) {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            if(minTeklaVersion == null)
                throw new ArgumentNullException(nameof(minTeklaVersion));
            if(maxTeklaVersion == null)
                throw new ArgumentNullException(nameof(maxTeklaVersion));
            // Version.TryParse needs at least major.minor, so "2020" fails here while "2020.0"
            // parses.
            if(!Version.TryParse(minTeklaVersion, out Version parsedMinTeklaVersion))
                throw new ArgumentException($"Could not parse tekla MIN version for file {Name}");
            if(!Version.TryParse(maxTeklaVersion, out Version parsedMaxTeklaVersion))
                throw new ArgumentException($"Could not parse tekla MAX version for file {Name}");
            MinTeklaVersion = parsedMinTeklaVersion;
            MaxTeklaVersion = parsedMaxTeklaVersion;
            if(!GetFromResources())
                throw new ArgumentException($"Could not find file {Name} in resources");
        }
        /// <summary>
        /// Both bounds are inclusive: with Min 2019.0 and Max 2021.0, 2021.0 matches but 2021.0.1
        /// does not, since an extra part ranks higher.
        /// </summary>
        public bool IsForThisVersion(Version teklaVersion) {
            return teklaVersion >= MinTeklaVersion && teklaVersion <= MaxTeklaVersion;
        }
        /// <summary>
        /// The first manifest name ending with Name is taken, with a case-sensitive comparison.
        /// Name "a.dll" matches "X.a.dll" and would also match "X.ba.dll", whichever is listed
        /// first.
        /// </summary>
        private bool GetFromResources() {
            assembly = Assembly.GetEntryAssembly();
            foreach(string resource in assembly.GetManifestResourceNames()) {
                if(resource.EndsWith(Name, StringComparison.InvariantCulture)) {
                    FullResourceName = resource;
                    return true;
                }
            }
            return false;
        }

        public void WriteToFile(string filePath) {
            // The path must be rooted so that GetDirectoryName returns a real folder to create.
            if(!Path.IsPathRooted(filePath))
                throw new ArgumentException("Path should be rooted");
            string dirPath = Path.GetDirectoryName(filePath);
            if(!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);
            // FileMode.Create overwrites any existing file at filePath.
            using(Stream stream = assembly.GetManifestResourceStream(FullResourceName))
            using(FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                stream.CopyTo(fileStream);
        }
    }
}
