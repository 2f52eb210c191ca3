namespace JallaRel.DbTools
{
	/// <summary>
	/// Formats a LOB value can be shown, loaded and saved in.
	/// </summary>
	public enum LobFormat
	{
		LobUnknown,
		LobAscii,
		LobBinary,
		LobRichText,
		LobBmp,
		LobGif,
		LobJpg,
		LobPng
	}
}
