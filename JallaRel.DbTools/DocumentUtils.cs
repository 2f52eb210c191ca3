using System;
using System.IO;
using System.Text;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Document monikers and opening documents. A file document's moniker is its path; a database
	/// object's moniker is "&lt;object type&gt;:&lt;full name&gt;" (for example
	/// "Procedure:`db`.`proc`").
	/// </summary>
	public class DocumentUtils
	{
		private const char ObjectTypeSeparator = ':';
		private static int newSqlCounter;

		/// <summary>
		/// A moniker for a new SQL document ("SQL1.sql", "SQL2.sql"...) not used by an open
		/// document, in folder (or the current folder when empty).
		/// </summary>
		public static string GenerateSqlMoniker(string folder, string view)
		{
			string moniker;
			do
			{
				newSqlCounter++;
				string name = "SQL" + newSqlCounter + ".sql";
				moniker = folder == null || folder.Length == 0 ? name : Path.Combine(folder, name);
			}
			while (ServiceManager.Documents != null && ServiceManager.Documents.FindDocument(moniker) != null ||
				folder != null && folder.Length > 0 && File.Exists(moniker));
			return moniker;
		}

		public static string GenerateObjectMoniker(DbObject dbObject)
		{
			return dbObject.ObjectType + ObjectTypeSeparator + dbObject.FullName;
		}

		/// <summary>
		/// Splits an object moniker into { object type, full name }; null for a file moniker.
		/// </summary>
		public static string[] SplitMoniker(string moniker, char identQuote)
		{
			if (IsDocumentFileBased(moniker))
				return null;
			int separator = moniker.IndexOf(ObjectTypeSeparator);
			return new string[] { moniker.Substring(0, separator), moniker.Substring(separator + 1) };
		}

		/// <summary>
		/// True for a file moniker (path), false for a database object moniker.
		/// </summary>
		public static bool IsDocumentFileBased(string moniker)
		{
			if (moniker == null || moniker.Length == 0)
				return true;
			int separator = moniker.IndexOf(ObjectTypeSeparator);
			// "C:\..." is a path; an object type has more than one letter before the separator
			if (separator <= 1)
				return true;
			for (int i = 0; i < separator; i++)
			{
				char ch = moniker[i];
				if (!char.IsLetter(ch) && ch != ' ' && ch != '_')
					return true;
			}
			return false;
		}

		/// <summary>
		/// Opens a file in a document window of the provider (or activates its open document).
		/// </summary>
		public static IDocument OpenFile(string fileName, Guid provider, bool addToRecent, IHierarchy hierarchy, INode item)
		{
			try
			{
				string fullName = Path.GetFullPath(fileName);
				IDocument document = ServiceManager.Documents.FindDocument(fullName);
				if (document == null)
				{
					document = ServiceManager.Documents.CreateDocument(fullName, provider, ConfigRes.Text, false, hierarchy, item);
					if (document == null)
						return null;
					ServiceManager.Windows.CreateDocumentWindow(document);
				}
				if (document.Window != null)
					document.Window.Activate();
				if (addToRecent)
					App.Startup.mainForm.RecentFiles.AddItem(document.FileName);
				return document;
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(null, e);
				return null;
			}
		}

		/// <summary>
		/// Opens the document of a database object in the given view.
		/// </summary>
		private static IDocument OpenObject(IDbObjectNode node, IDbObject obj, string view, bool execute)
		{
			DbObject dbObject = obj as DbObject;
			if (dbObject == null)
				return null;
			string moniker = GenerateObjectMoniker(dbObject);
			// source objects are edited in their text
			if (dbObject is DbSourceObject && view == ConfigRes.Design)
				view = ConfigRes.Text;
			IDocument document = ServiceManager.Documents.FindDocument(moniker);
			if (document == null)
			{
				IHierarchy hierarchy = node != null ? node.ParentHierarchy : dbObject.ConnectionSupport.Hierarchy;
				document = ServiceManager.Documents.CreateDocument(moniker, dbObject.ConnectionSupport.Provider, view,
					dbObject.IsNotCreated, hierarchy, node);
				DbObjectDocument objectDocument = document as DbObjectDocument;
				if (objectDocument == null)
					return document;
				objectDocument.Initialize(hierarchy, dbObject);
				ServiceManager.Windows.CreateDocumentWindow(document);
			}
			if (document.Window != null)
			{
				IDocumentView documentView = document.Views[view];
				if (documentView != null)
					document.Window.ActiveView = documentView;
				document.Window.Activate();
			}
			if (execute && document is ConnectedDocument)
				((ConnectedDocument)document).StartExecution();
			return document;
		}

		public static IDocument CreateObjectDocument(IDbObjectNode node, IDbObject obj)
		{
			return OpenObject(node, obj, ConfigRes.Design, false);
		}

		public static IDocument EditObject(IDbObjectNode node, IDbObject obj)
		{
			return OpenObject(node, obj, ConfigRes.Design, false);
		}

		public static IDocument ShowDocument(IDbObjectNode node, IDbObject obj)
		{
			return OpenObject(node, obj, ConfigRes.Text, false);
		}

		/// <summary>
		/// Opens a table or view in its data view and runs its query.
		/// </summary>
		public static IDocument RetrieveData(IDbObject obj, IDbObjectNode node)
		{
			return OpenObject(node, obj, ConfigRes.Data, false);
		}

		/// <summary>
		/// Runs sql on the connection of obj in a new SQL document named name and shows its
		/// results. On failure the document is closed, error gets the message and null is
		/// returned.
		/// </summary>
		public static ISqlDocument RetrieveData(IDbObject obj, INode node, string name, string sql, int startLine,
			bool activateData, ref string error, bool closeOnError)
		{
			DbObject dbObject = obj as DbObject;
			IDataConnectionSupport connection = dbObject != null ? dbObject.ConnectionSupport : obj == null ? null : obj.ConnectionSupport;
			if (connection == null)
			{
				error = SR.NoConnection;
				return null;
			}
			string folder = string.Empty;
			string moniker = GenerateSqlMoniker(folder, ConfigRes.Text);
			if (name != null && name.Length > 0)
				moniker = name.EndsWith(".sql", StringComparison.OrdinalIgnoreCase) ? name : name + ".sql";
			SqlDocument document = ServiceManager.Documents.CreateDocument(moniker, connection.Provider, ConfigRes.Text, true,
				node == null ? null : node.ParentHierarchy, node) as SqlDocument;
			if (document == null)
			{
				error = SR.SqlDocument_UnsupportedProvider;
				return null;
			}
			document.ConnectionSupport = connection;
			document.Sql = sql;
			ServiceManager.Windows.CreateDocumentWindow(document);
			SqlExecutor executor = document.SqlExecutor;
			executor.ScriptOrigin = new System.Drawing.Point(0, Math.Max(0, startLine));
			try
			{
				executor.Synchronous = true;
				try
				{
					document.StartExecution();
				}
				finally
				{
					executor.Synchronous = false;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			if (executor.StatementInfo.HasError || error != null && error.Length > 0 && error != "errorMessage")
			{
				if (error == null || error.Length == 0 || error == "errorMessage")
					error = executor.StatementInfo.StatusText;
				if (closeOnError)
				{
					document.Modified = false;
					ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
					return null;
				}
			}
			else
				error = string.Empty;
			if (activateData && document.Window != null)
			{
				IDocumentView dataView = document.Views[ConfigRes.Data];
				if (dataView != null)
					document.Window.ActiveView = dataView;
			}
			return document;
		}

		private DocumentUtils() { }
	}
}
