/*
 * Declares a parameterless, void callback for a debugger operation.
 */
namespace JallaRel.DbTools.Debugging
{
    internal delegate void DebugOperationDelegate();
}
