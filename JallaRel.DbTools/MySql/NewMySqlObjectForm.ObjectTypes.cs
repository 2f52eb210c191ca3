/*
 * Supplies the MySQL list for the new-object form: each row pairs a display name from resources
 * with a lowercase type key, and user-defined functions ("udf") are added after the generic types.
 */
namespace JallaRel.DbTools.MySql
{
    internal partial class NewMySqlObjectForm
    {
        public NewMySqlObjectForm(IDataConnectionSupport connectionSupport, string type, string database)
            : base(connectionSupport, type, database)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The MySQL object types: the generic ones and user-defined functions.
        /// </summary>
        protected override string[,] GetObjectTypes()
        {
            // Column 0 of each row is the text shown and column 1 the key.
            return new string[,]
                {
                    { GlossaryRes.Table, "table" },
                    { GlossaryRes.View, "view" },
                    { GlossaryRes.Procedure, "procedure" },
                    { GlossaryRes.Function, "function" },
                    { GlossaryRes.Trigger, "trigger" },
                    { GlossaryRes.Event, "event" },
                    { MySqlSR.NewMySqlObjectForm_Udf, "udf" }
                };
        }
    }
}
