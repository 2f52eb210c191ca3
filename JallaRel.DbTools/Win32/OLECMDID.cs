using System;

namespace JallaRel.DbTools.Win32
{
	/// <summary>
	/// The standard OLE command ids the web browser is asked to run (values as in docobj.h).
	/// </summary>
	public enum OLECMDID
	{
		OLECMDID_PRINT = 6,
		OLECMDID_COPY = 12,
		OLECMDID_ZOOM = 19
	}
}
