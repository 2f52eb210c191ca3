// Stand-in for the maker's JallaRel.MySql data provider: the provider's schema collections
// (GetSchema "tables", "views", "procedures", "functions", "triggers", "events", "udfs"), read
// from information_schema and mysql.func. Every row has Name and Type; udfs also Ret and Dl.
using System;
using System.Data;

namespace JallaRel.MySql
{
	internal static class MySqlSchemaCollections
	{
		internal static DataTable Get(MySqlConnection connection, string collection, string[] restrictions)
		{
			string sql;
			string db = Restriction(restrictions, 0);
			string name = Restriction(restrictions, 1);
			switch ((collection ?? string.Empty).ToLowerInvariant())
			{
				case "tables":
					sql = "SELECT TABLE_NAME AS Name, IFNULL(ENGINE, '') AS Type FROM information_schema.TABLES " +
						"WHERE TABLE_SCHEMA = @db AND TABLE_NAME LIKE @name AND TABLE_TYPE <> 'VIEW' ORDER BY TABLE_NAME";
					break;
				case "views":
					sql = "SELECT TABLE_NAME AS Name, 'VIEW' AS Type FROM information_schema.VIEWS " +
						"WHERE TABLE_SCHEMA = @db AND TABLE_NAME LIKE @name ORDER BY TABLE_NAME";
					break;
				case "procedures":
				case "functions":
					sql = "SELECT ROUTINE_NAME AS Name, ROUTINE_TYPE AS Type FROM information_schema.ROUTINES " +
						"WHERE ROUTINE_SCHEMA = @db AND ROUTINE_NAME LIKE @name AND ROUTINE_TYPE = " +
						(collection.ToLowerInvariant() == "procedures" ? "'PROCEDURE'" : "'FUNCTION'") + " ORDER BY ROUTINE_NAME";
					break;
				case "triggers":
					sql = "SELECT TRIGGER_NAME AS Name, EVENT_MANIPULATION AS Type FROM information_schema.TRIGGERS " +
						"WHERE TRIGGER_SCHEMA = @db AND TRIGGER_NAME LIKE @name ORDER BY TRIGGER_NAME";
					break;
				case "events":
					sql = "SELECT EVENT_NAME AS Name, EVENT_TYPE AS Type FROM information_schema.EVENTS " +
						"WHERE EVENT_SCHEMA = @db AND EVENT_NAME LIKE @name ORDER BY EVENT_NAME";
					break;
				case "udfs":
					// udfs belong to no database: the name pattern is the only restriction, or the second
					// beside a database, as the list of a database's objects asks. Ret is the return
					// type's number (ret + 0: the driver reads the tinyint(1) column as a boolean).
					name = Restriction(restrictions, restrictions == null || restrictions.Length < 2 ? 0 : 1);
					sql = "SELECT name AS Name, type AS Type, ret + 0 AS Ret, dl AS Dl FROM mysql.func WHERE name LIKE @name ORDER BY name";
					break;
				default:
					throw new ArgumentException("The requested collection (" + collection + ") is not defined.", "collectionName");
			}

			using (MySqlCommand cmd = new MySqlCommand(sql, connection))
			{
				cmd.Parameters.Add(new MySqlParameter("db", db ?? connection.Database ?? string.Empty));
				cmd.Parameters.Add(new MySqlParameter("name", string.IsNullOrEmpty(name) ? "%" : name));
				DataTable table = new DataTable(collection);
				using (MySqlDataReader reader = cmd.ExecuteReader())
					table.Load(reader);
				return table;
			}
		}

		private static string Restriction(string[] restrictions, int index)
		{
			return restrictions != null && index < restrictions.Length ? restrictions[index] : null;
		}
	}
}
