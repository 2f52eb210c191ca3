namespace JallaRel.DbTools.DbObjects
{
  #region Using directives

  using System;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.IntelliSense;
  using JallaRel.DbTools.Utils;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
	#endregion   

	#region class DuplicateDdlForm
  ///<summary>Implements window where one can edit the copy of the target object DDL.</summary>
	internal class DuplicateDdlForm : SizeableDialog
	{
    #region Control fields
    private System.Windows.Forms.Button btOk;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Panel pnBottom;
    private Control edDdlText;
    private System.Windows.Forms.Button btHelp;
    #endregion

    #region Private fields
    // Required designer variable.
    private System.ComponentModel.Container components = null;
    private CreateNewObject myCreateObject;
    #endregion

    #region Constructor and destructor
    public DuplicateDdlForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      InitializeResources();

      HelpKeyword = CommonHelpKeywords.DuplicateDdlForm;
    }

    public DuplicateDdlForm(string ddlText, CreateNewObject createObject, IDatabaseProviderObjectFactory factory) : this()
    {
      ITextEditor textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
      MiscUtils.SubstituteControl(textEditor, ref edDdlText, false);
      textEditor.HelpKeyword = CommonHelpKeywords.DuplicateDdlForm;

      SqlSyntaxParser parser = (SqlSyntaxParser)factory.CreateObject("SyntaxParser");
      parser.DocumentMoniker = "InplaceSqlEditor";
      textEditor.Parser = parser;

      DataConnectionSupport connectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport as DataConnectionSupport;
      if (connectionSupport != null)
      {
        (parser.CompletionRepository as SqlCompletionRepository).CodeCompletionProvider = connectionSupport.CompletionProvider;
      }
      
      myCreateObject = createObject;
      DdlText = ddlText;
      LayoutInfo = LayoutInfo.DuplicateDdlForm;
    }
    ///<summary>
    ///<para>Clean up any resources being used.</para>
    ///</summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if( components != null )
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Public properties
    ///<summary>Object creation script.</summary>
    public string DdlText
    {
      get { return edDdlText.Text; }
      set { edDdlText.Text = value; }
    }
    #endregion

    #region Windows controls designer-generated code
    private void InitializeComponent()
    {
      btOk = new System.Windows.Forms.Button();
      btCancel = new System.Windows.Forms.Button();
      pnBottom = new System.Windows.Forms.Panel();
      edDdlText = new System.Windows.Forms.RichTextBox();
      btHelp = new System.Windows.Forms.Button();
      pnBottom.SuspendLayout();
      SuspendLayout();
      // 
      // btOk
      // 
      btOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
      btOk.Location = new System.Drawing.Point(256, 13);
      btOk.Name = "btOk";
      btOk.TabIndex = 5;
      btOk.Click += new EventHandler(btOk_Click);
      // 
      // btCancel
      // 
      btCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      btCancel.Location = new System.Drawing.Point(336, 13);
      btCancel.Name = "btCancel";
      btCancel.TabIndex = 6;
      // 
      // pnBottom
      // 
      pnBottom.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      btCancel,
                                                                      btOk,
                                                                      btHelp});
      pnBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      pnBottom.Location = new System.Drawing.Point(0, 252);
      pnBottom.Name = "pnBottom";
      pnBottom.Size = new System.Drawing.Size(500, 48);
      pnBottom.TabIndex = 1;
      // 
      // edDdlText
      // 
      edDdlText.Dock = System.Windows.Forms.DockStyle.Fill;
      edDdlText.Name = "edDdlText";
      edDdlText.Size = new System.Drawing.Size(500, 252);
      edDdlText.TabIndex = 0;
      // 
      // btHelp
      // 
      btHelp.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
      btHelp.Location = new System.Drawing.Point(416, 13);
      btHelp.Name = "btHelp";
      btHelp.TabIndex = 7;
      btHelp.Click += new EventHandler(btHelp_Click);
      // 
      // DuplicateDdlForm
      // 
      AcceptButton = btOk;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      CancelButton = btCancel;
      ClientSize = new System.Drawing.Size(500, 300);
      Controls.AddRange(new System.Windows.Forms.Control[] {
                                                             edDdlText,
                                                             pnBottom});
      MinimumSize += new System.Drawing.Size(265, 250);
      Name = "DuplicateDdlForm";

      pnBottom.ResumeLayout(false);
      ResumeLayout(false);
    }
    #endregion; windows designer state

    #region Private methods
    private void InitializeResources()
    {
      btOk.Text = CommonRes.DuplicateDdlForm_btOkText;
      btCancel.Text = CommonRes.DuplicateDdlForm_btCancelText;
      btHelp.Text = CommonRes.DuplicateDdlForm_btHelpText;
      Text = CommonRes.DuplicateDdlForm_Text;
	}
    #endregion

    #region Control events handlers
    private void btOk_Click(object sender, EventArgs e)
    {
		try
		{
          myCreateObject(edDdlText.Text);
          DialogResult = DialogResult.OK;
        }
		catch (Exception ex)
		{
		  ServiceManager.Messages.ShowError(this, ex);
		}
    }

    private void btHelp_Click(object sender, EventArgs e)
    {
      ShowHelp();
    }
    #endregion
  }  
  #endregion
}
