using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A document that edits one database object.
	/// </summary>
	public interface IDbObjectDocument : IDocument
	{
		/// <summary>
		/// The object the document edits.
		/// </summary>
		IDbObject DbObject { get; }

		/// <summary>
		/// A pinned document is kept open when another object is opened.
		/// </summary>
		bool IsPinned { get; set; }

		/// <summary>
		/// Recompiles a stored routine or trigger, with or without debug information; with
		/// showMessage the result is reported.
		/// </summary>
		void Compile(bool debug, bool showMessage);
	}
}
