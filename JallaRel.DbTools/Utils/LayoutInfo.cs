using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Which parts of a window's layout are saved to and restored from the registry.
	/// </summary>
	[Flags]
	public enum LayoutInfo
	{
		None = 0,
		Position = 1,
		Size = 2,
		WindowState = 4,
		PositionAndSize = Position | Size,
		RestoreSizeAndPlacement = Position | Size | WindowState,
		All = Position | Size | WindowState,
		/// <summary>
		/// Dialogs drawn in the XP style keep their size and position.
		/// </summary>
		Xp = PositionAndSize,
		/// <summary>
		/// The duplicate-DDL dialog keeps its size and position.
		/// </summary>
		DuplicateDdlForm = PositionAndSize
	}
}
