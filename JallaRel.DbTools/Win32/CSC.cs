using System;

namespace JallaRel.DbTools.Win32
{
	/// <summary>
	/// The commands whose state the browser's CommandStateChange event reports.
	/// </summary>
	public enum CSC
	{
		CSC_UPDATECOMMANDS = -1,
		CSC_NAVIGATEFORWARD = 1,
		CSC_NAVIGATEBACK = 2
	}
}
