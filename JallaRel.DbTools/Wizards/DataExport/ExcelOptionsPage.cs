/*
 * Wizard page for Excel export options. On the first LoadState it builds an ExportStyles set from
 * the wizard's ExportView, fills the edStyles list with the style names and selects the first one.
 * Later visits reuse the same styles. SaveState syncs border styles, and the XML methods pass the
 * reader or writer straight to styles, so LoadState with a DataExportWizard must run before any of
 * them.
 */
using System;
using System.Xml;


namespace JallaRel.DbTools.Wizards.DataExport
{
  /// <summary>
  /// Страница формата колонок для экспорта в Excel.
  /// </summary>
  public class ExcelOptionsPage: ExportOptionsControl, IWizardPage
  {
    public event System.EventHandler CanContinueChanged;
    public event System.EventHandler ImmediateChanges;

    #region IWizardPage Members
    //--------------------------------------------------------------------------
    /// <summary>
    /// Заголовок страницы.
    /// </summary>
    public string Caption
    {
      get { return SR.ExcelOptionsPage_Caption; }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Описание страницы.
    /// </summary>
    public string Description
    {
      get { return SR.ExcelOptionsPage_Description; }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Текст по ключу контекстной справки для страницы.
    /// </summary>
    public string HelpKeyword
    {
      get { return CommonHelpKeywords.ExportXlsOptionsPage; }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Признак того, что на этой странице введены все необходимые
    /// данные, и можно завершать работу мастера.
    /// </summary>
    public bool CanContinue
    {
      // Nothing on this page can be left incomplete, so the wizard may finish from here at any
      // time.
      get { return true; }
    }
    //--------------------------------------------------------------------------
    public void LoadState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      // The styles are built only once, so returning to the page keeps the styles and selection
      // already chosen instead of adding the names to the list a second time.
      if (styles == null)
      {
        styles = new ExportStyles(exportWizard.ExportView);
        edStyles.Items.AddRange(styles.GetNames());
        edStyles.SelectedIndex = 0;
      }
    }
    //--------------------------------------------------------------------------
    public void SaveState(IWizard wizard)
    {
      // Depends on styles having been created by an earlier LoadState with a DataExportWizard.
      styles.SyncBorderStyles();
    }
    //--------------------------------------------------------------------------
    public void LoadFromXml(XmlTextReader reader)
    {
      styles.LoadFromXml(reader);
      // After the styles are loaded, the selection goes back to the first style and UpdateStyle is
      // called for it.
      edStyles.SelectedIndex = 0;
      UpdateStyle();
    }
    //--------------------------------------------------------------------------
    public void SaveToXml(XmlTextWriter writer)
    {
      styles.WriteXml(writer);
    }
    #endregion

    #region Events Members
    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (CanContinueChanged != null)
      {
        CanContinueChanged(this, e);
      }
    }
    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (ImmediateChanges != null)
      {
        ImmediateChanges(this, e);
      }
    }
    #endregion
  }
} // namespace JallaRel.DbTools.Wizards.DataExport
