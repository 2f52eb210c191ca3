namespace JallaRel.DbTools.Debugging
{
	using System;
	using System.Drawing;

	/// <summary>
	/// The document and text range a stack frame stands at.
	/// </summary>
	public interface IDocumentContext
	{
		Rectangle SourceRange { get; }

		Rectangle StatementRange { get; set; }

		string Document { get; }

		Guid Provider { get; }
	}
}
