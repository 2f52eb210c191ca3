namespace JallaRel.DbTools
{
	/// <summary>
	/// The window of a document; it shows one of the document's views at a time.
	/// </summary>
	public interface IDocumentWindow : IWindow
	{
		IDocument Document { get; }

		IDocumentView ActiveView { get; set; }

		IHierarchy Hierarchy { get; }

		INode Item { get; }

		void OnViewOpen(IDocumentView view);

		void CloseView(IDocumentView view);

		/// <summary>
		/// Refreshes the tab title and tooltip after the name, file or modified state changed.
		/// </summary>
		void OnDocumentStateChanged();

		void OnDocumentClosed();
	}
}
