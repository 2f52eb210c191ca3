/*
 * Holds one error-list entry, fixed at construction: its provider, category, text, moniker and
 * position. ToString shows only the description.
 */
using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// An error list entry.
	/// </summary>
	public class Error : IError
	{
		private IErrorProvider provider;
		private ErrorCategory category;
		private string description;
		private string moniker;
		private int line;
		private int column;
		private int character;

		/// <summary>
		/// Line, column and character are stored as given; nothing here checks their range.
		/// </summary>
		public Error(IErrorProvider provider, ErrorCategory category, string description, string moniker, int line, int column, int character)
		{
			this.provider = provider;
			this.category = category;
			this.description = description;
			this.moniker = moniker;
			this.line = line;
			this.column = column;
			this.character = character;
		}

		public IErrorProvider Provider { get { return provider; } }
		public ErrorCategory Category { get { return category; } }
		public string Description { get { return description; } }
		public string Moniker { get { return moniker; } }
		public int Line { get { return line; } }
		public int Column { get { return column; } }
		public int Character { get { return character; } }

		public override string ToString()
		{
			return description;
		}
	}
}
