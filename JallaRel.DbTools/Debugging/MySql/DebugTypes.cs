/*
 * Describes a stopped debug target: the break reason, the stack depth, and the program unit and
 * source span being run. RuntimeInfo.GetRuntimeInfo fills the struct from named output parameters
 * and keeps the reason as a raw int, which can be compared with DebugReasons values. Null and
 * DBNull parameter values become 0 or an empty string instead of failing.
 */
namespace JallaRel.DbTools.Debugging.MySql
{
    using System.Drawing;

    /// <summary>
    /// The values are listed out of numeric order and leave gaps such as 1 and 5, so a cast from a
    /// raw code can produce an unnamed value.
    /// </summary>
    public enum DebugReasons
    {
        None = 0,
        InterpreterStarting = 2,
        Breakpoint = 3,
        Enter = 6,
        Return = 7,
        Finish = 8,
        Line = 9,
        Interrupt = 10,
        Exception = 11,
        Exit = 15,
        Handler = 16,
        Timeout = 17,
        Instantiate = 20,
        Abort = 21,
        KnlExit = 25,
        Sql = 4,
        Watch = 14,
        Rpc = 18,
        Unhandled = 19,
        ICDCall = 12,
        ICDReturn = 13,
        OerBreakpoint = 26
    }

    public delegate void ExecutionFinishedEventHandler(object sender, TargetEventArgs e);

    public enum NameSpace
    {
        Cursor = 0,
        PkgspecOrToplevel = 1,
        PkgBody = 2,
        Trigger = 3,
        None = 127
    }

    public struct ProgramInfo
    {
        public string Name;
        public string Owner;
        /// <summary>
        /// The source span is packed into a Rectangle: X and Y hold the start column and line,
        /// while Width and Height hold the column and line differences.
        /// </summary>
        public Rectangle Range;
        public NameSpace NameSpace;
        public UnitType Type;
    }

    public struct RuntimeInfo
    {
        public int Reason;
        public int StackDepth;
        public int InterpreterDepth;
        public ProgramInfo ProgramInfo;

        /// <summary>
        /// Reads the output parameters of cr_debug.SYNCHRONIZE.
        /// </summary>
        public void GetRuntimeInfo(System.Data.IDataParameterCollection parameters)
        {
            Reason = GetInt(parameters, "out_break_reason");
            StackDepth = GetInt(parameters, "out_stack_depth");
            // No separate interpreter depth is read; the value copies the stack depth.
            InterpreterDepth = StackDepth;
            ProgramInfo.Name = GetString(parameters, "out_module_name");
            ProgramInfo.Owner = GetString(parameters, "out_module_owner");
            // The namespace is not among the values read, so it is set to None (127) on every
            // call.
            ProgramInfo.NameSpace = NameSpace.None;
            // The module type code is cast unchecked, so a code with no UnitType member is kept as
            // its raw number.
            ProgramInfo.Type = (UnitType)GetInt(parameters, "out_module_type");
            int line1 = GetInt(parameters, "out_line1"), line2 = GetInt(parameters, "out_line2");
            int col1 = GetInt(parameters, "out_col1"), col2 = GetInt(parameters, "out_col2");
            ProgramInfo.Range = new Rectangle(col1, line1, col2 - col1, line2 - line1);
        }

        private static int GetInt(System.Data.IDataParameterCollection parameters, string name)
        {
            object value = ((System.Data.IDataParameter)parameters[name]).Value;
            // Null and DBNull both map to 0; any other value goes through Convert.ToInt32, which
            // throws on values it cannot convert.
            return value == null || value == System.DBNull.Value ? 0 : System.Convert.ToInt32(value);
        }

        private static string GetString(System.Data.IDataParameterCollection parameters, string name)
        {
            object value = ((System.Data.IDataParameter)parameters[name]).Value;
            return value == null || value == System.DBNull.Value ? string.Empty : value.ToString();
        }
    }

    public delegate void ShowParametersInvoker();

    public enum UnitType
    {
        Unknown = -1,
        Cursor = 0,
        Procedure = 7,
        Function = 8,
        Package = 9,
        PackageBody = 11,
        Trigger = 12,
        ObjectExecutable = 14
    }
}
