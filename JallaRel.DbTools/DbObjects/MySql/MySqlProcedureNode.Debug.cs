using System;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Debugging.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal partial class MySqlProcedureNode {

        /// <summary>
        /// Starts debugging the routine and stops at its first statement. A routine without
        /// debug information is compiled for debugging first.
        /// </summary>
        void DebugStepIntoClick(object sender, EventArgs args) {
            try {
                MySqlProcedure procedure = MySqlProcedure;
                procedure.Describe(false);
                if (!procedure.ContainsDebugInfo && procedure.Debuggable) {
                    Compile(procedure, true, false);
                    procedure.Describe(true);
                }

                DebuggerModule debugger = ServiceManager.Debugger as DebuggerModule;
                IDebugEngine engine = ServiceManager.GetService(typeof(MySqlDebugEngine)) as IDebugEngine;
                if (debugger == null || engine == null)
                    throw new DebugException(MySqlSR.DebugSchemaMissing);
                debugger.Launch(engine, new DebugTarget(DebugTargetType.Function, procedure), StepKind.StepInto);
            }
            catch (OperationAbortedException) {
            }
            catch (Exception ex) {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }
    }
}
