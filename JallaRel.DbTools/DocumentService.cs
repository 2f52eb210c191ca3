/*
 * Keeps the open documents as a list and decides how they are created, saved and closed, raising
 * an event at each stage. CreateDocument first looks for an open document with the same moniker,
 * compared without case, and only otherwise asks a registered DocumentFactory chosen by provider
 * and file extension. Saving uses the given file name, a project item's path or a name asked from
 * the user, then calls the document's OnSave and raises DocumentSaved with the old and new
 * moniker. Closing collects the modified documents, settles the save question once for the whole
 * set, and then closes each document in turn.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The open documents, in the order their windows were created. The window service adds a
	/// document when it creates its window.
	/// </summary>
	public class DocumentService : CollectionBase, IDocumentService
	{
		/// <summary>
		/// Registered factories in registration order; FindFactory takes the first match, so an
		/// earlier factory for the same provider and extension shadows later ones.
		/// </summary>
		private ArrayList factories = new ArrayList();
		private IDocument activeDocument;

		public DocumentService()
		{
		}

		#region Events
		public event DocumentEventHandler DocumentActivated;
		public event DocumentEventHandler DocumentDeactivated;
		public event DocumentEventHandler DocumentClosing;
		public event DocumentEventHandler DocumentClosed;
		public event DocumentSavedEventHandler DocumentSaved;
		#endregion

		#region Properties
		public IDocument this[int index]
		{
			get { return (IDocument)List[index]; }
		}

		public IDocument ActiveDocument
		{
			get { return activeDocument; }
			set
			{
				// Setting the same document again raises nothing. On a change the field is updated
				// first, so handlers already see the new value; DocumentDeactivated for the old
				// document fires before DocumentActivated for the new one.
				if (activeDocument != value)
				{
					IDocument oldDocument = activeDocument;
					activeDocument = value;
					if (oldDocument != null && DocumentDeactivated != null)
						DocumentDeactivated(this, new DocumentEventArgs(oldDocument));
					if (value != null && DocumentActivated != null)
						DocumentActivated(this, new DocumentEventArgs(value));
				}
			}
		}
		#endregion

		#region Creating
		public void RegisterDocumentFactory(DocumentFactory factory)
		{
			factories.Add(factory);
		}

		/// <summary>
		/// An already open document is returned instead of a second one, and the view, createNew,
		/// hierarchy and item arguments are then ignored. Throws DbToolsException when the provider
		/// has no usable factory.
		/// </summary>
		public IDocument CreateDocument(string moniker, Guid provider, string view, bool createNew, IHierarchy hierarchy, INode item)
		{
			IDocument document = FindDocument(moniker);
			if (document != null)
				return document;

			DocumentFactory factory = FindFactory(provider, moniker);
			if (factory == null)
				throw new DbToolsException(String.Format(ContentRes.DatabaseProvider_LoadFailed, provider));
			return factory.CreateDocument(moniker, view, createNew, hierarchy, item);
		}

		/// <summary>
		/// The provider's factory for the moniker's extension; for an extension no factory claims,
		/// the provider's first file factory (any non-empty extension), which opens it as text.
		/// </summary>
		private DocumentFactory FindFactory(Guid provider, string moniker)
		{
			// Database object monikers ("Type:name") have no file extension.
			string extension = DocumentUtils.IsDocumentFileBased(moniker) ? Path.GetExtension(moniker) : string.Empty;
			// Drops the leading dot and lowers the case: "Query.SQL" gives "sql", and a moniker
			// without an extension gives an empty string.
			extension = extension.Length > 0 ? extension.Substring(1).ToLower() : string.Empty;

			DocumentFactory fallback = null;
			foreach (DocumentFactory factory in factories)
			{
				if (factory.Provider != provider)
					continue;
				if (factory.Extension == extension)
					return factory;
				// The first file factory seen for the provider is kept as the fallback. A factory
				// with an empty extension is never the fallback, so a moniker without an extension
				// matches only a factory whose Extension is empty.
				if (fallback == null && factory.Extension.Length > 0)
					fallback = factory;
			}
			// Null when the provider has neither an exact match nor a file factory; CreateDocument
			// turns this into an exception.
			return fallback;
		}

		public IDocument FindDocument(string moniker)
		{
			if (moniker == null)
				return null;
			foreach (IDocument document in List)
				if (String.Compare(document.Moniker, moniker, true) == 0)
					return document;
			return null;
		}
		#endregion

		#region Saving
		/// <summary>
		/// Returns false for a null document, a cancelled dialog or an OnSave that throws; that
		/// exception goes to ServiceManager.HandleException, not to the caller.
		/// </summary>
		public bool SaveDocument(IDocument document, bool saveAs, string fileName)
		{
			if (document == null)
				return false;

			// A new file added to a project is saved under the path of its project item; a bare name
			// (an editor moved to the project) lies beside the project file, as when it is loaded.
			FileItem fileItem = document.Item as FileItem;
			if (fileName == null && !saveAs && document.IsNew && fileItem != null)
			{
				IProject project = fileItem.ParentHierarchy as IProject;
				if (project != null && !Path.IsPathRooted(fileItem.Path))
					fileItem.Path = Path.Combine(Path.GetDirectoryName(project.ProjectPath), fileItem.Path);
				fileName = fileItem.Path;
				// Creates the item's folder so OnSave can write there; an existing folder is left
				// as it is.
				Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			}
			// Files get a name from the user; database object documents save to the server.
			if (fileName == null && (saveAs || (document.IsNew && !(document is IDbObjectDocument))))
			{
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					// Suggests the current file name, or the document name when the document has
					// no file name yet.
					dialog.FileName = document.FileName.Length > 0 ? document.FileName : document.Name;
					dialog.OverwritePrompt = true;
					string extension = Path.GetExtension(dialog.FileName);
					if (extension.Length > 0)
					{
						dialog.DefaultExt = extension.Substring(1);
						// Example: extension ".sql" gives the filter "*.sql|*.sql|*.*|*.*",
						// listing the file's own type first and all files second.
						dialog.Filter = String.Format("*{0}|*{0}|*.*|*.*", extension);
					}
					if (dialog.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK)
						return false;
					fileName = dialog.FileName;
				}
			}

			// Taken before OnSave because saving under a new name can change the moniker;
			// DocumentSaved reports both the old and the new one.
			string oldMoniker = document.Moniker;
			try
			{
				document.OnSave(fileName);
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(null, e);
				return false;
			}

			if (document.Window != null)
				document.Window.OnDocumentStateChanged();
			if (DocumentSaved != null)
				DocumentSaved(this, new DocumentSavedEventArgs(document, oldMoniker, document.Moniker));
			return true;
		}

		/// <summary>
		/// Saves the modified documents; stops at the first that is not saved.
		/// </summary>
		public bool SaveDocuments(ICollection documents)
		{
			// Unmodified documents are skipped. A cancelled or failed save ends the loop, and
			// later documents stay unsaved.
			foreach (IDocument document in documents)
				if (document.Modified && !SaveDocument(document, false, null))
					return false;
			return true;
		}
		#endregion

		#region Closing
		public bool CloseDocument(IDocument document, SaveChanges saveChanges)
		{
			return CloseDocuments(new IDocument[] { document }, saveChanges);
		}

		public bool CloseAll(SaveChanges saveChanges)
		{
			// Copied first because Close removes each document from List, which would break an
			// enumeration over List itself.
			IDocument[] documents = new IDocument[List.Count];
			List.CopyTo(documents, 0);
			return CloseDocuments(documents, saveChanges);
		}

		public bool CloseDocuments(ICollection documents, SaveChanges saveChanges)
		{
			if (documents == null || documents.Count == 0)
				return true;

			// A copy, so that removing documents under Cancel leaves the caller's collection
			// untouched.
			ArrayList toClose = new ArrayList(documents);
			ArrayList modified = new ArrayList();
			foreach (IDocument document in toClose)
				if (document.Modified)
					modified.Add(document);

			bool allClosed = true;
			if (modified.Count > 0)
			{
				if (saveChanges == SaveChanges.Prompt)
				{
					StringBuilder message = new StringBuilder(SR.SaveModifiedObjects);
					message.Append(Environment.NewLine);
					foreach (IDocument document in modified)
						message.Append(Environment.NewLine).Append(document.FileName.Length > 0 ? document.FileName : document.Name);

					int result = ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner,
						message.ToString(), ServiceManager.Messages.DefaultCaption,
						new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton },
						0, 2, MessageBoxIcon.Warning);
					// Index 2 is the Cancel button, and a result of -1 is treated the same way; in
					// both cases nothing is saved or closed.
					if (result == 2 || result == -1)
						return false;
					// The one answer applies to every modified document in the set.
					saveChanges = result == 0 ? SaveChanges.Yes : SaveChanges.No;
				}

				if (saveChanges == SaveChanges.Yes)
				{
					// Saving stops at the first failure, and then nothing is closed, not even the
					// unmodified documents.
					foreach (IDocument document in modified)
						if (!SaveDocument(document, false, null))
							return false;
				}
				else if (saveChanges == SaveChanges.Cancel)
				{
					// Modified documents stay open.
					foreach (IDocument document in modified)
						toClose.Remove(document);
					allClosed = false;
				}
			}

			// Under SaveChanges.No, modified documents are closed too and their changes are
			// dropped.
			foreach (IDocument document in toClose)
			{
				// A DocumentClosing handler that cancels keeps only that document open; the others
				// still close, but the result is false.
				if (!Close(document))
					allClosed = false;
			}
			return allClosed;
		}

		/// <summary>
		/// The order matters. The window hears of the close before the document leaves the list and
		/// before DocumentClosed fires, and the window and document are disposed only after every
		/// handler has run.
		/// </summary>
		private bool Close(IDocument document)
		{
			CancelDocumentEventArgs closing = new CancelDocumentEventArgs(document);
			if (DocumentClosing != null)
				DocumentClosing(this, closing);
			if (closing.Cancel)
				return false;

			IDocumentWindow window = document.Window;
			if (window != null)
				window.OnDocumentClosed();
			// The window may have made another document active already.
			if (activeDocument == document)
				ActiveDocument = null;
			if (List.Contains(document))
				List.Remove(document);

			if (DocumentClosed != null)
				DocumentClosed(this, new DocumentEventArgs(document));

			if (window != null)
				window.Dispose();
			document.Window = null;
			document.Dispose();
			return true;
		}
		#endregion

		/// <summary>
		/// A document's content changed: its window shows the new state.
		/// </summary>
		public void OnDocumentChanged(DocumentEventArgs e)
		{
			if (e.Document != null && e.Document.Window != null)
				e.Document.Window.OnDocumentStateChanged();
		}
	}
}
