/*
 * Shows an IWizard as a modal dialog that swaps the wizard's pages into one form and drives
 * navigation between them. Execute either runs a wizard that needs no dialog directly, or builds
 * the form, whose DoExecute loads the first page through DoNext and then opens the dialog. DoNext
 * asks GetActions what the page being left calls for, then moves on through SwitchActivePage. When
 * told to, it runs the wizard, and it may recurse to pass skipped pages or to advance after a
 * progress or restart step. Button states are recomputed from the UISequenceState flags on each
 * page switch and whenever a page raises its events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Text;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards
{
    public class WizardForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Windows message ID for a key release, used to catch Escape in ProcessKeyPreview.
        /// </summary>
        private const int WM_KEYUP = 0x0101;

        private System.Windows.Forms.Panel pnBanner;
        private System.Windows.Forms.Label upLine;
        private System.Windows.Forms.Label lbStep;
        private System.Windows.Forms.Label lbDescription;
        private System.Windows.Forms.Label bottomLine;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btBack;

        /// <summary>
        /// Delegates are kept in fields so AssignEvents can remove and re-add the same instances,
        /// leaving each page subscribed only once.
        /// </summary>
        private EventHandler _canContinueJob;
        private EventHandler _immediateChange;

        IWizard _wizard = null;
        IWizardPage _activePage = null;
        bool _skipPage = false; //if skip page will not switcing page and will not change to page status.
        /// <summary>
        /// Set when an execute leaves the wizard in a Restartable step; while true, GetActions
        /// returns None, so the following DoNext only navigates. It is cleared whenever a next page
        /// is found.
        /// </summary>
        bool _doneRestart = false;
        bool _doingNext = false; // is switching page.        

        /// <summary>
        /// Private, so a form is only ever built by the static Execute.
        /// </summary>
        private WizardForm()
        {
            InitializeComponent();
            InitResources();
            this.Font = WinUtils.FontTahoma;
            lbStep.Font = WinUtils.FontTahomaBold;
            this.AutoScale = true;
            _canContinueJob = new EventHandler(OnPageCanContinue);
            _immediateChange = new EventHandler(IntermediateUpdatWizardButtons);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the current page from Controls first, so the page is not disposed along
                // with the form's child controls.
                Controls.Remove(_activePage as UserControl);
            }

            base.Dispose(disposing);
        }

        protected override bool ProcessKeyPreview(ref Message msg)
        {
            // On Escape key-up the form closes only when the active page's state has the Finish
            // flag; every other key goes through normal preview processing.
            if ((msg.Msg == WM_KEYUP) && (((int)msg.WParam) == (int)Keys.Escape))
            {
                if ((_wizard.GetUISequenceState(_activePage).Step & UISequenceStep.Finish) != 0)
                {
                    Close();
                }
            }
            return base.ProcessKeyPreview(ref msg);
        }

        #region WizardForm API (start)
        public static void Execute(IWizard wizard)
        {
            // File change notifications stay off for the whole run, and are switched back on
            // afterwards only if they were on before.
            bool enableRaisingEventsSaved = ServiceManager.FileChange.EnableRaisingEvents;
            ServiceManager.FileChange.EnableRaisingEvents = false;
            try
            {
                // A wizard that needs no UI just runs, without a form.
                if (wizard.NeedShowWizard == false)
                {
                    wizard.Execute();
                    return;
                }

                WizardForm instance = new WizardForm();
                // DoExecute returns only after the modal dialog closes; the form and the wizard
                // are then disposed.
                instance.DoExecute(wizard);
                instance.Dispose();
                wizard.Dispose();
            }
            finally
            {
                if (enableRaisingEventsSaved)
                {
                    ServiceManager.FileChange.EnableRaisingEvents = true;
                }
            }
        }

        private void DoExecute(IWizard wizard)
        {
            _wizard = wizard;

            if (wizard == null)
            {
                return;
            }

            Text = wizard.Caption;

            // Starting from null makes GetNextPage supply the first page, and GetActions then
            // returns None, so nothing executes before the dialog opens.
            _activePage = null;
            DoNext();

            ShowDialog(ServiceManager.Windows.DialogOwner);
        }

        private void AssignEvents(IWizardPage page)
        {
            // Unsubscribing first keeps the handler count at one when a page is shown again
            // through Back or Next.
            page.CanContinueChanged -= _canContinueJob;
            page.ImmediateChanges -= _immediateChange;

            page.CanContinueChanged += _canContinueJob;
            page.ImmediateChanges += _immediateChange;
        }

        private void DoNext()
        {
            // Actions are read from the page being left, before the switch, so whether to execute
            // or close depends on that page's flags and not on the next page's.
            Actions actions = GetActions();
            bool close =
                ((actions & Actions.Close) == Actions.Close);
            IWizardPage nextPage = _wizard.GetNextPage(_activePage);

            if (nextPage != null)
            {
                _doneRestart = false;

                SwitchActivePage(nextPage);
                AssignEvents(nextPage);


                // SwitchActivePage set _skipPage from the new page's Skip flag, and that page
                // became _activePage without being shown. The recursive call therefore takes its
                // actions from the skipped page. With pages A, B (Skip) and C, Next on A goes
                // straight on to C.
                if (_skipPage)
                {
                    _skipPage = false;
                    DoNext();
                    return;
                }
            }
            else
            {
                // At the end of the sequence the form stays open while the current page cannot
                // continue; otherwise it closes only if the page asked for Close.
                if (_activePage != null && _activePage.CanContinue == false)
                {
                    return;
                }

                if (close)
                {
                    Close();
                }
            }

            // Step 0 means no flags, so the advance check further down fails unless an execute
            // succeeded and returned a state.
            UISequenceState sequenceState = new UISequenceState();
            sequenceState.Step = (UISequenceStep)0;

            bool execute = ((actions & Actions.Execute) == Actions.Execute);
            bool exceptionOcurred = false;
            if (execute)
            {
                try
                {
                    // Pending window messages are processed before the possibly long Execute call.
                    System.Windows.Forms.Application.DoEvents();
                    _wizard.Execute();
                    sequenceState = _wizard.GetUISequenceState(_activePage);
                    // A Restartable result marks _doneRestart, which triggers the extra DoNext
                    // below and makes the next GetActions return None.
                    _doneRestart = ((sequenceState.Step & UISequenceStep.Restartable) != 0);
                }
                catch (Exception E)
                {
                    ServiceManager.HandleException(this, E);
                    exceptionOcurred = true;
                }
            }

            // Closes after a failed execute, or when the page left asked for Restart but the
            // execute did not end in a Restartable state.
            if (exceptionOcurred ||
               (((actions & Actions.Restart) != 0) && (_doneRestart == false)))
            {
                Close();
            }

            // Advances automatically after an execute whose resulting state has Progress or is
            // Restartable; for example, a run page that reports Progress moves straight on to the
            // next page.
            if (execute && ((int)sequenceState.Step > 0))
            {
                if (((sequenceState.Step & UISequenceStep.Progress) == UISequenceStep.Progress) ||
                    (_doneRestart == true))
                {
                    DoNext();
                }
            }
        }

        private void DoPrev()
        {
            // With no page shown yet, there is nothing to go back to.
            if (_activePage == null)
            {
                return;
            }

            IWizardPage prevPage = _wizard.GetPrevPage(_activePage);
            if (prevPage != null)
            {
                SwitchActivePage(prevPage);
                AssignEvents(prevPage);
            }
        }
        #endregion WizardForm API (end)

        #region internal properties (start)
        private void SwitchActivePage(IWizardPage newActPage)
        {
            // Updates the banner and buttons from the new page's state, then swaps its control
            // into the form unless the page is to be skipped; _activePage is updated in every
            // case, including for skipped pages.
            lbStep.Text = (newActPage).Caption;
            lbDescription.Text = (newActPage).Description;

            UISequenceState sequenceState = _wizard.GetUISequenceState(newActPage);

            btNext.Text = sequenceState.NextButtonText;

            btBack.Enabled =  //button "Back" is enabled if...
                (((sequenceState.Step & UISequenceStep.First) == 0) &&
                ((sequenceState.Step & UISequenceStep.Progress) == 0) &&
                ((sequenceState.Step & UISequenceStep.Finish) == 0));

            btNext.Enabled = //button "Next" is enabled if...
                (((sequenceState.Step & UISequenceStep.Progress) == 0) &&
                ((sequenceState.Step & UISequenceStep.RequiredInput) == 0) &&
                (newActPage.CanContinue == true));

            // Because && binds tighter than ||, Cancel is enabled either when neither Finish nor
            // Progress is set, or whenever CanAbort is set.
            btCancel.Enabled = //button "Cancel" is enabled if...
                (((sequenceState.Step & UISequenceStep.Finish) == 0) &&
                ((sequenceState.Step & UISequenceStep.Progress) == 0) ||
                ((sequenceState.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort));

            // With CanAbort, the Cancel click does not close the dialog by itself; it only calls
            // Abort on the wizard.
            btCancel.DialogResult = ((sequenceState.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ?
                DialogResult.None : DialogResult.Cancel;

            _skipPage = (sequenceState.Step & UISequenceStep.Skip) == UISequenceStep.Skip;

            // A skipped page still removes the previous page's control, so the form shows no page
            // until the recursive DoNext switches to the next one.
            if ((newActPage != _activePage) && _skipPage && (_activePage is ScalableControl))
            {
                Controls.Remove(_activePage as ScalableControl);
            }

            if ((newActPage != _activePage) && (_skipPage == false))
            {
                SuspendLayout();
                ScalableControl oldActPage = _activePage as ScalableControl;
                if (oldActPage != null)
                {
                    Controls.Remove(oldActPage);
                }

                ScalableControl newActPageControl = newActPage as ScalableControl;

                // The page's previously focused child is captured before the page is added, so
                // focus can go back to it after the form focuses the page itself.
                Control tempControl = newActPageControl.ActiveControl;
                Controls.Add(newActPageControl);
                newActPageControl.TabIndex = 0;
                newActPageControl.TabStop = true;
                ResumeLayout();

                // Font scaling runs only once the form is visible; the first page, added before
                // ShowDialog, is not scaled here.
                if (Visible)
                {
                    newActPageControl.PerformFontScaling();
                }

                newActPageControl.Width = ClientSize.Width;
                this.ActiveControl = newActPageControl;
                newActPageControl.Focus();

                if (tempControl != null)
                {
                    newActPageControl.ActiveControl = tempControl;
                    tempControl.Focus();
                }
            }

            _activePage = newActPage;
        }

        /// <summary>
        /// Used when a page reports changes while it is shown. Here the Hold flag also disables
        /// Back and Next, and CanContinue is not consulted. Cancel also stays enabled while
        /// RequiredInput is set.
        /// </summary>
        private void IntermediateUpdatWizardButtons(IWizardPage page)
        {
            UISequenceState sequenceState = _wizard.GetUISequenceState(page);

            btNext.Text = sequenceState.NextButtonText;

            btBack.Enabled =
                    (((sequenceState.Step & UISequenceStep.First) == 0) &&
                    ((sequenceState.Step & UISequenceStep.Progress) == 0) &&
                    ((sequenceState.Step & UISequenceStep.Finish) == 0) &&
                    ((sequenceState.Step & UISequenceStep.Hold) == 0));

            btNext.Enabled = //button "Forvard" is enabled if...
                (((sequenceState.Step & UISequenceStep.Progress) == 0) &&
                ((sequenceState.Step & UISequenceStep.RequiredInput) == 0) &&
                ((sequenceState.Step & UISequenceStep.Hold) == 0));

            // Cancel is enabled when Next is enabled on a page that is not Finish, or whenever
            // CanAbort or RequiredInput is set.
            btCancel.Enabled = //button "Cancel" is enabled if...
                (btNext.Enabled && ((sequenceState.Step & UISequenceStep.Finish) == 0)) ||
                (((sequenceState.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ||
                ((sequenceState.Step & UISequenceStep.RequiredInput) == UISequenceStep.RequiredInput));

            btCancel.DialogResult = ((sequenceState.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ?
                DialogResult.None : DialogResult.Cancel;
        }

        //defines actions with controls
        private Actions GetActions()
        {
            // No page yet, or a restart that just completed, means no action, so the next DoNext
            // only navigates.
            if ((_activePage == null) || (_doneRestart == true))
            {
                return Actions.None;
            }

            Actions res = Actions.None;
            UISequenceState sequenceState = _wizard.GetUISequenceState(_activePage);

            // Execute is set for BeforeExecute or Final pages. Restart takes precedence over
            // Close, so a page that is both Final and Restartable gets Execute and Restart but not
            // Close.
            if ((sequenceState.Step & (UISequenceStep.BeforeExecute | UISequenceStep.Final)) != 0)
            {
                res |= Actions.Execute;
            }

            if ((sequenceState.Step & UISequenceStep.Restartable) != 0)
            {
                res |= Actions.Restart;
            }
            else if ((sequenceState.Step & (UISequenceStep.Finish | UISequenceStep.Final)) != 0)
            {
                res |= Actions.Close;
            }

            return res;
        }
        #endregion internal properties (end)

        #region OnHelpRequested & Registry Info functions (start)
        protected override void OnHelpRequested(HelpEventArgs e)
        {
            // Shows help for the active page's keyword and marks the request handled, so the
            // default help is not shown.
            ServiceManager.Help.ShowHelpFromF1Keyword(_activePage.HelpKeyword);
            e.Handled = true;
            base.OnHelpRequested(e);
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();
            // Window size is restored under a key built from the product key and the wizard's
            // Name; _wizard is set at the start of DoExecute, before ShowDialog creates the
            // handle.
            RegUtils.LoadRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] +
                "Dialogs\\Wizards" + _wizard.Name, this, LayoutInfo.Size);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Paired with LeaveModalMode in OnClosed.
            ServiceManager.Windows.EnterModalMode(this.Handle);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            RegUtils.SaveRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] +
                "Dialogs\\Wizards" + _wizard.Name, this, LayoutInfo.Size);
            ServiceManager.Windows.LeaveModalMode();
        }
        #endregion OnHelpRequested & Registry Info functions (end)

        #region Event Handlers (start)
        private void OnNextClick(object sender, System.EventArgs e)
        {
            // Guards against re-entry: the DoEvents call inside DoNext can dispatch another Next
            // click while the wizard is executing, and such a nested click is ignored.
            if (_doingNext == false)
            {
                _doingNext = true;
                try
                {
                    this.DoNext();
                }
                finally
                {
                    _doingNext = false;
                }
            }
        }

        private void OnBackClick(object sender, System.EventArgs e)
        {
            this.DoPrev();
        }

        private void OncancelClick(object sender, System.EventArgs e)
        {
            // Always tells the wizard to abort; the dialog also closes when Cancel's DialogResult
            // is Cancel.
            _wizard.Abort();
        }

        private void OnHelpClick(object sender, System.EventArgs e)
        {
            ServiceManager.Help.ShowHelpFromF1Keyword(_activePage.HelpKeyword);
        }

        private void OnPageCanContinue(object sender, EventArgs e)
        {
            // Raised by the active page when it can or can no longer continue; only the Next
            // button is updated.
            btNext.Enabled = _activePage.CanContinue;
        }

        private void IntermediateUpdatWizardButtons(object sender, EventArgs e)
        {
            // Event-signature wrapper that reapplies the button rules for the active page.
            IntermediateUpdatWizardButtons(_activePage);
        }
        #endregion Event Handlers (end)

        #region code other wizard code generated
        /// <summary>
        /// Layout: a banner at the top, separator lines at 70 and 342, and buttons along the
        /// bottom. Next is the AcceptButton and Cancel the CancelButton, so Enter and Escape reach
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbStep = new System.Windows.Forms.Label();
            this.lbDescription = new System.Windows.Forms.Label();
            this.upLine = new System.Windows.Forms.Label();
            this.btNext = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btBack = new System.Windows.Forms.Button();
            this.pnBanner = new System.Windows.Forms.Panel();
            this.bottomLine = new System.Windows.Forms.Label();
            this.pnBanner.SuspendLayout();
            this.SuspendLayout();
            //
            // upLine
            //
            this.upLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.upLine.Location = new System.Drawing.Point(0, 70);
            this.upLine.Name = "upLine";
            this.upLine.Size = new System.Drawing.Size(498, 2);
            this.upLine.TabIndex = 0;
            this.upLine.TabStop = false;
            //
            // lbStep
            //
            this.lbStep.AutoSize = true;
            this.lbStep.BackColor = System.Drawing.Color.Transparent;
            this.lbStep.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbStep.Location = new System.Drawing.Point(16, 8);
            this.lbStep.Name = "lbStep";
            this.lbStep.Size = new System.Drawing.Size(65, 14);
            this.lbStep.TabIndex = 0;
            this.lbStep.TabStop = false;
            //
            // lbDescription
            //
            this.lbDescription.BackColor = System.Drawing.Color.Transparent;
            this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDescription.Location = new System.Drawing.Point(48, 24);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(370, 35);
            this.lbDescription.TabIndex = 0;
            this.lbDescription.TabStop = false;
            //
            // bottomLine
            //
            this.bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bottomLine.Location = new System.Drawing.Point(0, 342);
            this.bottomLine.Name = "bottomLine";
            this.bottomLine.Size = new System.Drawing.Size(498, 2);
            this.bottomLine.TabIndex = 0;
            this.bottomLine.TabStop = false;
            //
            // btBack
            //
            this.btBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btBack.Location = new System.Drawing.Point(248, 355);
            this.btBack.Name = "btBack";
            this.btBack.Size = new System.Drawing.Size(75, 25);
            this.btBack.TabIndex = 3;
            this.btBack.Click += new System.EventHandler(this.OnBackClick);
            //
            // btNext
            //
            this.btNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btNext.Location = new System.Drawing.Point(328, 355);
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size(75, 25);
            this.btNext.TabIndex = 1;
            this.btNext.Click += new System.EventHandler(this.OnNextClick);
            //
            // btCancel
            //
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(413, 355);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 2;
            this.btCancel.Click += new System.EventHandler(this.OncancelClick);
            //
            // btHelp
            //
            this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btHelp.Location = new System.Drawing.Point(10, 355);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 25);
            this.btHelp.TabIndex = 4;
            this.btHelp.Click += new System.EventHandler(this.OnHelpClick);
            //
            // pnBanner
            //
            this.pnBanner.BackColor = System.Drawing.Color.White;
            this.pnBanner.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.lbDescription,
                                                                                    this.lbStep});
            this.pnBanner.Name = "pnBanner";
            this.pnBanner.Size = new System.Drawing.Size(498, 70);
            this.pnBanner.TabIndex = 0;
            this.pnBanner.TabStop = false;
            //
            // WizardForm
            //
            this.AcceptButton = this.btNext;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(497, 389);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pnBanner,
                                                                          this.btHelp,
                                                                          this.btCancel,
                                                                          this.btNext,
                                                                          this.btBack,
                                                                          this.bottomLine,
                                                                          this.upLine});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.pnBanner.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion code other wizard code generated

        #region init resources (start)
        /// <summary>
        /// Default texts, which SwitchActivePage replaces with each page's caption, description and
        /// Next text.
        /// </summary>
        private void InitResources()
        {
            this.lbStep.Text = WizardsRes.WizardForm_lbStepText;
            this.lbDescription.Text = WizardsRes.WizardForm_lbDescriptionText;
            this.btBack.Text = WizardsRes.WizardForm_btBackText;
            this.btNext.Text = WizardsRes.WizardForm_btNextText;
            this.btCancel.Text = WizardsRes.WizardForm_btCancelText;
            this.btHelp.Text = WizardsRes.WizardForm_btHelpText;
            this.Text = WizardsRes.WizardForm_Text;
        }
        #endregion init resources (end)
    }
}
