using System;

namespace JallaRel.DbTools
{
	public class DocumentEventArgs : EventArgs
	{
		private IDocument document;

		public DocumentEventArgs(IDocument document)
		{
			this.document = document;
		}

		public IDocument Document
		{
			get { return document; }
		}
	}

	/// <summary>
	/// Raised before a document closes; setting Cancel keeps it open.
	/// </summary>
	public class CancelDocumentEventArgs : DocumentEventArgs
	{
		private bool cancel;

		public CancelDocumentEventArgs(IDocument document) : base(document)
		{
		}

		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}

	/// <summary>
	/// Raised after a document was saved, possibly under a new moniker.
	/// </summary>
	public class DocumentSavedEventArgs : DocumentEventArgs
	{
		private string oldMoniker;
		private string newMoniker;

		public DocumentSavedEventArgs(IDocument document, string oldMoniker, string newMoniker) : base(document)
		{
			this.oldMoniker = oldMoniker;
			this.newMoniker = newMoniker;
		}

		public string OldMoniker
		{
			get { return oldMoniker; }
		}

		public string NewMoniker
		{
			get { return newMoniker; }
		}
	}

	public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

	public delegate void DocumentSavedEventHandler(object sender, DocumentSavedEventArgs e);
}
