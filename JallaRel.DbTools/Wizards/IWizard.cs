/*
 * Declares what a wizard form drives: forward and back page navigation, a UI state for each page,
 * execution, abort and disposal, and whether a dialog is needed at all.
 */
using System;

namespace JallaRel.DbTools.Wizards
{
    /// <summary>
    /// IWizard interface represents a wizard.
    /// </summary>
    public interface IWizard : IDisposable
    {
        string Caption { get; }

        void Execute();

        void Abort();

        IWizardPage GetNextPage(IWizardPage page);

        IWizardPage GetPrevPage(IWizardPage page);

        UISequenceState GetUISequenceState(IWizardPage page);

        string Name { get; }

        bool NeedShowWizard { get; }
    }
}
