/*
 * Lets the user choose what a schema export contains: structure and data, structure only, or data
 * only, plus whether to export all objects. LoadState copies the wizard's mode flags into the
 * radio buttons and check box. SaveState copies them back. When any choice differs from what the
 * wizard held, SaveState also tells the wizard to rebuild the pages after this one, refresh its
 * object and table trees and clear the chosen objects. CanContinue starts true and raises
 * CanContinueChanged only when SetCanContinue changes it.
 */
namespace JallaRel.DbTools.Wizards.SchemaExport
{
	using System;
	using System.Windows.Forms;
	using JallaRel.DbTools.Utils;

	public class ModePage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
	{
		private RadioButton m_btStructureAndData;
		private RadioButton m_btStructure;
		private RadioButton m_btData;
		private CheckBox m_chkAllObjects;
		private Label m_lbChoose;

		/// <summary>
		/// Handlers are added and removed under a lock on the page, so concurrent subscriptions are
		/// serialized.
		/// </summary>
		public event EventHandler CanContinueChanged
		{
			add
			{
				lock (this)
				{
					m_canContinueChanged += value;
				}
			}
			remove
			{
				lock (this)
				{
					m_canContinueChanged -= value;
				}
			}
		}

		public event EventHandler ImmediateChanges
		{
			add
			{
				lock (this)
				{
					m_immediateChanges += value;
				}
			}
			remove
			{
				lock (this)
				{
					m_immediateChanges -= value;
				}
			}
		}

		private bool m_canContinue = true;
		private EventHandler m_canContinueChanged;
		private EventHandler m_immediateChanges;

		public ModePage()
		{
			InitializeComponent();
			InitLocalizableProperties();
		}

		public string Caption
		{
			get
			{
				return SR.ModePage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return SR.ModePage_Description;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.BackupModePage;
			}
		}

		public bool CanContinue
		{
			get
			{
				return m_canContinue;
			}
		}

		/// <summary>
		/// Wizards that are not a SchemaExportWizard are ignored. The combined button is checked
		/// only when neither exclusive flag is set: DataOnly=false and StructureOnly=false checks
		/// "structure and data".
		/// </summary>
		public void LoadState(IWizard wizard)
		{
			SchemaExportWizard exportWizard = wizard as SchemaExportWizard;
			if (exportWizard == null)
				return;
			m_chkAllObjects.Checked = exportWizard.ExportAll;
			m_btStructure.Checked = exportWizard.StructureOnly;
			m_btData.Checked = exportWizard.DataOnly;
			m_btStructureAndData.Checked = !(exportWizard.DataOnly ||
				exportWizard.StructureOnly);
		}

		public void SaveState(IWizard wizard)
		{
			SchemaExportWizard exportWizard = wizard as SchemaExportWizard;
			if (exportWizard == null)
				return;
			// The comparison must run before the assignments below, or a changed choice would
			// never be detected. The combined button needs no check of its own because its state
			// follows from the other two buttons.
			if ((exportWizard.ExportAll != m_chkAllObjects.Checked) ||
				(exportWizard.DataOnly != m_btData.Checked) ||
				(exportWizard.StructureOnly != m_btStructure.Checked))
			{
				// Pages after this one depend on the mode, so the wizard drops them and rebuilds
				// them on the next Next.
				exportWizard.ChangeSequence = true;
				exportWizard.UpdateObjectTree = true;
				exportWizard.UpdateTableTree = true;
				exportWizard.ObjectsCollection.Clear();
			}
			exportWizard.ExportAll = m_chkAllObjects.Checked;
			exportWizard.DataOnly = m_btData.Checked;
			exportWizard.StructureOnly = m_btStructure.Checked;
		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (m_canContinueChanged != null)
				m_canContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (m_immediateChanges != null)
				m_immediateChanges(this, e);
		}

		/// <summary>
		/// Setting the value it already has does nothing, so listeners hear only real changes.
		/// </summary>
		private void SetCanContinue(bool canContinue)
		{
			if (m_canContinue == canContinue)
				return;
			m_canContinue = canContinue;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			m_btStructureAndData = new RadioButton();
			m_btStructure = new RadioButton();
			m_btData = new RadioButton();
			m_chkAllObjects = new CheckBox();
			m_lbChoose = new Label();
			SuspendLayout();
			// 
			// m_btStructureAndData
			// 
			m_btStructureAndData.Checked = true;
			m_btStructureAndData.FlatStyle = FlatStyle.System;
			m_btStructureAndData.Location = new System.Drawing.Point(56, 40);
			m_btStructureAndData.Name = "btStructureAndData";
			m_btStructureAndData.Size = new System.Drawing.Size(180, 24);
			m_btStructureAndData.TabIndex = 4;
			m_btStructureAndData.TabStop = true;
			// 
			// m_btStructure
			// 
			m_btStructure.FlatStyle = FlatStyle.System;
			m_btStructure.Location = new System.Drawing.Point(56, 68);
			m_btStructure.Name = "btStructure";
			m_btStructure.Size = new System.Drawing.Size(184, 24);
			m_btStructure.TabIndex = 5;
			// 
			// m_btData
			// 
			m_btData.FlatStyle = FlatStyle.System;
			m_btData.Location = new System.Drawing.Point(56, 96);
			m_btData.Name = "btData";
			m_btData.Size = new System.Drawing.Size(184, 24);
			m_btData.TabIndex = 6;
			// 
			// m_chkAllObjects
			// 
			m_chkAllObjects.FlatStyle = FlatStyle.System;
			m_chkAllObjects.Location = new System.Drawing.Point(40, 136);
			m_chkAllObjects.Name = "chkAllObjects";
			m_chkAllObjects.Size = new System.Drawing.Size(232, 24);
			m_chkAllObjects.TabIndex = 7;
			// 
			// m_lbChoose
			// 
			m_lbChoose.AutoSize = true;
			m_lbChoose.Location = new System.Drawing.Point(40, 16);
			m_lbChoose.Name = "lbChoose";
			m_lbChoose.Size = new System.Drawing.Size(216, 23);
			m_lbChoose.TabIndex = 8;
			// 
			// ModePage
			// 
			Controls.AddRange(new Control[] {
												 m_btData, 
												 m_btStructure, 
												 m_btStructureAndData, 
												 m_lbChoose, 
												 m_chkAllObjects});
			Location = new System.Drawing.Point(0, 72);
			Name = "ModePage";
			Size = new System.Drawing.Size(488, 344);
			ResumeLayout(false);

		}

		/// <summary>
		/// Runs after InitializeComponent because the controls must exist before their texts can be
		/// set.
		/// </summary>
		private void InitLocalizableProperties()
		{
			m_btStructureAndData.Text = WizardsRes.ModePage_btStructureAndDataText;
			m_btStructure.Text = WizardsRes.ModePage_btStructureText;
			m_btData.Text = WizardsRes.ModePage_btDataText;
			m_chkAllObjects.Text = WizardsRes.ModePage_chkAllObjectsText;
			m_lbChoose.Text = WizardsRes.ModePage_lbChooseText;
		}
	}
}
