/*
 * Builds the MySql code-completion cache. It queries the server for its databases, then for each
 * database its tables, views, procedures and functions, plus the server-wide user-defined
 * functions, and stores each list under its completion type. Table, view and routine lists carry
 * callbacks that later load a single item's columns or parameters on demand. The database list has
 * to be fetched first because each per-database query iterates over it.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;

using QWhale.Common;
using QWhale.Syntax;

using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.IntelliSense.MySql
{
	/// <summary>
	/// Providing information for MySql completion manager.
	/// </summary>
	internal class MySqlCompletionProvider : DbCompletionProvider
	{
		static MySqlCompletionProvider()
		{
			// Runs once, before the type is first used, and writes static fields of
			// CompletionProvider, so this format and the MySql name converter take effect wherever
			// those shared fields are read.
			CompletionProvider.methodParameterFormat = "{1} {0} {2}";
			CompletionProvider.nameConverter = MySqlNameConverter.Instance;
		}

		private MySqlServerInformation att;

		public MySqlServerInformation ServerInformation
		{
			get
			{
				return this.att;
			}
			set
			{
				this.att = value;
			}
		}

		/// <summary>
		/// Get all object list.
		/// </summary>
		protected override void GetObjects()
		{
			base.GetObjects();

			CheckCancelRequest();
			try
			{
				// With no parent list, the query runs once, and its result feeds every
				// per-database query that follows.
				DbListMemberCollection databases = this.GetCodeCompletionList(
					(long) CodeCompletionType.Database, "SHOW DATABASES", null, false);
				this.AddCollection((long) CodeCompletionType.Database, databases);

				// Tables and views run the same SHOW TABLE STATUS query for each database, and
				// GetCodeCompletionList splits them by the second column of each row.
				this.AddCollection((long) CodeCompletionType.Table,
					this.GetCodeCompletionList((long) CodeCompletionType.Table,
					"SHOW TABLE STATUS FROM {0}", databases, false));
				this.AddCollection((long) CodeCompletionType.View,
					this.GetCodeCompletionList((long) CodeCompletionType.View,
					"SHOW TABLE STATUS FROM {0}", databases, false));
				// information_schema.routines is preferred. mysql.proc is used only when
				// information_schema is unsupported but stored procedures are supported, and with
				// neither no procedure or function lists are added.
				if (this.ConnectionSupport.IsSupported("SupportsInformationSchema"))
				{
					this.AddCollection((long) CodeCompletionType.StoredProcedure,
						this.GetCodeCompletionList((long) CodeCompletionType.StoredProcedure,
						"SELECT ROUTINE_NAME FROM information_schema.routines WHERE " +
						"ROUTINE_TYPE = 'PROCEDURE' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME",
						databases, true));
					this.AddCollection((long) CodeCompletionType.Function,
						this.GetCodeCompletionList((long) CodeCompletionType.Function,
						"SELECT ROUTINE_NAME FROM information_schema.routines WHERE " +
						"ROUTINE_TYPE = 'FUNCTION' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME",
						databases, true));
				}
				else if (this.ConnectionSupport.IsSupported("SupportsStoredProcs"))
				{
					this.AddCollection((long) CodeCompletionType.StoredProcedure,
						this.GetCodeCompletionList((long) CodeCompletionType.StoredProcedure,
						"SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name",
						databases, true));
					this.AddCollection((long) CodeCompletionType.Function,
						this.GetCodeCompletionList((long) CodeCompletionType.Function,
						"SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name",
						databases, true));
				}
				// One server-wide query with no parent list, so these items get an empty parent
				// name.
				this.AddCollection((long) CodeCompletionType.UserDefinedFunction,
					this.GetCodeCompletionList((long) CodeCompletionType.UserDefinedFunction,
					"SELECT name FROM mysql.func ORDER BY name", null, false));
			}
			catch (OperationAbortedException)
			{
				// A cancelled update is only logged: the lists added before it stay, and the
				// method returns normally, while any other exception is logged and rethrown.
				Tracer.WriteLine("Cache update was aborted.");
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				throw;
			}
		}

		/// <summary>
		/// Gets the object type.
		/// </summary>
		/// <param name="objectType">the object in string.</param>
		/// <returns>Object type.</returns>
		protected override long GetMemberType(string objectType)
		{
			long type = base.GetMemberType(objectType);
			// Only names the base class does not recognise fall through to the "Udf" mapping, and
			// anything else still unknown stays None.
			if (type == (long) CodeCompletionType.None)
			{
				switch(objectType)
				{
					case "Udf":
						return (long) CodeCompletionType.UserDefinedFunction;
				}
			}
			return type;
		}

		/// <summary>
		/// Determine whether a node contains code completion info.
		/// </summary>
		/// <param name="node">Node to test.</param>
		/// <param name="childNode">Child of node to test.</param>
		/// <param name="completionType">Code completion type in node.</param>
		/// <returns>Whether a node contains code completion info.</returns>
		protected override bool IsNodeInvolveCodeCompletion(ref INode node, INode childNode, out long completionType)
		{
			// A database child replaces the node passed by reference, so the caller carries on
			// with the database node and the Database type.
			if (childNode is MySqlDatabaseNode)
			{
				node = childNode;
				completionType = (long) CodeCompletionType.Database;
				return true;
			}

			return base.IsNodeInvolveCodeCompletion (ref node, childNode, out completionType);
		}

		protected override void MarkNodeChanged(INode collectionNode, INode node, long type)
		{
			// The base receives null in place of the changed node, so only the collection node and
			// the type are passed on.
			base.MarkNodeChanged (collectionNode, null, type);
		}
		#region Private Methods

		/// <summary>
		/// Runs sqlFormat once per parent item, or once unformatted when parentList is null, and
		/// merges every row into one list. For example, three databases give three SHOW TABLE
		/// STATUS queries whose rows end up in a single table list. quoteAsString decides whether
		/// the parent name goes inside a quoted string literal or is inserted as an identifier.
		/// </summary>
		private DbListMemberCollection GetCodeCompletionList(long completionType, string sqlFormat, DbListMemberCollection parentList, bool quoteAsString)
		{
			GetSubItemsDelegate getSubItemCallback;
			bool isSchemaObject = false;

			// The callback chosen here loads children lazily: columns for tables and views,
			// parameters for procedures and functions, and none for other types.
			switch (completionType)
			{
				case ((long) CodeCompletionType.Table):
				case ((long) CodeCompletionType.View):
					getSubItemCallback = new GetSubItemsDelegate(GetRecordMemberList);
					isSchemaObject = true;
					break;
				case ((long) CodeCompletionType.StoredProcedure):
				case ((long) CodeCompletionType.Function):
					getSubItemCallback = new GetSubItemsDelegate(GetParameterMemberList);
					break;
				default:
					getSubItemCallback = null;
					break;
			}
			DbListMemberCollection ret = new DbListMemberCollection(getSubItemCallback);
			ret.HasParent = (completionType != (long) CodeCompletionType.Database);

			IDataReader reader = null;
			string commandText;
			string sql;
			string name, parentName;
			// A null parent list still gives one pass, which is how server-wide queries such as
			// SHOW DATABASES run.
			int iCount = ((parentList != null) ? parentList.Count : 1);

			for (int i = 0; i < iCount; i++)
			{
				this.CheckCancelRequest();
				
				try
				{
					sql = sqlFormat;
					parentName = String.Empty;

					if (parentList != null)
					{
						// The display text goes into the SQL, while the Name read below becomes
						// the parent recorded on each item.
						parentName = parentList[i].DisplayText;
						if (quoteAsString)
						{
							name = MySqlNameConverter.Instance.DoubleStringQuote(parentName);
							sql = String.Format(sql, name);
						}
						else
						{
							// In SHOW TABLE STATUS FROM {0} the format has no quotes around the
							// name, so it is validated as an identifier, and for tables and views
							// it is also passed through DoubleStringQuote.
							name = MySqlNameConverter.Instance.Validate(parentName,
								ValidateOptions.Singlequote | ValidateOptions.Backquote);

							if (isSchemaObject)
								name = MySqlNameConverter.Instance.DoubleStringQuote(name, true);

							sql = String.Format(sql, name);
						}
						parentName = parentList[i].Name;
					}

					reader = this.ExecuteReader(sql);
					this.CheckCancelRequest();
					while (reader.Read())
					{
						// When listing tables, rows with an empty second column are skipped, and
						// when listing views, rows with a non-empty one are skipped, so one result
						// splits into the two lists.
						if ((completionType == (long) CodeCompletionType.Table && reader.GetString(1) == "") ||
							(completionType == (long) CodeCompletionType.View && reader.GetString(1) != ""))
							continue;

						this.CheckCancelRequest();
						name = reader.GetString(0);
						commandText = completionType + " ";
						if (reader.FieldCount > 1)
							commandText = commandText + parentName + ".";

						CodeCompletion cc = new CodeCompletion(parentName,
							MySqlNameConverter.Instance.Validate(name,
							ValidateOptions.Singlequote | ValidateOptions.Backquote), completionType, null);
						cc.DisplayText = name;
						cc.ConnectionSupport = this.ConnectionSupport;
						ret.Add(cc);

						this.CheckCancelRequest();
					}
				}
				finally
				{
					if (reader != null && !reader.IsClosed)
						reader.Close();
					reader = null;
				}
				this.CheckCancelRequest();
				// Sorting runs after each parent's rows are added, so the combined list is sorted
				// again for every database.
				ret.Sort();
			}
			return ret;
		}

		/// <summary>
		/// Loads the columns of one table or view with SHOW FULL COLUMNS on database.table,
		/// attaches each column as a member of parentItem, and marks the member list as not
		/// sortable. Errors are logged and raised through OnLoadError instead of being thrown, and
		/// whatever members were collected are returned.
		/// </summary>
		private DbListMemberCollection GetRecordMemberList(CodeCompletion parentItem)
		{
			MySqlNameConverter validater = MySqlNameConverter.Instance;
			string commandText =
				String.Format("SHOW FULL COLUMNS FROM {0}",
					validater.DoubleStringQuote(validater.Validate(parentItem.Parent,
					ValidateOptions.Singlequote | ValidateOptions.Backquote) + "." + parentItem.Name, true));

			IDataReader reader = null;
			try
			{
				reader = ExecuteReader(commandText);

				while (reader.Read())
				{
					string fieldName = reader.GetString(0);

					CodeCompletion member = 
						new CodeCompletion(parentItem.DisplayText, 
						JallaRel.DbTools.MySqlNameConverter.Instance.Validate(fieldName,
						ValidateOptions.Keywords | ValidateOptions.Singlequote | ValidateOptions.Backquote), 
						(long) CodeCompletionType.Member, null);
					member.ParentCompletion = parentItem;

					parentItem.AddMember(member);
				}
				(parentItem.Members as DbListMemberCollection).Sortable = false;
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				this.OnLoadError(new ThreadExceptionEventArgs(ex));
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}

			return (parentItem.Members as DbListMemberCollection);
		}

		/// <summary>
		/// Reads the routine's param_list from mysql.proc and returns a one-item collection. The
		/// item is a CodeCompletion built from parentItem with its parameters filled in. If no row
		/// matches, the parameter array is empty, and if the lookup fails, the method returns null.
		/// </summary>
		private DbListMemberCollection GetParameterMemberList(CodeCompletion parentItem)
		{			
			IDataReader reader = null;
			ArrayList paramList = new ArrayList();
			// Any type other than Function is looked up as a PROCEDURE.
			string sql = String.Format("SELECT param_list FROM mysql.proc WHERE type = '{0}' AND LOWER(db) = LOWER('{1}') AND name = '{2}'",
				(parentItem.Type == ((long) CodeCompletionType.Function)) ? "FUNCTION" : "PROCEDURE",
				JallaRel.DbTools.MySqlNameConverter.Instance.DoubleStringQuote(parentItem.Parent),
				JallaRel.DbTools.MySqlNameConverter.Instance.DoubleStringQuote(parentItem.DisplayText));
			CodeCompletion cc = new CodeCompletion(parentItem);
			try
			{
				reader = ExecuteReader(sql);

				if (reader.Read())
				{
					ArrayList alList = new ArrayList();
					if (reader.GetValue(0) != DBNull.Value)
					{
						// A NULL param_list is skipped above; otherwise the bytes are decoded with
						// the system default encoding before parsing.
						byte[] paramList0 = (byte[])reader.GetValue(0);
						MySqlProcedure.ParseParamList(System.Text.Encoding.Default.GetString(paramList0), alList, null);

						string paramDirection;
						DbParameterMember p;
						foreach (DbParameter param in alList)
						{
							paramDirection = string.Empty;
							switch (param.Direction)
							{
								case ParameterDirection.Input:
									paramDirection = "IN";
									break;
								case ParameterDirection.Output:
									paramDirection = "OUT";
									break;
								case ParameterDirection.InputOutput:
									paramDirection = "IN OUT";
									break;
								case ParameterDirection.ReturnValue:
									// This continue applies to the foreach, so return values are
									// left out of the parameter list entirely.
									continue;
							}

							p = new DbParameterMember(param.Name, param.DataType, paramDirection);
							paramList.Add(p);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A null list makes the method return null once the reader is closed, instead of
				// returning an item with only some of its parameters.
				paramList = null;
				Tracer.WriteException(ex);
				this.OnLoadError(new ThreadExceptionEventArgs(ex));
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}

			if (paramList == null)
				return null;

			cc.Parameters = new ParameterMember[paramList.Count];
			paramList.CopyTo(cc.Parameters);
			DbListMemberCollection members = new DbListMemberCollection(false, true);
			members.Add(cc);
			return members;
		}

		#endregion
	}
}
