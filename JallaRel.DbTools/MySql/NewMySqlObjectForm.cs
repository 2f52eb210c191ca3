/*
 * Runs the dialog for creating a new MySQL object. GetSql and GetSqlUnique build the queries for
 * this dialog. The first lists existing names of one type, and the second looks for one given
 * name. Both use information_schema when the server supports it, and otherwise fall back to SHOW
 * commands or mysql system tables. When the dialog closes with OK, the database chosen in the
 * location tree is looked up on the connection, and a new object of the selected type is created
 * and opened in an object document.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.MySql;
using MySqlConnectionStringBuilder = JallaRel.MySql.MySqlConnectionStringBuilder;

namespace JallaRel.DbTools.MySql
{
    internal partial class NewMySqlObjectForm : NewObjectForm
    {
        /// <summary>
        /// The object is created only when the dialog returns OK. Any exception, from building the
        /// form through creation, is shown as an error message instead of propagating.
        /// </summary>
        public static void CreateObject(IDataConnectionSupport connectionSupport, string type, string database)
        {
            try
            {
                NewMySqlObjectForm form = new NewMySqlObjectForm(connectionSupport, type, database);
                if (form.ShowDialog() == DialogResult.OK)
                    form.CreateNewObject();
            }
            catch (Exception e)
            {
                ServiceManager.Messages.ShowError(null, e);
            }
        }

        /// <summary>
        /// The host from the connection string is passed to the root first, and localhost follows
        /// when root.bv() then returns an empty string. Port 3306 is MySQL's default, so only other
        /// ports are added, as ':' plus the number after the text root.bv() returns; port 3307, for
        /// example, adds ':3307'.
        /// </summary>
        protected override void InitRootNode(nj root)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(connectionSupport.ConnectionString);
            root.a(builder.Host);

            if (root.bv() == "")
                root.a("localhost");
            if (builder.Port != 3306)
                root.a(root.bv() + ":" + builder.Port);
        }

        /// <summary>
        /// Returns a query listing the existing names of one object type in databaseName. Names go
        /// into string literals through DoubleStringQuote, while SHOW TABLE STATUS takes the
        /// database as an identifier through Validate. Schema names are compared with LOWER on both
        /// sides, so matching ignores case.
        /// </summary>
        public static string GetSqlForDefNames(IDataConnectionSupport connectionSupport, string objectType, string databaseName, string objectName)
        {
            bool supportsInformationSchema = connectionSupport.IsSupported("SupportsInformationSchema");

            // Databases are listed server-wide, so databaseName plays no part.
            if (objectType == MySqlSR.Database)
                return "SHOW DATABASES";

            // Tables and views share one query, so names of both kinds come back together.
            if (objectType == GlossaryRes.Table || objectType == GlossaryRes.View)
            {
                if (supportsInformationSchema)
                    return string.Format("SELECT table_name FROM information_schema.tables WHERE LOWER(table_schema) = LOWER('{0}') ORDER BY table_name",
                        MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
                else
                    return string.Format("SHOW TABLE STATUS FROM {0}",
                        MySqlNameConverter.Instance.Validate(databaseName, ValidateOptions.Database));
            }

            if (objectType == GlossaryRes.Procedure)
            {
                // Without information_schema, routines come from the mysql.proc system table,
                // filtered by their type column.
                if (supportsInformationSchema)
                    return string.Format("SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME",
                        MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
                else
                    return string.Format("SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name",
                        MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
            }

            if (objectType == GlossaryRes.Function)
            {
                if (supportsInformationSchema)
                    return string.Format("SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME",
                        MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
                else
                    return string.Format("SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name",
                        MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
            }

            // Triggers and events have no fallback and always query information_schema.
            if (objectType == GlossaryRes.Trigger)
                return string.Format("SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name",
                        MySqlNameConverter.Instance.DoubleStringQuote(databaseName));

            if (objectType == GlossaryRes.Event)
                return string.Format("SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name",
                        MySqlNameConverter.Instance.DoubleStringQuote(databaseName));

            // Every other type falls through to mysql.func, the server-wide table of user-defined
            // functions, with no database filter.
            return "SELECT name FROM mysql.func ORDER BY name";
        }

        protected override string GetSql(string objectType, string databaseName, string prefix)
        {
            // The prefix is passed in the place where GetSqlForDefNames takes an object name.
            return GetSqlForDefNames(connectionSupport, objectType, databaseName, prefix);
        }

        /// <summary>
        /// Builds a query that returns a row when an object of objectType named objectName already
        /// exists in databaseName. Names are compared case-insensitively, with the same
        /// information_schema or fallback choice as the listing queries.
        /// </summary>
        protected override string GetSqlUnique(string objectType, string databaseName, string objectName)
        {
            bool supportsInformationSchema = connectionSupport.IsSupported("SupportsInformationSchema");
            MySqlNameConverter converter = MySqlNameConverter.Instance;

            if (objectType == MySqlSR.Database)
            {
                // Database existence is checked by schema name alone; databaseName is not used in
                // this branch.
                if (supportsInformationSchema)
                    return string.Format("SELECT schema_name FROM information_schema.schemata WHERE LOWER(schema_name) = LOWER('{0}')", converter.DoubleStringQuote(objectName));
                else
                    return string.Format("SHOW DATABASES LIKE '{0}'", converter.DoubleStringQuote(objectName));
            }

            if (objectType == GlossaryRes.Table || objectType == GlossaryRes.View)
            {
                if (supportsInformationSchema)
                    return string.Format("SELECT table_name FROM information_schema.tables WHERE LOWER(table_schema) = LOWER('{0}') AND LOWER(table_name) = LOWER('{1}')", converter.DoubleStringQuote(databaseName), converter.DoubleStringQuote(objectName));
                else
                    return string.Format("SHOW TABLE STATUS FROM {0} LIKE '{1}'", converter.Validate(databaseName), converter.DoubleStringQuote(objectName));
            }

            if (objectType == GlossaryRes.Procedure)
            {
                if (supportsInformationSchema)
                    return string.Format("SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') AND LOWER(ROUTINE_NAME) = LOWER('{1}')", converter.DoubleStringQuote(databaseName), converter.DoubleStringQuote(objectName));
                else
                    return string.Format("SELECT * FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') AND LOWER(name) = LOWER('{1}')", converter.DoubleStringQuote(databaseName), converter.DoubleStringQuote(objectName));
            }

            if (objectType == GlossaryRes.Function)
            {
                if (supportsInformationSchema)
                    return string.Format("SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') AND LOWER(ROUTINE_NAME) = LOWER('{1}')", converter.DoubleStringQuote(databaseName), converter.DoubleStringQuote(objectName));
                else
                    return string.Format("SELECT * FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') AND LOWER(name) = LOWER('{1}')", converter.DoubleStringQuote(databaseName), converter.DoubleStringQuote(objectName));
            }

            if (objectType == GlossaryRes.Trigger)
                return string.Format("SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') AND LOWER(trigger_name) = LOWER('{1}')", converter.DoubleStringQuote(databaseName), converter.DoubleStringQuote(objectName));

            if (objectType == GlossaryRes.Event)
                return string.Format("SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') AND LOWER(event_name) = LOWER('{1}')", converter.DoubleStringQuote(databaseName), converter.DoubleStringQuote(objectName));

            // Any other type is checked against mysql.func by name only.
            return string.Format("SELECT * FROM mysql.func WHERE LOWER(name) = LOWER('{0}')", converter.DoubleStringQuote(objectName));
        }

        /// <summary>
        /// Reaches the database through the MySQL connection support; CanCreateNewObject treats a
        /// null result as an unknown database.
        /// </summary>
        private MySqlDatabase GetDatabase(string databaseName)
        {
            MySqlDataConnectionSupport connectionSupport = (MySqlDataConnectionSupport)this.connectionSupport;
            return connectionSupport.GetDatabase(databaseName);
        }

        /// <summary>
        /// The database name taken from tvLocation must resolve on the connection. Otherwise an
        /// error naming it is shown and false is returned.
        /// </summary>
        protected override bool CanCreateNewObject()
        {
            string databaseName = tvLocation.er().bv();
            bool result = GetDatabase(databaseName) != null;
            if (!result)
                ServiceManager.Messages.ShowError(null, MySqlSR.NewMySqlObjectForm_UnknownDatabase, databaseName);
            return result;
        }

        /// <summary>
        /// Creates a new object of the given type and opens it in a document with no tree node. A
        /// null database throws before anything is built. UDFs come from a static factory that does
        /// not use the database, and an unmatched type creates and opens nothing.
        /// </summary>
        public static void CreateNewObject(string name, MySqlDatabase database, string objectType)
        {
            DbObject dbObject = null;
            if (database == null)
                throw new DbToolsException(MySqlSR.DatabaseDoesNotExist);

            if (objectType == GlossaryRes.Table)
                dbObject = database.NewTable(name);
            else if (objectType == GlossaryRes.Procedure)
                dbObject = database.NewProcedure(name);
            else if (objectType == GlossaryRes.Function)
                dbObject = database.NewFunction(name);
            else if (objectType == GlossaryRes.View)
                dbObject = database.NewView(name);
            else if (objectType == GlossaryRes.Trigger)
                dbObject = database.NewTrigger(name);
            else if (objectType == GlossaryRes.Event)
                dbObject = database.NewEvent(name);
            else if (objectType == MySqlSR.NewMySqlObjectForm_Udf)
                dbObject = MySqlDatabase.NewUdf(name);

            if (dbObject != null)
                DocumentUtils.CreateObjectDocument((IDbObjectNode)null, dbObject);
        }

        public override void CreateNewObject()
        {
            MySqlDatabase database = GetDatabase(tvLocation.er().bv());
            // At least one item must be selected in lvObjectType, because index 0 is read
            // directly.
            string objectType = lvObjectType.SelectedItems[0].Text;

            CreateNewObject(edName.Text, database, objectType);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "NewMySqlObjectForm";
            this.ResumeLayout(false);
        }
    }
}
