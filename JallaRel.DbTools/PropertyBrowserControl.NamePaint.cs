/*
 * Draws the selected object's name in the header label by hand and turns on the label's tooltip
 * only when the name is wider than the label.
 */
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    internal partial class PropertyBrowserControl : ToolWindowControl, IPropertyBrowserService
	{
        private void lbName_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Window, lbName.Bounds);

            Font font = lbName.Font;
            SizeF stringSize = e.Graphics.MeasureString(strFullName, font);
            // Centres the text vertically and reuses the same offset as the left margin; for
            // example a height of 21 with text 13 high gives (21 - 13) / 2 = 4.
            int columnTop = (int)((lbName.Height - stringSize.Height) / 2);

            toolTip.Active = stringSize.Width > lbName.Width;

            e.Graphics.DrawString(strFullName, font, SystemBrushes.WindowText,
                                    columnTop, columnTop, StringFormat.GenericDefault);
        }

	}
}
