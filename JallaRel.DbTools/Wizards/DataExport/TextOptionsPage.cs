/*
 * Lets the user set how a text export is laid out: header and footer strings, a column separator
 * (tab, space or custom text), column alignment and quoting. LoadState copies a DataExportWizard's
 * Options into the controls, and from then on each control's change handler writes straight back
 * into those same options. LoadFromXml fills the controls from a saved "TextOptions" element, and
 * SaveToXml writes the options out under the same attribute names. Filling controls raises their
 * handlers, which dereference the wizard field, so LoadState must run before LoadFromXml or any
 * user edit.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
    using JallaRel.DbTools.Controls;
    using JallaRel.DbTools.Utils;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    public class TextOptionsPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
    {
        /// <summary>
        /// The three radio buttons share the gbSeparators container, which makes WinForms treat
        /// them as one group where checking one unchecks the others.
        /// </summary>
        private TextBox edHeader;
        private TextBox edFooter;
        private GroupBox gbSeparators;
        private RadioButton btTab;
        private RadioButton btWhitespace;
        private RadioButton btOther;
        private TextBox edSeparator;
        private CheckBox chkAlignColumns;
        private CheckBox chkQuote;
        private Label lbStart;
        private Label lbEnd;
        /// <summary>
        /// Backing delegates for the two events; within this class only OnCanContinueChanged and
        /// OnImmediateChanges invoke them.
        /// </summary>
        private EventHandler canContinueChanged;
        private EventHandler immediateChanges;
        /// <summary>
        /// Null until LoadState assigns it; every change handler reads Options through it.
        /// </summary>
        private DataExportWizard wizard;

        /// <summary>
        /// InitializeComponent creates the controls, so it has to run before ApplyLocalization sets
        /// their captions.
        /// </summary>
        public TextOptionsPage()
        {
            this.InitializeComponent();
            this.ApplyLocalization();
        }

        public string Caption
        {
            get
            {
                return SR.TextOptionsPage_Caption;
            }
        }

        /// <summary>
        /// Always true, so no setting on this page, not even an empty custom separator, keeps the
        /// wizard from moving on.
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
                return SR.TextOptionsPage_Description;
            }
        }

        public string HelpKeyword
        {
            get
            {
                return CommonHelpKeywords.ExportTxtOptionsPage;
            }
        }

        /// <summary>
        /// Explicit accessors store the handlers in the private field so OnCanContinueChanged can
        /// invoke them.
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

        public void LoadFromXml(XmlTextReader reader)
        {
            string attribute;
            // The element read here must be the next node after the previous page's element; any
            // whitespace or other node in between makes this check fail.
            if (!reader.Read() || (reader.Name != "TextOptions"))
            {
                throw new ArgumentException("Third subitem of the Root must be 'TextOptions'");
            }
            // GetAttribute returns null for a missing attribute, which leaves the box empty; the
            // change raises OnHeaderFooterTextChanged, which copies the text into the options.
            this.edHeader.Text = reader.GetAttribute("start");
            this.edFooter.Text = reader.GetAttribute("end");
            // Only an exact single space or tab maps to its own button; any other value, including
            // a missing attribute, selects the custom separator box.
            switch ((attribute = reader.GetAttribute("separator")))
            {
                case " ":
                    // Checking the button raises OnSeparatorCheckedChanged, which writes the
                    // separator into the options.
                    this.btWhitespace.Checked = true;
                    break;

                case "\t":
                    this.btTab.Checked = true;
                    break;

                default:
                    this.btOther.Checked = true;
                    // The button is checked before the text arrives, so for "|" the check handler
                    // first copies the box's old text, then OnSeparatorTextChanged overwrites it
                    // with "|".
                    this.edSeparator.Text = attribute;
                    break;
            }
            // bool.Parse throws if the attribute is missing or not "True"/"False", which is what
            // SaveToXml writes via bool.ToString.
            this.chkAlignColumns.Checked = bool.Parse(reader.GetAttribute("align"));
            this.chkQuote.Checked = bool.Parse(reader.GetAttribute("quote"));
        }

        public void LoadState(IWizard wizard)
        {
            // Later handlers dereference this.wizard, so this page must be loaded with a
            // DataExportWizard before any control event fires.
            this.wizard = wizard as DataExportWizard;
            // Each assignment raises the box's TextChanged handler, which writes the same value
            // back into the options.
            this.edHeader.Text = this.wizard.Options.BeginString;
            this.edFooter.Text = this.wizard.Options.EndString;
            // Mirrors the mapping in LoadFromXml and OnSeparatorCheckedChanged, so a tab or space
            // separator round-trips to its radio button.
            if (this.wizard.Options.Separator == "\t")
            {
                this.btTab.Checked = true;
            }
            else if (this.wizard.Options.Separator == " ")
            {
                this.btWhitespace.Checked = true;
            }
            else
            {
                // The text goes in first: checking the button copies the box into the options.
                this.edSeparator.Text = this.wizard.Options.Separator;
                this.btOther.Checked = true;
            }
            // A check box raises CheckedChanged only when the value actually changes, and then
            // OnOptionCheckedChanged stores the same value again.
            this.chkAlignColumns.Checked = this.wizard.Options.AlignColumnWidth;
            this.chkQuote.Checked = this.wizard.Options.QuoteData;
        }

        /// <summary>
        /// Passes this page as the sender to every subscribed handler; without subscribers nothing
        /// happens.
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
        /// Nothing to copy back here because every control change is written to the wizard options
        /// immediately by its event handler.
        /// </summary>
        public void SaveState(IWizard wizard)
        {
        }

        /// <summary>
        /// Writes from the wizard options, not the controls; attribute names must match those read
        /// back in LoadFromXml.
        /// </summary>
        public void SaveToXml(XmlTextWriter writer)
        {
            // The element name must be exactly "TextOptions" for LoadFromXml's name check to
            // accept it.
            writer.WriteStartElement("TextOptions");
            writer.WriteAttributeString("start", this.wizard.Options.BeginString);
            writer.WriteAttributeString("end", this.wizard.Options.EndString);
            // A tab or space is written as the literal character, matching the exact values
            // LoadFromXml tests for.
            writer.WriteAttributeString("separator", this.wizard.Options.Separator);
            writer.WriteAttributeString("align", this.wizard.Options.AlignColumnWidth.ToString());
            writer.WriteAttributeString("quote", this.wizard.Options.QuoteData.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Only captions of labels, the group box and the buttons are set; changing these Text
        /// values raises none of the handlers wired up in InitializeComponent.
        /// </summary>
        private void ApplyLocalization()
        {
            this.gbSeparators.Text = WizardsRes.TextOptionsPage_gbSeparatorsText;
            this.btOther.Text = WizardsRes.TextOptionsPage_btOtherText;
            this.btWhitespace.Text = WizardsRes.TextOptionsPage_btWhitespaceText;
            this.btTab.Text = WizardsRes.TextOptionsPage_btTabText;
            this.chkAlignColumns.Text = WizardsRes.TextOptionsPage_chkAlignColumnsText;
            this.chkQuote.Text = WizardsRes.TextOptionsPage_chkQuoteText;
            this.lbStart.Text = WizardsRes.TextOptionsPage_lbStartText;
            this.lbEnd.Text = WizardsRes.TextOptionsPage_lbEndText;
        }

        /// <summary>
        /// Shared by both check boxes; any sender other than the align box is treated as the quote
        /// box.
        /// </summary>
        private void OnOptionCheckedChanged(object sender, EventArgs ea)
        {
            if (sender == this.chkAlignColumns)
            {
                this.wizard.Options.AlignColumnWidth = this.chkAlignColumns.Checked;
            }
            else
            {
                this.wizard.Options.QuoteData = this.chkQuote.Checked;
            }
        }

        /// <summary>
        /// Each text box's Text is set to "" before its handler is attached, so building the page
        /// writes nothing through the still-null wizard field; SuspendLayout and
        /// ResumeLayout(false) batch the layout of the whole control tree.
        /// </summary>
        private void InitializeComponent()
        {
            this.edHeader = new TextBox();
            this.edFooter = new TextBox();
            this.gbSeparators = new GroupBox();
            this.edSeparator = new TextBox();
            this.btOther = new RadioButton();
            this.btWhitespace = new RadioButton();
            this.btTab = new RadioButton();
            this.chkAlignColumns = new CheckBox();
            this.chkQuote = new CheckBox();
            this.lbStart = new Label();
            this.lbEnd = new Label();
            this.gbSeparators.SuspendLayout();
            base.SuspendLayout();
            this.edHeader.Location = new Point(0x18, 0x2a);
            this.edHeader.Name = "edHeader";
            this.edHeader.Size = new Size(0xd1, 0x15);
            this.edHeader.TabIndex = 1;
            this.edHeader.Text = "";
            this.edHeader.TextChanged += new EventHandler(this.OnHeaderFooterTextChanged);
            this.edFooter.Location = new Point(0x18, 0x60);
            this.edFooter.Name = "edFooter";
            this.edFooter.Size = new Size(0xd1, 0x15);
            this.edFooter.TabIndex = 3;
            this.edFooter.Text = "";
            this.edFooter.TextChanged += new EventHandler(this.OnHeaderFooterTextChanged);
            this.gbSeparators.Controls.AddRange(new Control[] { this.edSeparator, this.btOther, this.btWhitespace, this.btTab });
            this.gbSeparators.FlatStyle = FlatStyle.System;
            this.gbSeparators.Location = new Point(0x108, 0x19);
            this.gbSeparators.Name = "gbSeparators";
            this.gbSeparators.Size = new Size(0xd5, 0x5e);
            this.gbSeparators.TabIndex = 4;
            this.gbSeparators.TabStop = false;
            this.edSeparator.Location = new Point(80, 0x39);
            this.edSeparator.Name = "edSeparator";
            this.edSeparator.Size = new Size(0x51, 0x15);
            this.edSeparator.TabIndex = 8;
            this.edSeparator.Text = "";
            this.edSeparator.TextChanged += new EventHandler(this.OnSeparatorTextChanged);
            this.btOther.FlatStyle = FlatStyle.System;
            this.btOther.Location = new Point(0x10, 0x38);
            this.btOther.Name = "btOther";
            this.btOther.Size = new Size(0x3f, 0x18);
            this.btOther.TabIndex = 7;
            this.btOther.TabStop = true;
            this.btOther.CheckedChanged += new EventHandler(this.OnSeparatorCheckedChanged);
            this.btWhitespace.FlatStyle = FlatStyle.System;
            this.btWhitespace.Location = new Point(0x70, 0x18);
            this.btWhitespace.Name = "btWhitespace";
            this.btWhitespace.Size = new Size(0x5f, 0x18);
            this.btWhitespace.TabIndex = 6;
            this.btWhitespace.TabStop = true;
            this.btWhitespace.CheckedChanged += new EventHandler(this.OnSeparatorCheckedChanged);
            this.btTab.FlatStyle = FlatStyle.System;
            this.btTab.Location = new Point(0x10, 0x18);
            this.btTab.Name = "btTab";
            this.btTab.Size = new Size(0x58, 0x18);
            this.btTab.TabIndex = 5;
            this.btTab.TabStop = true;
            this.btTab.CheckedChanged += new EventHandler(this.OnSeparatorCheckedChanged);
            this.chkAlignColumns.FlatStyle = FlatStyle.System;
            this.chkAlignColumns.Location = new Point(0x18, 0x98);
            this.chkAlignColumns.Name = "chkAlignColumns";
            this.chkAlignColumns.Size = new Size(0x91, 0x18);
            this.chkAlignColumns.TabIndex = 9;
            this.chkAlignColumns.CheckedChanged += new EventHandler(this.OnOptionCheckedChanged);
            this.chkQuote.FlatStyle = FlatStyle.System;
            this.chkQuote.Location = new Point(0x18, 0xb8);
            this.chkQuote.Name = "chkQuote";
            this.chkQuote.TabIndex = 10;
            this.chkQuote.CheckedChanged += new EventHandler(this.OnOptionCheckedChanged);
            this.lbStart.AutoSize = true;
            this.lbStart.FlatStyle = FlatStyle.System;
            this.lbStart.Location = new Point(0x18, 0x19);
            this.lbStart.Name = "lbStart";
            this.lbStart.Size = new Size(0x4f, 14);
            this.lbStart.TabIndex = 0;
            this.lbEnd.AutoSize = true;
            this.lbEnd.FlatStyle = FlatStyle.System;
            this.lbEnd.Location = new Point(0x18, 0x4f);
            this.lbEnd.Name = "lbEnd";
            this.lbEnd.Size = new Size(0x4a, 14);
            this.lbEnd.TabIndex = 2;
            base.Controls.AddRange(new Control[] { this.chkQuote, this.chkAlignColumns, this.gbSeparators, this.edHeader, this.lbStart, this.edFooter, this.lbEnd });
            base.Location = new Point(0, 0x48);
            base.Name = "TextOptionsPage";
            base.Size = new Size(0x1ef, 0x10c);
            this.gbSeparators.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Shared by both text boxes; any sender other than the header box updates the end string.
        /// </summary>
        private void OnHeaderFooterTextChanged(object sender, EventArgs ea)
        {
            if (sender == this.edHeader)
            {
                this.wizard.Options.BeginString = this.edHeader.Text;
            }
            else
            {
                // The footer box reaches this branch; with a missing "end" attribute it stores an
                // empty string.
                this.wizard.Options.EndString = this.edFooter.Text;
            }
        }

        private void OnSeparatorTextChanged(object sender, EventArgs ea)
        {
            // Stores whatever the box holds no matter which button is checked; the box is disabled
            // unless the custom option is selected, so typing reaches here only then, while
            // programmatic text changes always do.
            this.wizard.Options.Separator = this.edSeparator.Text;
        }

        /// <summary>
        /// Fires for both the newly checked and the unchecked button, so the separator is set twice
        /// per switch; the final call sees the settled state.
        /// </summary>
        private void OnSeparatorCheckedChanged(object sender, EventArgs ea)
        {
            // The custom text box is editable only while the custom option is selected.
            this.edSeparator.Enabled = this.btOther.Checked;
            if (this.btTab.Checked)
            {
                this.wizard.Options.Separator = "\t";
            }
            else if (this.btWhitespace.Checked)
            {
                // Exactly one space, the same value LoadState and LoadFromXml map back to the
                // whitespace button.
                this.wizard.Options.Separator = " ";
            }
            else
            {
                // With the custom option selected, the typed text becomes the separator, even when
                // empty.
                this.wizard.Options.Separator = this.edSeparator.Text;
            }
        }
    }
}
