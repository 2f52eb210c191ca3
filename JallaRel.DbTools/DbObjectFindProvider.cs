using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Base of the providers' find-object searches: by name, in the source (DDL) of objects, or
	/// in the data of tables and views. The provider reads the object lists; this class turns
	/// the search text into patterns, collects the results and does the DDL and data parts.
	/// </summary>
	internal abstract class DbObjectFindProvider
	{
		#region Fields

		protected FindObjectOperation operation;
		protected IDdlGenerator ddlGenerator;
		/// <summary>Regular expression matching object names.</summary>
		protected string objectSearchPattern = ".*";
		/// <summary>Regular expression matching the source text, or the data search text.</summary>
		protected string dataSearchPattern = string.Empty;
		/// <summary>The data search text as a quoted LIKE pattern body.</summary>
		protected string dataSearchPatternConverted = string.Empty;

		private IDataConnectionSupport connectionSupport;
		private FindOptions findOptions = new FindOptions();
		private int findTypes;
		private string[] ownerObjects = new string[0];
		private FindObjectResultsControl resultsControl;
		private int resultCount;

		#endregion

		#region Properties

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set { connectionSupport = value; }
		}

		public FindOptions FindOptions
		{
			get { return findOptions; }
			set { findOptions = value; }
		}

		/// <summary>
		/// The <see cref="FindObjectType"/> bits to look for.
		/// </summary>
		public int FindTypes
		{
			get { return findTypes; }
			set { findTypes = value; }
		}

		/// <summary>
		/// The databases to search.
		/// </summary>
		public string[] OwnerObjects
		{
			get { return ownerObjects; }
			set { ownerObjects = value == null ? new string[0] : value; }
		}

		public FindObjectResultsControl ResultsControl
		{
			get { return resultsControl; }
			set { resultsControl = value; }
		}

		public int ResultCount
		{
			get { return resultCount; }
		}

		public bool IsRunning
		{
			get { return operation != null; }
		}

		#endregion

		#region Provider hooks

		public abstract FindObjectType GetSearchObjectTypes();

		public abstract string[] GetAvailableDatabases();

		/// <summary>
		/// A WHERE condition limiting the column to the databases.
		/// </summary>
		protected virtual string GetSchemaSearchString(string owner, string[] dataBases)
		{
			if (dataBases == null || dataBases.Length == 0)
				return string.Empty;
			StringBuilder result = new StringBuilder(owner + " IN (");
			for (int i = 0; i < dataBases.Length; i++)
			{
				if (i > 0)
					result.Append(", ");
				result.Append('\'').Append(dataBases[i]).Append('\'');
			}
			return result.Append(')').ToString();
		}

		/// <summary>
		/// The first line of an object's DDL as it is searched.
		/// </summary>
		protected virtual string GetCorrectedFirstDdlString(string str, string type)
		{
			return str;
		}

		/// <summary>
		/// Prepares the search; the provider's override then reads its object lists.
		/// </summary>
		protected virtual void SearchOperation()
		{
			// Only a search in the source text needs the DDL of the objects.
			ddlGenerator = null;
			if (operation != null && operation.SearchMode == SR.FindObjectForm_ObjectType_Source)
			{
				ddlGenerator = (IDdlGenerator)connectionSupport.Factory.CreateObject("DdlGenerator");
				ddlGenerator.ConnectionSupport = connectionSupport;
				ddlGenerator.ClearObjectInfo();
			}
		}

		#endregion

		#region Search

		/// <summary>
		/// Starts a search of the text in the given mode; results go to the results window.
		/// </summary>
		public void Start(string searchText, string objectMask, string searchMode)
		{
			if (operation != null)
				throw new DbToolsException(SR.FindObjectForm_StopSearch);
			BuildPatterns(searchText, objectMask, searchMode);
			resultCount = 0;
			if (resultsControl != null)
				resultsControl.Clear(connectionSupport, searchText);
			operation = new FindObjectOperation(this, searchMode);
			operation.Start();
		}

		public void Stop()
		{
			FindObjectOperation running = operation;
			if (running != null)
				running.Cancel();
		}

		/// <summary>
		/// Turns a mask with * and ? wildcards into a regular expression.
		/// </summary>
		private static string MaskToRegex(string mask, bool wholeText)
		{
			if (mask == null || mask.Length == 0)
				return ".*";
			string pattern = Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".");
			return wholeText ? "^" + pattern + "$" : pattern;
		}

		private void BuildPatterns(string searchText, string objectMask, string searchMode)
		{
			if (searchMode == SR.FindObjectForm_ObjectType_Name)
			{
				bool hasWildcards = searchText.IndexOf('*') >= 0 || searchText.IndexOf('?') >= 0;
				objectSearchPattern = MaskToRegex(searchText, hasWildcards || findOptions.WholeWord);
				// The provider matches the names it reads against the data pattern as well.
				dataSearchPattern = objectSearchPattern;
			}
			else
			{
				objectSearchPattern = MaskToRegex(objectMask, true);
				dataSearchPattern = findOptions.WholeWord ? "\\b" + Regex.Escape(searchText) + "\\b" : Regex.Escape(searchText);
			}
			string like = searchText.Replace("\\", "\\\\").Replace("'", "''").Replace("%", "\\%").Replace("_", "\\_");
			like = like.Replace('*', '%').Replace('?', '_');
			if (like.IndexOf('%') < 0)
				like = "%" + like + "%";
			dataSearchPatternConverted = like;
		}

		internal void RunSearch(FindObjectOperation op)
		{
			operation = op;
			SearchOperation();
		}

		internal void OnStatus(string owner, string name, bool found)
		{
			if (resultsControl != null)
				resultsControl.ShowStatus(owner, name, found);
		}

		internal void OnSearchFinished(FindObjectOperation op)
		{
			operation = null;
			if (resultsControl != null)
				resultsControl.SearchFinished(op.CancelRequested, op.Error, resultCount);
		}

		protected bool IsMatch(string value, string pattern, bool ignoreCase)
		{
			if (value == null)
				return false;
			return Regex.IsMatch(value, pattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}

		protected void AddResult(string owner, string parent, string name, string objectType)
		{
			resultCount++;
			if (resultsControl != null)
				resultsControl.AddResult(new FindObjectResult(connectionSupport, owner, parent, name, objectType));
		}

		/// <summary>
		/// Generates the DDL of the objects collected by the provider and keeps those whose
		/// text contains the search text.
		/// </summary>
		protected void FullTextSearch()
		{
			if (ddlGenerator == null || (operation != null && operation.CancelRequested))
				return;
			IDdlCollection ddl = ddlGenerator.GenerateDDL();
			RegexOptions options = findOptions.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase;
			for (int i = 0; i < ddl.Count; i++)
			{
				if (operation != null && operation.CancelRequested)
					return;
				string owner, objectType, name;
				ddl.GetObjectInfo(i, out owner, out objectType, out name);
				string text = ddl[i];
				if (text == null)
					continue;
				int lineEnd = text.IndexOf('\n');
				string first = lineEnd < 0 ? text : text.Substring(0, lineEnd);
				text = GetCorrectedFirstDdlString(first, objectType) + (lineEnd < 0 ? string.Empty : text.Substring(lineEnd));
				OnStatus(owner, name, false);
				if (Regex.IsMatch(text, dataSearchPattern, options))
				{
					OnStatus(owner, name, true);
					AddResult(owner, null, name, objectType);
				}
			}
		}

		/// <summary>
		/// Looks for the data search text in the text columns of the table or view.
		/// </summary>
		protected void LookForData(string owner, string name, string objectType)
		{
			if (operation.CancelRequested)
				return;
			string mask = resultsControl != null && resultsControl.DataMaskConverted != null ?
				resultsControl.DataMaskConverted : "{0} LIKE '" + dataSearchPatternConverted + "'";
			DataTable columns = JallaRel.DbTools.DbObjects.MySql.MySqlObjectQuery.Select(connectionSupport,
				"SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @p0 AND TABLE_NAME = @p1 ORDER BY ORDINAL_POSITION",
				MySqlNameConverter.Instance.ClearQuotes(owner), MySqlNameConverter.Instance.ClearQuotes(name));
			if (columns.Rows.Count == 0)
				return;
			StringBuilder where = new StringBuilder();
			foreach (DataRow row in columns.Rows)
			{
				if (where.Length > 0)
					where.Append(" OR ");
				where.Append(string.Format(mask, MySqlNameConverter.Instance.Validate(row[0].ToString())));
			}
			string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE {1}",
				MySqlNameConverter.Instance.Build(MySqlNameConverter.Instance.ClearQuotes(owner), MySqlNameConverter.Instance.ClearQuotes(name)), where);
			OnStatus(owner, name, false);
			object count = JallaRel.DbTools.DbObjects.MySql.MySqlObjectQuery.Scalar(connectionSupport, sql);
			if (count != null && count != DBNull.Value && Convert.ToInt64(count) > 0)
			{
				OnStatus(owner, name, true);
				AddResult(owner, null, name, objectType);
			}
		}

		#endregion
	}
}
