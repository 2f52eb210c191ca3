/*
 * Static helpers for the MySQL debugger. One prepares a command for new SQL text, two turn null
 * values into type defaults, and two convert line endings between "\n" and "\r\n".
 */
using JallaRel.MySql;
using System;
using System.Data;
using JallaRel.Common;

namespace JallaRel.DbTools.Debugging.MySql
{
    // Encapsulate a set of utility functions
    //
    public class DebugUtils
    {
        /// <summary>
        /// Expects command.CommandText to be non-null, because Equals is called on it. Running the
        /// same SQL again keeps the parameter list, while new SQL starts with an empty list.
        /// </summary>
        public static void PrepareCommand(MySqlCommand command, string sql)
        {
            if (command.CommandType == CommandType.StoredProcedure)
                command.CommandType = CommandType.Text;

            DbParameterCollection parameters = command.Parameters;

            if (!command.CommandText.Equals(sql))
            {
                // reset the parameters
                //
                parameters.Clear();
            }
            else
            {
                // keep existing parameters but reset their values to empty defaults
                // because CLR won't overwrite parameter values with nulls
                //
                foreach (MySqlParameter parameter in parameters)
                {
                    // Only VarChar and Int parameters are reset; parameters of any other type keep
                    // their previous value.
                    if (parameter.MySqlType == MySqlType.VarChar)
                        parameter.Value = string.Empty;
                    else
                    if (parameter.MySqlType == MySqlType.Int)
                        parameter.Value = 0;
                }
            }

            // set the command's text
            //
            command.CommandText = sql;
        }

        /// <summary>
        /// A null or DBNull value becomes 0 for Byte, Int16 and Int32 and becomes an empty string
        /// for String. Any other DbType throws. A non-null value is returned unchanged.
        /// </summary>
        public static object ProcessNull(JallaRel.Common.DbParameter value)
        {
            if (value.Value == null || Convert.IsDBNull(value.Value))
            {
                switch (value.DbType)
                {
                    case DbType.Byte:
                    case DbType.Int16:
                    case DbType.Int32:
                        return 0;

                    case DbType.String:
                        return string.Empty;

                    default:
                        throw new Exception("Type " +
                            value.DbType.ToString() + " isn't handled yet");
                }
            }
            return value.Value;
        }

        /// <summary>
        /// Works like the parameter overload, but the column's type is passed in by the caller. The
        /// column is looked up by name, so a name missing from the reader fails at the first index.
        /// </summary>
        public static object ProcessNull(JallaRel.MySql.MySqlDataReader value,
            MySqlType type,
            string columnName)
        {
            if (value[columnName] == null || Convert.IsDBNull(value[columnName]))
            {
                switch (type)
                {
                    case MySqlType.Int:
                        return 0;

                    case MySqlType.VarChar:
                        return string.Empty;

                    default:
                        throw new Exception("Type " +
                            type.ToString() + " isn't handled yet");
                }
            }
            return value[columnName];
        }

        /// <summary>
        /// Replaces every "\n", so "a\nb" becomes "a\r\nb"; text that already holds "\r\n" becomes
        /// "\r\r\n".
        /// </summary>
        public static string ExtractWindowsString(string str)
        {
            return str.Replace("\n", "\r\n");
        }

        /// <summary>
        /// "a\r\nb" becomes "a\nb"; a lone "\r" is left in place.
        /// </summary>
        public static string ExtractUnixString(string str)
        {
            return str.Replace("\r\n", "\n");
        }
    }
}
