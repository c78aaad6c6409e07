/*
 * Wraps an installed version with a Selected flag that starts as true; Version and ToString read
 * from the wrapped object.
 */
using System;

namespace BRAROZA.TSPluginInstaller
{
	class SelectedTekla
	{
		public InstalledTekla Tekla { get; private set; }
		public Version Version { get { return Tekla.Version; } }


		public bool Selected { get; set; } = true;

		public SelectedTekla(InstalledTekla installedTekla)
		{
			Tekla = installedTekla;
		}

		public override string ToString()
		{
			return string.Format("{0} {1}", Tekla.VersionTxt, Selected);
		}
	}
}
