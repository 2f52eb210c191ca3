/*
 * Holds one tab of a document window: its name, caption, command bar context, shortcut context,
 * image ids, hosted control and whether it is shown. Name, command bar context, control and
 * visibility can change after construction. The shortcut context comes from the hosted control
 * when that is an IToolWindowControl, and otherwise from the constructor value.
 */
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal class DocumentView : IDocumentView
	{
		public DocumentView(string name, string caption, ICommandBarContext commandBarContext, string shortcutContext, int imageId, int smallIconId)
		{
			this.name = name;
			this.caption = caption;
			this.commandBarContext = commandBarContext;
			this.shortcutContext = shortcutContext;
			this.imageId = imageId;
			this.smallIconId = smallIconId;
		}

		public string Caption
		{
			get { return caption; }
		}

		public ICommandBarContext CommandBarContext
		{
			set { commandBarContext = value; }
			get { return commandBarContext; }
		}

		public string ShortcutContext
		{
			get 
			{ 
				if (control is IToolWindowControl)
					return ((IToolWindowControl)control).ShortcutContext;
				else
					return shortcutContext;
			}
		}

		public string Name
		{
			set { name = value; }
			get { return name; }
		}

		public int ImageId
		{
			get { return imageId; }
		}

		public int SmallIconId
		{
			get { return smallIconId; }
		}

		public virtual Control Control
		{
			set { control = value; }
			get { return control; }
		}

		public bool Visible
		{
			set { visible = value; }
			get { return visible; }
		}

		private ICommandBarContext commandBarContext;
		private string shortcutContext;
		private string name;
		private string caption;
		private int imageId = -1;
		private int smallIconId = -1;
		private Control control;
		private bool visible = false;
	}
}
