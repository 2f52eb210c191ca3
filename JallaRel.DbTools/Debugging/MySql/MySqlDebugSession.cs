/*
 * Controls a debug run over its own non-pooled copy of the connection by calling stored procedures
 * and tables in the cr_debug schema. It attaches to the run's id, sends step flags, polls for
 * stops, sets and deletes breakpoints, and reads watches and the call stack. Every call shares one
 * MySqlCommand, and a Monitor on that command keeps a long Synchronize poll from interleaving with
 * other calls. CancelSynchronize and Terminate use the same monitor to interrupt a poll in
 * progress. Open and AttachSession must come before stepping, and SetTimeout must be called or
 * Synchronize gives up after one poll.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Threading;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
	public class MySqlDebugSession
	{
		#region Fields

        private IDataConnectionSupport connectionSupport;
        private MySqlConnection dbConnection;
		private MySqlCommand dbCommand;

		private int debugId;
		private bool cancel = false;
		/// <summary>
		/// Poll budget in milliseconds, compared with the 10-per-poll count in Synchronize.
		/// </summary>
		private int connectionTimeout = 0;

		#endregion

		public MySqlDebugSession(IDataConnectionSupport connectionSupport)
		{
			this.connectionSupport = connectionSupport;
            dbConnection = (MySqlConnection)connectionSupport.CreateIDbConnection();
            MySqlConnectionStringBuilder mscsb = new MySqlConnectionStringBuilder(((JallaRel.Common.DbConnection)dbConnection).ConnectionString);
            // With pooling off, Close and KillThread end a real server connection instead of
            // returning it to the pool.
            mscsb.Pooling = false;
            ((JallaRel.Common.DbConnection)dbConnection).ConnectionString = mscsb.ToString();
            dbCommand = dbConnection.CreateCommand();
            dbCommand.ParameterCheck = true;
        }

        public void Open()
        {
            ((JallaRel.Common.DbConnection)dbConnection).Open();
			// Read uncommitted lets this connection see rows in the cr_debug tables that other
			// sessions have not committed yet.
			dbCommand.CommandText = "SET SESSION TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";
			dbCommand.ExecuteNonQuery();
		}
		
		public void CheckDebugSchema()
		{
			if (!MySqlDebugEngine.HasDebugEngine(connectionSupport))
			{
				throw new DbToolsException(MySqlSR.DebugSchemaMissing);
			}
		}

        public void AttachSession(int id)
        {
            Lock();
            try
            {
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.CommandText = "cr_debug.ATTACH";
                // DeriveParameters reads the procedure's parameter list from the server; debugId
                // is stored only once the attach call has succeeded.
                MySqlCommandBuilder.DeriveParameters(dbCommand);
                dbCommand.Parameters[0].Value = id;
                ((JallaRel.Common.DbCommand)dbCommand).ExecuteNonQuery();
                debugId = id;
            }
            finally
            {
                Unlock();
            }
        }

		public void DetachSession()
		{
			// Cleared before taking the lock, so a poll running on another thread leaves its loop
			// on the next pass and reports reason 25.
			debugId = -1;
			Lock();
			try
			{
				// DETACH is called without deriving parameters, so the previous command's
				// parameters are removed first.
				dbCommand.Parameters.Clear();
				dbCommand.CommandType = CommandType.StoredProcedure;
				dbCommand.CommandText = "cr_debug.DETACH";
				dbCommand.ExecuteNonQuery();
            }
            finally
            {
                Unlock();
            }
		}
		
		public RuntimeInfo Continue(int breakflags)
		{
            // Reset so that a cancel from an earlier wait does not abort this one.
            cancel = false;
            Lock();
            try
			{
				dbCommand.CommandType = CommandType.StoredProcedure;
				dbCommand.CommandText = "cr_debug.CONTINUE";
				MySqlCommandBuilder.DeriveParameters(dbCommand);
				dbCommand.Parameters[0].Value = breakflags;
				dbCommand.ExecuteNonQuery();
            }
            finally
            {
                Unlock();
            }

			// Flag 1100 returns an empty RuntimeInfo at once instead of waiting for a stop.
			if (breakflags != 1100)
			{
				return Synchronize();
			}

			return new RuntimeInfo();
		}
		
		public void CancelSynchronize()
		{
			cancel = true;
			// Taking the lock succeeds only once a running poll, which checks cancel every 10 ms,
			// has released it. The lock is given back immediately.
			if (!Monitor.TryEnter(dbCommand, 20000))
			{
                throw new DebugException(MySqlSR.CannotBreak);
			}
			Monitor.Exit(dbCommand);
		}

		public RuntimeInfo Synchronize()
		{
            Lock();

			RuntimeInfo info = new RuntimeInfo();
            // The early return unlocks by hand because it comes before the try block.
            if (dbConnection.State == ConnectionState.Closed || debugId < 0)
			{
				info.Reason = 25;
				Unlock();
				return info;
			}

			try
			{
				dbCommand.CommandType = CommandType.StoredProcedure;
				dbCommand.CommandText = "cr_debug.SYNCHRONIZE";
				MySqlCommandBuilder.DeriveParameters(dbCommand);
				int count = 0;
				do
				{
					try
					{
						dbCommand.ExecuteNonQuery();
					}
					catch (MySqlException e)
					{
						// SQLSTATE 02000 (no data) is expected while the routine has not stopped
						// yet and just means to poll again.
						if (e.SqlState != "02000")
						{
							throw;
						}
					}

					// A positive break reason ends the wait, and the stop's details and position
					// are read from the output parameters.
					if (dbCommand.Parameters["out_break_reason"].Value != DBNull.Value && (int)dbCommand.Parameters["out_break_reason"].Value > 0)
					{
						info.GetRuntimeInfo(dbCommand.Parameters);
						ProcessOwnerAndName(ref info.ProgramInfo);
                        break;
					}
					
					//Timeout
					count += 10;
					// count grows by 10 per poll, so it holds the milliseconds waited and is
					// compared with connectionTimeout. A zero timeout stops after the first poll.
					if (count >= connectionTimeout)
					{
						throw new DebugException(MySqlSR.DebugTimeout);
					}
					
					//Wait 10 milliseconds
					Thread.Sleep(10);

					if (cancel)
					{
						throw new OperationAbortedException();
					}
				} while (connectionTimeout > 0 && debugId > 0);	//Debugger is stopped when debugId is 0;

                // A stop seen after the run was detached is still reported as reason 25.
                if (debugId <= 0)
                {
                    info.Reason = 25;
                }
				return info;
			}
            finally
            {
                Unlock();
			}
		}

        public int SetBreakpoint(string name, string owner, NameSpace nameSpace, UnitType type, int line, int position)
        {
            Lock();
            try
            {
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.CommandText = "cr_debug.SET_BREAKPOINT";
                MySqlCommandBuilder.DeriveParameters(dbCommand);
                dbCommand.Parameters["in_module_name"].Value = name;
                dbCommand.Parameters["in_module_owner"].Value = owner;
                dbCommand.Parameters["in_module_type"].Value = (int)type;
                dbCommand.Parameters["in_line"].Value = line;
                dbCommand.Parameters["in_pos"].Value = position;
                dbCommand.ExecuteNonQuery();
                // The breakpoint number comes from the server and is later passed to
                // DeleteBreakpoint.
                return (int)dbCommand.Parameters["out_br_no"].Value;
            }
            finally
            {
                Unlock();
            }
        }
		
		public void DeleteBreakpoint(int breakpointNo)
		{
            Lock();
            try
			{
                DebugUtils.PrepareCommand(dbCommand, "DELETE FROM cr_debug.breakpoints WHERE id = :Id");
                dbCommand.Parameters["id"].MySqlType = MySqlType.Int;
                dbCommand.Parameters["id"].Direction = ParameterDirection.Input;
                dbCommand.Parameters["id"].Value = breakpointNo;
                ((JallaRel.Common.DbCommand)dbCommand).ExecuteNonQuery();
            }
            finally
            {
                Unlock();
			}
		}
		
		/// <summary>
		/// The name is trimmed before lookup. A NULL watch value is shown as the text NULL. No
		/// matching row throws NoObjectError, which MySqlStackFrame.EvaluateExpression shows as the
		/// value.
		/// </summary>
		public string GetValue(string name, int frame)
		{
            Lock();

			name = name.Trim();
			MySqlDataReader reader = null;
			try
			{
                DebugUtils.PrepareCommand(dbCommand, "SELECT watch_value FROM cr_debug.watches WHERE debug_id = @debug_id AND stack_depth = :Depth AND watch_name = :Name");
                dbCommand.Parameters["Name"].MySqlType = MySqlType.VarChar;
				dbCommand.Parameters["Name"].Direction = ParameterDirection.Input;
				dbCommand.Parameters["Name"].Value = name;
				dbCommand.Parameters["Depth"].MySqlType = MySqlType.Int;
				dbCommand.Parameters["Depth"].Direction = ParameterDirection.Input;
				dbCommand.Parameters["Depth"].Value = frame;
                reader = dbCommand.ExecuteReader();
				if (reader.Read())
				{
					return reader[0] == DBNull.Value ? "NULL" : reader[0].ToString();
				}
				throw new DebugException(SR.NoObjectError);
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
				{
					reader.Close();
				}
                Unlock();
			}
		}

		/// <summary>
		/// The frames of the attached run from depth 1 up to depth, pushed deepest first so that
		/// the outermost frame is popped first.
		/// </summary>
		public System.Collections.Stack GetCallStack(int depth)
		{
			Lock();
			MySqlDataReader reader = null;
			try
			{
				System.Collections.Stack stack = new System.Collections.Stack();
				dbCommand.Parameters.Clear();
				dbCommand.CommandType = CommandType.Text;
				dbCommand.CommandText = "SELECT * FROM cr_debug.callstack WHERE debug_id = @debug_id ORDER BY stack_depth DESC";
				reader = dbCommand.ExecuteReader();
				while (reader.Read())
				{
					// Frames deeper than the requested depth are skipped.
					if (Convert.ToInt32(reader["stack_depth"]) > depth)
						continue;
					ProgramInfo info = new ProgramInfo();
					info.Name = reader["module_name"].ToString();
					info.Owner = reader["module_owner"].ToString();
					info.NameSpace = NameSpace.None;
					info.Type = (UnitType)Convert.ToInt32(reader["module_type"]);
					int line1 = Convert.ToInt32(reader["line1"]), col1 = Convert.ToInt32(reader["col1"]);
					// X is the start column and Y the start line; for example, line1 4, col1 2,
					// line2 6, col2 10 gives (2, 4, 8, 2).
					info.Range = new System.Drawing.Rectangle(col1, line1, Convert.ToInt32(reader["col2"]) - col1, Convert.ToInt32(reader["line2"]) - line1);
					ProcessOwnerAndName(ref info);
					stack.Push(info);
				}
				return stack;
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
				Unlock();
			}
		}

		public void SetTimeout(int timeout)
		{
			// Converts seconds to milliseconds, so 100 becomes 100000.
			connectionTimeout = timeout * 1000;
		}

		/// <summary>
		/// If the lock is free, nothing is using the connection and it is simply closed. If a call
		/// holds the lock, a cloned connection kills that connection's server thread so the blocked
		/// call fails, and the clone is then closed.
		/// </summary>
		public void Terminate()
		{
            bool getLockInMain = false;
            try
            {
                if (Monitor.TryEnter(dbCommand))
                {
                    getLockInMain = true;
                    if (dbConnection.State != ConnectionState.Closed)
                    {
                        ((JallaRel.Common.DbConnection)dbConnection).Close();
                    }
                    return;
                }
                MySqlConnection connect = (MySqlConnection)dbConnection.Clone();
                ((JallaRel.Common.DbConnection)connect).Open();
                connect.KillThread(dbConnection);
                ((JallaRel.Common.DbConnection)connect).Close();
            }
            finally
            {
                if (getLockInMain)
                {
                    Monitor.Exit(dbCommand);
                }
            }
		}
		
		#region Private methods

        private void Lock()
        {
            // Waits up to 2 seconds and reports DebuggerBusy instead of blocking on a running
            // poll.
            if (!Monitor.TryEnter(dbCommand, 2000))
            {
                throw new DebugException(MySqlSR.DebuggerBusy);
			}
		}

        private void Unlock()
		{
			Monitor.Exit(dbCommand);
		}

        /// <summary>
        /// Quotes are stripped before Validate so that names from the server are in the same form
        /// used for document keys and frame lookup.
        /// </summary>
        private void ProcessOwnerAndName(ref ProgramInfo programInfo)
		{
			programInfo.Owner = MySqlNameConverter.Instance.ClearQuotes(programInfo.Owner);
			programInfo.Name = MySqlNameConverter.Instance.ClearQuotes(programInfo.Name);
			programInfo.Owner = MySqlNameConverter.Instance.Validate(programInfo.Owner);
			programInfo.Name = MySqlNameConverter.Instance.Validate(programInfo.Name);
		}

		#endregion
	}
}
