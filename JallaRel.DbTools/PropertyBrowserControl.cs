/*
 * Shows the active window's selected object in a property grid beneath a name header, inside a
 * dockable tool window. The constructor builds the controls, registers the tool window and shifts
 * the layout for the window service's visual style. UpdateSelectedObject and ClearSelectedObject
 * both lead to SetSelectedObject, which sets the grid, the header text and the tooltip, then
 * repaints the header through lbName_Paint.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal partial class PropertyBrowserControl : ToolWindowControl, IPropertyBrowserService
	{
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// An empty string means nothing is selected. Any other value begins with a space that pads
		/// the painted text on the left.
		/// </summary>
		private string strFullName = "";

		public PropertyBrowserControl()
		{

			InitializeComponent();

			InitializeResources();

			lbName.Font = WinUtils.FontTahomaBold;
			HelpKeyword = CommonHelpKeywords.Properties;

			ServiceManager.Windows.CreateToolWindow(this, SR.PropertyBrowserCaption, ServiceManager.ImageRepository.GetImage(113), ConfigRes.PropertyBrowserWindowId);

			if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
			{
				switch (ServiceManager.Windows.Style)
				{
					case VisualStyle.VS2005 :
						lbName.Top = 1;
						lbName.Left = -1;
						// VS2005 extends the controls one pixel past each side edge, while VS6
						// insets them by one pixel. Any other style keeps the layout set in the
						// designer.
						lbName.Width = Width + 2;
						propertyGrid.Top = 24;
						propertyGrid.Left = -1;
						propertyGrid.Width = Width + 2;
						propertyGrid.Height = Height - propertyGrid.Top + 1;
						break;
					case VisualStyle.VS6 :
						lbName.Top = 1;
						lbName.Left = 1;
						lbName.Width = Width - 2;
						propertyGrid.Top = 24;
						propertyGrid.Left = 1;
						propertyGrid.Width = Width - 2;
						propertyGrid.Height = Height - propertyGrid.Top;
						break;
				}
			}

			// SetSelectedObject calls SetToolTip on this instance, so it must exist before any
			// selection update. It stays inactive until a paint finds the name wider than the
			// label.
			toolTip = new ToolTip();
			toolTip.Active = false;
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		IWindow IPropertyBrowserService.Window
		{
			get{return this.Window;}
		}

		#region IPropertyBrowserService members

		public void ClearSelectedObject()
		{
			SetSelectedObject(null);
		}

		public void UpdateSelectedObject()
		{
			IWindow activeWindow = ServiceManager.Windows.ActiveWindow;

			// When the browser itself is active, the current selection is kept, so focusing the
			// browser does not clear what it shows.
			if (activeWindow != this.Window)
				SetSelectedObject(activeWindow == null ? null : activeWindow.SelectedObject);
		}

		private void SetSelectedObject(object d_object)
		{
			if (d_object == null)
				strFullName = "";
			else
			{
				// A component's non-empty Site name is preferred over its type name; a component
				// sited as "table1" shows " table1".
				if (d_object is IComponent
					&& ((IComponent)d_object).Site != null && ((IComponent)d_object).Site.Name != "")
					strFullName = " " + ((IComponent)d_object).Site.Name;
				else
					strFullName = " " + d_object.GetType().Name;
			}

			propertyGrid.SelectedObject = d_object;

			toolTip.SetToolTip(lbName, strFullName);
			lbName.Invalidate();
		}
		#endregion

		#region Docking

		public string Caption
		{
			get{return SR.PropertyBrowserCaption;}
		}

		public Image Icon
		{
			get{return ServiceManager.ImageRepository.GetImage(113);}
		}

		public void OnClosing()
		{
		}

		#endregion
    }
}
