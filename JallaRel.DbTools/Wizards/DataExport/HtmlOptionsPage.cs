/*
 * Implements the wizard page for HTML export styles. On the first LoadState it builds an
 * ExportStyles set from the wizard's ExportView and fills the edStyles list with its names.
 * SaveState, LoadFromXml and SaveToXml delegate to that set, so LoadState must run before any of
 * them. The page never blocks moving on.
 */
using System;
using System.Xml;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class HtmlOptionsPage : ExportOptionsControl, IWizardPage
	{
		#region IWizardPage Members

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

		public string Caption
		{
			get { return SR.HtmlOptionsPage_Caption; }
		}

		public string Description
		{
			get { return SR.HtmlOptionsPage_Description;}
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportHtmlOptionsPage; }
		}

		public void LoadState(IWizard wizard)
		{
			DataExportWizard dataExportWizard = wizard as DataExportWizard;
			if (dataExportWizard == null)
				return;
			// Runs only once per page instance, so revisiting the page keeps the styles built on
			// the first visit and does not add the names a second time.
			if (styles == null)
			{
				styles = new ExportStyles(dataExportWizard.ExportView);
				this.edStyles.Items.AddRange(styles.GetNames());
				this.edStyles.SelectedIndex = 0;
			}
		}

		public void SaveState(IWizard wizard)
		{
			// Pushes the border style settings into the styles object before the wizard leaves the
			// page.
			styles.SyncBorderStyles();
		}

		public void LoadFromXml(XmlTextReader reader)
		{
			styles.LoadFromXml(reader);
			// After reading styles from XML, selects the first entry and refreshes the editors for
			// it.
			this.edStyles.SelectedIndex = 0;
			UpdateStyle();
		}

		public void SaveToXml(XmlTextWriter writer)
		{
			styles.WriteXml(writer);
		}

		public bool CanContinue
		{
			get { return true; }
		}

		#endregion

		private event EventHandler canContinueChanged;

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (canContinueChanged != null)
				canContinueChanged(this, e);
		}

		private event EventHandler immediateChanges;

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (immediateChanges != null)
				immediateChanges(this, e);
		}
	}
}
