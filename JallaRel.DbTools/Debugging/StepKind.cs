/*
 * Names four kinds of debugger step as enum values.
 */
namespace JallaRel.DbTools.Debugging
{
	public enum StepKind
	{
		StepInto,
		StepOver,
		StepReturn,
		StepCursor
	}
}
