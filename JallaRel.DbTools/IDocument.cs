namespace JallaRel.DbTools
{
	/// <summary>
	/// A document: a file, or a database object, opened in a document window.
	/// </summary>
	public interface IDocument
	{
		string Name { get; }

		string FileName { get; }

		/// <summary>
		/// The string that identifies the document: its file name, or the object's name.
		/// </summary>
		string Moniker { get; }

		bool ReadOnly { get; }

		bool Modified { get; set; }

		bool IsNew { get; }

		int ImageId { get; }

		string InitialView { get; }

		IDocumentViewCollection Views { get; }

		IDocumentWindow Window { get; set; }

		IHierarchy Hierarchy { get; }

		INode Item { get; set; }

		/// <summary>
		/// Writes the document; an empty file name means its own file.
		/// </summary>
		void OnSave(string fileName);

		void OpenView(IDocumentView view);

		void OnActivate();

		/// <summary>
		/// Called before the active view changes; setting cancel keeps the current view.
		/// </summary>
		void OnActiveViewChanging(IDocumentView view, ref bool cancel);

		void OnActiveViewChanged(IDocumentView view);

		void Dispose();
	}
}
