namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// Why a program reported a stop (or its launch).
	/// </summary>
	public enum BreakReasons
	{
		Launched,
		Breakpoint,
		Break,
		Return,
		Call,
		Step
	}
}
