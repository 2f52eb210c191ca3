namespace JallaRel.DbTools
{
	/// <summary>
	/// A control that handles the Edit menu's clipboard commands itself.
	/// </summary>
	public interface IClipboardUser
	{
		bool CanCopy { get; }

		bool CanCut { get; }

		bool CanPaste { get; }

		void Copy();

		void Cut();

		void Paste();
	}
}
