/*
 * Wizard page that lets the user choose which columns of the wizard's ExportView are exported.
 * LoadState fills a checked list with one item per grid column, in collection order, and checks
 * each item whose column is visible. SaveState walks the list by the same index and writes
 * VisibleIndex back to the columns. The select-all and unselect-all buttons and the list's
 * SelectedValueChanged handler all go through CheckSelection. It keeps canContinue true only while
 * at least one item is checked and raises CanContinueChanged when the value flips.
 */
using System;
using System.Xml;

using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace JallaRel.DbTools.Wizards.DataExport
{
  /// <summary>
  /// Страница выбора колонок для экспорта.
  /// </summary>
  public class ExportColumnsPage : ScalableControl, IWizardPage
  {
    private System.Windows.Forms.CheckedListBox chkColumns;
    private System.Windows.Forms.Button btSelect;
    private System.Windows.Forms.Button btUnselect;
    private System.Windows.Forms.Label lbColumns;

    // Разрешается ли завершение работы мастера
    private bool canContinue = true;

    #region IWizardPage Members
    /// <summary>
    /// Заголовок страницы.
    /// </summary>
    public string Caption
    {
      get { return SR.ExportColumnsPage_Caption; }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Описание страницы.
    /// </summary>
    public string Description
    {
      get { return SR.ExportColumnsPage_Description; }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Текст по ключу контекстной справки для страницы.
    /// </summary>
    public string HelpKeyword
    {
      get { return CommonHelpKeywords.ExportColumnsPage; }
    }
    //--------------------------------------------------------------------------
    public bool CanContinue
    {
      // False while no column is checked, so the wizard cannot finish with nothing to export;
      // CheckSelection updates it.
      get { return canContinue; }
    }
    //--------------------------------------------------------------------------
    public void LoadState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      // The list is cleared first, so a repeated visit rebuilds it rather than appending a second
      // copy of every column.
      chkColumns.Items.Clear();

      foreach (GridColumn column in exportWizard.ExportView.Columns)
      {
        // A VisibleIndex of -1 marks a hidden column; any value of 0 or more counts as visible, so
        // that item starts checked.
        chkColumns.Items.Add(column.Caption, column.VisibleIndex > -1);
      }
    }
    //--------------------------------------------------------------------------
    public void SaveState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      // Item i is taken to be column i, which holds because LoadState added the items in the same
      // Columns order. Checked columns get consecutive visible positions in list order and
      // unchecked ones are hidden: checks [on, off, on] give VisibleIndex 0, -1, 1.
      int index = -1;
      for (int i = 0; i < chkColumns.Items.Count; i++)
      {
        if (chkColumns.GetItemChecked(i))
        {
          exportWizard.ExportView.Columns[i].VisibleIndex = ++index;
        }
        else
        {
          exportWizard.ExportView.Columns[i].VisibleIndex = -1;
        }
      }
    }
    //--------------------------------------------------------------------------
    public void LoadFromXml(XmlTextReader reader)
    {
    }
    //--------------------------------------------------------------------------
    public void SaveToXml(XmlTextWriter writer)
    {
    }
    #endregion

    #region Events Members
    public event EventHandler CanContinueChanged;

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (CanContinueChanged != null)
      {
        CanContinueChanged(this, e);
      }
    }
    //--------------------------------------------------------------------------
    public event EventHandler ImmediateChanges;

    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (ImmediateChanges != null)
      {
        ImmediateChanges(this, e);
      }
    }
    #endregion

    #region Public Members
    /// <summary>
    /// Создает и инициализирует страницу.
    /// </summary>
    public ExportColumnsPage()
    {
      // InitializeLocalization sets the texts of the buttons and the label, so it must run after
      // InitializeComponent has created them.
      InitializeComponent();
      InitializeLocalization();
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Выполняет необходимые действия при изменении значения свойства
    /// Checked кнопок "Выделить все" и "Снять выделение со всех".
    /// </summary>
    /// <param name="sender">Объект, инициировавший событие.</param>
    /// <param name="e">Параметры события.</param>
    private void SelectionChanged(object sender, EventArgs e)
    {
      for (int i = 0; i < chkColumns.Items.Count; i++)
      {
        // Both buttons share this handler and the sender decides the state: btSelect checks every
        // item, and btUnselect clears every item.
        chkColumns.SetItemChecked(i, sender == btSelect);
      }

      // CheckSelection gets the same flag here without rescanning the list, since every item was
      // just set to it.
      CheckSelection(sender == btSelect);
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Обрабатывает изменение выделения колонок в контроле-списке.
    /// </summary>
    /// <param name="sender">Объект, инициировавший событие.</param>
    /// <param name="e">Параметры события.</param>
    private void CheckedListValueChanged(object sender, EventArgs e)
    {
      // The scan stops at the first checked item; only when it finds none does the page report
      // that it cannot continue.
      for (int i = 0; i < chkColumns.Items.Count; i++)
      {
        if (chkColumns.GetItemChecked(i))
        {
          CheckSelection(true);
          return;
        }
      }

      CheckSelection(false);
    }
    #endregion

    #region Private Methods
    private void CheckSelection(bool selected)
    {
      // The event is raised only on a real change, so repeated clicks with the same outcome don't
      // notify the wizard again.
      if (canContinue == selected)
        return;

      canContinue = selected;
      OnCanContinueChanged(EventArgs.Empty);
    }
    //--------------------------------------------------------------------------
    #region Localization
    // Localization
    //--------------------------------------------------------------------------
    // Localizes all text strings and controls properties
    private void InitializeLocalization()
    {
      btSelect.Text = WizardsRes.ExportColumnsPage_btSelectText;
      btUnselect.Text = WizardsRes.ExportColumnsPage_btUnselectText;
      lbColumns.Text = WizardsRes.ExportColumnsPage_lbColumnsText;
    }
    #endregion
    //--------------------------------------------------------------------------
    private void InitializeComponent()
    {
      this.chkColumns = new System.Windows.Forms.CheckedListBox();
      this.btSelect = new System.Windows.Forms.Button();
      this.btUnselect = new System.Windows.Forms.Button();
      this.lbColumns = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // chkColumns
      // 
      this.chkColumns.CheckOnClick = true;
      this.chkColumns.Location = new System.Drawing.Point(16, 32);
      this.chkColumns.Name = "chkColumns";
      this.chkColumns.Size = new System.Drawing.Size(345, 212);
      this.chkColumns.TabIndex = 1;
      this.chkColumns.SelectedValueChanged += new System.EventHandler(this.CheckedListValueChanged);
      // 
      // btSelect
      // 
      this.btSelect.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btSelect.Location = new System.Drawing.Point(384, 32);
      this.btSelect.Name = "btSelect";
      this.btSelect.Size = new System.Drawing.Size(89, 23);
      this.btSelect.TabIndex = 2;
      this.btSelect.Click += new System.EventHandler(this.SelectionChanged);
      // 
      // btUnselect
      // 
      this.btUnselect.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btUnselect.Location = new System.Drawing.Point(384, 64);
      this.btUnselect.Name = "btUnselect";
      this.btUnselect.Size = new System.Drawing.Size(89, 23);
      this.btUnselect.TabIndex = 3;
      this.btUnselect.Click += new System.EventHandler(this.SelectionChanged);
      // 
      // lbColumns
      // 
      this.lbColumns.AutoSize = true;
      this.lbColumns.Location = new System.Drawing.Point(16, 12);
      this.lbColumns.Name = "lbColumns";
      this.lbColumns.Size = new System.Drawing.Size(51, 14);
      this.lbColumns.TabIndex = 0;
      // 
      // ExportColumnsPage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                   this.btUnselect,
                                                   this.btSelect,
                                                   this.chkColumns,
                                                   this.lbColumns});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ExportColumnsPage";
      this.Size = new System.Drawing.Size(495, 268);
      this.ResumeLayout(false);

    }
    #endregion
  }
} // namespace JallaRel.DbTools.Wizards.DataExport
