using System;
using System.Drawing;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Properties an editor reports through GetProperty.
	/// </summary>
	public enum TextEditorProperty
	{
		LineCount,
		CaretLine,
		CaretColumn,
		TextLength
	}

	/// <summary>
	/// A text editor control (the control itself also derives from Control).
	/// </summary>
	public interface ITextEditor
	{
		event EventHandler TextChanged;

		string Text { get; set; }
		bool Modified { get; set; }
		bool ReadOnly { get; set; }
		bool IsEmpty { get; }
		bool CanUndo { get; }
		bool CanRedo { get; }
		/// <summary>Caret as (column, line).</summary>
		Point CaretPosition { get; set; }
		/// <summary>Selection: Location = start (column, line), Size = extent in columns and lines.</summary>
		Rectangle Selection { get; set; }
		string SelectedText { get; set; }
		IDocument Document { get; set; }
		ICodeSyntaxParser Parser { get; set; }
		string HelpKeyword { get; set; }

		void Undo();
		void Redo();
		string GetCurrentWord();
		void ReplaceText(Point start, Point end, string text);
		void Append(string text);
		int GetProperty(TextEditorProperty property);
		void InsertCodeSnippet(ICodeSnippet snippet);
	}
}
