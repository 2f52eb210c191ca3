/*
 * Holds the SQL text the MySQL debugger sends to the cr_debug schema: complete statements, bare
 * procedure names and string.Format templates. Statements take their arguments either through
 * colon placeholders such as :Id or through the session variable @debug_id.
 */
namespace JallaRel.DbTools.Debugging.MySql
{
    public sealed class DebugSql
    {
        public const string UseDebugDatabase = "USE cr_debug";

        public const string GetDatabases = "SHOW DATABASES";

        public const string GetVersion = "SELECT cr_debug.GET_VERSION()";

        public const string AttachSession = "cr_debug.ATTACH";

        public const string DetachSession = "cr_debug.DETACH";

        public const string SetBreakpoint = "cr_debug.SET_BREAKPOINT";

        public const string DeleteBreakpoint =
            "DELETE FROM cr_debug.breakpoints WHERE id = :Id";

        public const string SetTimeout = "SET @timeout = :timeout";

        public const string Continue = "cr_debug.CONTINUE";

        public const string Synchronize = "cr_debug.SYNCHRONIZE";

        public const string ShowCallStack =
            "SELECT * FROM cr_debug.callstack WHERE debug_id = @debug_id ORDER BY stack_depth DESC";

        public const string GetValue =
            "SELECT watch_value FROM cr_debug.watches WHERE debug_id = @debug_id AND stack_depth = :Depth AND watch_name = :Name";

        public const string DebugOn = "cr_debug.DEBUG_ON";

        public const string DebugOff = "cr_debug.DEBUG_OFF";

        /// <summary>
        /// Each mask equals the start of its formatted counterpart below, up to the opening
        /// parenthesis, including any leading space.
        /// </summary>
        public const string TraceMask = " CALL cr_debug.TRACE";

        public const string EnterModuleMask = " DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE";

        public const string UpdateWatchMask = "CALL cr_debug.UPDATE_WATCH";

        /// <summary>
        /// Trace reads cr_stack_depth, which only the EnterModule declaration defines, so that
        /// declaration must come first in the same block.
        /// </summary>
        public const string Trace = " CALL cr_debug.TRACE({0}, {1}, {2}, {3}, cr_stack_depth);";

        public const string EnterModule = " DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE('{0}', '{1}', {2});";

        /// <summary>
        /// {0} appears twice: formatting with x gives CALL cr_debug.UPDATE_WATCH('x', x); which
        /// passes the name as text and the variable's value.
        /// </summary>
        public const string UpdateWatch = "CALL cr_debug.UPDATE_WATCH('{0}', {0});";
    }
}
