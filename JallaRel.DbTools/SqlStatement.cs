using System;
using System.Drawing;

namespace JallaRel.DbTools
{
	/// <summary>
	/// One statement of a script: its text and where it is in the script (column, line).
	/// </summary>
	public class SqlStatement
	{
		private string text;
		private Point startPoint;
		private Point endPoint;
		private int index;

		public SqlStatement(string text, Point startPoint, Point endPoint, int index)
		{
			this.text = text;
			this.startPoint = startPoint;
			this.endPoint = endPoint;
			this.index = index;
		}

		public string Text
		{
			get { return text; }
		}

		public Point StartPoint
		{
			get { return startPoint; }
		}

		public Point EndPoint
		{
			get { return endPoint; }
		}

		public int Index
		{
			get { return index; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
