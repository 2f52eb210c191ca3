using System;

namespace JallaRel.DbTools.Win32
{
	/// <summary>
	/// An object that runs commands of a command group, such as the browser's document running
	/// the find command of GuidList.GuidHighlightWord.
	/// </summary>
	public interface IOleCommandTarget
	{
		/// <summary>
		/// Runs the command nCmdID of the group pguidCmdGroup.
		/// </summary>
		void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut);
	}
}
