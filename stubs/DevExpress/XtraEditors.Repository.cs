// Stand-in for DevExpress.XtraEditors.Repository: the settings objects ("repository items")
// of the editors. An editor reads its settings from its item; the grid uses items to show and
// edit cells.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
	public partial class RepositoryItem : Component, ISupportInitialize
	{
		readonly UserLookAndFeel lookAndFeel;
		readonly AppearanceObject appearance = new AppearanceObject();
		readonly FormatInfo displayFormat = new FormatInfo(), editFormat = new FormatInfo();
		BorderStyles borderStyle;
		bool readOnly, allowFocused = true;
		string nullText = "";
		int initCount;

		public RepositoryItem() { lookAndFeel = new UserLookAndFeel(this); AutoHeight = true; }

		/// <summary>The editor that owns these settings; null for an item shared by grid cells.</summary>
		public BaseEdit OwnerEdit { get; private set; }
		internal void SetOwnerEdit(BaseEdit edit) { OwnerEdit = edit; }

		/// <summary>
		/// The name is the class name with "RepositoryItem" removed, so RepositoryItemComboBox
		/// gives "ComboBox" and RepositoryItemDateTimeEdit gives "DateTimeEdit". In DevExpress,
		/// each item class overrides this with its own fixed editor name.
		/// </summary>
		public virtual string EditorTypeName { get { return GetType().Name.Replace("RepositoryItem", ""); } }

		/// <summary>Identifies the editor, view info and painter classes of this kind of item.</summary>
		protected virtual EditorClassInfo EditorClassInfo
		{
			get { return EditorRegistrationInfo.Default.Editors[EditorTypeName]; }
		}
		internal EditorClassInfo ClassInfo { get { return EditorClassInfo; } }

		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public AppearanceObject Appearance { get { return appearance; } }
		/// <summary>
		/// In this stub, AppearanceDisabled and AppearanceFocused return the same object as
		/// Appearance, so a colour or font set through any of the three applies to all of them.
		/// DevExpress keeps a separate appearance object for each state.
		/// </summary>
		public AppearanceObject AppearanceDisabled { get { return appearance; } }
		public AppearanceObject AppearanceFocused { get { return appearance; } }
		public BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; OnPropertiesChanged(); } }
		public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }
		public bool AllowFocused { get { return allowFocused; } set { allowFocused = value; OnPropertiesChanged(); } }
		public bool AutoHeight { get; set; }
		public string NullText { get { return nullText; } set { nullText = value ?? ""; } }
		public FormatInfo DisplayFormat { get { return displayFormat; } }
		public FormatInfo EditFormat { get { return editFormat; } }
		public object Tag { get; set; }
		public string Name { get; set; }
		public bool IsLoading { get { return initCount > 0; } }

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;
		public event KeyPressEventHandler KeyPress;
		public event KeyEventHandler KeyDown;
		public event KeyEventHandler KeyUp;
		public event EventHandler Enter;
		public event EventHandler Leave;
		public event EventHandler Click;
		public event EventHandler DoubleClick;
		public event ConvertEditValueEventHandler FormatEditValue;
		public event ConvertEditValueEventHandler ParseEditValue;
		public event EventHandler PropertiesChanged;

		internal void RaiseEditValueChanged(object sender) { if (EditValueChanged != null) EditValueChanged(sender, EventArgs.Empty); }
		internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) { if (EditValueChanging != null) EditValueChanging(sender, e); }
		internal void RaiseKeyPress(object sender, KeyPressEventArgs e) { if (KeyPress != null) KeyPress(sender, e); }
		internal void RaiseKeyDown(object sender, KeyEventArgs e) { if (KeyDown != null) KeyDown(sender, e); }
		internal void RaiseKeyUp(object sender, KeyEventArgs e) { if (KeyUp != null) KeyUp(sender, e); }
		internal void RaiseEnter(object sender) { if (Enter != null) Enter(sender, EventArgs.Empty); }
		internal void RaiseLeave(object sender) { if (Leave != null) Leave(sender, EventArgs.Empty); }
		internal void RaiseClick(object sender) { if (Click != null) Click(sender, EventArgs.Empty); }
		internal void RaiseDoubleClick(object sender) { if (DoubleClick != null) DoubleClick(sender, EventArgs.Empty); }
		internal object RaiseParse(object sender, object value)
		{
			if (ParseEditValue == null) return value;
			ConvertEditValueEventArgs e = new ConvertEditValueEventArgs(value);
			ParseEditValue(sender, e);
			return e.Value;
		}

		protected virtual void OnPropertiesChanged()
		{
			if (initCount > 0) return;
			if (PropertiesChanged != null) PropertiesChanged(this, EventArgs.Empty);
			if (OwnerEdit != null) OwnerEdit.OnPropertiesChangedCore();
		}

		public virtual void BeginInit() { initCount++; }
		public virtual void EndInit() { if (initCount > 0) initCount--; OnPropertiesChanged(); }
		public void BeginUpdate() { BeginInit(); }
		public void EndUpdate() { EndInit(); }

		/// <summary>Copies the settings of another item of the same kind.</summary>
		public virtual void Assign(RepositoryItem item)
		{
			if (item == null) return;
			borderStyle = item.borderStyle; readOnly = item.readOnly; allowFocused = item.allowFocused;
			nullText = item.nullText; AutoHeight = item.AutoHeight; Tag = item.Tag;
			appearance.Assign(item.appearance);
			displayFormat.Assign(item.displayFormat); editFormat.Assign(item.editFormat);
			lookAndFeel.Assign(item.lookAndFeel);
			// Only these handlers, plus the button and popup ones added in subclasses, are carried
			// over from the source item. KeyUp, Enter, Leave, Click, DoubleClick and
			// PropertiesChanged handlers stay behind, whereas DevExpress's Assign also copies the
			// item's other event handlers.
			EditValueChanged += item.EditValueChanged;
			EditValueChanging += item.EditValueChanging;
			KeyPress += item.KeyPress;
			KeyDown += item.KeyDown;
			ParseEditValue += item.ParseEditValue;
			FormatEditValue += item.FormatEditValue;
		}

		/// <summary>Creates an editor control that uses a copy of these settings.</summary>
		public virtual BaseEdit CreateEditor()
		{
			EditorClassInfo info = EditorClassInfo;
			Type t = info != null && info.EditorType != null ? info.EditorType : DefaultEditorType;
			BaseEdit edit = (BaseEdit)Activator.CreateInstance(t, true);
			edit.Properties.Assign(this);
			return edit;
		}

		internal virtual Type DefaultEditorType { get { return typeof(TextEdit); } }

		/// <summary>Creates the view info that turns a value into display text.</summary>
		public virtual BaseEditViewInfo CreateViewInfo()
		{
			EditorClassInfo info = EditorClassInfo;
			if (info != null && info.ViewInfoType != null)
				return (BaseEditViewInfo)Activator.CreateInstance(info.ViewInfoType, new object[] { this });
			return new TextEditViewInfo(this);
		}

		/// <summary>The text shown for a value.</summary>
		public virtual string GetDisplayText(object editValue)
		{
			return GetDisplayText(displayFormat, editValue);
		}
		public virtual string GetDisplayText(FormatInfo format, object editValue)
		{
			if (FormatEditValue != null)
			{
				ConvertEditValueEventArgs e = new ConvertEditValueEventArgs(editValue);
				FormatEditValue(this, e);
				if (e.Handled) return Convert.ToString(e.Value);
			}
			if (editValue == null || editValue is DBNull) return nullText;
			return (format ?? displayFormat).GetDisplayText(editValue);
		}
	}

	public partial class RepositoryItemTextEdit : RepositoryItem
	{
		readonly MaskProperties mask = new MaskProperties();
		int maxLength;
		CharacterCasing characterCasing;
		char passwordChar;
		public MaskProperties Mask { get { return mask; } }
		public int MaxLength { get { return maxLength; } set { maxLength = value; OnPropertiesChanged(); } }
		public CharacterCasing CharacterCasing { get { return characterCasing; } set { characterCasing = value; OnPropertiesChanged(); } }
		public char PasswordChar { get { return passwordChar; } set { passwordChar = value; OnPropertiesChanged(); } }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			RepositoryItemTextEdit t = item as RepositoryItemTextEdit;
			if (t == null) return;
			mask.Assign(t.mask); maxLength = t.maxLength; characterCasing = t.characterCasing; passwordChar = t.passwordChar;
		}
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			if (mask.UseMaskAsDisplayFormat && mask.MaskType == MaskType.Numeric && mask.EditMask.Length > 0 && editValue is IFormattable)
				return ((IFormattable)editValue).ToString(mask.EditMask, null);
			return base.GetDisplayText(format, editValue);
		}
	}

	public partial class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		readonly EditorButtonCollection buttons = new EditorButtonCollection();
		TextEditStyles textEditStyle = TextEditStyles.Standard;

		public RepositoryItemButtonEdit()
		{
			buttons.Add(new EditorButton());
			buttons.HasDefaults = true;
			buttons.CollectionChanged += delegate { OnPropertiesChanged(); };
		}
		public EditorButtonCollection Buttons { get { return buttons; } }
		public virtual TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }

		public event ButtonPressedEventHandler ButtonClick;
		public event ButtonPressedEventHandler ButtonPressed;
		internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { if (ButtonClick != null) ButtonClick(sender, e); }
		internal void RaiseButtonPressed(object sender, ButtonPressedEventArgs e) { if (ButtonPressed != null) ButtonPressed(sender, e); }

		internal override Type DefaultEditorType { get { return typeof(ButtonEdit); } }

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			RepositoryItemButtonEdit b = item as RepositoryItemButtonEdit;
			if (b == null) return;
			buttons.Assign(b.buttons);
			textEditStyle = b.textEditStyle;
			ButtonClick += b.ButtonClick;
			ButtonPressed += b.ButtonPressed;
		}
	}

	public partial class RepositoryItemPopupBase : RepositoryItemButtonEdit
	{
		public RepositoryItemPopupBase() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); Buttons.HasDefaults = true; }
		public ShowDropDown ShowDropDown { get; set; }
		public bool ImmediatePopup { get; set; }
		public event CancelEventHandler QueryPopUp;
		public event CloseUpEventHandler CloseUp;
		public event EventHandler Popup;
		internal bool RaiseQueryPopUp(object sender)
		{
			CancelEventArgs e = new CancelEventArgs();
			if (QueryPopUp != null) QueryPopUp(sender, e);
			return !e.Cancel;
		}
		internal void RaiseCloseUp(object sender, CloseUpEventArgs e) { if (CloseUp != null) CloseUp(sender, e); }
		internal void RaisePopup(object sender) { if (Popup != null) Popup(sender, EventArgs.Empty); }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			RepositoryItemPopupBase p = item as RepositoryItemPopupBase;
			if (p == null) return;
			ShowDropDown = p.ShowDropDown; ImmediatePopup = p.ImmediatePopup;
			QueryPopUp += p.QueryPopUp; CloseUp += p.CloseUp; Popup += p.Popup;
		}
	}

	public partial class RepositoryItemComboBox : RepositoryItemPopupBase
	{
		readonly ComboBoxItemCollection items = new ComboBoxItemCollection();
		public RepositoryItemComboBox() { items.CollectionChanged += delegate { OnPropertiesChanged(); }; DropDownRows = 7; }
		public ComboBoxItemCollection Items { get { return items; } }
		public int DropDownRows { get; set; }
		public bool AutoComplete { get; set; }
		public bool Sorted { get; set; }
		public bool CaseSensitiveSearch { get; set; }
		public event EventHandler SelectedIndexChanged;
		public event EventHandler SelectedValueChanged;
		public event DrawItemEventHandler DrawItem;
		internal void RaiseSelectedIndexChanged(object sender)
		{
			if (SelectedIndexChanged != null) SelectedIndexChanged(sender, EventArgs.Empty);
			if (SelectedValueChanged != null) SelectedValueChanged(sender, EventArgs.Empty);
		}
		internal bool HasDrawItem { get { return DrawItem != null; } }
		internal void RaiseDrawItem(object sender, DrawItemEventArgs e) { if (DrawItem != null) DrawItem(sender, e); }
		internal override Type DefaultEditorType { get { return typeof(ComboBoxEdit); } }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			RepositoryItemComboBox c = item as RepositoryItemComboBox;
			if (c == null) return;
			items.Assign(c.items); DropDownRows = c.DropDownRows; AutoComplete = c.AutoComplete; Sorted = c.Sorted;
			SelectedIndexChanged += c.SelectedIndexChanged;
		}
	}

	public partial class RepositoryItemMRUEdit : RepositoryItemComboBox
	{
		public RepositoryItemMRUEdit() { MaxItemCount = 10; }
		public int MaxItemCount { get; set; }
		internal override Type DefaultEditorType { get { return typeof(MRUEdit); } }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			RepositoryItemMRUEdit m = item as RepositoryItemMRUEdit;
			if (m != null) MaxItemCount = m.MaxItemCount;
		}
	}

	public partial class RepositoryItemSpinEdit : RepositoryItemButtonEdit
	{
		decimal minValue, maxValue, increment = 1;
		bool isFloatValue = true;
		public RepositoryItemSpinEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.SpinUp)); Buttons.HasDefaults = true; }
		public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
		public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
		public decimal Increment { get { return increment; } set { increment = value; OnPropertiesChanged(); } }
		public bool IsFloatValue { get { return isFloatValue; } set { isFloatValue = value; OnPropertiesChanged(); } }
		internal override Type DefaultEditorType { get { return typeof(SpinEdit); } }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			RepositoryItemSpinEdit s = item as RepositoryItemSpinEdit;
			if (s == null) return;
			minValue = s.minValue; maxValue = s.maxValue; increment = s.increment; isFloatValue = s.isFloatValue;
		}
	}

	public partial class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
		public RepositoryItemMemoEdit() { WordWrap = true; AcceptsReturn = true; ScrollBars = ScrollBars.Vertical; }
		public int LinesCount { get; set; }
		public bool WordWrap { get; set; }
		public bool AcceptsReturn { get; set; }
		public bool AcceptsTab { get; set; }
		public ScrollBars ScrollBars { get; set; }
		internal override Type DefaultEditorType { get { return typeof(MemoEdit); } }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			RepositoryItemMemoEdit m = item as RepositoryItemMemoEdit;
			if (m == null) return;
			LinesCount = m.LinesCount; WordWrap = m.WordWrap; AcceptsReturn = m.AcceptsReturn; AcceptsTab = m.AcceptsTab; ScrollBars = m.ScrollBars;
		}
	}

	public partial class RepositoryItemCheckEdit : RepositoryItem
	{
		string caption = "";
		public string Caption { get { return caption; } set { caption = value ?? ""; OnPropertiesChanged(); } }
		public object ValueChecked { get; set; }
		public object ValueUnchecked { get; set; }
		public bool AllowGrayed { get; set; }
		public RepositoryItemCheckEdit() { ValueChecked = true; ValueUnchecked = false; }
		internal override Type DefaultEditorType { get { return typeof(CheckEdit); } }
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			if (editValue == null || editValue is DBNull) return NullText;
			return Equals(editValue, ValueChecked) ? Convert.ToString(ValueChecked) : Equals(editValue, ValueUnchecked) ? Convert.ToString(ValueUnchecked) : Convert.ToString(editValue);
		}
	}

	public partial class RepositoryItemColorEdit : RepositoryItemPopupBase
	{
		public bool ShowSystemColors { get; set; }
		public bool ShowWebColors { get; set; }
		public bool ShowCustomColors { get; set; }
		public bool StoreColorAsInteger { get; set; }
		internal override Type DefaultEditorType { get { return typeof(ColorEdit); } }
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			if (editValue is Color) { Color c = (Color)editValue; return c.IsEmpty ? "" : c.IsNamedColor ? c.Name : string.Format("{0}, {1}, {2}", c.R, c.G, c.B); }
			return base.GetDisplayText(format, editValue);
		}
	}

	public partial class RepositoryItemDateEdit : RepositoryItemPopupBase
	{
		public RepositoryItemDateEdit()
		{
			DisplayFormat.FormatType = FormatType.DateTime;
			DisplayFormat.FormatString = "d";
			EditFormat.FormatType = FormatType.DateTime;
			EditFormat.FormatString = "d";
			MinValue = DateTime.MinValue;
			MaxValue = DateTime.MaxValue;
		}
		public DateTime MinValue { get; set; }
		public DateTime MaxValue { get; set; }
		internal override Type DefaultEditorType { get { return typeof(DateEdit); } }
	}

	public partial class RepositoryItemProgressBar : RepositoryItem
	{
		int minimum, maximum = 100, step = 10;
		bool showTitle, percentView = true;
		Color startColor = Color.Empty, endColor = Color.Empty;
		ProgressViewStyle progressViewStyle;
		ViewStyle style;
		public int Minimum { get { return minimum; } set { minimum = value; OnPropertiesChanged(); } }
		public int Maximum { get { return maximum; } set { maximum = value; OnPropertiesChanged(); } }
		public int Step { get { return step; } set { step = value; } }
		public bool ShowTitle { get { return showTitle; } set { showTitle = value; OnPropertiesChanged(); } }
		public bool PercentView { get { return percentView; } set { percentView = value; OnPropertiesChanged(); } }
		public Color StartColor { get { return startColor; } set { startColor = value; OnPropertiesChanged(); } }
		public Color EndColor { get { return endColor; } set { endColor = value; OnPropertiesChanged(); } }
		public ProgressViewStyle ProgressViewStyle { get { return progressViewStyle; } set { progressViewStyle = value; OnPropertiesChanged(); } }
		public ViewStyle Style { get { return style; } set { style = value; OnPropertiesChanged(); } }
		internal override Type DefaultEditorType { get { return typeof(ProgressBarControl); } }
	}
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>Date editor settings that show and edit the time as well as the date.</summary>
	public partial class RepositoryItemDateTimeEdit : RepositoryItemDateEdit
	{
		public RepositoryItemDateTimeEdit()
		{
			DisplayFormat.FormatString = "G";
			EditFormat.FormatString = "G";
		}
		internal override Type DefaultEditorType { get { return typeof(DateEdit); } }
	}

	/// <summary>Settings of an editor for time spans (text such as "1.02:03:04").</summary>
	public partial class RepositoryItemTimeSpanEdit : RepositoryItemTextEdit
	{
		internal override Type DefaultEditorType { get { return typeof(TimeSpanEdit); } }
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			if (editValue is TimeSpan && (format == null || format.IsEmpty)) return ((TimeSpan)editValue).ToString();
			return base.GetDisplayText(format, editValue);
		}
	}
}

namespace DevExpress.XtraEditors
{
	using DevExpress.XtraEditors.Repository;

	/// <summary>A text editor whose value is a TimeSpan (typed text that is not one is kept as text until it is).</summary>
	public partial class TimeSpanEdit : TextEdit
	{
		public new RepositoryItemTimeSpanEdit Properties { get { return (RepositoryItemTimeSpanEdit)base.Properties; } }
		protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTimeSpanEdit(); }
		internal override void TakeText()
		{
			TimeSpan ts;
			string t = textBox.Text.Trim();
			if (t.Length == 0) EditValue = null;
			else if (TimeSpan.TryParse(t, out ts)) EditValue = ts;
		}
		public override bool DoValidate()
		{
			TimeSpan ts;
			string t = textBox.Text.Trim();
			if (t.Length > 0 && !TimeSpan.TryParse(t, out ts)) { ErrorText = "Invalid time span"; return false; }
			return base.DoValidate();
		}
	}
}
