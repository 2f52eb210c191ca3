/*
 * Wizard page for editing DDL generation options. LoadState sets the caption for the wizard type
 * and resets the option categories, adding Data for schema export. On its first call it also
 * clones the wizard's named option group from ServiceManager.Options and hands the clone to the
 * wizard, so edits stay off the stored group. For a DdlWizard whose first node is a security node
 * or a User, Role or Profile object, the Users category is opened. SaveState writes the clone back
 * and saves the options only when chkSaveAsDefault is checked.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.SchemaExport;

using JallaRel.DbTools.Wizards.Ddl;

#endregion Using directives

namespace JallaRel.DbTools.Wizards.Ddl
{
	/// <summary>
	/// Summary description for DdlOptionsPage.
	/// </summary>
	public class DdlOptionsPage : ScalableControl, IWizardPage
	{
		#region Constructors/Destructors

		public DdlOptionsPage()
		{
			InitializeComponent();
			InitializeResources();
		}

		#endregion Constructors/Destructors

		#region Events

		// CanContinueChanged
		public new event EventHandler CanContinueChanged;

		// Raises the CanContinueChanged event.
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
			{
				CanContinueChanged(this, e);
			}
		}

		// ImmediateChanges
		public event EventHandler ImmediateChanges;

		// Raises the ImmediateChanges event.
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
			{
				ImmediateChanges(this, e);
			}
		}

		#endregion Events

		#region IWizardPage implementation

		public string Caption
		{
			get
			{
				return caption;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.DdlOptionsPage;
			}
		}

		/// <summary>
		/// The page never blocks continuing.
		/// </summary>
		public bool CanContinue
		{
			get
			{
				return true;
			}
		}

		#endregion IWizardPage implementation

		#region IWizardPage methods implementation

		public void LoadState(IWizard wizard)
		{
			// Caption and description are chosen once, on the first LoadState.
			if (caption == null)
			{
				if (wizard is SchemaExportWizard)
				{
					this.caption = SR.DdlOptionsPage_CaptionForSchemaExport;
					this.description = SR.DdlOptionsPage_DescriptionForSchemaExport;
				}
				else
				{
					this.caption = SR.DdlOptionsPage_Caption;
					this.description = SR.DdlOptionsPage_Description;
				}
			}

			// The categories are reset on every visit so that Data is present only for a schema
			// export wizard.
			ddlOptions.Categories = DdlCategory.All;

			if (wizard is SchemaExportWizard)
			{
				ddlOptions.Categories |= 
					DdlCategory.Data;
			}

			ddlOptions.LoadToControls();

			// Only the first LoadState clones the group; later visits keep the same working copy
			// with the user's edits.
			if (!optionsInitialized)
			{

				string optionGroupName = string.Empty;

				if (wizard is DdlWizard)
				{
					optionGroupName = (wizard as DdlWizard).OptionGroupName;
				}
				else
				if (wizard is ProjectWizard.ProjectWizard)
				{
					optionGroupName = (wizard as ProjectWizard.ProjectWizard).OptionGroupName;
				}
				else
				if (wizard is SchemaExportWizard)
				{
					optionGroupName = (wizard as SchemaExportWizard).OptionGroupName;
				}

				currGroup = (OptionGroup)ServiceManager.Options
					.GetOptionGroup(optionGroupName);

				// The working copy is what the controls edit and the wizard uses; currGroup
				// changes only in SaveState.
				currWrkGroup = (OptionGroup)currGroup.Clone();

				ddlOptions.LoadGroupOptions(currWrkGroup);

				if (wizard is DdlWizard)
				{
					(wizard as DdlWizard).OptionGroup = currWrkGroup;
				}
				else
				if (wizard is ProjectWizard.ProjectWizard)
				{
					(wizard as ProjectWizard.ProjectWizard).OptionGroup = currWrkGroup;
				}
				else
				if (wizard is SchemaExportWizard)
				{
					(wizard as SchemaExportWizard).OptionGroup = currWrkGroup;
				}

				optionsInitialized = true;
			}

			DdlWizard ddlWizard = wizard as DdlWizard;

			if (ddlWizard != null)
			{
				// Example: a first node whose object has type "Role" opens Users; an empty node
				// list or any other object leaves General.
				DdlCategory activeCategory = DdlCategory.General;

				if (ddlWizard.Nodes.Count > 0)
				{
					INode node0 = ddlWizard.Nodes[0] as INode;

					if (node0.ParentHierarchy is SecurityHierarchy)
					{
						activeCategory = DdlCategory.Users;
					}
					else
					{
						IDbObject obj = node0.NodeObject as IDbObject;

						if (obj != null)
						{
							if (obj.ObjectType == "User" || obj.ObjectType == "Role" || obj.ObjectType == "Profile")
							{
								activeCategory = DdlCategory.Users;
							}
						}
					}
				}

				this.ddlOptions.ActiveCategory = activeCategory;
			}
		}

		public void SaveState(IWizard wizard)
		{
			if (chkSaveAsDefault.Checked)
			{
				// Without the checkbox, the edited copy still drives this run but is not written
				// back. With it, the copy goes into the stored group, the options are saved and
				// OptionsChanged is raised.
				currWrkGroup.CopyTo(currGroup);
				ServiceManager.Options.Save();
				ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
			}
		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}

		#endregion IWizardPage methods implementation

		#region Private members

		private bool optionsInitialized = false;

		private OptionGroup currGroup = null;
		private OptionGroup currWrkGroup = null;

		private string caption = null;
		private string description = null;

        private DdlOptionsControl ddlOptions;
		private System.Windows.Forms.CheckBox chkSaveAsDefault;

		private void InitializeComponent()
		{
			this.ddlOptions = new DdlOptionsControl();
			this.chkSaveAsDefault = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// ddlOptions
			// 
			this.ddlOptions.Location = new System.Drawing.Point(0, 0);
			this.ddlOptions.Name = "ddlOptions";
			this.ddlOptions.Size = new System.Drawing.Size(497, 245);
			this.ddlOptions.TabIndex = 0;
			// 
			// chkSaveAsDefault
			// 
			this.chkSaveAsDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSaveAsDefault.Location = new System.Drawing.Point(8, 248);
			this.chkSaveAsDefault.Name = "chkSaveAsDefault";
			this.chkSaveAsDefault.Size = new System.Drawing.Size(206, 16);
			this.chkSaveAsDefault.TabIndex = 1;
			this.chkSaveAsDefault.Checked = false;
			// 
			// OracleDdlOptionsPage
			// 
			this.Location = new System.Drawing.Point(0, 72);
            this.Controls.AddRange(
                new System.Windows.Forms.Control[] { this.ddlOptions , 
                    this.chkSaveAsDefault });
			this.Name = "OracleDdlOptionsPage";
			this.Size = new System.Drawing.Size(497, 268);
			this.ResumeLayout(false);
		}

		private void InitializeResources()
		{
			this.chkSaveAsDefault.Text = WizardsRes.DdlOptionsPage_chkSaveAsDefaultText;
		}

        #endregion Private members
	}
}
