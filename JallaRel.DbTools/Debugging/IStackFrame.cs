namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// One level of a stopped program's call stack.
	/// </summary>
	public interface IStackFrame
	{
		IDocumentContext DocumentContext { get; }

		int StackDepth { get; set; }

		IDebugProgram DebugProgram { get; }

		string Name { get; }

		bool EvaluateExpression(string expression, out string value);

		bool ModifyVariable(string variable, string expression);
	}
}
