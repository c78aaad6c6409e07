/*
 * Holds the installer's settings and their defaults: server endpoint, credential application name,
 * which wizard pages to show, pictures, license file, thank-you page, program identity, supported
 * Tekla versions and the files to install. IsVersionSupported decides whether a Tekla version
 * qualifies, either by being listed in AdditionalSupportedTeklaVersion or by falling inside the
 * inclusive Min–MAX range.
 */
using CredentialManagement;
using System;
using System.Collections.Generic;

namespace BRAROZA.TSPluginInstaller {
    public class Configuration {
        public Uri ServerUri {
            get; set;
        } = new Uri("https://localhost:5001/v1/client/");
        public string CredentialApplicationName {
            get; set;
        } = "ddbimtools";
        public bool ShowLicense {
            get; set;
        } = true;
        public bool ShowEmailPage {
            get; set;
        } = true;
        public InstallationPicture WelcomePicture { get; set; }
        public InstallationPicture Icon { get; set; }
        public InstallationPicture FinishPicture { get; set; }
        public LicenseFile LicenseFile { get; set; }
        public bool OpenThankYouPageUrl { get; set; }
        public Uri ThankYouPageUri { get; set; } = new Uri("https://braroza.example/");
        public string ProgramName { get; set; } = string.Empty;
        public string ProgramTag { get; set; } = string.Empty;
        public string ApiKey { get; set; } = string.Empty;
        public HashSet<Version> AdditionalSupportedTeklaVersion { get; set; } = new HashSet<Version>();
        public Version MinSupportedTeklaVersion { get; set; } = new Version(1000000, 0);
        public Version MAXSupportedTeklaVersion { get; set; } = new Version(2000000, 0);
        public List<InstallationFile> InstallationFiles { get; set; } = new List<InstallationFile>();
        public bool IsVersionSupported(Version version) {
            // && binds tighter than ||, so a listed version passes even outside the range. Version
            // comparison counts unset parts as lower: 2000000.0 passes the default maximum, but
            // 2000000.0.0 exceeds it.
            return AdditionalSupportedTeklaVersion.Contains(version) || version >= MinSupportedTeklaVersion && version <= MAXSupportedTeklaVersion;
        }
    }
}
