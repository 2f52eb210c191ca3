using System;
using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Creates the documents of one provider for one file extension ("" for database objects).
	/// </summary>
	public abstract class DocumentFactory
	{
		protected Guid provider;
		/// <summary>
		/// While a document is created: the extension of its moniker ("" for a database object
		/// moniker); otherwise the extension the factory is registered for.
		/// </summary>
		protected string extension;
		private string registeredExtension;

		protected DocumentFactory(Guid provider, string extension)
		{
			this.provider = provider;
			this.extension = extension == null ? string.Empty : extension.ToLower();
			this.registeredExtension = this.extension;
		}

		public Guid Provider
		{
			get { return provider; }
		}

		public string Extension
		{
			get { return registeredExtension; }
		}

		public IDocument CreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item)
		{
			string monikerExtension = DocumentUtils.IsDocumentFileBased(moniker) ? Path.GetExtension(moniker) : string.Empty;
			extension = monikerExtension.Length > 0 ? monikerExtension.Substring(1).ToLower() : string.Empty;
			try
			{
				return InternalCreateDocument(moniker, view, createNew, hierarchy, item);
			}
			finally
			{
				extension = registeredExtension;
			}
		}

		/// <summary>
		/// Opens any other file as text (XML files as XML text). An existing file that cannot be
		/// loaded gives no document.
		/// </summary>
		protected virtual IDocument InternalCreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item)
		{
			TextDocument document = String.Compare(Path.GetExtension(moniker), ".xml", true) == 0 ?
				new XmlTextDocument(moniker, hierarchy, item) : new TextDocument(moniker, hierarchy, item);
			if (!createNew && !document.Load(moniker))
				return null;
			return document;
		}
	}
}
