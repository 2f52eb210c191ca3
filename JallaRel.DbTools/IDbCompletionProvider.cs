/*
 * Contract for the completion source. Completions are stored in collections under a long type
 * value and looked up by full name or by pattern, limited by allowedTypes. The create, alter and
 * drop list member calls keep the stored members in step with the database.
 */
using System;
using System.Collections;
using System.Threading;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Source of code completions: database objects by type and owner, with the rules saying which
	/// types follow which.
	/// </summary>
	public interface IDbCompletionProvider
	{
		IDataConnectionSupport ConnectionSupport { get; }
		ICodeCompletion CurrentOwner { get; }
		string CurrentDatabase { get; set; }
		string LocalDatabase { get; set; }
		bool Empty { get; }
		Hashtable Rules { get; set; }
		object SoleMember { get; }

		void AddCollection(long collectionType, ICodeCompletionCollection collection);
		void AddCompletion(long collectionType, ICodeCompletion completion);
		/// <summary>
		/// The name is passed by ref, so an implementation can hand a changed spelling back to the
		/// caller.
		/// </summary>
		void AddDatabase(ref string name);
		void Clear();
		ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes);
		ICodeCompletionCollection GetParameterInfo(string fullName);
		ICodeCompletionCollection GetSchemas(bool showDefaultSchema);
		ICodeCompletionCollection Search(string pattern, long allowedTypes, bool fullSearch);
		ICodeCompletion SearchCompletion(string name, long allowedTypes);
		void CreateListMember(string name, string owner, string objectType);
		void AlterListMember(string name, string owner, string objectType);
		void DropListMember(string name, string owner, string objectType);
		void Validate();

		/// <summary>
		/// Uses ThreadExceptionEventHandler, so handlers receive the exception that occurred as an
		/// event argument.
		/// </summary>
		event ThreadExceptionEventHandler LoadError;
		event EventHandler CurrentDatabaseChanged;
	}
}
