/*
 * Holds the state that pages share through PageBase.Shared. Strings, the list and the
 * configuration start non-null; verificationServer starts unset.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace BRAROZA.TSPluginInstaller
{
	class Shared
	{
		public Configuration Config { get; set; } = new Configuration();
		public string Token { get; set; } = string.Empty;
		public VerificationServer verificationServer { get; set; }
		public List<SelectedTekla> InstalledTeklas { get; set; } = new List<SelectedTekla>();
		public bool NewUser { get; set; } = false;
		public string ConsentText { get; set; } = string.Empty;

		public bool ServiceUnavaiable { get; set; } = false;
	}
}
