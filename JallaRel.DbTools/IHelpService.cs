namespace JallaRel.DbTools
{
	/// <summary>
	/// The help viewer.
	/// </summary>
	public interface IHelpService
	{
		/// <summary>
		/// Major version of the installed HTML Help viewer; 0 when none is installed.
		/// </summary>
		int HtmlHelpVersion { get; }

		/// <summary>
		/// Shows the topic for an F1 keyword.
		/// </summary>
		void ShowHelpFromF1Keyword(string keyword);
	}
}
