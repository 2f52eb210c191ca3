using JallaRel.DbTools;

namespace JallaRel.DbTools.MySql
{
    /// <summary>
    /// Option group for MySql
    /// </summary>
    internal partial class MySqlOptionGroup : OptionGroup
    {
        #region Options for MySQL Table Maintenence

        /// <summary>
        /// Operation that is performed with MySQL Table Maintenence
        /// </summary>
        [JallaRel.DbTools.Persistent, System.ComponentModel.DefaultValue(JallaRel.DbTools.Wizards.TableMaintenance.MaintenanceOperation.Check)]
        public JallaRel.DbTools.Wizards.TableMaintenance.MaintenanceOperation MaintenanceOperation;

        #endregion

        /// <summary>
        /// Returns copy of this object
        /// </summary>
        public override object Clone()
        {
            // The clone keeps the module id, id and display name; CopyTo then copies the option
            // values.
            MySqlOptionGroup clone = new MySqlOptionGroup(this.ModuleId, this.Id, this.DisplayName);
            CopyTo(clone);
            return clone;
        }
    }
}
