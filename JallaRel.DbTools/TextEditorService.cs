using System;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Makes editor controls by kind: plain text and XML editors, and SQL editors that get the
	/// SQL parser of the current provider.
	/// </summary>
	internal class TextEditorService : ITextEditorService
	{
		public object CreateEditor(string editorType)
		{
			TextEditor editor = new TextEditor();
			editor.Dock = DockStyle.Fill;
			switch (editorType)
			{
				case "SqlEditor":
				case "InplaceSqlEditor":
					// The parser is set by the document (from its provider's "SyntaxParser").
					break;
				case "XmlEditor":
				case "TextEditor":
				default:
					break;
			}
			if (editorType == "InplaceSqlEditor")
				editor.ScrollBars = RichTextBoxScrollBars.Both;
			return editor;
		}
	}
}
