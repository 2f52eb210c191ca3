using System;
using System.Collections;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Keeps the application-wide named values. Reading a name that was never set throws.
	/// </summary>
	public class GlobalsService : IGlobalsService
	{
		private Hashtable variables = new Hashtable();

		public GlobalsService()
		{
		}

		public object this[string name]
		{
			get
			{
				if (!variables.Contains(name))
					throw new DbToolsException(String.Format(ContentRes.GlobalsService_VariableNotExist, name));
				return variables[name];
			}
			set
			{
				variables[name] = value;
			}
		}
	}
}
