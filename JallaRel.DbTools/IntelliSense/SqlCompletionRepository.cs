using System;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Completions for a SQL editor: the names declared in its text (the parser's local provider),
	/// the built-in functions, then the objects of the connection's provider.
	/// </summary>
	public class SqlCompletionRepository : IDbCompletionRepository
	{
		private SqlSyntaxParser parser;
		private IDbCompletionProvider codeCompletionProvider;

		public SqlCompletionRepository(SqlSyntaxParser parser)
		{
			this.parser = parser;
		}

		public IDbCompletionProvider CodeCompletionProvider
		{
			get { return codeCompletionProvider; }
			set { codeCompletionProvider = value; }
		}

		public ICodeCompletionCollection GetCodeCompletions(string fullName, long types, bool fullSearch)
		{
			DbListMemberCollection result = new DbListMemberCollection();
			string name = fullName == null ? string.Empty : fullName;
			if (parser != null && parser.LocalCompletionProvider != null)
				AddFrom(result, parser.LocalCompletionProvider, name, types, fullSearch);
			if (CompletionProviderReference.BuiltInProvider != null)
				AddFrom(result, CompletionProviderReference.BuiltInProvider, name, types, fullSearch);
			if (codeCompletionProvider != null)
			{
				// an unqualified owner ("orders" of an alias) is an object of the current database
				string database = codeCompletionProvider.CurrentDatabase;
				if (!fullSearch && name.Length > 0 && name.IndexOf('.') < 0 && database != null && database.Length > 0)
					AddFrom(result, codeCompletionProvider, database + "." + name, types, false);
				AddFrom(result, codeCompletionProvider, name, types, fullSearch);
			}
			return result;
		}

		private static void AddFrom(DbListMemberCollection result, IDbCompletionProvider provider, string name, long types, bool fullSearch)
		{
			ICodeCompletionCollection found = name.Length == 0 || fullSearch ?
				provider.Search(name.Length == 0 ? "*" : name, types, fullSearch) :
				provider.GetCodeCompletions(name, types);
			if (found == null)
				return;
			foreach (ICodeCompletion completion in found)
				if (completion != null && !result.Contains(completion))
					result.Add(completion);
		}
	}
}
