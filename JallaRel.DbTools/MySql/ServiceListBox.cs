/*
 * Owner-draws a list of MySqlServiceInfo items, each with a status icon followed by its ToString()
 * text. It adds Ctrl+A select-all when multiple selection is enabled. OnDrawItem only runs when
 * DrawMode is set to an owner-draw mode, which this class does not set itself.
 */
namespace JallaRel.DbTools.MySql
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ServiceProcess;

	internal class ServiceListBox: ListBox
	{
		private Image[] images;

		public Image[] Images
		{
			get
			{
				return images;
			}
			set
			{
				images = value;

				// ItemHeight only grows, to the image height plus one pixel above and below; for
				// example, 16-pixel images give 18. Only images[0] is measured.
				if (this.ItemHeight < images[0].Height + 2)
				{
					this.ItemHeight = images[0].Height + 2;
				}
			}
		}

		public void SelectAll()
		{
			this.SuspendLayout();
			for (int i = 0; i < this.Items.Count; i++)
			{
				this.SetSelected(i, true);
			}
			this.ResumeLayout(false);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (e.Index == -1 || images == null)
			{
				base.OnDrawItem(e);
				return;
			}

			MySqlServiceInfo si = (MySqlServiceInfo)Items[e.Index];

			e.DrawBackground();
			// images[3] is the fallback for pending, unknown or unreadable status, so drawing
			// needs at least four images: 0 running, 1 stopped, 2 paused.
			Image img = images[3];
			if (!si.SkipGettingStatus)
			{
				try
				{
					switch(si.GetStatus())
					{
						case ServiceControllerStatus.Stopped:
							img = images[1];
							break;
						case ServiceControllerStatus.Running:
							img = images[0];
							break;
						case ServiceControllerStatus.Paused:
							img = images[2];
							break;
					}
				}
				catch(InvalidOperationException)
				{
					// Setting the flag makes later repaints and name lookups skip the query
					// instead of failing again.
					si.SkipGettingStatus = true;
				}
			}

			// Filling the icon column with the window colour keeps the selection highlight off the
			// icon.
			e.Graphics.FillRectangle(
				new SolidBrush(SystemColors.Window), 
				e.Bounds.X, 
				e.Bounds.Y, 
				img.Width + 4,
				img.Height + 2);

			e.Graphics.DrawImageUnscaled(img, e.Bounds.X + 1, e.Bounds.Y + 1);
			e.Graphics.DrawString(
				si.ToString(), 
				e.Font, 
				new SolidBrush(e.ForeColor),
				e.Bounds.X + img.Width + 5,
				e.Bounds.Y + 1);


			if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
			{
				// The bounds are moved right past the icon column so the focus rectangle frames
				// only the text.
				e = new DrawItemEventArgs(e.Graphics, e.Font,
					new Rectangle(e.Bounds.X + img.Width + 4, e.Bounds.Y, e.Bounds.Width - (img.Width + 4), e.Bounds.Height),
					e.Index,
					e.State);

				e.DrawFocusRectangle();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (this.SelectionMode == SelectionMode.MultiExtended || 
				this.SelectionMode == SelectionMode.MultiSimple)
			{
				if (e.KeyData == (Keys.Control | Keys.A))
				{
					e.Handled = true;
					SelectAll();
				}
			}
			base.OnKeyDown (e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (this.SelectionMode == SelectionMode.MultiExtended || 
				this.SelectionMode == SelectionMode.MultiSimple)
			{
				// KeyChar 1 is the control character Ctrl+A produces. Marking it handled
				// suppresses default character handling after OnKeyDown has already selected all
				// items.
				if (e.KeyChar == 1 && Control.ModifierKeys == Keys.Control)
				{
					e.Handled = true;
				}
			}
			base.OnKeyPress (e);
		}
	}
}
