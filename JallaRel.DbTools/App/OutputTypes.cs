/*
 * Declares the output pane actions and the delegates that carry an action, pane name and
 * arguments, or an output event.
 */
namespace JallaRel.DbTools.App
{
    internal enum OutputAction
    {
        Clear,
        OutputError,
        OutputText,
        SetActivePane
    }

    internal delegate void OutputActionDelegate(OutputAction action, string paneName, object[] args);

    public delegate void OutputEventHandler(object sender, OutputEventArgs e);
}
