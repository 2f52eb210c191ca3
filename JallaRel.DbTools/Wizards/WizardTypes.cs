/*
 * Declares the contracts for database wizards and their DDL generation. An IDdlGenerator gathers
 * objects by owner, object type and name through AddObjectInfo, then GenerateDDL returns an
 * IDdlCollection, while ObjectProcessed and Error events report on each object. An IWizard moves
 * between IWizardPage instances with GetNextPage and GetPrevPage and reports button state through
 * UISequenceState. Pages exchange values with the wizard through LoadState and SaveState, and read
 * or write XML through their own readers and writers.
 */
namespace JallaRel.DbTools.Wizards
{
    using System;
    using System.Data;
    using System.Xml;
    using JallaRel.DbTools.Data;
    using JallaRel.DbTools.DbObjects;

    /// <summary>
    /// Flags: actions combine, e.g. Execute | Close is 9.
    /// </summary>
    [Flags]
    internal enum Actions
    {
        /// <summary>
        /// None has no bits set, so it can only be found by comparing the whole value to 0; masking
        /// with None always gives 0.
        /// </summary>
        None = 0,
        Execute = 1,
        LoadTemplate = 2,
        SaveTemplate = 4,
        Close = 8,
        Restart = 16
    }

    /// <summary>
    /// IgnoreAll is 0, so an unset result means ignore all.
    /// </summary>
    internal enum DdlErrorDialogResult
    {
        IgnoreAll,
        Abort,
        Retry,
        Ignore
    }

    internal delegate void DdlErrorEventHandler(object sender, DdlErrorEventArgs e);

    internal interface IDdlCollection
    {
        string this[int index] { get; }

        int Count { get; }

        string Script { get; }

        /// <summary>
        /// Outputs the three keys for the entry at index, the same ones GetObjectDdl takes.
        /// </summary>
        void GetObjectInfo(int index, out string owner, out string objectType, out string name);

        string GetObjectDdl(string owner, string objectType, string name);

        /// <summary>
        /// Takes the same three keys as GetObjectDdl, plus the DDL text to store for that object.
        /// </summary>
        void AddObject(string owner, string objectType, string name, string ddl);
    }

    internal interface IDdlGenerator
    {
        IDataConnectionSupport ConnectionSupport { get; set; }

        JallaRel.DbTools.SchemaType SchemaType { get; set; }

        IDbConnection Connection { get; set; }

        bool AnalyseDependencies { get; set; }

        IOptionGroup Options { get; set; }

        void AddObjectInfo(string owner, string objectType, string[] names);

        /// <summary>
        /// Same owner and object type as the string overload, but the objects are passed as
        /// IDbObject instances instead of names.
        /// </summary>
        void AddObjectInfo(string owner, string objectType, IDbObject[] dbObjects);

        void ClearObjectInfo();

        IDdlCollection GenerateDDL();

        void Abort();

        event ObjectProcessedEventHandler ObjectProcessed;

        event DdlErrorEventHandler Error;
    }

    public interface IWizard : IDisposable
    {
        string Caption { get; }

        string Name { get; }

        bool NeedShowWizard { get; }

        /// <summary>
        /// Both navigation methods take the page now shown, so the wizard, not the page, decides
        /// which page comes next or before.
        /// </summary>
        IWizardPage GetNextPage(IWizardPage currentPage);

        IWizardPage GetPrevPage(IWizardPage currentPage);

        /// <summary>
        /// Takes the page now shown and returns a UISequenceState value, so each call gives the
        /// caller its own copy of the step flags and button text.
        /// </summary>
        UISequenceState GetUISequenceState(IWizardPage currentPage);

        void Execute();

        void Abort();

        void LoadTemplate(string fileName);

        void SaveTemplate(string fileName);

        event WizardProgressEventHandler Progress;
    }

    public interface IWizardPage
    {
        string Caption { get; }

        string Description { get; }

        bool CanContinue { get; }

        string HelpKeyword { get; }

        void LoadState(IWizard wizard);

        void SaveState(IWizard wizard);

        void LoadFromXml(XmlTextReader reader);

        void SaveToXml(XmlTextWriter writer);

        event EventHandler CanContinueChanged;

        event EventHandler ImmediateChanges;
    }

    internal delegate void ObjectEnumerator(ObjectInfo info, IDbObject dbObject);

    internal delegate void ObjectProcessedEventHandler(string ownerName, string objectName, string groupName, string subGroupName, int position, int indexFrom, int indexTo);

    /// <summary>
    /// A struct, returned by value: changing a field alters only the caller's copy.
    /// </summary>
    public struct UISequenceState
    {
        /// <summary>
        /// Holds combined flags, so test one step by masking: with Step 33 (First | RequiredInput),
        /// Step &amp; Finish is 64 &amp; 33 = 0, so Finish is not set.
        /// </summary>
        public UISequenceStep Step;
        public string NextButtonText;
    }

    /// <summary>
    /// Flags: one state may hold several steps, e.g. First | RequiredInput is 33. Finish (64) and
    /// Final (512) are separate bits.
    /// </summary>
    [Flags]
    public enum UISequenceStep
    {
        First = 1,
        Interior = 2,
        BeforeExecute = 4,
        Progress = 8,
        CanAbort = 16,
        RequiredInput = 32,
        Finish = 64,
        Skip = 128,
        Hold = 256,
        Final = 512,
        Restartable = 1024
    }

    public delegate void WizardProgressEventHandler(object sender, WizardProgressEventArgs e);
}
