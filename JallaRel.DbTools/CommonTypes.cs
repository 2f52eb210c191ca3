/*
 * Gathers the shared enums, delegates and interfaces used across the tool: caret placement,
 * command and DDL flags, docking and window services, connection editing, execution plans and
 * start-up choices. The interfaces only declare members, so their behavior comes from whichever
 * classes implement them.
 */
namespace JallaRel.DbTools
{
    using System;
    using System.Data;
    using System.Windows.Forms;

    public enum CaretPlace
    {
        BeforeToken,
        OnTokenStart,
        OnToken,
        AfterToken
    }

    internal delegate string ColumnNameHandler(string fieldName);

    /// <summary>
    /// Validated is zero, so it stands for neither Invalidated nor NeedUpdateControls being set; a
    /// value of 3 carries both flags.
    /// </summary>
    [Flags]
    internal enum CommandUpdateStatus
    {
        Validated = 0,
        Invalidated = 1,
        NeedUpdateControls = 2
    }

    internal delegate void ConnectionOpenDelegate();

    [Flags]
    internal enum DdlCategory
    {
        General = 1,
        Tables = 2,
        Partitions = 4,
        Users = 8,
        Data = 16,
        Global = 32,
        /// <summary>
        /// All is 15, the sum General 1 + Tables 2 + Partitions 4 + Users 8, so it leaves out Data
        /// (16) and Global (32); a value holding every flag would be 63.
        /// </summary>
        All = 15
    }

    public delegate void DelegateAddItem(IFindObjectResult findResult);

    internal enum EditHistoryResult
    {
        Append,
        Replace,
        Cancel
    }

    internal delegate bool ExceptionHandlerDelegate(Exception e);

    public delegate void FindObjectDelegate();

    public interface IAppToolWindow : IToolWindow
    {
        string UniqueName { get; }
    }

    public interface IAppWindowService : IWindowService
    {
        bool AutoHideAll { get; set; }

        object DockingManager { get; }

        object DocumentManager { get; }

        IMainForm MainForm { get; }

        void CloseAllTabbedWindows();

        void BeginLayout();

        void EndLayout();

        IWindow[] GetWindowStack();

        void RemoveTabbedWindows();

        void RestoreTabbedWindows();

        void PrepareToSave();
    }

    public interface IDataConnectionEditorForm
    {
        IDataConnection CreateConnection();

        /// <summary>
        /// The connection is passed by reference, so a call may hand back a different instance from
        /// the one passed in.
        /// </summary>
        bool ModifyConnection(ref IDataConnection connection);
    }

    public interface IExecutionPlan
    {
        int Generate();

        int Count { get; }

        IPlanItem this[int index] { get; }
    }

    /// <summary>
    /// Deriving from IWin32Window lets the main form serve as the owner window for Windows Forms
    /// dialogs and message boxes.
    /// </summary>
    public interface IMainForm : IContainerControl, IWin32Window
    {
        ContainerControl DockingContainer { get; }

        Control DockingInnerControl { get; }

        Control DockingOuterControl { get; }

        void UpdateCaption();
    }

    public interface IPlanItem
    {
        string Name { get; }

        string Content { get; }

        string Description { get; }

        long ItemId { get; }

        long ParentId { get; }

        int ImageIndex { get; }

        int Step { get; }

        void SetStep(int number, int count);
    }

    internal enum IndentStyle
    {
        None,
        Block,
        Smart
    }

    public delegate void NodeLabelEditEventHandler(object sender, NodeLabelEditEventArgs e);

    /// <summary>
    /// The numbers run opposite to the declaration order, and GroupByType is 0, so it is the
    /// default value of an uninitialized field of this type.
    /// </summary>
    internal enum ObjectViewNodesKind
    {
        SortAlphabetically = 2,
        SortByObjectType = 1,
        GroupByType = 0
    }

    public enum ParserState
    {
        Normal,
        Region,
        EndRegion,
        Comment
    }

    internal delegate void ShowErrorListDelegate(IError error, bool canContinue);

    internal delegate int ShowTextDataDelegate(IAsyncOperation operation, IDataReader reader);

    internal delegate void ShowWindowDelegate(IWindow window, bool activate);

    internal enum StartAction
    {
        ShowStartupPage,
        LoadLastProject,
        CreateNewSqlDoc,
        ShowEmptyEnvironment,
        /// <summary>
        /// Welcome and Nothing are aliases with the same value as ShowStartupPage (0), so comparing
        /// against any of the three names gives the same result.
        /// </summary>
        Welcome = ShowStartupPage,
        Nothing = ShowStartupPage
    }

    internal enum TimingMode
    {
        Execute,
        Fetch
    }

    internal delegate void UnlockIDbConnectionHandler(bool isFatal);
}
