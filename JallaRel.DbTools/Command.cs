/*
 * A command of the command service. Its name, group, category and image are fixed when it is made.
 * Its text, tooltip, enabled, visible and checked state raise Changed only when a set actually
 * changes the value. Controls is a dictionary that callers fill with the controls presenting the
 * command.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A command of the command service. Changing its text or state raises Changed, so that the
	/// controls presenting it follow.
	/// </summary>
	internal class Command : ICommand
	{
		private string name;
		private string group;
		private string category;
		private string text;
		private string toolTip;
		private int imageIndex;
		private bool enabled;
		private bool visible;
		private bool isChecked;
		/// <summary>
		/// Map of the controls that present this command; this class only hands it out through
		/// Controls, callers fill and read it.
		/// </summary>
		private Hashtable controls = new Hashtable();

		/// <summary>
		/// Checked is not a constructor argument and always starts false.
		/// </summary>
		public Command(string name, string group, string category, string text, string toolTip, int imageIndex,
			bool visible, bool enabled)
		{
			this.name = name;
			this.group = group;
			this.category = category;
			this.text = text;
			this.toolTip = toolTip;
			this.imageIndex = imageIndex;
			this.visible = visible;
			this.enabled = enabled;
		}

		public event EventHandler Changed;

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		public string Name
		{
			get { return name; }
		}

		public string Group
		{
			get { return group; }
		}

		public string Category
		{
			get { return category; }
		}

		public string Text
		{
			get { return text; }
			set
			{
				// String != compares values, so assigning equal text raises no Changed event; the
				// other setters follow the same rule.
				if (text != value)
				{
					text = value;
					OnChanged();
				}
			}
		}

		public string ToolTip
		{
			get { return toolTip; }
			set
			{
				if (toolTip != value)
				{
					toolTip = value;
					OnChanged();
				}
			}
		}

		public int ImageIndex
		{
			get { return imageIndex; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					OnChanged();
				}
			}
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible != value)
				{
					visible = value;
					OnChanged();
				}
			}
		}

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked != value)
				{
					isChecked = value;
					OnChanged();
				}
			}
		}

		public IDictionary Controls
		{
			get { return controls; }
		}

		/// <summary>
		/// The command's unique, searchable name in the shortcut options: "Category.Name".
		/// </summary>
		public override string ToString()
		{
			// A category of "Edit" and a name of "Copy" give "Edit.Copy"; a null or empty category
			// gives just "Copy".
			return string.IsNullOrEmpty(category) ? name : category + "." + name;
		}
	}
}
