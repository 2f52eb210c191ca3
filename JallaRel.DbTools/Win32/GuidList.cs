using System;

namespace JallaRel.DbTools.Win32
{
	/// <summary>
	/// Ids of the command groups the program sends to the browser's document.
	/// </summary>
	public sealed class GuidList
	{
		private GuidList()
		{
		}

		/// <summary>
		/// The group of the find-and-highlight command (command 1 asks for a word and highlights it).
		/// </summary>
		public static readonly Guid GuidHighlightWord = new Guid("5B8F3C2E-6D41-4A8E-9C07-2E1F4D3A9B60");
	}
}
