using System;

namespace JallaRel.DbTools.Textual.UI
{
	/// <summary>
	/// The text editor module: registers the editor service.
	/// </summary>
	internal class TextEditorUI
	{
		private static ModuleInfo moduleInfo = new ModuleInfo(
			new Guid("{3B1F5C8A-2E4D-4C7B-9A61-5D2E8F0C4B17}"), "Text Editor", "TextEditor", typeof(TextEditorUI));

		public static ModuleInfo ModuleInfo
		{
			get { return moduleInfo; }
		}

		/// <summary>
		/// Publishes the editor service used by documents to create their editors.
		/// </summary>
		public static void SetupUI()
		{
			if (!ServiceManager.IsServiceLoaded(typeof(ITextEditorService)))
				ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());
		}

		private TextEditorUI() { }
	}
}
