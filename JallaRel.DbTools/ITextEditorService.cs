using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Makes the editor controls of documents ("TextEditor", "XmlEditor", "SqlEditor",
	/// "InplaceSqlEditor").
	/// </summary>
	public interface ITextEditorService
	{
		object CreateEditor(string editorType);
	}
}
