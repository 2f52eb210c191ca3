using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Saves and restores the position, size and state of a form under a registry key of
	/// HKEY_CURRENT_USER (values Left, Top, Width, Height, State).
	/// </summary>
	public sealed class RegUtils
	{
		private RegUtils()
		{
		}

		public static void SaveRegistryWindowInfo(string keyName, Form form, LayoutInfo info)
		{
			if (form == null || info == LayoutInfo.None)
				return;

			RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName);
			if (key == null)
				return;
			try
			{
				// A maximised or minimised form reports its restored bounds.
				Rectangle bounds = form.WindowState == FormWindowState.Normal ?
					form.Bounds : form.RestoreBounds;
				if ((info & LayoutInfo.Position) != 0)
				{
					key.SetValue("Left", bounds.Left);
					key.SetValue("Top", bounds.Top);
				}
				if ((info & LayoutInfo.Size) != 0)
				{
					key.SetValue("Width", bounds.Width);
					key.SetValue("Height", bounds.Height);
				}
				if ((info & LayoutInfo.WindowState) != 0)
				{
					FormWindowState state = form.WindowState == FormWindowState.Minimized ?
						FormWindowState.Normal : form.WindowState;
					key.SetValue("State", (int)state);
				}
			}
			finally
			{
				key.Close();
			}
		}

		/// <summary>
		/// Applies the saved layout to the form. Nothing changes when the key is missing, and a
		/// saved position that lies outside every screen is ignored.
		/// </summary>
		public static void LoadRegistryWindowInfo(string keyName, Form form, LayoutInfo info)
		{
			if (form == null || info == LayoutInfo.None)
				return;

			RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName);
			if (key == null)
				return;
			try
			{
				Rectangle bounds = form.Bounds;
				if ((info & LayoutInfo.Size) != 0)
				{
					int width = GetInt(key, "Width", bounds.Width);
					int height = GetInt(key, "Height", bounds.Height);
					if (width > 0 && height > 0)
						bounds.Size = new Size(width, height);
				}
				if ((info & LayoutInfo.Position) != 0)
				{
					Point location = new Point(GetInt(key, "Left", bounds.Left), GetInt(key, "Top", bounds.Top));
					Rectangle test = new Rectangle(location, bounds.Size);
					foreach (Screen screen in Screen.AllScreens)
					{
						if (screen.WorkingArea.IntersectsWith(test))
						{
							bounds.Location = location;
							form.StartPosition = FormStartPosition.Manual;
							break;
						}
					}
				}
				form.Bounds = bounds;
				if ((info & LayoutInfo.WindowState) != 0)
				{
					FormWindowState state = (FormWindowState)GetInt(key, "State", (int)form.WindowState);
					if (state != FormWindowState.Minimized)
						form.WindowState = state;
				}
			}
			finally
			{
				key.Close();
			}
		}

		private static int GetInt(RegistryKey key, string name, int defaultValue)
		{
			object value = key.GetValue(name);
			if (value == null)
				return defaultValue;
			try
			{
				return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				return defaultValue;
			}
		}
	}
}
