using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraPrinting;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines versio of <see cref="RepositoryItemButtonEdit"/> for BLOB editing.
	/// </summary>
	internal class RepositoryItemLobEdit : RepositoryItemBaseLobEdit
	{
		/// <summary>
		/// Returns default lob value for current edit.
		/// </summary>
		public override object DefaultLobData
		{
			// All editors of one kind share the single ILobData held by their class info, so only
			// one dialog session can use it at a time.
			get { return ((LobEditorClassInfo)EditorClassInfo).LobData; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RepositoryItemLobEdit"/> class.
		/// </summary>
		public RepositoryItemLobEdit()
			: base()
		{
		}
	}

	/// <summary>
	/// Defines versio of <see cref="RepositoryItemButtonEdit"/> for BLOB editing.
	/// </summary>
	internal class RepositoryItemBlobEdit : RepositoryItemLobEdit
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RepositoryItemBlobEdit"/> class.
		/// </summary>
		public RepositoryItemBlobEdit()
		{
			// BLOB cells never accept typed text. They are edited only through the dialog.
			TextEditStyle = TextEditStyles.DisableTextEditor;
		}

		/// <summary>
		/// Returns "BlobEdit" name for current edit.
		/// </summary>
		public override string EditorTypeName
		{
			get { return "BlobEdit"; }
		}

		/// <summary>
		/// Overrided.
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return LobEditInfo.BlobInfo; }
		}
	}

	/// <summary>
	/// Defines versio of <see cref="RepositoryItemButtonEdit"/> for CLOB editing.
	/// </summary>
	internal class RepositoryItemClobEdit : RepositoryItemLobEdit
	{
		/// <summary>
		/// Returns "ClobEdit" name for current edit.
		/// </summary>
		public override string EditorTypeName
		{
			get { return "ClobEdit"; }
		}

		/// <summary>
		/// Returns text edit style for TextBox inside ClobEdit.
		/// </summary>
		public override TextEditStyles TextEditStyle
		{
			get
			{
				// Text longer than the limit cannot be edited inline, so the user is sent to the
				// dialog instead.
				if (OwnerEdit != null && LobEditInfo.IsLongString(OwnerEdit.EditValue))
					return TextEditStyles.DisableTextEditor;
				return base.TextEditStyle;
			}
		}

		/// <summary>
		/// Overrided.
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return LobEditInfo.ClobInfo; }
		}
	}

	/// <summary>
	/// Defines BLOB version of <see cref="ButtonEditViewInfo"/>.
	/// </summary>
	public class BlobEditViewInfo : ButtonEditViewInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BlobEditViewInfo"/> class.
		/// </summary>
		/// <param name="item">Associated repository item.</param>
		public BlobEditViewInfo(RepositoryItem item)
			: base(item)
		{
		}

		#region Overrided methods
		/// <summary>
		/// Overrided.
		/// </summary>
		protected override string GetDisplayText()
		{
			// A non-null binary value shows as empty text. The painter draws an icon over it.
			if (EditValue == null || EditValue == DBNull.Value)
				return Item.NullText;
			return string.Empty;
		}
		#endregion
	}

	/// <summary>
	/// Defines CLOB version of <see cref="ButtonEditViewInfo"/>.
	/// </summary>
	public class ClobEditViewInfo : ButtonEditViewInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ClobEditViewInfo"/> class.
		/// </summary>
		/// <param name="item">Associated repository item.</param>
		public ClobEditViewInfo(RepositoryItem item)
			: base(item)
		{
		}

		#region Overrided methods
		/// <summary>
		/// Overrided.
		/// </summary>
		protected override string GetDisplayText()
		{
			if (EditValue == DBNull.Value)
				return Item.NullText;
			if (EditValue is string)
			{
				// Long strings are left blank so the painter draws the icon in their place.
				if (LobEditInfo.IsLongString(EditValue))
					return string.Empty;
				return base.GetDisplayText();
			}

			// Values that are not strings are formatted first, then blanked if the formatted text
			// is too long.
			string displayText = base.GetDisplayText();
			if (LobEditInfo.IsLongString(displayText))
				displayText = "";
			return displayText;
		}
		#endregion
	}

	/// <summary>
	/// Defines <see cref="ButtonEdit"/> version for BLOB editing.
	/// </summary>
	internal class LobEdit : ButtonEdit
	{
		/// <summary>
		/// Defines properties for current edit.
		/// </summary>
		public new RepositoryItemLobEdit Properties
		{
			get { return base.Properties as RepositoryItemLobEdit; }
		}

		/// <summary>
		/// Shows LOB form editor.
		/// </summary>
		public void ShowEditorForm()
		{
			ILobData lobData = ((LobEditorClassInfo)EditorClassInfo).LobData;
			// The shared LOB is reinitialized from this cell's current value, which clears its
			// modified flag.
			lobData.Initialize(EditValue);

			LobEditorForm form = new LobEditorForm();
			if (form.ShowLob(lobData) == DialogResult.OK)
				if (lobData.Modified)
				{
					IsModified = true;
					EditValue = lobData.Value;
				}
			form.Dispose();
			// A forced collection lets large LOB buffers and images from the dialog be reclaimed
			// at once.
			GC.Collect();
		}

		#region Overrided methods
		/// <summary>
		/// Overrided.
		/// </summary>
		protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			base.OnClickButton(buttonInfo);
			if (buttonInfo.Button.Kind == ButtonPredefines.Ellipsis)
				ShowEditorForm();
		}

		/// <summary>
		/// Overrided.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// F2 opens the dialog and marks the key as handled before the base handler sees it.
			if (e.KeyCode == Keys.F2)
			{
				ShowEditorForm();
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}
		#endregion
	}

	/// <summary>
	/// Defines BLOB version of <see cref="LobEdit"/>.
	/// </summary>
	internal class BlobEdit : LobEdit
	{
		#region Overrided methods
		/// <summary>
		/// Returns information about identification name, repository item and other...
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return LobEditInfo.BlobInfo; }
		}
		#endregion
	}

	/// <summary>
	/// Defines CLOB version of <see cref="LobEdit"/>.
	/// </summary>
	internal class ClobEdit : LobEdit
	{
		#region Overrided methods
		/// <summary>
		/// Returns information about identification name, repository item and other...
		/// </summary>
		protected override EditorClassInfo EditorClassInfo
		{
			get { return LobEditInfo.ClobInfo; }
		}
		#endregion
	}

	/// <summary>
	/// Defines painter that draws a LOB icon inside the edit.
	/// </summary>
	public class LobEditPainter : ButtonEditPainter
	{
		protected Image image = null;

		public LobEditPainter(Image img)
		{
			image = img;
		}

		protected virtual bool NeedDrawIcon(BaseEditViewInfo vi)
		{
			// The icon is drawn only in place of text that the view info blanked for a long value.
			return string.IsNullOrEmpty(vi.DisplayText) && !string.IsNullOrEmpty(Convert.ToString(vi.EditValue));
		}

		protected override void DrawContent(ControlGraphicsInfoArgs info)
		{
			base.DrawContent(info);
			BaseEditViewInfo vi = info.ViewInfo as BaseEditViewInfo;
			if (NeedDrawIcon(vi))
			{
				DrawLobIcon(image, info);
			}
		}

		public static void DrawLobIcon(Image image, ControlGraphicsInfoArgs info)
		{
			BaseEditViewInfo vi = info.ViewInfo as BaseEditViewInfo;
			if ((vi.EditValue != null) && (vi.EditValue != DBNull.Value) && (image != null))
			{
				Rectangle rect = vi.Bounds;
				int imgWidth = image.Width, imgHeight = image.Height;

				// When printing, both the cell bounds and the icon size are converted from pixels
				// to document units, each rounded to the nearest integer, so that centering uses
				// matching units.
				if (info.Paint is XPrintPaint)
				{
					RectangleF rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
					rectangleF = GraphicsUnitConverter.PixelToDoc(rectangleF);

					rect.X = (int)(rectangleF.X + .5);
					rect.Y = (int)(rectangleF.Y + .5);
					rect.Width = (int)(rectangleF.Right - rectangleF.Left + .5);
					rect.Height = (int)(rectangleF.Bottom - rectangleF.Top + .5);

					rectangleF.Location = PointF.Empty;
					rectangleF.Size = new SizeF(imgWidth, imgHeight);

					rectangleF = GraphicsUnitConverter.PixelToDoc(rectangleF);

					imgWidth = (int)(rectangleF.Width + .5);
					imgHeight = (int)(rectangleF.Height + .5);
				}

				// This centers the icon. For example, a 100x20 cell with a 16x16 icon at 0,0 draws
				// the icon at 42,2.
				int x = rect.X + (rect.Width - imgWidth) / 2;
				int y = rect.Y + (rect.Height - imgHeight) / 2;
				info.Graphics.DrawImageUnscaled(image, x, y);
			}
		}
	}

	/// <summary>
	/// Defines painter that draws a LOB icon inside a read-only edit.
	/// </summary>
	public class ReadOnlyLobEditPainter : TextEditPainter
	{
		private Image image = null;

		public ReadOnlyLobEditPainter(Image img)
		{
			image = img;
		}

		protected override void DrawContent(ControlGraphicsInfoArgs info)
		{
			base.DrawContent(info);
			// The read-only painter always draws the icon when there is a value, whatever its
			// length.
			LobEditPainter.DrawLobIcon(image, info);
		}
	}
}
