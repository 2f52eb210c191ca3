using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The open documents. Documents are created by the factories the provider modules register.
	/// </summary>
	public interface IDocumentService : IEnumerable
	{
		int Count { get; }

		IDocument ActiveDocument { get; set; }

		void RegisterDocumentFactory(DocumentFactory factory);

		/// <summary>
		/// Returns the open document with the moniker, or creates it through the provider's
		/// factory for the moniker's extension. The document gets no window here.
		/// </summary>
		IDocument CreateDocument(string moniker, Guid provider, string view, bool createNew, IHierarchy hierarchy, INode item);

		IDocument FindDocument(string moniker);

		/// <summary>
		/// Saves the document; saveAs or a new document asks for a file name unless fileName is
		/// given. Returns false when the user cancelled.
		/// </summary>
		bool SaveDocument(IDocument document, bool saveAs, string fileName);

		bool SaveDocuments(ICollection documents);

		bool CloseDocument(IDocument document, SaveChanges saveChanges);

		/// <summary>
		/// Returns false when a document stayed open.
		/// </summary>
		bool CloseDocuments(ICollection documents, SaveChanges saveChanges);

		void OnDocumentChanged(DocumentEventArgs e);

		event DocumentEventHandler DocumentActivated;

		event DocumentEventHandler DocumentDeactivated;

		/// <summary>
		/// Raised with CancelDocumentEventArgs before a document closes.
		/// </summary>
		event DocumentEventHandler DocumentClosing;

		event DocumentEventHandler DocumentClosed;

		event DocumentSavedEventHandler DocumentSaved;
	}
}
