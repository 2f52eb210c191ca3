/*
 * Runs MySQL statements for the shared SQL executor and adds MySQL-specific steps. An object is
 * replaced by dropping it and creating it from new DDL, with the old DDL restored on failure. Grid
 * columns get editors for large-object, binary and timestamp data, and cancelling kills the
 * command's connection on the server. Server info messages reach the error list either directly
 * or, when execution is not synchronous, through Target.
 */
using System;
using System.Data;
using JallaRel.Common;
using DbParameter = JallaRel.Common.DbParameter;
using DbParameterCollection = JallaRel.Common.DbParameterCollection;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.MySql;
using JallaRel.DbTools.MySql;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlExecutor : SqlExecutor
    {
        /// <summary>
        /// Both delegates are created once and kept, so RemoveInfoHandler detaches the same
        /// instance that AddInfoHandler attached.
        /// </summary>
        private MySqlInfoMessageEventHandler InfoMessageEventHandler;
        private MySqlInfoMessageEventHandler OnInfoMessageEventHandler;

        /// <summary>
        /// The drop text runs first, then the base creates the object from newDdl. needRestore
        /// turns true only after the drop succeeds, so a later DbException triggers re-running
        /// oldDdl.
        /// </summary>
        public override void SaveSourceObject(string newDdl, DbObject dbObject)
        {
            string drop = string.Empty;
            bool needRestore = false;
            // the old text is read before the drop, while the object is still there
            string oldDdl = dbObject == null ? null : dbObject.GetDdlText(null);

            if (dbObject != null)
                drop = dbObject.GetDropText(null);

            try
            {
                if (drop != string.Empty)
                {
                    Sql = drop;                    
                    ServiceManager.Output.OutputString("SQL Log", drop);
                    base.Invoke();
                    needRestore = true;
                }
                base.SaveSourceObject(newDdl, null);
            }
            catch (DbException)
            {
                // A failure with no drop, or one inside the drop itself, is rethrown unchanged.
                if (!needRestore)
                    throw;
                try
                {
                    ConnectionSupport.ExecuteNonQuery(oldDdl);
                    needRestore = false;
                }
                catch (DbException ex)
                {
                    // If the restore fails as well, the old DDL opens in a new SQL document named
                    // after the object, and the error message names the object and the failure.
                    SqlDocument doc = (SqlDocument)ServiceManager.Documents.CreateDocument(dbObject.FullName + ".sql", ConnectionSupport.Provider, ConfigRes.Text, true, null, null);
                    doc.Sql = oldDdl;
                    ServiceManager.Windows.CreateDocumentWindow(doc);
                    doc.Window.Activate();
                    ServiceManager.Messages.ShowError(ServiceManager.MainWindow, String.Format(MySqlSR.RestoreFailed, dbObject.FullName, ex.Message));
                }
                finally
                {
                    // The throw sits in the finally block, so the save ends with
                    // OperationAbortedException after both a successful and a failed restore.
                    throw new OperationAbortedException();
                }
            }
        }

        /// <summary>
        /// Sets an editor per column in ExtendedProperties, choosing it by MySQL blob, text or
        /// binary type. Schema rows are read by column position, so the schema table must list
        /// columns in data-table order. Tables without a Schema property get no timestamp editor.
        /// </summary>
        public static void CreateCustomEditors(DataSet dataSet)
        {
            DataTable schemaTable;

            foreach (DbDataTable table in dataSet.Tables)
            {
                schemaTable = table.ExtendedProperties["Schema"] as DataTable;
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    Type type = table.Columns[i].DataType;
                    if (type == typeof(MySqlBlob))
                        table.Columns[i].ExtendedProperties["Editor"] = MySqlLobEditInfo.BlobEditItem;
                    else if (type == typeof(MySqlText))
                        table.Columns[i].ExtendedProperties["Editor"] = MySqlLobEditInfo.ClobEditItem;
                    else if (type == typeof(MySqlBinaryString))
                        table.Columns[i].ExtendedProperties["Editor"] = MySqlLobEditInfo.BinaryEditItem;
                    if (type == typeof(DateTime) && schemaTable != null && (MySqlType)schemaTable.Rows[i]["ProviderType"] == MySqlType.Timestamp)
                        table.Columns[i].ExtendedProperties["Editor"] = new RepositoryItemDateEdit();
                }
            }
        }

        protected override void SetAdditionalProperies(DataSet dataSet)
        {
            base.SetAdditionalProperies(dataSet);
            CreateCustomEditors(dataSet);
        }

        /// <summary>
        /// Kills the command's connection through a separately locked connection; the lock is
        /// released even if Kill throws.
        /// </summary>
        protected override void DoCancel()
        {
            MySqlConnection mysqlConn = (MySqlConnection)ConnectionSupport.LockIDbConnection();
            try
            {
                MySqlConnection commandConn = (MySqlConnection)command.Connection;
                mysqlConn.Kill(commandConn);
            }
            finally
            {
                ConnectionSupport.UnlockIDbConnection(mysqlConn, false);
            }
        }

        /// <summary>
        /// Checking only the first delegate is enough, because both are always assigned together.
        /// </summary>
        protected override void CheckHandlersCreated()
        {
            if (InfoMessageEventHandler == null)
            {
                InfoMessageEventHandler = new MySqlInfoMessageEventHandler(CommandProgressInfo);
                OnInfoMessageEventHandler = new MySqlInfoMessageEventHandler(OnCommandProgressInfo);
            }
        }

        protected override void RemoveInfoHandler()
        {
            ((MySqlDataConnectionSupport)ConnectionSupport).InfoMessage -= InfoMessageEventHandler;
        }

        protected override void AddInfoHandler()
        {
            ((MySqlDataConnectionSupport)ConnectionSupport).InfoMessage += InfoMessageEventHandler;
        }

        /// <summary>
        /// A value counts as valid when it converts to the parameter's MySQL type; any exception
        /// means invalid.
        /// </summary>
        protected override bool CheckValue(DbParameter param, object value)
        {
            try
            {
                MySqlUtils.ConvertValue(value, ((MySqlParameter)param).MySqlType);
                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override bool OpenMultipleCursors(DataSet dataSet, DbParameterCollection parameters, IDataReader reader)
        {
            return false;
        }

        private void CommandProgressInfo(object sender, MySqlInfoMessageEventArgs e)
        {
            // Messages raised for other commands on the connection are ignored.
            if (sender == command)
            {
                if (syncInvoke)
                {
                    OnCommandProgressInfo(sender, e);
                }
                else
                {
                    Target.Invoke(OnInfoMessageEventHandler, new object[] { sender, e });
                }
            }
        }

        private void OnCommandProgressInfo(object sender, MySqlInfoMessageEventArgs e)
        {
            bool allowStop;
            IError error;

            hasInfoMessage = true;
            error = OutputInfoMessage(e.GetMessage());
            // Stopping is offered only when no cancel is pending and statements remain. For
            // example, with 5 statements it is allowed at index 2 but not at index 4.
            allowStop = !CancelRequested && statementInfo.SqlStatementIndex < script.Statements.Count - 1;
            ShowErrorList(error, allowStop);
        }
    }
}
