using System;

namespace JallaRel.DbTools.Win32
{
	/// <summary>
	/// How an OLE command is run: with the default behaviour, asking the user, or silently.
	/// </summary>
	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_DODEFAULT = 0,
		OLECMDEXECOPT_PROMPTUSER = 1,
		OLECMDEXECOPT_DONTPROMPTUSER = 2,
		OLECMDEXECOPT_SHOWHELP = 3
	}
}
