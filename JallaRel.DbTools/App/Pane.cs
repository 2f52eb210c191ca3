using System.Collections;
using System.Drawing;
using System.Text;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// One pane of the Output window: its text, its line count, the run of grouped output it is
	/// in, and the Error List entries linked to its lines (line number -> IError).
	/// </summary>
	public class Pane
	{
		private string name;
		private string caption;
		private int iconIndex;
		private int index;
		private bool showTime;
		private StringBuilder text = new StringBuilder();
		private int linesCount;
		private bool isGroup;
		private bool toScroll;
		private Point carriagePosition = new Point(-1, -1);
		public Hashtable errors = new Hashtable();

		public Pane(string name, string caption, int iconIndex, int index, bool showTime)
		{
			this.name = name;
			this.caption = caption;
			this.iconIndex = iconIndex;
			this.index = index;
			this.showTime = showTime;
		}

		public string Name
		{
			get { return name; }
		}

		public string Caption
		{
			get { return caption; }
		}

		public int IconIndex
		{
			get { return iconIndex; }
		}

		/// <summary>
		/// Order in which the pane was added.
		/// </summary>
		public int Index
		{
			get { return index; }
		}

		/// <summary>
		/// Whether lines get the time they were written, when the option ShowEventTime is on.
		/// </summary>
		public bool ShowTime
		{
			get { return showTime; }
		}

		public StringBuilder Text
		{
			get { return text; }
		}

		public int LinesCount
		{
			get { return linesCount; }
			set { linesCount = value; }
		}

		/// <summary>
		/// True inside a run of output that starts with "------ " and ends with "-------".
		/// </summary>
		public bool IsGroup
		{
			get { return isGroup; }
			set { isGroup = value; }
		}

		/// <summary>
		/// Whether the Output window scrolls to the last line when text is flushed.
		/// </summary>
		public bool ToScroll
		{
			get { return toScroll; }
			set { toScroll = value; }
		}

		/// <summary>
		/// Caret position of the Output window in this pane; (-1, -1) means the end.
		/// </summary>
		public Point CarriagePosition
		{
			get { return carriagePosition; }
			set { carriagePosition = value; }
		}

		public override string ToString()
		{
			return caption;
		}
	}
}
