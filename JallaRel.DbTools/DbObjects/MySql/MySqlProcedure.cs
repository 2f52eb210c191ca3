/*
 * A MySQL stored procedure, or a function when isFunction is set; that flag picks the PROCEDURE or
 * FUNCTION keyword used in every query and statement. Existence and parameters are read from
 * information_schema, filtered by schema, name and routine type. The source comes from SHOW
 * CREATE, with any debugger calls taken out. ParseParamList reads a written parameter list by
 * splitting it at top-level commas, then taking each part's direction, name and type.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A MySQL stored procedure (and, through <see cref="MySqlFunction"/>, a stored function).
	/// </summary>
	public class MySqlProcedure : DbStoredProcedure
	{
		public MySqlProcedure(string name, string owner, bool isFunction, IDataConnectionSupport connectionSupport)
			: base(name, owner, isFunction, connectionSupport)
		{
			// The parameters are loaded on demand through LoadParameters.
			parameters = new DbParameterCollection("Parameters", this, new CreateChildrenHandler(LoadParameters));
		}

		public override string FullName
		{
			get { return MySqlNameConverter.Instance.Build(Owner, Name); }
		}

		private string RoutineKeyword
		{
			get { return isFunction ? "FUNCTION" : "PROCEDURE"; }
		}

		/// <summary>
		/// Whether the routine can be compiled for debugging on this server.
		/// </summary>
		public bool Debuggable
		{
			get { return !isNotCreated && connectionSupport.IsSupported("SupportsStoredProcs"); }
		}

		private bool containsDebugInfo;

		/// <summary>
		/// Whether the routine was compiled with the debugger's calls.
		/// </summary>
		public bool ContainsDebugInfo
		{
			get
			{
				if (isNotCreated)
					return false;
				try
				{
					// GetDdlText returns SourceText, whose first read runs LoadSourceText and so
					// sets containsDebugInfo. Any error is traced and counts as no debug info.
					GetDdlText(null);
					return containsDebugInfo;
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
					return false;
				}
			}
		}

		/// <summary>
		/// The name used to call the routine.
		/// </summary>
		public string GetExecutableName()
		{
			return FullName;
		}

		protected override bool Exists()
		{
			return MySqlObjectQuery.Select(connectionSupport,
				"SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = @p0 AND ROUTINE_NAME = @p1 AND ROUTINE_TYPE = @p2",
				Owner, Name, RoutineKeyword).Rows.Count > 0;
		}

		/// <summary>
		/// The routine as written: the calls Compile for Debugging put in are taken out, so that
		/// the text, its lines and columns are those the debugger reports.
		/// </summary>
		protected override string LoadSourceText()
		{
			string text = MySqlObjectQuery.ShowCreate(connectionSupport, "SHOW CREATE " + RoutineKeyword + " " + FullName,
				isFunction ? "Create Function" : "Create Procedure");
			// Debug info is detected by the text "cr_debug." in any case.
			containsDebugInfo = text.IndexOf("cr_debug.", StringComparison.OrdinalIgnoreCase) >= 0;
			return containsDebugInfo ? new JallaRel.DbTools.MySql.MySqlSyntaxParser().GetCompiledSource(text, false) : text;
		}

		protected override string GetTemplate()
		{
			if (isFunction)
				return "CREATE FUNCTION " + FullName + "()\r\nRETURNS INT\r\nBEGIN\r\n\tRETURN 0;\r\nEND";
			return "CREATE PROCEDURE " + FullName + "()\r\nBEGIN\r\nEND";
		}

		public override string GetDropText(object options)
		{
			return "DROP " + RoutineKeyword + " " + FullName;
		}

		private void LoadParameters(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			DataTable rows = MySqlObjectQuery.Select(connectionSupport,
				"SELECT PARAMETER_NAME, PARAMETER_MODE, DTD_IDENTIFIER, ORDINAL_POSITION FROM information_schema.PARAMETERS " +
				"WHERE SPECIFIC_SCHEMA = @p0 AND SPECIFIC_NAME = @p1 AND ROUTINE_TYPE = @p2 ORDER BY ORDINAL_POSITION",
				Owner, Name, RoutineKeyword);
			foreach (DataRow row in rows.Rows)
			{
				// A NULL mode becomes an empty string and so falls through to Input.
				string mode = MySqlObjectQuery.Text(row, 1).ToUpper();
				ParameterDirection direction;
				// In information_schema.PARAMETERS, position 0 is a function's return value rather
				// than a real parameter.
				if (MySqlObjectQuery.Text(row, 3) == "0")
					direction = ParameterDirection.ReturnValue;
				else if (mode == "OUT")
					direction = ParameterDirection.Output;
				else if (mode == "INOUT")
					direction = ParameterDirection.InputOutput;
				else
					direction = ParameterDirection.Input;
				list.Add(new DbParameter(MySqlObjectQuery.Text(row, 0), MySqlObjectQuery.Text(row, 2), direction, this, connectionSupport));
			}
		}

		/// <summary>
		/// Reads a parameter list as written in the routine header ("IN a INT, OUT b VARCHAR(10)")
		/// into <see cref="DbParameter"/>s added to the list.
		/// </summary>
		public static void ParseParamList(string paramList, ArrayList list, DbObject owner)
		{
			if (paramList == null)
				return;
			ArrayList parts = new ArrayList();
			StringBuilder part = new StringBuilder();
			int depth = 0;
			char quote = '\0';
			// Inside quotes no character counts, and commas inside parentheses do not split. So
			// "IN a INT, OUT b DECIMAL(10,2)" gives "IN a INT" and " OUT b DECIMAL(10,2)".
			foreach (char c in paramList)
			{
				if (quote != '\0')
				{
					if (c == quote)
						quote = '\0';
				}
				else if (c == '\'' || c == '"' || c == '`')
					quote = c;
				else if (c == '(')
					depth++;
				else if (c == ')')
					depth--;
				else if (c == ',' && depth == 0)
				{
					parts.Add(part.ToString());
					part.Length = 0;
					// The separating comma is not kept in either part.
					continue;
				}
				part.Append(c);
			}
			// The text after the last comma is the final part; empty input gives one empty part,
			// which is skipped below.
			parts.Add(part.ToString());

			IDataConnectionSupport connectionSupport = owner == null ? null : owner.ConnectionSupport;
			foreach (string text in parts)
			{
				string item = text.Trim();
				if (item.Length == 0)
					continue;
				ParameterDirection direction = ParameterDirection.Input;
				string upper = item.ToUpper();
				// A keyword counts only when a space or tab follows it, so a name such as "inx"
				// stays a name. Substring cuts off the keyword's letters.
				if (upper.StartsWith("INOUT ") || upper.StartsWith("INOUT\t"))
				{
					direction = ParameterDirection.InputOutput;
					item = item.Substring(5).Trim();
				}
				else if (upper.StartsWith("OUT ") || upper.StartsWith("OUT\t"))
				{
					direction = ParameterDirection.Output;
					item = item.Substring(3).Trim();
				}
				else if (upper.StartsWith("IN ") || upper.StartsWith("IN\t"))
					item = item.Substring(2).Trim();

				string name;
				string dataType;
				if (item.StartsWith("`"))
				{
					// A backquoted name runs to the closing backquote: "`my var` INT" gives "my
					// var" and "INT". Without a closing backquote, the rest is the name and the
					// type is empty.
					int end = item.IndexOf('`', 1);
					name = end > 0 ? item.Substring(1, end - 1) : item.Substring(1);
					dataType = end > 0 ? item.Substring(end + 1).Trim() : string.Empty;
				}
				else
				{
					// Otherwise the name ends at the first whitespace: "b DECIMAL(10,2)" gives "b"
					// and "DECIMAL(10,2)". With no whitespace the type is empty.
					int space = item.IndexOfAny(new char[] { ' ', '\t', '\r', '\n' });
					name = space > 0 ? item.Substring(0, space) : item;
					dataType = space > 0 ? item.Substring(space + 1).Trim() : string.Empty;
				}
				list.Add(new DbParameter(name, dataType, direction, owner, connectionSupport));
			}
		}
	}
}
