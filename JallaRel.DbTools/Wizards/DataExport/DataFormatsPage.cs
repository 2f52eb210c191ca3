/*
 * Provides a page of the data export wizard where the user sets display format strings for seven
 * kinds of value and picks, for each visible grid column, which kind it is exported as. Seven
 * FormatInfo fields hold the current formats. The constructor seeds them from fixed patterns and
 * the current culture, then copies them into the text boxes. LoadState fills a table of visible
 * export columns, each with a guessed kind. SaveState first copies the text boxes back into the
 * FormatInfos, then applies the chosen kind's format to each export column. SaveToXml writes the
 * FormatInfos, while LoadFromXml writes into the text boxes, so loaded formats take effect only at
 * the next SaveState.
 */
using System;
using System.Data;
using System.Xml;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Globalization;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	/// <summary>
	/// Implements IWizardPage. LoadState and SaveState exchange column formats with a
	/// DataExportWizard, and the XML pair persists only the seven format strings.
	/// </summary>
	public class DataFormatsPage: ScalableControl, IWizardPage
	{
	  /// <summary>
	  /// Holds one FormatInfo per value kind, each pairing a FormatType with a FormatString.
	  /// SaveToXml writes from these objects, GetFormatType matches existing column formats against
	  /// them, and SaveState copies them onto export columns.
	  /// </summary>
	  private DevExpress.Utils.FormatInfo intFormat = new FormatInfo();
	  private DevExpress.Utils.FormatInfo floatFormat = new FormatInfo();
	  private DevExpress.Utils.FormatInfo currFormat = new FormatInfo();
	  private DevExpress.Utils.FormatInfo boolFormat = new FormatInfo();
	  private DevExpress.Utils.FormatInfo dateFormat = new FormatInfo();
	  private DevExpress.Utils.FormatInfo timeFormat = new FormatInfo();
	  private DevExpress.Utils.FormatInfo dtFormat = new FormatInfo();
	  /// <summary>
	  /// GetFormatInfo returns this object for "String" and any unknown kind. Nothing here changes
	  /// it, so assigning it to a column gives that column the settings of a freshly constructed
	  /// FormatInfo.
	  /// </summary>
	  private FormatInfo stNullFormat = new FormatInfo();
	  private System.Windows.Forms.Label lbDateTime;
	  private System.Windows.Forms.Label lbBool;
	  private System.Windows.Forms.Label lbFloat;
	  private System.Windows.Forms.Label lbCurrency;
	  private System.Windows.Forms.Label lbDate;
	  private System.Windows.Forms.Label lbTime;
	  private System.Windows.Forms.Label lbInteger;
	  private System.Windows.Forms.TextBox edBool;
	  private System.Windows.Forms.TextBox edDateTime;
	  private System.Windows.Forms.TextBox edCurrency;
	  private System.Windows.Forms.TextBox edFloat;
	  private System.Windows.Forms.TextBox edInteger;
	  private System.Windows.Forms.TextBox edTime;
	  private System.Windows.Forms.TextBox edDate;
	  /// <summary>
	  /// Grid on the columns tab. LoadState binds it to a DataTable of column id, caption and
	  /// chosen kind, and typesEdit is the editor for the kind cell.
	  /// </summary>
	  private DevExpress.XtraGrid.GridControl gcColTypes;
	  private DevExpress.XtraGrid.Views.Grid.GridView colView;
	  private DevExpress.XtraGrid.Columns.GridColumn nameColumn;
	  private DevExpress.XtraGrid.Columns.GridColumn typeColumn;
	  private DevExpress.XtraEditors.Repository.RepositoryItemComboBox typesEdit;
	  private JallaRel.DbTools.Wizards.DataExport.DataFormatWizardTabPage tpFormats;
      private JallaRel.DbTools.Wizards.DataExport.DataFormatWizardTabPage tpColumns;
      private Crownwood.DotNetMagic.Controls.TabControl tabControl;

		public event EventHandler CanContinueChanged;

    public event EventHandler ImmediateChanges;

		public DataFormatsPage()
		{
			// The order of these calls matters. InitializeComponents creates the labels, grid
			// columns and text boxes that InitializeResources captions and PrepareFormatInfos
			// fills, so calling either of those earlier would hit null fields.
			InitializeComponents();
      InitializeResources();
      // Replaces the Office2003 style set in InitializeComponents with the style taken from
      // ServiceManager.Windows.Style.
      tabControl.Style = WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
      PrepareFormatInfos();
		}

    #region IWizardPage Members

	  public string Caption
	  {
	    get
	    {
	      return SR.DataFormatsPage_Caption;
	    }
	  }

	  public string Description
	  {
	    get
	    {
	      return SR.DataFormatsPage_Description;
	    }
	  }

	  public string HelpKeyword
	  {
		  get
		  {
			  return CommonHelpKeywords.ExportDataFormatPage;
		  }
	  }

	  /// <summary>
	  /// Always returns true, whatever formats are entered.
	  /// </summary>
	  public bool CanContinue
	  {
	    get
	    {
	      return true;
	    }
	  }

	  /// <summary>
	  /// Rebuilds the column table on every call, because a new DataTable replaces the grid's data
	  /// source and discards earlier choices on the columns tab. Returns without touching the grid
	  /// when the wizard is not a DataExportWizard.
	  /// </summary>
	  public void LoadState(IWizard wizard)
	  {
		  DataExportWizard exportWizard = wizard as DataExportWizard;
		  if (exportWizard == null)
			  return;

		  DataTable types = new DataTable();
		  // Holds the column's AbsoluteIndex, which SaveState uses to find the same column in
		  // ExportView.Columns.
		  types.Columns.Add(new DataColumn("id", typeof(Int32)));
		  // The caption and kind columns are named by localized resource strings. The FieldNames
		  // set below and the lookup in SaveState use the same strings, so all three must stay in
		  // step.
		  types.Columns.Add(new DataColumn(SR.DataFormatsPage_ColumnTitle, typeof(String)));
		  types.Columns.Add(new DataColumn(SR.DataFormatsPage_TypeTitle, typeof(String)));
		  gcColTypes.DataSource = types;
		  nameColumn.FieldName = SR.DataFormatsPage_ColumnTitle;
		  typeColumn.FieldName = SR.DataFormatsPage_TypeTitle;

		  foreach (GridColumn dataColumn in exportWizard.ExportView.Columns)
		  {
			  // Exclude invisible columns
			  if (dataColumn.VisibleIndex <= -1)
				  continue;
			  // LoadDataRow on a table with no primary key adds a new row and accepts it at once.
			  // Example: a visible column at AbsoluteIndex 3 captioned Price, whose FormatString
			  // equals currFormat's, gives the row {3, "Price", "Currency"}.
			  types.LoadDataRow(new object[3] { dataColumn.AbsoluteIndex, dataColumn.Caption, GetFormatType(dataColumn) }, true);
		  }

	  }

	  public void SaveState(IWizard wizard)
	  {
      // Runs before the wizard check, so edits in the text boxes reach the FormatInfos, and
      // therefore SaveToXml, even when no export wizard is supplied.
      UpdateFormatInfos();

      DataExportWizard exportWizard = wizard as DataExportWizard;
		  if (exportWizard == null)
			  return;

		  // Assumes LoadState has already bound a DataTable. Rows are read by view position, which
		  // matches table order because sorting, grouping and filtering are turned off on colView.
		  DataTable types = gcColTypes.DataSource as DataTable;
		  for (int i = 0; i < colView.RowCount; i++)
		  {
			  int index = (int)types.Rows[i]["id"];
			  string strType = (string)types.Rows[i][SR.DataFormatsPage_TypeTitle];
			  // "String" and unknown kinds resolve to stNullFormat.
			  FormatInfo formatInfo = GetFormatInfo(strType);
			  // Copies the three DisplayFormat settings one by one from the shared FormatInfo.
			  // Example: a row with id 3 and kind "Float" gives column 3 the Numeric type and the
			  // current float string, such as "#,##0.0##".
			  exportWizard.ExportView.Columns[index].DisplayFormat.FormatType = formatInfo.FormatType;
			  exportWizard.ExportView.Columns[index].DisplayFormat.Format = formatInfo.Format;
			  exportWizard.ExportView.Columns[index].DisplayFormat.FormatString = formatInfo.FormatString;
		  }
	  }

	  /// <summary>
	  /// Expects the next node read to be the DataFormats element and throws ArgumentException
	  /// otherwise. Each child element named by one of the seven known names copies its format
	  /// attribute into the matching text box, which is found by its control Name on tpFormats.
	  /// Other names are skipped, and element order does not matter.
	  /// </summary>
	  public void LoadFromXml(XmlTextReader reader)
	  {
			if ((!reader.Read()) || (reader.Name != "DataFormats"))
				throw new ArgumentException("Second subitem of the Root must be 'DataFormats'");

			// Stops at the first end element. Children written by SaveToXml have no content and
			// close themselves, so for that input the first end element met is the closing
			// DataFormats tag.
			while (reader.Read())
			{
				// Only the text boxes change here. The FormatInfos, and so GetFormatType and
				// SaveToXml, keep the old strings until SaveState calls UpdateFormatInfos.
				if (reader.Name == "DateFormat")
					tpFormats.Controls["edDate"].Text = reader.GetAttribute("format");
				if (reader.Name == "TimeFormat")
					tpFormats.Controls["edTime"].Text = reader.GetAttribute("format");
				if (reader.Name == "DateTimeFormat")
					tpFormats.Controls["edDateTime"].Text = reader.GetAttribute("format");
				if (reader.Name == "IntegerFormat")
					tpFormats.Controls["edInteger"].Text = reader.GetAttribute("format");
				if (reader.Name == "FloatFormat")
					tpFormats.Controls["edFloat"].Text = reader.GetAttribute("format");
				if (reader.Name == "CurrencyFormat")
					tpFormats.Controls["edCurrency"].Text = reader.GetAttribute("format");
				if (reader.Name == "BooleanFormat")
					tpFormats.Controls["edBool"].Text = reader.GetAttribute("format");

				if (reader.NodeType == XmlNodeType.EndElement)
					break;
			}
	  }

		/// <summary>
		/// Writes one DataFormats element holding seven empty elements, each with a format
		/// attribute, for example &lt;IntegerFormat format="#,##0" /&gt;. The strings come from the
		/// FormatInfos, not the text boxes, so unsaved edits are left out until SaveState has run.
		/// The enclosing root element is left open for the caller.
		/// </summary>
		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("DataFormats");
			
			writer.WriteStartElement("IntegerFormat");
			writer.WriteAttributeString("format", this.intFormat.FormatString);
			writer.WriteEndElement();

			writer.WriteStartElement("FloatFormat");
			writer.WriteAttributeString("format", this.floatFormat.FormatString);
			writer.WriteEndElement();

			writer.WriteStartElement("CurrencyFormat");
			writer.WriteAttributeString("format", this.currFormat.FormatString);
			writer.WriteEndElement();

			writer.WriteStartElement("BooleanFormat");
            writer.WriteAttributeString("format", this.boolFormat.FormatString);
			writer.WriteEndElement();

			writer.WriteStartElement("DateFormat");
			writer.WriteAttributeString("format", this.dateFormat.FormatString);
			writer.WriteEndElement();

			writer.WriteStartElement("TimeFormat");
			writer.WriteAttributeString("format", this.timeFormat.FormatString);
			writer.WriteEndElement();

			writer.WriteStartElement("DateTimeFormat");
			writer.WriteAttributeString("format", this.dtFormat.FormatString);
			writer.WriteEndElement();
				
			writer.WriteEndElement();
			// Pushes the buffered elements to the underlying writer before returning.
			writer.Flush();
		}

    #endregion

	  /// <summary>
	  /// Invokes CanContinueChanged with this page as sender and does nothing when no handler is
	  /// attached.
	  /// </summary>
	  protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (this.CanContinueChanged != null)
				this.CanContinueChanged(this, e);
		}

    /// <summary>
    /// Same pattern as OnCanContinueChanged, for ImmediateChanges.
    /// </summary>
    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (this.ImmediateChanges != null)
      {
        this.ImmediateChanges(this, e);
      }
    }

	  /// <summary>
	  /// Seeds the seven FormatInfos, then mirrors each string into its text box, so both start out
	  /// equal.
	  /// </summary>
	  private void PrepareFormatInfos()
	  {
		  this.intFormat.FormatType = FormatType.Numeric;
		  // Example: 1234567 shows as "1,234,567". The group separator comes from the culture at
		  // display time.
		  this.intFormat.FormatString = "#,##0";
		  
      this.floatFormat.FormatType = FormatType.Numeric;
		  // Shows at least one and up to three decimals: 1234.5 gives "1,234.5" and 1234.56789
		  // gives "1,234.568".
		  this.floatFormat.FormatString = "#,##0.0##";

      this.currFormat.FormatType = FormatType.Numeric;
		  // Shows two fixed decimals, so 1234.5 gives "1,234.50" before the symbol is added below.
		  this.currFormat.FormatString = "#,##0.00";
		  // The currency symbol is placed by the current culture's positive pattern: 0 gives "$n",
		  // 1 "n$", 2 "$ n" and 3 "n $". For example, the symbol "€" with pattern 3 gives
		  // "#,##0.00 €". Any other pattern value leaves the string without a symbol.
		  switch(NumberFormatInfo.CurrentInfo.CurrencyPositivePattern)
		  {
			  case 0:
				  this.currFormat.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + this.currFormat.FormatString;
				  break;
			  case 1:
				  this.currFormat.FormatString += NumberFormatInfo.CurrentInfo.CurrencySymbol;
				  break;
			  case 2:
				  this.currFormat.FormatString = NumberFormatInfo.CurrentInfo.CurrencySymbol + " " + this.currFormat.FormatString;
				  break;
			  case 3:
				  this.currFormat.FormatString += " " + NumberFormatInfo.CurrentInfo.CurrencySymbol;
				  break;
		  }
			
		  // Boolean values use a custom formatter object in Format together with the string "1;0",
		  // and SaveState copies both onto columns chosen as Boolean.
		  this.boolFormat.FormatType = FormatType.Custom;
		  this.boolFormat.Format = new BoolFormatInfo();
		  this.boolFormat.FormatString = "1;0";
		  

		  this.dateFormat.FormatType = FormatType.DateTime;
		  // Date and time strings follow the current culture. For en-US they are "M/d/yyyy", "h:mm
		  // tt" and "dddd, MMMM d, yyyy h:mm:ss tt".
		  this.dateFormat.FormatString = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
		  this.timeFormat.FormatType = FormatType.DateTime;
		  this.timeFormat.FormatString = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
		  this.dtFormat.FormatType = FormatType.DateTime;
		  this.dtFormat.FormatString = DateTimeFormatInfo.CurrentInfo.FullDateTimePattern;

      // Filling the text boxes requires InitializeComponents to have run first.
      this.edInteger.Text = this.intFormat.FormatString;
		  this.edFloat.Text = this.floatFormat.FormatString;
      this.edCurrency.Text = this.currFormat.FormatString;
		  this.edBool.Text = this.boolFormat.FormatString;
		  this.edDate.Text = this.dateFormat.FormatString;
		  this.edTime.Text = this.timeFormat.FormatString;
		  this.edDateTime.Text = this.dtFormat.FormatString;
	  }

	  /// <summary>
	  /// Guesses a kind by comparing the column's FormatString with each stored format in a fixed
	  /// order, so when two kinds share a string the earlier one wins. For example, if the
	  /// culture's short date and full date-time patterns were equal, the column would be reported
	  /// as Date. With no match, the method falls back to the column's data type.
	  /// </summary>
	  private string GetFormatType(GridColumn column)
	  {
	    if (column.DisplayFormat.FormatString == this.intFormat.FormatString)
	      return "Integer";
	    if (column.DisplayFormat.FormatString == this.floatFormat.FormatString)
	      return "Float";
	    if (column.DisplayFormat.FormatString == this.currFormat.FormatString)
	      return "Currency";
	    if (column.DisplayFormat.FormatString == this.dateFormat.FormatString)
	      return "Date";
	    if (column.DisplayFormat.FormatString == this.timeFormat.FormatString)
	      return "Time";
	    if (column.DisplayFormat.FormatString == this.dtFormat.FormatString)
	      return "DateTime";
	    if (column.DisplayFormat.FormatString == this.boolFormat.FormatString)
	      return "Boolean";

		  return GetFormatType(column.ColumnType);
	  }

	  /// <summary>
	  /// Maps a .NET type to a kind. Boolean, Single and Double are primitives, so their checks
	  /// must come before IsPrimitive, and the remaining primitives, such as Int32, Int64 and Char,
	  /// become Integer. Decimal is not primitive and is caught by the Float check. Currency, Date
	  /// and Time are never produced here, and any other type, including String, gives String.
	  /// </summary>
	  private string GetFormatType(Type type)
	  {
	    if (type == typeof(Boolean))
	      return "Boolean";
	    if (type == typeof(Single) || type == typeof(Double) || type == typeof(decimal))
	      return "Float";
	    if (type.IsPrimitive)
	      return "Integer";
	    if (type == typeof(DateTime))
	      return "DateTime";
	    return "String";
	  }

    /// <summary>
    /// Returns the shared FormatInfo for a kind name rather than a new one, so callers see later
    /// changes to it. "String" and any other name give stNullFormat.
    /// </summary>
    private FormatInfo GetFormatInfo(string name)
    {
      switch(name)
      {
        case "Integer" : return this.intFormat;
        case "Float" : return this.floatFormat;
        case "Currency" : return this.currFormat;
        case "Boolean" : return this.boolFormat;
        case "Date" : return this.dateFormat;
        case "Time" : return this.timeFormat;
        case "DateTime" : return this.dtFormat;
      }

      return this.stNullFormat;
    }

	  /// <summary>
	  /// Copies the text box contents into the FormatInfos as typed, without checking them, so an
	  /// empty box gives an empty FormatString. FormatType and Format keep the values
	  /// PrepareFormatInfos set.
	  /// </summary>
	  private void UpdateFormatInfos()
	  {
      this.intFormat.FormatString = this.edInteger.Text;
		  this.floatFormat.FormatString = this.edFloat.Text;
      this.currFormat.FormatString = this.edCurrency.Text;
      this.boolFormat.FormatString = this.edBool.Text;
      this.dateFormat.FormatString = this.edDate.Text;
      this.timeFormat.FormatString = this.edTime.Text;
      this.dtFormat.FormatString = this.edDateTime.Text;
	  }

	  /// <summary>
	  /// Builds the two-tab layout: tpFormats holds seven label and text box pairs, and tpColumns
	  /// holds the grid. The BeginInit and SuspendLayout calls defer initialization and layout
	  /// until the matching EndInit and ResumeLayout calls at the end, so they must stay paired.
	  /// </summary>
	  private void InitializeComponents() 
	  { 
		  this.edBool = new System.Windows.Forms.TextBox();
			this.edDateTime = new System.Windows.Forms.TextBox();
			this.edTime = new System.Windows.Forms.TextBox();
			this.edDate = new System.Windows.Forms.TextBox();
			this.edCurrency = new System.Windows.Forms.TextBox();
			this.edFloat = new System.Windows.Forms.TextBox();
			this.edInteger = new System.Windows.Forms.TextBox();
			this.lbDateTime = new System.Windows.Forms.Label();
			this.lbBool = new System.Windows.Forms.Label();
			this.lbFloat = new System.Windows.Forms.Label();
			this.lbCurrency = new System.Windows.Forms.Label();
			this.lbDate = new System.Windows.Forms.Label();
			this.lbTime = new System.Windows.Forms.Label();
			this.lbInteger = new System.Windows.Forms.Label();
			this.gcColTypes = new DevExpress.XtraGrid.GridControl();
			this.colView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.typeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
			this.typesEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
      this.tpFormats = new DataFormatWizardTabPage();
      this.tpColumns = new DataFormatWizardTabPage();
      ((System.ComponentModel.ISupportInitialize)(this.gcColTypes)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.colView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.typesEdit)).BeginInit();
			this.tabControl.SuspendLayout();
			this.tpFormats.SuspendLayout();
			this.tpColumns.SuspendLayout();
			this.SuspendLayout();

			// Fields sit in two columns at x 24 and 258, with rows 48 pixels apart and each label
			// 18 pixels above its box.
			this.lbInteger.AutoSize = true;
			this.lbInteger.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbInteger.Location = new System.Drawing.Point(24, 16);
			this.lbInteger.Name = "lbInteger";
			// Tab order runs down the left column (1 to 8) and then down the right column (9 to
			// 14).
			this.lbInteger.TabIndex = 1;
			
			this.edInteger.Location = new System.Drawing.Point(24, 34);
			// LoadFromXml finds the text boxes through tpFormats.Controls by these names, so the
			// names must not change.
			this.edInteger.Name = "edInteger";
			this.edInteger.Size = new System.Drawing.Size(145, 21);
			this.edInteger.TabIndex = 2;
			this.edInteger.Text = "";
			
			this.lbDate.AutoSize = true;
			this.lbDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDate.Location = new System.Drawing.Point(258, 16);
			this.lbDate.Name = "lbDate";
			this.lbDate.TabIndex = 9;
			
			this.edDate.Location = new System.Drawing.Point(258, 34);
			this.edDate.Name = "edDate";
			this.edDate.Size = new System.Drawing.Size(145, 21);
			this.edDate.TabIndex = 10;
			this.edDate.Text = "";
			
			this.lbFloat.AutoSize = true;
			this.lbFloat.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFloat.Location = new System.Drawing.Point(24, 64);
			this.lbFloat.Name = "lbFloat";
			this.lbFloat.TabIndex = 3;
			
			this.edFloat.Location = new System.Drawing.Point(24, 82);
			this.edFloat.Name = "edFloat";
			this.edFloat.Size = new System.Drawing.Size(145, 21);
			this.edFloat.TabIndex = 4;
			this.edFloat.Text = "";
			
			this.lbTime.AutoSize = true;
			this.lbTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTime.Location = new System.Drawing.Point(258, 64);
			this.lbTime.Name = "lbTime";
			this.lbTime.TabIndex = 11;
			
			this.edTime.Location = new System.Drawing.Point(258, 82);
			this.edTime.Name = "edTime";
			this.edTime.Size = new System.Drawing.Size(145, 21);
			this.edTime.TabIndex = 12;
			this.edTime.Text = "";
			
			this.lbCurrency.AutoSize = true;
			this.lbCurrency.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCurrency.Location = new System.Drawing.Point(24, 112);
			this.lbCurrency.Name = "lbCurrency";
			this.lbCurrency.TabIndex = 5;
			
			this.edCurrency.Location = new System.Drawing.Point(24, 130);
			this.edCurrency.Name = "edCurrency";
			this.edCurrency.Size = new System.Drawing.Size(145, 21);
			this.edCurrency.TabIndex = 6;
			this.edCurrency.Text = "";
			
			this.lbBool.AutoSize = true;
			this.lbBool.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBool.Location = new System.Drawing.Point(258, 112);
			this.lbBool.Name = "lbBool";
			this.lbBool.TabIndex = 13;
			
			this.edBool.Location = new System.Drawing.Point(258, 130);
			this.edBool.Name = "edBool";
			this.edBool.Size = new System.Drawing.Size(145, 21);
			this.edBool.TabIndex = 14;
			this.edBool.Text = "";
			
			this.lbDateTime.AutoSize = true;
			this.lbDateTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDateTime.Location = new System.Drawing.Point(24, 160);
			this.lbDateTime.Name = "lbDateTime";
			this.lbDateTime.TabIndex = 7;

			this.edDateTime.Location = new System.Drawing.Point(24, 178);
			this.edDateTime.Name = "edDateTime";
			// Width 379 makes this box span both columns, from x 24 to 403.
			this.edDateTime.Size = new System.Drawing.Size(379, 21);
			this.edDateTime.TabIndex = 8;
			this.edDateTime.Text = "";

		  this.gcColTypes.Dock = System.Windows.Forms.DockStyle.Fill;
		  this.gcColTypes.MainView = this.colView;
		  this.gcColTypes.Name = "gcColTypes";
		  // Registers typesEdit with the grid; it is assigned to typeColumn below.
		  this.gcColTypes.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                                                                                                           this.typesEdit});
		  this.gcColTypes.Size = new System.Drawing.Size(475, 225);
		  this.gcColTypes.TabIndex = 1;
		  this.gcColTypes.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                                                                                                    this.colView});
		  
		  this.colView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		  // Sorting, grouping, filtering and menus are switched off below, which keeps view row
		  // order equal to table row order for SaveState.
		  this.colView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                                                                                      this.nameColumn,
                                                                                      this.typeColumn});
		  this.colView.GridControl = this.gcColTypes;
		  this.colView.Name = "colView";
		  this.colView.OptionsBehavior.AutoUpdateTotalSummary = false;
		  this.colView.OptionsBehavior.KeepGroupExpandedOnSorting = false;
		  this.colView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseUp;
		  this.colView.OptionsCustomization.AllowFilter = false;
		  this.colView.OptionsCustomization.AllowGroup = false;
		  this.colView.OptionsCustomization.AllowSort = false;
		  this.colView.OptionsDetail.AllowZoomDetail = false;
		  this.colView.OptionsDetail.EnableMasterViewMode = false;
		  this.colView.OptionsDetail.SmartDetailExpand = false;
		  this.colView.OptionsHint.ShowCellHints = false;
		  this.colView.OptionsHint.ShowColumnHeaderHints = false;
		  this.colView.OptionsMenu.EnableColumnMenu = false;
		  this.colView.OptionsMenu.EnableFooterMenu = false;
		  this.colView.OptionsMenu.EnableGroupPanelMenu = false;
		  this.colView.OptionsPrint.ExpandAllGroups = false;
		  this.colView.OptionsPrint.PrintFooter = false;
		  this.colView.OptionsPrint.PrintGroupFooter = false;
		  this.colView.OptionsPrint.PrintHeader = false;
		  this.colView.OptionsPrint.PrintHorzLines = false;
		  this.colView.OptionsPrint.PrintVertLines = false;
		  this.colView.OptionsView.ShowDetailButtons = false;
		  this.colView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
		  this.colView.OptionsView.ShowGroupPanel = false;
		  this.colView.OptionsView.ShowIndicator = false;
		  
		  this.nameColumn.Name = "nameColumn";
		  // The caption column is display only, so the kind is the one editable cell in each row.
		  this.nameColumn.OptionsColumn.AllowEdit = false;
		  this.nameColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
		  this.nameColumn.OptionsColumn.AllowIncrementalSearch = false;
		  this.nameColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
		  this.nameColumn.OptionsColumn.AllowMove = false;
		  this.nameColumn.OptionsColumn.AllowSize = false;
		  this.nameColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
		  this.nameColumn.OptionsColumn.ReadOnly = true;
		  this.nameColumn.OptionsColumn.ShowInCustomizationForm = false;
		  this.nameColumn.Visible = true;
		  this.nameColumn.VisibleIndex = 0;
		  
		  this.typeColumn.ColumnEdit = this.typesEdit;
		  this.typeColumn.Name = "typeColumn";
		  this.typeColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
		  this.typeColumn.OptionsColumn.AllowIncrementalSearch = false;
		  this.typeColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
		  this.typeColumn.OptionsColumn.AllowMove = false;
		  this.typeColumn.OptionsColumn.AllowSize = false;
		  this.typeColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
		  this.typeColumn.OptionsColumn.ShowInCustomizationForm = false;
		  this.typeColumn.Visible = true;
		  this.typeColumn.VisibleIndex = 1;
		  
		  this.typesEdit.AutoHeight = false;
		  this.typesEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                              new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		  // These eight names are the kinds GetFormatType returns and GetFormatInfo accepts. A
		  // name changed here without changing those methods would send the column to
		  // stNullFormat.
		  this.typesEdit.Items.AddRange(new object[] {
                                                       "String",
                                                       "Integer",
                                                       "Float",
                                                       "Currency",
                                                       "Date",
                                                       "Time",
                                                       "DateTime",
                                                       "Boolean"});
		  this.typesEdit.Name = "typesEdit";
		  this.typesEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
		  // HideTextEditor lets the user only pick from the list, not type a name.
		  this.typesEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;

      // tabControl
      this.tabControl.AllowDragReorder = false;
      this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
      this.tabControl.BoldSelectedPage = false;
      this.tabControl.Dock = DockStyle.Fill;
      this.tabControl.IDEPixelBorder = true;
      this.tabControl.Location = new System.Drawing.Point(8, 8);
      this.tabControl.Name = "tabControl";
      this.tabControl.OfficeDockSides = false;
      this.tabControl.SelectedIndex = 1;
      this.tabControl.ShowArrows = false;
      this.tabControl.ShowClose = false;
      this.tabControl.Size = new System.Drawing.Size(479, 252);
      // The constructor replaces this style.
      this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
      this.tabControl.TabIndex = 14;
      this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                 this.tpFormats,
                                                                                 this.tpColumns});
      this.tabControl.TextTips = true;

			// tpFormats
			this.tpFormats.Controls.AddRange(new System.Windows.Forms.Control[] {
		  this.edDate,
			this.edTime,
			this.lbInteger,
			this.edDateTime,
			this.edCurrency,
			this.lbDateTime,
      this.lbTime,
			this.edFloat,
			this.edInteger,
			this.lbDate,
			this.edBool,
			this.lbCurrency,
			this.lbBool,
			this.lbFloat});
      this.tpFormats.ActiveGradientHighColor = Color.Empty;
      this.tpFormats.ActiveGradientLowColor = Color.Empty;
      this.tpFormats.ActiveTextColor = Color.Empty;
      this.tpFormats.Location = new System.Drawing.Point(2, 25);
      this.tpFormats.Name = "tpFormats";
      this.tpFormats.InactiveGradientHighColor = Color.Empty;
      this.tpFormats.Selected = true;
      this.tpFormats.InactiveGradientLowColor = Color.Empty;
      this.tpFormats.InactiveTextColor = Color.Empty;
      this.tpFormats.Size = new System.Drawing.Size(475, 225);
      this.tpFormats.TabIndex = 0;
      this.tpFormats.Visible = false;

      // tpColumns
      this.tpColumns.Controls.AddRange(new Control[] {
      this.gcColTypes});
      this.tpColumns.ActiveGradientHighColor = Color.Empty;
      this.tpColumns.ActiveGradientLowColor = Color.Empty;
      this.tpColumns.InactiveGradientHighColor = Color.Empty;
      this.tpColumns.InactiveGradientLowColor = Color.Empty;
      this.tpColumns.InactiveTextColor = Color.Empty;
      this.tpColumns.Location = new System.Drawing.Point(2, 25);
      this.tpColumns.Name = "tpColumns";
      this.tpColumns.ActiveTextColor = Color.Empty;
      this.tpColumns.Size = new System.Drawing.Size(475, 225);
      this.tpColumns.TabIndex = 0;
      this.tpColumns.Visible = false;

		  // DataFormatsPage
	    this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.tabControl});
			// Leaves 8 pixels of padding around the docked tab control.
			this.DockPadding.All = 8;
		  this.Location = new System.Drawing.Point(0, 72);
		  this.Name = "DataFormatsPage";
		  this.Size = new System.Drawing.Size(495, 268);

		  ((System.ComponentModel.ISupportInitialize)(this.gcColTypes)).EndInit();
		  ((System.ComponentModel.ISupportInitialize)(this.colView)).EndInit();
		  ((System.ComponentModel.ISupportInitialize)(this.typesEdit)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.tpFormats.ResumeLayout(false);
			this.tpColumns.ResumeLayout(false);
			this.ResumeLayout(false);
		} 

    /// <summary>
    /// Applies localized captions. The grid column captions set here are separate from the
    /// FieldNames that LoadState binds.
    /// </summary>
    private void InitializeResources()
    {
      this.lbDateTime.Text = WizardsRes.DataFormatsPage_lbDateTimeText;
	    this.lbBool.Text = WizardsRes.DataFormatsPage_lbBoolText;
	    this.lbFloat.Text = WizardsRes.DataFormatsPage_lbFloatText;
	    this.lbCurrency.Text = WizardsRes.DataFormatsPage_lbCurrencyText;
	    this.lbDate.Text = WizardsRes.DataFormatsPage_lbDateText;
	    this.lbTime.Text = WizardsRes.DataFormatsPage_lbTimeText;
	    this.lbInteger.Text = WizardsRes.DataFormatsPage_lbIntegerText;
      this.nameColumn.Caption = WizardsRes.DataFormatsPage_nameColumnCaption;
		  this.typeColumn.Caption = WizardsRes.DataFormatsPage_typeColumnCaption;
		  this.tpFormats.Text = WizardsRes.DataFormatsPage_tpFormatsTitle;
			this.tpColumns.Text = WizardsRes.DataFormatsPage_tpColumnsTitle;
    }
  }
}
