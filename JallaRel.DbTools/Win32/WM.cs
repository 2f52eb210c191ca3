namespace JallaRel.DbTools.Win32
{
	/// <summary>
	/// Window message numbers (values as in winuser.h).
	/// </summary>
	public enum WM
	{
		WM_KEYDOWN = 0x0100
	}
}
