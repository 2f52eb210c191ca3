/*
 * Exposes a MySql data table through IDbDataTableWrapper, forwarding each explicit member to the
 * base class. Callers can then prepare the table, open it on a reader, and fill either every row
 * or one page at a time without knowing the provider. IsFetchFinished uses the reader held by the
 * base class to report whether more rows can still be fetched.
 */
using System.Data;

using JallaRel.MySql;

namespace JallaRel.DbTools.Data.MySql
{
	/// <summary>
	/// Data table for MySql exposed through the common wrapper interface.
	/// </summary>
	internal class MySqlDataTableWrapper : MySqlDataTable, IDbDataTableWrapper
	{
		public bool IsFetchFinished
		{
			get
			{
				// When there is no reader, the fetch counts as finished; otherwise the reader has
				// to be a JallaRel.Common.DbDataReader for the cast to succeed.
				return reader == null || ((JallaRel.Common.DbDataReader) reader).IsClosed;
			}
		}

		IDbCommandWrapper IDbDataTableWrapper.SelectCommand
		{
			get
			{
				return (IDbCommandWrapper) base.SelectCommand;
			}
			set
			{
				base.SelectCommand = (MySqlCommand) value;
			}
		}

		void IDbDataTableWrapper.Prepare()
		{
			base.Prepare();
		}

		void IDbDataTableWrapper.Open(IDataReader reader)
		{
			base.Open(reader);
		}

		int IDbDataTableWrapper.Fill()
		{
			return base.Fill();
		}

		int IDbDataTableWrapper.FillPage(int startRecord, int pageSize)
		{
			return base.FillPage(startRecord, pageSize);
		}

		bool IDbDataTableWrapper.QueryRecordCount
		{
			get
			{
				return base.QueryRecordCount;
			}
			set
			{
				base.QueryRecordCount = value;
			}
		}

		int IDbDataTableWrapper.RecordCount
		{
			get
			{
				return base.RecordCount;
			}
		}

		string IDbDataTableWrapper.TableName
		{
			get
			{
				return base.TableName;
			}
			set
			{
				base.TableName = value;
			}
		}

		PropertyCollection IDbDataTableWrapper.ExtendedProperties
		{
			get
			{
				return base.ExtendedProperties;
			}
		}
	}
}
