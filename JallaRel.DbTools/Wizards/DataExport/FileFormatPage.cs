/*
 * Implements the data-export wizard page where the user picks an output format (HTML, XML, Text or
 * Excel), a destination file and an optional template file. LoadState copies the wizard's export
 * options into the controls, and SaveState copies them back, then loads the named template through
 * the wizard. canRewrite is true only while the destination path came from the save dialog or from
 * the stored options; typing a path or switching format clears it. Switching format rewrites the
 * destination's extension. CanContinue tracks whether the destination box is non-empty and raises
 * CanContinueChanged when it flips.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class FileFormatPage : ScalableControl, IWizardPage
	{
		#region Designer Stuff
		private System.Windows.Forms.RadioButton btHtml;
		private System.Windows.Forms.RadioButton btXml;
		private System.Windows.Forms.RadioButton btText;
		private System.Windows.Forms.RadioButton btExcel;
		private System.Windows.Forms.Label lbPath;
		private System.Windows.Forms.Label lbTemplate;
		private System.Windows.Forms.Button btDestFile;
		private System.Windows.Forms.TextBox edDestFile;
		private System.Windows.Forms.TextBox edTempFile;
		private System.Windows.Forms.Button btTempFile;

		private void InitializeComponent()
		{
			this.btExcel = new System.Windows.Forms.RadioButton();
			this.btText = new System.Windows.Forms.RadioButton();
			this.btXml = new System.Windows.Forms.RadioButton();
			this.btHtml = new System.Windows.Forms.RadioButton();
			this.lbPath = new System.Windows.Forms.Label();
			this.btDestFile = new System.Windows.Forms.Button();
			this.edDestFile = new System.Windows.Forms.TextBox();
			this.lbTemplate = new System.Windows.Forms.Label();
			this.edTempFile = new System.Windows.Forms.TextBox();
			this.btTempFile = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btExcel
			// 
			this.btExcel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btExcel.Location = new System.Drawing.Point(59, 128);
			this.btExcel.Name = "btExcel";
			this.btExcel.Size = new System.Drawing.Size(80, 24);
			this.btExcel.TabIndex = 5;
			this.btExcel.CheckedChanged += new System.EventHandler(this.btFormat_CheckedChanged);

			// 
			// btText
			// 
			this.btText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btText.Location = new System.Drawing.Point(59, 160);
			this.btText.Name = "btText";
			this.btText.Size = new System.Drawing.Size(64, 24);
			this.btText.TabIndex = 6;
			this.btText.CheckedChanged += new System.EventHandler(this.btFormat_CheckedChanged);

			// 
			// btXml
			// 
			this.btXml.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btXml.Location = new System.Drawing.Point(59, 96);
			this.btXml.Name = "btXml";
			this.btXml.Size = new System.Drawing.Size(64, 24);
			this.btXml.TabIndex = 4;
			this.btXml.CheckedChanged += new System.EventHandler(this.btFormat_CheckedChanged);

			// 
			// btHtml
			// 
			this.btHtml.Checked = true;
			this.btHtml.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHtml.Location = new System.Drawing.Point(59, 64);
			this.btHtml.Name = "btHtml";
			this.btHtml.Size = new System.Drawing.Size(64, 24);
			this.btHtml.TabIndex = 3;
			this.btHtml.TabStop = true;
			this.btHtml.CheckedChanged += new System.EventHandler(this.btFormat_CheckedChanged);

			// 
			// lbPath
			// 
			this.lbPath.AutoSize = true;
			this.lbPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbPath.Location = new System.Drawing.Point(59, 8);
			this.lbPath.Name = "lbPath";
			this.lbPath.Size = new System.Drawing.Size(83, 14);
			this.lbPath.TabIndex = 0;
			// 
			// btDestFile
			// 
			this.btDestFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btDestFile.Location = new System.Drawing.Point(363, 24);
			this.btDestFile.Name = "btDestFile";
			this.btDestFile.Size = new System.Drawing.Size(73, 21);
			this.btDestFile.TabIndex = 2;
			this.btDestFile.Click += new System.EventHandler(this.btDestFile_Click);

			// 
			// edDestFile
			// 
			this.edDestFile.Location = new System.Drawing.Point(59, 24);
			this.edDestFile.Name = "edDestFile";
			this.edDestFile.Size = new System.Drawing.Size(297, 21);
			this.edDestFile.TabIndex = 1;
			this.edDestFile.Text = "";
			this.edDestFile.TextChanged += new System.EventHandler(this.edDestFile_TextChanged);
			// 
			// lbTemplate
			// 
			this.lbTemplate.AutoSize = true;
			this.lbTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTemplate.Location = new System.Drawing.Point(59, 208);
			this.lbTemplate.Name = "lbTemplate";
			this.lbTemplate.Size = new System.Drawing.Size(200, 14);
			this.lbTemplate.TabIndex = 7;
			// 
			// edTempFile
			// 
			this.edTempFile.Location = new System.Drawing.Point(59, 224);
			this.edTempFile.Name = "edTempFile";
			this.edTempFile.Size = new System.Drawing.Size(297, 21);
			this.edTempFile.TabIndex = 8;
			this.edTempFile.Text = "";
			// 
			// btTempFile
			// 
			this.btTempFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btTempFile.Location = new System.Drawing.Point(363, 224);
			this.btTempFile.Name = "btTempFile";
			this.btTempFile.Size = new System.Drawing.Size(73, 21);
			this.btTempFile.TabIndex = 9;
			this.btTempFile.Click += new System.EventHandler(this.btTempFile_Click);

			// 
			// FileFormatPage
			// 
			this.Controls.Add(this.edTempFile);
			this.Controls.Add(this.btTempFile);
			this.Controls.Add(this.lbTemplate);
			this.Controls.Add(this.edDestFile);
			this.Controls.Add(this.btDestFile);
			this.Controls.Add(this.lbPath);
			this.Controls.Add(this.btXml);
			this.Controls.Add(this.btHtml);
			this.Controls.Add(this.btExcel);
			this.Controls.Add(this.btText);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "FileFormatPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}
		#endregion

		private bool canContinue = true;

		private void SetCanContinue(bool A_0)
		{
			// Raises CanContinueChanged only on a real change, so repeated keystrokes in a
			// non-empty box fire no event.
			if (this.canContinue == A_0) 
				return;
			this.canContinue = A_0;
			OnCanContinueChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Set while wizard.LoadTemplate runs, so a nested SaveState call during that load does not
		/// start loading the template again.
		/// </summary>
		private bool loadingTemplate = false;

		private bool canRewrite = false;

		private ExportFormat CurrentFormat
		{
			get
			{
				// The radio buttons are mutually exclusive, so Excel is the fallback when none of
				// the first three is checked.
				if (btHtml.Checked)
					return ExportFormat.HTML;
				else if (btXml.Checked)
					return ExportFormat.XML;
				else if (btText.Checked)
					return ExportFormat.Text;
				else
					return ExportFormat.Excel;
			}
		}

		public FileFormatPage()
		{
			InitializeComponent();
			Localize();
		}

		public string Caption
		{
			get { return SR.FileFormatPage_Caption; }
		}

		public string Description
		{
			get { return SR.FileFormatPage_Description;}
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportFileFormatPage; }
		}

		public bool CanContinue
		{
			get { return canContinue; }
		}

		public void LoadState(IWizard wizard)
		{
			DataExportWizard v_wizard = wizard as DataExportWizard;
			// Checking a button fires btFormat_CheckedChanged, which rewrites the path's
			// extension; the file name is assigned afterwards so the stored name wins.
			if (v_wizard.Options.Format == ExportFormat.XML)
				btXml.Checked = true;
			else if (v_wizard.Options.Format == ExportFormat.Text)
				btText.Checked = true;
			else if (v_wizard.Options.Format == ExportFormat.Excel)
				btExcel.Checked = true;
			else
				btHtml.Checked = true;
			edDestFile.Text = v_wizard.Options.FileName;
			// Must follow the FileName assignment, because setting edDestFile.Text fires
			// edDestFile_TextChanged, which clears canRewrite.
			canRewrite = v_wizard.Options.CanRewrite;
			v_wizard.ChangeSequence = true;
		}

		public void SaveState(IWizard wizard)
		{
			DataExportWizard v_wizard = wizard as DataExportWizard;
			if (v_wizard == null)
				return;
			v_wizard.Options.FileName = edDestFile.Text;
			v_wizard.Options.CanRewrite = canRewrite;
			v_wizard.Options.Format = CurrentFormat;
			// An empty template box means no template is loaded; the options above are saved
			// either way.
			if (!loadingTemplate && edTempFile.Text != string.Empty)
			{
				try
				{
					loadingTemplate = true;
					wizard.LoadTemplate(edTempFile.Text);
				}
				catch (Exception e)
				{
					// DbToolsException passes through unchanged; any other failure is wrapped with
					// the localized "template not loaded" text before its own message, keeping the
					// original as inner exception.
					if (e is DbToolsException)
						throw;
					Exception v_exception = new Exception(SR.ExportWizard_TemplateNotLoaded + Environment.NewLine + e.Message, e);
					DbToolsException dbToolsException = new DbToolsException(v_exception.Message, v_exception);
					throw dbToolsException;
				}
				finally
				{
					// Always cleared, even when loading throws, so the next SaveState can try the
					// template again.
					loadingTemplate = false;
				}
			}
		}

		public void LoadFromXml(XmlTextReader reader)
		{
			// Reads one node and requires it to be an ExportFormat element; a missing name
			// attribute yields null, matches no case and reaches the throw below.
			if (!reader.Read() || reader.Name != "ExportFormat")
				throw new ArgumentException("First subitem of the Root must be 'ExportFormat'");
			string v_formatName = reader.GetAttribute("name");
			#region switch
			switch(v_formatName)
			{
				case "html":
					btHtml.Checked = true;
					return;
				case "xml":
					btXml.Checked = true;
					return;
				case "txt":
					btText.Checked = true;
					return;
				case "xls":
					btExcel.Checked = true;
					return;
			}
			#endregion
			throw new ArgumentException("'ExportFormat' element must have attribute 'name' with one of following values:\n\thtm\n\txml\n\ttxt\n\txls");
		}

		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("ExportFormat");
			// The attribute value comes from ExportOptions.GetExtension for the checked format.
			writer.WriteAttributeString("name", ExportOptions.GetExtension(CurrentFormat));
			writer.WriteEndElement();
			writer.Flush();
		}

		private void Localize()
		{
			btExcel.Text = WizardsRes.FileFormatPage_btExcelText;
			btText.Text = WizardsRes.FileFormatPage_btTextText;
			btXml.Text = WizardsRes.FileFormatPage_btXmlText;
			btHtml.Text = WizardsRes.FileFormatPage_btHtmlText;
			lbPath.Text = WizardsRes.FileFormatPage_lbPathText;
			btDestFile.Text = WizardsRes.FileFormatPage_btDestFileText;
			lbTemplate.Text = WizardsRes.FileFormatPage_lbTemplateText;
			btTempFile.Text = WizardsRes.FileFormatPage_btTempFileText;
		}

		private void btDestFile_Click(object A_0, EventArgs A_1)
		{
			SaveFileDialog v_saveFileDialog = new SaveFileDialog();
			v_saveFileDialog.RestoreDirectory = true;
			// Lets the user type a file in a folder that does not exist yet; InitialDirectory is
			// seeded from the current destination text.
			v_saveFileDialog.CheckPathExists = false;
			v_saveFileDialog.InitialDirectory = edDestFile.Text;
			// The filter matching the checked format comes first, with an any-file entry after it.
			if (btHtml.Checked)
				v_saveFileDialog.Filter = SR.HtmlFileFilter + "|" + GlossaryRes.AnyFileFilter;
			else if (btXml.Checked)
				v_saveFileDialog.Filter = SR.XmlFileFilter + "|" + GlossaryRes.AnyFileFilter;
			else if (btText.Checked)
				v_saveFileDialog.Filter = SR.TextFileFilter + "|" + GlossaryRes.AnyFileFilter;
			else if (btExcel.Checked)
				v_saveFileDialog.Filter = SR.MsExcelFileFilter + "|" + GlossaryRes.AnyFileFilter;
			if (v_saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				edDestFile.Text = v_saveFileDialog.FileName;
				// Set after the text is assigned, because that assignment fires
				// edDestFile_TextChanged, which resets canRewrite to false.
				canRewrite = true;
			}
		}

		private void edDestFile_TextChanged(object A_0, EventArgs A_1)
		{
			// A typed or changed path has not been confirmed through the dialog, so overwriting is
			// not assumed.
			canRewrite = false;
			SetCanContinue(edDestFile.Text.Length > 0);
		}

		private event EventHandler canContinueChanged;

		public event EventHandler CanContinueChanged
		{
			add
			{
				canContinueChanged += value;
			}
			remove
			{
				canContinueChanged -= value;
			}
		}

		private void btTempFile_Click(object A_0, EventArgs A_1)
		{
			OpenFileDialog v_openTemplateDlg = new OpenFileDialog();
			v_openTemplateDlg.Filter = SR.DateExportFileFilter;
			// The template must be an existing file.
			v_openTemplateDlg.CheckFileExists = true;
			v_openTemplateDlg.RestoreDirectory = true;
			v_openTemplateDlg.InitialDirectory = edTempFile.Text;
			if (v_openTemplateDlg.ShowDialog(this) == DialogResult.OK)
				edTempFile.Text = v_openTemplateDlg.FileName;
		}

		private event EventHandler immediateChanges;

		public event EventHandler ImmediateChanges
		{
			add
			{
				immediateChanges += value;
			} 
			remove
			{
				immediateChanges -= value;
			}
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (canContinueChanged != null)
				canContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (immediateChanges != null)
				immediateChanges(this, e);
		}

		/// <summary>
		/// Fires for both the button being unchecked and the one being checked. For "report.txt"
		/// with XML now checked, the text becomes "report" plus the extension GetExtension gives
		/// for XML. A path Path.ChangeExtension rejects with ArgumentException is left as typed.
		/// </summary>
		private void btFormat_CheckedChanged(object A_0, EventArgs A_1)
		{
			canRewrite = false;
			try
			{
				edDestFile.Text = Path.ChangeExtension(edDestFile.Text, ExportOptions.GetExtension(CurrentFormat));
			}
			catch (ArgumentException)
			{
			}
		}
	}
}
