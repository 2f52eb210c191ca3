/*
 * Lists the three states a breakpoint can have: bound, deleted or invalid.
 */
namespace JallaRel.DbTools.Debugging
{
	public enum BreakpointStatus
	{
		Bound,
		Deleted,
		Invalid
	}
}
