using System;
using System.Xml;

namespace JallaRel.DbTools.Wizards.DataExport
{
  /// <summary>
  /// Страница окончания работы мастера экспорта.
  /// </summary>
  public class ExportFinishPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
  {
    private System.Windows.Forms.Label lbResult;
    private System.Windows.Forms.CheckBox chkOpen;

    #region IWizardPage Members
    //--------------------------------------------------------------------------
    /// <summary>
    /// Заголовок страницы.
    /// </summary>
    public string Caption
    {
      get { return SR.ExportFinishPage_Caption; }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Описание страницы.
    /// </summary>
    public string Description
    {
      // The description has a placeholder filled with the wizard's finish button text.
      get { return String.Format(SR.ExportFinishPage_Description,
        SR.DdlWizard_FinishText); }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Текст по ключу контекстной справки для страницы.
    /// </summary>
    public string HelpKeyword
    {
      get { return CommonHelpKeywords.ExportFinishPage; }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Признак того, что на этой странице введены все необходимые
    /// данные, и можно завершать работу мастера.
    /// </summary>
    public bool CanContinue
    {
      get { return true; }
    }
    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    /// <summary>
    /// Выполняет собственную инициализацию страницы на основе состояния
    /// мастера.
    /// </summary>
    /// <param name="wizard">
    /// Мастер, который отображает страницу.
    /// </param>
    public void LoadState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      // A null error message means the export succeeded; only then can the produced file be
      // opened.
      if (exportWizard.ExportErrorMessage == null)
      {
        this.lbResult.Text = SR.ExportFinishPage_ExportSuccessMsg;

        chkOpen.Enabled = true;
        chkOpen.Checked = exportWizard.OpenResult;
      }
      else
      {
        this.lbResult.Text = exportWizard.ExportErrorMessage;

        // An abort message is shown as it is, while other errors get the failure prefix put in
        // front.
        if (lbResult.Text != SR.ExportWizard_ExportAbortedMsg)
          this.lbResult.Text = SR.ExportFinishPage_ExportFailMsg + 
            lbResult.Text;
        
        // After a failure the box is cleared before disabling it, so SaveState stores false and no
        // open is requested.
        chkOpen.Checked = false;
        chkOpen.Enabled = false;
      }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Выполняет сбор информации с этой страницы о данных,
    /// вводимых пользователем.
    /// </summary>
    /// <param name="wizard">
    /// Мастер, который отображает страницу.
    /// </param>
    public void SaveState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      // The checkbox state is passed back to the wizard as the choice to open the result.
      exportWizard.OpenResult = chkOpen.Checked;
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Загружает состояние страницы из указанного XML-файла.
    /// </summary>
    /// <param name="reader">Xml-reader.</param>
    public void LoadFromXml(System.Xml.XmlTextReader reader)
    {
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Сохраняет настройки страницы в XML-файл.
    /// </summary>
    /// <param name="writer">Xml-writer.</param>
    public void SaveToXml(System.Xml.XmlTextWriter writer)
    {
    }
    //--------------------------------------------------------------------------
    #endregion

    #region Events Members
    //--------------------------------------------------------------------------
    // Событие "CanContinueChanged"
    //
    public event EventHandler CanContinueChanged;

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (CanContinueChanged != null)
      {
        CanContinueChanged(this, e);
      }
    }
    //--------------------------------------------------------------------------
    /// <summary>
    /// Событие "ImmediateChanges"
    /// </summary>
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
    public ExportFinishPage()
    {
      InitializeComponent();
      InitializeLocalization();
    }
    #endregion

    #region Private Methods
    //--------------------------------------------------------------------------
    #region -- Localization --
    // Localization
    //--------------------------------------------------------------------------
    // Localizes all text strings and controls properties
    private void InitializeLocalization()
    {
      chkOpen.Text = WizardsRes.ExportFinishPage_chkOpenText;
    }
    #endregion
    //--------------------------------------------------------------------------
    private void InitializeComponent()
    {
      this.lbResult = new System.Windows.Forms.Label();
      this.chkOpen = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // lbResult
      // 
      this.lbResult.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbResult.Location = new System.Drawing.Point(40, 16);
      this.lbResult.Name = "lbResult";
      this.lbResult.Size = new System.Drawing.Size(377, 75);
      this.lbResult.TabIndex = 1;
      // 
      // chkOpen
      // 
      this.chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkOpen.Location = new System.Drawing.Point(60, 100);
      this.chkOpen.Name = "chkOpen";
      this.chkOpen.Size = new System.Drawing.Size(370, 24);
      this.chkOpen.TabIndex = 0;
      // 
      // ExportFinishPage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                   this.chkOpen,
                                                   this.lbResult});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ExportFinishPage";
      this.Size = new System.Drawing.Size(495, 268);
      this.ResumeLayout(false);

    }
    #endregion
  }
} // namespace JallaRel.DbTools.Wizards.DataExport
