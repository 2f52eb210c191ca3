using System;
using System.Data;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A user-defined function loaded from a shared library (mysql.func).
	/// </summary>
	public class MySqlUdf : DbObject
	{
		private string returns = "STRING";
		private string library = string.Empty;
		private bool aggregate;

		public MySqlUdf(string name, IDataConnectionSupport connectionSupport)
			: base(name, string.Empty, connectionSupport)
		{
		}

		public override string ObjectType
		{
			get { return "Udf"; }
		}

		public override string FullName
		{
			get { return MySqlNameConverter.Instance.Validate(Name); }
		}

		public string Returns
		{
			get { return returns; }
			set { returns = value; }
		}

		public string Library
		{
			get { return library; }
			set { library = value; }
		}

		public bool Aggregate
		{
			get { return aggregate; }
			set { aggregate = value; }
		}

		protected override string GetCollectionName()
		{
			return "UDFs";
		}

		internal void Initialize(string ret, string dl, string type)
		{
			returns = ret.ToUpper();
			library = dl;
			aggregate = string.Compare(type, "aggregate", true) == 0;
			described = true;
		}

		/// <summary>
		/// mysql.func.ret is a number (0 STRING, 1 REAL, 2 INTEGER, 4 DECIMAL) that the driver reads
		/// as a boolean, so the queries read the type's name through this expression.
		/// </summary>
		internal const string ReturnsColumn = "ELT(ret + 1, 'STRING', 'REAL', 'INTEGER', 'ROW', 'DECIMAL')";

		protected override void DoDescribe()
		{
			DataTable rows = MySqlObjectQuery.Select(connectionSupport,
				"SELECT " + ReturnsColumn + ", dl, type FROM mysql.func WHERE name = @p0", Name);
			if (rows.Rows.Count == 0)
				throw new NotExistedException(FullName);
			Initialize(MySqlObjectQuery.Text(rows.Rows[0], 0), MySqlObjectQuery.Text(rows.Rows[0], 1), MySqlObjectQuery.Text(rows.Rows[0], 2));
		}

		protected override bool Exists()
		{
			return MySqlObjectQuery.Select(connectionSupport, "SELECT name FROM mysql.func WHERE name = @p0", Name).Rows.Count > 0;
		}

		public override string GetDdlText(object options)
		{
			return string.Format("CREATE {0}FUNCTION {1} RETURNS {2} SONAME '{3}'", aggregate ? "AGGREGATE " : string.Empty,
				FullName, returns, MySqlNameConverter.Instance.DoubleStringQuote(library, true));
		}

		public override string GetDropText(object options)
		{
			return "DROP FUNCTION " + FullName;
		}
	}
}
