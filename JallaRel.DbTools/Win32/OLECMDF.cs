using System;

namespace JallaRel.DbTools.Win32
{
	/// <summary>
	/// The state flags of an OLE command.
	/// </summary>
	[Flags]
	public enum OLECMDF
	{
		OLECMDF_SUPPORTED = 1,
		OLECMDF_ENABLED = 2,
		OLECMDF_LATCHED = 4,
		OLECMDF_NINCHED = 8
	}
}
