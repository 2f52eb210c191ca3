/*
 * Event data for a schema export's progress. It passes the dump's overall progress and a global
 * message to the base wizard arguments. It also keeps the original dump arguments and a second,
 * local message for listeners that need finer detail.
 */
#region Using directives

using System;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Progress data of a schema export run.
	/// </summary>
	public class SchemaExportWizardProgressEventArgs : WizardProgressEventArgs
	{
		/// <summary>
		/// e must not be null, because its GlobalProgress is read for the base constructor before
		/// the body runs.
		/// </summary>
		public SchemaExportWizardProgressEventArgs(DumpProgressEventArgs e, string globalMessage, string localMessage)
			: base(e.GlobalProgress, globalMessage)
		{
			_DumpArgs = e;
			_LocalMessage = localMessage;
		}

		public DumpProgressEventArgs DumpArgs
		{
			get { return _DumpArgs; }
		}

		public string LocalMessage
		{
			get { return _LocalMessage; }
		}

		DumpProgressEventArgs _DumpArgs;
		string _LocalMessage;
	}
}
