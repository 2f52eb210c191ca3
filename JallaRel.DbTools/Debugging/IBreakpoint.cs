namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// A breakpoint an engine created from a request.
	/// </summary>
	public interface IBreakpoint
	{
		BreakpointRequest BreakpointRequest { get; }

		BreakpointStatus Status { get; set; }

		bool Enabled { get; set; }

		System.Drawing.Point Position { get; }

		void Bind();

		void Delete();
	}
}
