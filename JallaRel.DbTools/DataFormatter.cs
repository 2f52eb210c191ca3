/*
 * Lays out the rows of an IDataReader as fixed-width text columns. FormatHeader reads the reader's
 * schema and sizes each column from its data type and name. It stores where each column starts and
 * returns the names line followed by a dashes line. FormatRecord must come after it and is called
 * once per current row, padding each value to the stored offsets. Both methods reuse one
 * StringBuilder, so each call returns a fresh string.
 */
using System;
using System.Data;
using JallaRel.DbTools.Utils;
using System.Text;

namespace JallaRel.DbTools
{
	internal class DataFormatter
	{
		public DataFormatter(IDataReader dataReader)
		{
			reader = dataReader;
		}

		public string FormatHeader()
		{
			DataTable schemaTable = reader.GetSchemaTable();
			// Element 0 stays 0 from array initialization. Each later offset is the previous one
			// plus that column's width and one separating space, e.g. widths 11 and 5 give offsets
			// 0 and 12.
			columnOffsets = new int[schemaTable.Rows.Count];
			builder.Remove(0, builder.Length);
			StringBuilder separatorsLine = new StringBuilder();
			for (int i = 0; i <schemaTable.Rows.Count; i++)
			{
				string name = schemaTable.Rows[i]["ColumnName"].ToString();
				int length = GetColumnWidth(schemaTable.Rows[i]);

				if (i < schemaTable.Rows.Count - 1)
					columnOffsets[i + 1] = columnOffsets[i] + length + 1;

				builder.AppendFormat("{0} ", name.PadRight(length));
				separatorsLine.AppendFormat(string.Format("{0} ", "".PadRight(length, '-')));
			}
			return builder.AppendFormat("\r\n{0}", separatorsLine.ToString()).ToString();
		}

		public string FormatRecord()
		{
			builder.Remove(0, builder.Length);
			for (int i = 0; i < reader.FieldCount; i++)
			{
				string s = FormatValue(reader, i);

				// Pads up to the column's offset only when the text so far is shorter. A value
				// wider than its column pushes the next one right with no space between.
				if (columnOffsets[i] > builder.Length)
					builder.Append("".PadRight(columnOffsets[i] - builder.Length));

				builder.Append(s);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Picks a fixed width per CLR type, then widens it to the column name's length, e.g. a
		/// bool column named IsActive gets 8 instead of 5. Long columns over 4000 use the length of
		/// the placeholder string.
		/// </summary>
		private static int GetColumnWidth(DataRow row)
		{
			Type type = (Type)row["DataType"];
			int width;
			if ((bool)row["IsLong"] && (int)row["ColumnSize"] > 4000)
				width = SR.LongObject.Length;
			else if (type == typeof (int))
				width = 11;
			else if (type == typeof (string))
				width = (int)row["ColumnSize"];
			else if (type == typeof (double))
				width = 23;
			else if (type == typeof (decimal))
				width = 23;
			else if (type == typeof (float))
				width = 23;
			else if (type == typeof (DateTime))
			{
				DateTime dateTime = DateTime.MaxValue;
				width = dateTime.ToString().Length;
			}
			else if (type == typeof (TimeSpan))
			{
				TimeSpan timeSpan = TimeSpan.MaxValue;
				width = timeSpan.ToString().Length;
			}
			else if (type == typeof (bool))
				width = 5;
			else if (type == typeof (byte[]))
				width = SR.Bytes.Length;
			else
				width = SR.Object.Length;

			if (width < row["ColumnName"].ToString().Length)
				width = row["ColumnName"].ToString().Length;

			return width;
		}

		private static string FormatValue(IDataReader dataReader, int index)
		{
			DataTable schemaTable = dataReader.GetSchemaTable();
			if ((bool)schemaTable.Rows[index]["IsLong"] && (int)schemaTable.Rows[index]["ColumnSize"] > 4000)
				return SR.LongObject;
			Type type = (Type)schemaTable.Rows[index]["DataType"];

			if (type == typeof (byte[]))
				return SR.Bytes;
			if (type == typeof (int) || type == typeof (double) || type == typeof (float) || type == typeof (byte) || type == typeof (char) || type == typeof(decimal) || type == typeof (string) || type == typeof (DateTime) || type == typeof(TimeSpan))
				return dataReader.GetValue(index).ToString();
			else
				return SR.Object;
		}

		private int[] columnOffsets;
		private IDataReader reader;
		private StringBuilder builder = new StringBuilder();
	}
}
