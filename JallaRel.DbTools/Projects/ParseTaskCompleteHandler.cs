/*
 * Declares the handler signature for a completed parse task.
 */
namespace JallaRel.DbTools.Projects
{
    public delegate void ParseTaskCompleteHandler(object sender, ParseTaskCompleteArgs e);
}
