/*
 * Builds a MySQL execution plan by running EXPLAIN over the document's SQL text. GetPlanData opens
 * the connection if needed and returns the result reader, and GetPlanItems then turns each row of
 * that reader into a numbered plan item.
 */
using System;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlExecutionPlan : ExecutionPlan
    {
        static MySqlExecutionPlan()
        {
            // The static constructor points the shared resource manager at the MySQL plan strings
            // before any instance exists.
            resourceManager = MySqlPlanSR.ResourceManager;
        }

        private const string explainSql = "EXPLAIN {0}";

        protected override IDataReader GetPlanData()
        {
            try
            {
                if (!ConnectionSupport.IsOpen)
                    ConnectionSupport.Open();
                return QueryHelper.ExecuteReader(ConnectionSupport, String.Format(explainSql, SqlText));
            }
            catch (OperationAbortedException)
            {
                // Aborted operations pass through unchanged, so they are never logged as plan
                // errors.
                throw;
            }
            catch (Exception e)
            {
                IError error = planControl.Document.AddError(ErrorCategory.Error, e.Message, planControl.Document.Moniker, 1, 0, 0);
                planControl.Document.NavigateToError(error);
                throw new DbToolsException(e.Message, e);
            }
        }

        protected override void GetPlanItems(IDataReader reader)
        {
            // Only the first three characters of the server version are kept, e.g. "5.7.31"
            // becomes "5.7" and "10.11.6" "10."; plan items read the major and minor numbers.
            string version = ((MySqlDataConnectionSupport)ConnectionSupport).ServerVersion.Substring(0, 3);

            items.Clear();
            int itemId = 0;
            // The first item reads the reader's current row before any Read call, and ids then run
            // 0, 1, 2 in row order.
            items.Add(new MySqlPlanItem(reader, itemId++, version));
            while (reader.Read())
                items.Add(new MySqlPlanItem(reader, itemId++, version));
        }

    }
}
