// Stand-in for DevExpress.XtraEditors.Controls and .Mask: editor buttons, item collections,
// enums and event args of the editors (plain Windows Forms underneath).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
	public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Delete, Ellipsis, Combo, SpinUp, SpinDown, SpinRight, SpinLeft, DropDown }
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum ProgressViewStyle { Solid, Broken }
	public enum ShowDropDown { SingleClick, DoubleClick, Never }
	public enum PopupCloseMode { Normal, Cancel, Immediate, ButtonClick, CloseUpKey }

	/// <summary>A button shown at the side of a button editor.</summary>
	public partial class EditorButton
	{
		ButtonPredefines kind = ButtonPredefines.Ellipsis;
		string caption = "";
		bool enabled = true, visible = true;
		internal EditorButtonCollection Collection;

		public EditorButton() { }
		public EditorButton(ButtonPredefines kind) { this.kind = kind; }
		/// <summary>
		/// The imageAlignment argument is ignored in this stub, so every image is placed the same
		/// way. DevExpress uses it to align the image on the button.
		/// </summary>
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
			DevExpress.Utils.HorzAlignment imageAlignment, System.Drawing.Image image)
		{
			this.kind = kind; this.caption = caption ?? ""; Width = width; this.enabled = enabled; this.visible = visible; IsLeft = isLeft; Image = image;
		}
		/// <summary>
		/// The appearance argument is ignored in this stub. DevExpress applies it to the button's
		/// colours and font.
		/// </summary>
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
			DevExpress.Utils.HorzAlignment imageAlignment, System.Drawing.Image image, DevExpress.Utils.AppearanceObject appearance)
			: this(kind, caption, width, enabled, visible, isLeft, imageAlignment, image) { }
		/// <summary>
		/// The shortcut argument is ignored in this stub, so no key presses the button. In
		/// DevExpress the shortcut's keys press it.
		/// </summary>
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
			DevExpress.Utils.HorzAlignment imageAlignment, System.Drawing.Image image, object shortcut)
			: this(kind, caption, width, enabled, visible, isLeft, imageAlignment, image) { }
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
			DevExpress.Utils.HorzAlignment imageAlignment, System.Drawing.Image image, object shortcut, string toolTip)
			: this(kind, caption, width, enabled, visible, isLeft, imageAlignment, image) { ToolTip = toolTip; }

		public ButtonPredefines Kind { get { return kind; } set { kind = value; Changed(); } }
		public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }
		public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
		public bool Visible { get { return visible; } set { visible = value; Changed(); } }
		/// <summary>
		/// Width, IsLeft, Image, ToolTip and Tag are plain auto-properties here and never call
		/// Changed. Setting them after the buttons are shown raises no CollectionChanged in this
		/// stub, while DevExpress refreshes the editor.
		/// </summary>
		public int Width { get; set; }
		public bool IsLeft { get; set; }
		public System.Drawing.Image Image { get; set; }
		public string ToolTip { get; set; }
		public object Tag { get; set; }
		public int Index { get { return Collection == null ? -1 : Collection.IndexOf(this); } }

		void Changed() { if (Collection != null) Collection.OnChanged(); }

		/// <summary>The text drawn on the button for its kind.</summary>
		internal string DisplayText
		{
			// Predefined kinds are drawn as text characters in this stub, and Glyph, Redo and Undo
			// get no text. DevExpress paints predefined kinds as skin glyphs.
			get
			{
				if (caption.Length > 0) return caption;
				switch (kind)
				{
					case ButtonPredefines.Ellipsis: return "...";
					case ButtonPredefines.Combo: case ButtonPredefines.Down: case ButtonPredefines.DropDown: case ButtonPredefines.SpinDown: return "\u25BC";
					case ButtonPredefines.Up: case ButtonPredefines.SpinUp: return "\u25B2";
					case ButtonPredefines.Plus: return "+";
					case ButtonPredefines.Minus: return "-";
					case ButtonPredefines.Delete: case ButtonPredefines.Close: return "\u00D7";
					case ButtonPredefines.OK: return "OK";
					case ButtonPredefines.Left: case ButtonPredefines.SpinLeft: return "<";
					case ButtonPredefines.Right: case ButtonPredefines.SpinRight: return ">";
				}
				return "";
			}
		}
	}

	public partial class EditorButtonCollection : CollectionBase
	{
		public event EventHandler CollectionChanged;
		internal void OnChanged() { if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty); }
		public EditorButton this[int index] { get { return (EditorButton)List[index]; } }

		/// <summary>True while the collection holds only the buttons an editor starts with; the
		/// first buttons added replace them (designer code adds the full set).</summary>
		internal bool HasDefaults;
		void DropDefaults() { if (HasDefaults) { HasDefaults = false; Clear(); } }

		public int Add(EditorButton b) { DropDefaults(); return List.Add(b); }
		public void AddRange(EditorButton[] buttons) { DropDefaults(); foreach (EditorButton b in buttons) List.Add(b); }
		public void Insert(int index, EditorButton b) { HasDefaults = false; List.Insert(index, b); }
		public int IndexOf(EditorButton b) { return List.IndexOf(b); }
		public bool Contains(EditorButton b) { return List.Contains(b); }
		public void Remove(EditorButton b) { List.Remove(b); }
		public void Assign(EditorButtonCollection other)
		{
			Clear();
			foreach (EditorButton b in other)
				Add(new EditorButton(b.Kind, b.Caption, b.Width, b.Enabled, b.Visible, b.IsLeft, DevExpress.Utils.HorzAlignment.Center, b.Image) { Tag = b.Tag, ToolTip = b.ToolTip });
		}
		protected override void OnInsertComplete(int index, object value) { ((EditorButton)value).Collection = this; OnChanged(); }
		protected override void OnRemoveComplete(int index, object value) { ((EditorButton)value).Collection = null; OnChanged(); }
		protected override void OnClear() { HasDefaults = false; base.OnClear(); }
		protected override void OnClearComplete() { OnChanged(); }
	}

	public partial class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs(EditorButton button) { Button = button; }
		public EditorButton Button { get; private set; }
	}
	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public partial class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; private set; }
		public object NewValue { get; set; }
	}
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public partial class CloseUpEventArgs : EventArgs
	{
		public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode) { Value = value; AcceptValue = acceptValue; CloseMode = closeMode; }
		public CloseUpEventArgs(object value) : this(value, true, PopupCloseMode.Normal) { }
		public object Value { get; set; }
		public bool AcceptValue { get; set; }
		public PopupCloseMode CloseMode { get; private set; }
	}
	public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

	public partial class ItemCheckEventArgs : EventArgs
	{
		public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
		public int Index { get; private set; }
		public CheckState State { get; private set; }
	}
	public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

	public partial class ItemCheckingEventArgs : CancelEventArgs
	{
		public ItemCheckingEventArgs(int index, CheckState newValue, CheckState oldValue) { Index = index; NewValue = newValue; OldValue = oldValue; }
		public int Index { get; private set; }
		public CheckState NewValue { get; set; }
		public CheckState OldValue { get; private set; }
	}
	public delegate void ItemCheckingEventHandler(object sender, ItemCheckingEventArgs e);

	public partial class ConvertEditValueEventArgs : EventArgs
	{
		public ConvertEditValueEventArgs(object value) { Value = value; }
		public object Value { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);

	/// <summary>Items of a combo box editor; changes are shown in the editor at once.</summary>
	public partial class ComboBoxItemCollection : CollectionBase
	{
		public event EventHandler CollectionChanged;
		int updateCount;
		void OnChanged() { if (updateCount == 0 && CollectionChanged != null) CollectionChanged(this, EventArgs.Empty); }
		public object this[int index] { get { return List[index]; } set { List[index] = value; } }
		public int Add(object item) { return List.Add(item); }
		public void AddRange(object[] items) { BeginUpdate(); foreach (object o in items) List.Add(o); EndUpdate(); }
		public void AddRange(ICollection items) { BeginUpdate(); foreach (object o in items) List.Add(o); EndUpdate(); }
		public void Insert(int index, object item) { List.Insert(index, item); }
		public int IndexOf(object item) { return List.IndexOf(item); }
		public bool Contains(object item) { return List.Contains(item); }
		public void Remove(object item) { List.Remove(item); }
		public void BeginUpdate() { updateCount++; }
		public void EndUpdate() { if (updateCount > 0) updateCount--; OnChanged(); }
		public void Assign(ComboBoxItemCollection other) { BeginUpdate(); Clear(); foreach (object o in other) List.Add(o); EndUpdate(); }
		protected override void OnInsertComplete(int index, object value) { OnChanged(); }
		protected override void OnRemoveComplete(int index, object value) { OnChanged(); }
		protected override void OnSetComplete(int index, object oldValue, object newValue) { OnChanged(); }
		protected override void OnClearComplete() { OnChanged(); }
	}

	/// <summary>An item of a checked list box; its check state and enabled flag show in the list at once.</summary>
	public partial class CheckedListBoxItem
	{
		CheckState checkState;
		bool enabled = true;
		internal DevExpress.XtraEditors.CheckedListBoxControl Owner;

		public CheckedListBoxItem() { }
		public CheckedListBoxItem(object value) { Value = value; }
		public CheckedListBoxItem(object value, bool isChecked) : this(value) { checkState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
		public CheckedListBoxItem(object value, string description) : this(value) { Description = description; }
		public CheckedListBoxItem(object value, CheckState state) : this(value) { checkState = state; }
		public object Value { get; set; }
		public string Description { get; set; }
		public CheckState CheckState
		{
			get { return Owner != null ? Owner.GetItemState(this) : checkState; }
			set { checkState = value; if (Owner != null) Owner.SetItemState(this, value); }
		}
		public bool Enabled { get { return enabled; } set { enabled = value; if (Owner != null) Owner.Invalidate(); } }
		internal CheckState StoredState { get { return checkState; } }
		public override string ToString() { return Description ?? Convert.ToString(Value); }
	}
}

namespace DevExpress.XtraEditors.Mask
{
	public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

	/// <summary>An input mask: which text an editor accepts.</summary>
	public partial class MaskProperties
	{
		string editMask = "";
		public string EditMask { get { return editMask; } set { editMask = value ?? ""; } }
		public MaskType MaskType { get; set; }
		public bool UseMaskAsDisplayFormat { get; set; }
		public bool BeepOnError { get; set; }
		public bool IgnoreMaskBlank { get; set; }
		public bool SaveLiteral { get; set; }
		public char PlaceHolder { get; set; }
		public bool ShowPlaceHolders { get; set; }
		public System.Globalization.CultureInfo Culture { get; set; }
		/// <summary>
		/// Only EditMask, MaskType, UseMaskAsDisplayFormat and BeepOnError are copied in this stub.
		/// DevExpress Assign copies every mask setting, including the placeholder, literal and
		/// culture options.
		/// </summary>
		public void Assign(MaskProperties m)
		{
			editMask = m.editMask; MaskType = m.MaskType; UseMaskAsDisplayFormat = m.UseMaskAsDisplayFormat; BeepOnError = m.BeepOnError;
		}

		/// <summary>Whether the text could still become a valid value while it is typed.</summary>
		public bool IsAcceptable(string text)
		{
			if (string.IsNullOrEmpty(text)) return true;
			// Only Numeric masks restrict typing in this stub; Simple, Custom and None accept any
			// text. DevExpress checks a Simple mask character by character as the text is typed.
			switch (MaskType)
			{
				case MaskType.RegEx:
				case MaskType.Regular:
					// Partial texts of a regular expression are accepted while typing; IsValid checks the result.
					return true;
				case MaskType.Numeric:
					foreach (char c in text)
						if (!char.IsDigit(c) && c != '-' && c != '+' && c != '.' && c != ',' &&
							System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.IndexOf(c) < 0)
							return false;
					return true;
				case MaskType.DateTime:
				case MaskType.DateTimeAdvancingCaret:
					return true;
			}
			return true;
		}

		/// <summary>Whether the final text is valid for the mask.</summary>
		public bool IsValid(string text)
		{
			// The placeholder, culture, literal and blank settings are not read by IsAcceptable or
			// IsValid. DevExpress uses them when it formats and checks the text.
			if (string.IsNullOrEmpty(text)) return true;
			if ((MaskType == MaskType.RegEx || MaskType == MaskType.Regular) && editMask.Length > 0)
			{
				try { return System.Text.RegularExpressions.Regex.IsMatch(text, "^(?:" + editMask + ")$"); }
				catch (ArgumentException) { return true; }
			}
			if (MaskType == MaskType.Numeric)
			{
				decimal d;
				return decimal.TryParse(text, out d);
			}
			if (MaskType == MaskType.DateTime || MaskType == MaskType.DateTimeAdvancingCaret)
			{
				DateTime dt;
				return DateTime.TryParse(text, out dt);
			}
			return true;
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }

	/// <summary>An error met while editing; handlers choose what happens next.</summary>
	public partial class ExceptionEventArgs : EventArgs
	{
		public ExceptionEventArgs(string errorText, Exception exception)
		{
			ErrorText = errorText; Exception = exception; ExceptionMode = ExceptionMode.DisplayError; WindowCaption = "Error";
		}
		public string ErrorText { get; set; }
		public Exception Exception { get; private set; }
		public ExceptionMode ExceptionMode { get; set; }
		public string WindowCaption { get; set; }
	}

	public partial class InvalidValueExceptionEventArgs : ExceptionEventArgs
	{
		public InvalidValueExceptionEventArgs(string errorText, Exception exception, object value) : base(errorText, exception) { Value = value; }
		public object Value { get; set; }
	}
	public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);
}
