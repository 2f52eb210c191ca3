using JallaRel.DbTools;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
    partial class PropertyBrowserControl
    {
        private void InitializeComponent()
        {
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.lbName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.propertyGrid.CommandsBackColor = System.Drawing.SystemColors.ControlDark;
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.HelpVisible = false;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new System.Drawing.Point(-1, 24);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = PropertySort.Alphabetical;
            this.propertyGrid.TabIndex = 104;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // lbName
            // 
            this.lbName.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.lbName.BackColor = System.Drawing.SystemColors.Window;
            this.lbName.BorderStyle = BorderStyle.Fixed3D;
            this.lbName.Location = new System.Drawing.Point(-1, 0);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(100, 21);
            this.lbName.TabIndex = 105;
            this.lbName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbName.UseMnemonic = false;
            this.lbName.Paint += new PaintEventHandler(lbName_Paint);
            // 
            // PropertyBrowserControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lbName,
            this.propertyGrid});
            this.Name = "PropertyBrowserControl";
            this.ResumeLayout(false);

        }

        private void InitializeResources()
        {
            propertyGrid.Text = AppRes.PropertyBrowserControl_propertyGridText;
        }
    }
}
