/*
 * Wizard page for XML export options that builds a list of export styles from the export wizard's
 * view and reads and writes those styles as XML. LoadState creates the styles object and fills the
 * edStyles list the first time it runs with a DataExportWizard. LoadFromXml, SaveState and
 * SaveToXml use styles without a null check, so they depend on that earlier LoadState call. The
 * page reports CanContinue as always true and raises its two events only through the protected On
 * methods.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
    using JallaRel.DbTools;
    using JallaRel.DbTools.Controls;
    using JallaRel.DbTools.Utils;
    using System;
    using System.Windows.Forms;
    using System.Xml;

    public class XmlOptionsPage : ExportOptionsControl, IWizardPage
    {
        private EventHandler canContinueChanged;
        private EventHandler immediateChanges;

        /// <summary>
        /// Handlers are combined into the private delegate that OnCanContinueChanged invokes.
        /// </summary>
        public event EventHandler CanContinueChanged
        {
            add
            {
                this.canContinueChanged = (EventHandler) Delegate.Combine(this.canContinueChanged, value);
            }
            remove
            {
                this.canContinueChanged = (EventHandler) Delegate.Remove(this.canContinueChanged, value);
            }
        }

        public event EventHandler ImmediateChanges
        {
            add
            {
                this.immediateChanges = (EventHandler) Delegate.Combine(this.immediateChanges, value);
            }
            remove
            {
                this.immediateChanges = (EventHandler) Delegate.Remove(this.immediateChanges, value);
            }
        }

        public string Caption
        {
            get
            {
                return SR.XmlOptionsPage_Caption;
            }
        }

        /// <summary>
        /// The page never blocks the wizard from moving on.
        /// </summary>
        public bool CanContinue
        {
            get
            {
                return true;
            }
        }

        public string Description
        {
            get
            {
                return SR.XmlOptionsPage_Description;
            }
        }

        public string HelpKeyword
        {
            get
            {
                return CommonHelpKeywords.ExportXmlOptionsPage;
            }
        }

        /// <summary>
        /// After loading, the first style is selected and UpdateStyle refreshes the controls for
        /// it.
        /// </summary>
        public void LoadFromXml(XmlTextReader reader)
        {
            this.styles.LoadFromXml(reader);
            this.edStyles.SelectedIndex = 0;
            this.UpdateStyle();
        }

        /// <summary>
        /// Other wizard types are ignored. Styles are built only once, so later calls keep the
        /// current list and selection.
        /// </summary>
        public void LoadState(IWizard wizard)
        {
            DataExportWizard exportWizard = wizard as DataExportWizard;
            if (exportWizard != null)
            {
                if (this.styles == null)
                {
                    this.styles = new ExportStyles(exportWizard.ExportView);
                    this.edStyles.Items.AddRange(this.styles.GetNames());
                    this.edStyles.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The null check covers the case where no handler is attached.
        /// </summary>
        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (this.canContinueChanged != null)
            {
                this.canContinueChanged(this, e);
            }
        }

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (this.immediateChanges != null)
            {
                this.immediateChanges(this, e);
            }
        }

        /// <summary>
        /// Border style settings are synchronised into the styles when the wizard leaves the page.
        /// </summary>
        public void SaveState(IWizard wizard)
        {
            this.styles.SyncBorderStyles();
        }

        public void SaveToXml(XmlTextWriter writer)
        {
            this.styles.WriteXml(writer);
        }
    }
}
