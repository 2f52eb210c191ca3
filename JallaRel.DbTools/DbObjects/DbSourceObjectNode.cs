using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Base of the nodes of objects that have source text (routines, triggers).
	/// </summary>
	public class DbSourceObjectNode : DbObjectNode
	{
		public DbSourceObjectNode(object nodeObject) : base(nodeObject)
		{
		}

		/// <summary>
		/// The message shown after a compile: {0} is the object type, {1} its full name.
		/// </summary>
		public static string GetCompileMessageBoxText(DbObject dbObject, bool debug, bool hasErrors, bool hasWarnings)
		{
			string format;
			if (hasErrors)
				format = SR.DbObject_CompileErrors;
			else if (hasWarnings)
				format = SR.DbObject_CompileWarnings;
			else if (debug)
				format = SR.DbObject_CompileDebugSuccessful;
			else
				format = SR.DbObject_CompileSuccessful;
			return string.Format(format, dbObject.ObjectType.ToLower(), dbObject.FullName);
		}

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}
	}
}
