namespace JallaRel.DbTools
{
	/// <summary>
	/// A control or document that writes its own information to the status bar while its window
	/// is active.
	/// </summary>
	public interface IStatusBarUser
	{
		bool UseStatusBar { get; }

		void SetInfo();
	}
}
