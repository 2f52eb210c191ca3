using System;
using System.Collections;
using System.Text;

namespace JallaRel.DbTools.QueryBuilder
{
	/// <summary>
	/// A parsed SELECT: its select list, table references and the text of each later clause.
	/// </summary>
	public class SelectStatement
	{
		private ArrayList columns = new ArrayList();
		private ArrayList tables = new ArrayList();
		private Hashtable clauses = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private bool distinct;

		/// <summary>The select list items, as written.</summary>
		public IList Columns
		{
			get { return columns; }
		}

		/// <summary>The FROM items, as written.</summary>
		public IList Tables
		{
			get { return tables; }
		}

		/// <summary>Clause text by clause keyword (WHERE, GROUP, HAVING, ORDER, LIMIT).</summary>
		public Hashtable Clauses
		{
			get { return clauses; }
		}

		public bool Distinct
		{
			get { return distinct; }
			set { distinct = value; }
		}

		public void Clear()
		{
			columns.Clear();
			tables.Clear();
			clauses.Clear();
			distinct = false;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("SELECT ");
			if (distinct)
				sb.Append("DISTINCT ");
			sb.Append(columns.Count == 0 ? "*" : string.Join(", ", (string[])columns.ToArray(typeof(string))));
			if (tables.Count > 0)
				sb.Append(" FROM ").Append(string.Join(", ", (string[])tables.ToArray(typeof(string))));
			foreach (string clause in new string[] { "WHERE", "GROUP", "HAVING", "ORDER", "LIMIT" })
				if (clauses.Contains(clause))
					sb.Append(' ').Append(clause).Append(clause == "GROUP" || clause == "ORDER" ? " BY " : " ").Append(clauses[clause]);
			return sb.ToString();
		}
	}
}
