/*
 * Declares IntelliSense settings and helpers: when completion activates, whether the completion
 * list is on, a delegate for sub-item lookup, and ParamInfo, which holds a method name, parameter
 * index, bracket count, three positions and candidate methods.
 */
namespace JallaRel.DbTools.IntelliSense
{
    using System.Drawing;

    internal enum ActivateMode
    {
        OnParentStart,
        OnParentEnd,
        ByStartSigns
    }

    public enum CompletionListMode
    {
        Enabled,
        NoAuto,
        Disabled
    }

    internal delegate DbListMemberCollection GetSubItemsDelegate(CodeCompletion parentItem);

    public partial class ParamInfo
    {
        public string Method;
        public int ParamIndex;
        public int Brackets;
        public Point Start;
        public Point End;
        public Point Display;
        public ICodeCompletionCollection Methods;
    }

    internal enum RequiredContentState
    {
        Matched,
        Waiting,
        CheckIdentifier
    }

    public delegate void UpdateCacheDelegate();
}
