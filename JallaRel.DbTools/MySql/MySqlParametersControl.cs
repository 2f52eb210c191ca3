/*
 * Adapts the shared parameter editor to MySQL: the base control calls these overrides to create
 * MySqlParameter objects, list the MySqlType values, and read or write a parameter's type, while
 * this class shifts the size editor under large fonts and resyncs the direction box after a type
 * change.
 */
namespace JallaRel.DbTools.MySql {
    using System.Data;

    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    using JallaRel.MySql;
    using JallaRel.DbTools.Utils;

    /// <exclude/>
    class MySqlParametersControl : JallaRel.DbTools.ParametersControl {

        System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool Disposing) {
            if (Disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(Disposing);
        }

        protected override System.Data.IDataParameter CreateParameter() {
            return new MySqlParameter();
        }

        protected override Array GetDbTypeValues() {
            return Enum.GetValues(typeof(MySqlType));
        }

        /// <summary>
        /// The cast assumes the entry was made by CreateParameter; any other parameter type throws
        /// InvalidCastException.
        /// </summary>
        protected override Enum GetDbType(int paramIndex) {
            return ((MySqlParameter)Parameters[paramIndex]).MySqlType;
        }

        protected override void SetDbType(int paramIndex, Enum dbType) {
            ((MySqlParameter)Parameters[paramIndex]).MySqlType = (MySqlType)dbType;
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);

            // Only under large fonts is the size editor moved, lining up with its label's left
            // edge.
            if (WinUtils.SystemHasLargeFonts)
                edSize.Location = new Point(lbSize.Left, 134);
        }

        protected override void ParameterDbTypeChanged(Enum dbType) {
            if (SelectedParameter != null) {

                // If the direction is not among the items, IndexOf gives -1, which clears the
                // selection.
                cbDirection.SelectedIndex = cbDirection.Items.IndexOf(SelectedParameter.Direction);
            }
            // Runs even with no selected parameter, so the direction controls always follow
            // EditableCollection.
            lbDirection.Enabled = cbDirection.Enabled = EditableCollection;
        }

        void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
