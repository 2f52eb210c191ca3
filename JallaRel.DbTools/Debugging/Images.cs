namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// Indices of the debugger's images in the image repository.
	/// </summary>
	internal enum Images
	{
		Debug = 1500,
		Run = 1501,
		Halt = 1502,
		StopDebugger = 1503,
		Restart = 1504,
		Breakpoints = 1505,
		TraceInto = 1506,
		StepOver = 1507,
		StepOut = 1508,
		CallStack = 1509,
		Watches = 1510,
		DeleteAllBreakpoints = 1511,
		InsertBreakpoint = 1512,
		RunToCursor = 1513
	}
}
