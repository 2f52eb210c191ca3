namespace JallaRel.DbTools.Debugging
{
	using System.Drawing;

	/// <summary>
	/// Where a breakpoint is wanted: the document moniker and the position in its text
	/// (X = column, Y = zero-based line).
	/// </summary>
	public class BreakpointRequest
	{
		private string document;
		private Point position;

		public BreakpointRequest(string document, Point position)
		{
			this.document = document;
			this.position = position;
		}

		public string Document
		{
			get { return document; }
			set { document = value; }
		}

		public Point Position
		{
			get { return position; }
			set { position = value; }
		}
	}
}
