using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Assorted helpers: resources, processes, timing, names and the SQL log.
	/// </summary>
	public sealed class MiscUtils
	{
		/// <summary>
		/// The registry value name under which a connection keeps its encrypted password.
		/// </summary>
		public const string ERK_Password = "Password";

		/// <summary>
		/// The output pane that logs the SQL the program runs.
		/// </summary>
		private const string SqlLogPane = "SQL Log";

		/// <summary>
		/// Captions longer than this are shortened in the middle.
		/// </summary>
		private const int MaxCaptionLength = 40;

		private MiscUtils()
		{
		}

		#region Strings

		public static bool IsEmpty(string s)
		{
			return s == null || s.Trim().Length == 0;
		}

		/// <summary>
		/// Turns a name the user typed into a case-insensitive regular expression anchored at the
		/// start: '*' and '%' match any text, '?' one character. With startsWith the
		/// name only has to begin the match, otherwise it must match the whole name.
		/// </summary>
		public static string MakePattern(string text, bool startsWith)
		{
			StringBuilder sb = new StringBuilder("^");
			if (text != null)
			{
				foreach (char c in text)
				{
					switch (c)
					{
						case '*':
						case '%':
							sb.Append(".*");
							break;
						case '?':
							sb.Append('.');
							break;
						default:
							sb.Append(System.Text.RegularExpressions.Regex.Escape(c.ToString()));
							break;
					}
				}
			}
			if (!startsWith)
				sb.Append('$');
			return sb.ToString();
		}

		/// <summary>
		/// Returns the name, or the name followed by the lowest number that no other connection
		/// uses ("localhost", "localhost1", "localhost2", ...).
		/// </summary>
		public static string MakeUniqueName(object owner, string name)
		{
			if (name == null)
				name = string.Empty;
			IDataConnectionService connections = ServiceManager.Connections;
			if (connections == null)
				return name;

			string candidate = name;
			for (int number = 1; ; number++)
			{
				bool used = false;
				for (int i = 0; i < connections.Count; i++)
				{
					IDataConnection connection = connections[i];
					if (!object.ReferenceEquals(connection, owner) &&
						string.Compare(connection.Name, candidate, true) == 0)
					{
						used = true;
						break;
					}
				}
				if (!used)
					return candidate;
				candidate = name + number.ToString();
			}
		}

		/// <summary>
		/// Shortens a caption for a tab or menu by cutting its middle.
		/// </summary>
		public static string GetShortCaption(string caption, Control owner)
		{
			if (caption == null || caption.Length <= MaxCaptionLength)
				return caption;
			int head = (MaxCaptionLength - 3) / 2;
			int tail = MaxCaptionLength - 3 - head;
			return caption.Substring(0, head) + "..." + caption.Substring(caption.Length - tail);
		}

		#endregion

		#region Bits and timing

		/// <summary>
		/// Returns whether the given bit (a flag value such as a <see cref="FindObjectType"/>) is set in flags.
		/// </summary>
		public static bool GetBit(int bit, int flags)
		{
			return (flags & bit) != 0;
		}

		public static bool GetBit(int bit, long flags)
		{
			return (flags & bit) != 0;
		}

		/// <summary>
		/// Returns a time stamp for FinishTiming.
		/// </summary>
		public static long StartTiming()
		{
			return Stopwatch.GetTimestamp();
		}

		/// <summary>
		/// Returns the seconds passed since StartTiming returned start.
		/// </summary>
		public static double FinishTiming(long start)
		{
			return (double)(Stopwatch.GetTimestamp() - start) / Stopwatch.Frequency;
		}

		#endregion

		#region Resources and processes

		/// <summary>
		/// Loads a bitmap embedded in the assembly; name is matched against the end of the
		/// resource names, ignoring case. Returns null when there is no such resource.
		/// </summary>
		public static Bitmap GetBitmap(Assembly assembly, string name)
		{
			string found = null;
			foreach (string resourceName in assembly.GetManifestResourceNames())
			{
				if (string.Compare(resourceName, name, true) == 0)
				{
					found = resourceName;
					break;
				}
				if (found == null && resourceName.EndsWith("." + name, StringComparison.OrdinalIgnoreCase))
					found = resourceName;
			}
			if (found == null)
				return null;

			using (Stream stream = assembly.GetManifestResourceStream(found))
			{
				// The bitmap is copied so that it does not depend on the stream.
				using (Image image = Image.FromStream(stream))
					return new Bitmap(image);
			}
		}

		/// <summary>
		/// Returns the running processes of this program, this one included.
		/// </summary>
		public static Process[] GetCurrentProcessInstances()
		{
			Process current = Process.GetCurrentProcess();
			return Process.GetProcessesByName(current.ProcessName);
		}

		/// <summary>
		/// Opens a web address, e-mail link or file with the program the system associates with
		/// it, in a new window.
		/// </summary>
		public static void OpenLinkNewWindow(string link)
		{
			if (IsEmpty(link))
				return;
			try
			{
				ProcessStartInfo info = new ProcessStartInfo(link);
				info.UseShellExecute = true;
				Process.Start(info);
			}
			catch (Exception)
			{
				// Without a shell association (e.g. on Linux) the desktop opener is asked.
				try
				{
					ProcessStartInfo info = new ProcessStartInfo("xdg-open", "\"" + link.Trim('"') + "\"");
					info.UseShellExecute = false;
					Process.Start(info);
				}
				catch (Exception exc)
				{
					ServiceManager.HandleException(exc);
				}
			}
		}

		#endregion

		#region Controls

		/// <summary>
		/// Lays a tool window's main control out to fill the window inside a one-pixel frame.
		/// </summary>
		public static void SetToolWindowControlLayout(Control container, Control control)
		{
			container.SuspendLayout();
			container.Padding = new Padding(1);
			container.BackColor = SystemColors.ControlDark;
			control.Dock = DockStyle.Fill;
			container.ResumeLayout();
		}

		/// <summary>
		/// Puts newControl in the place of oldControl (same parent, bounds, docking, anchors,
		/// tab order and name) and disposes oldControl; with copyText the old text is kept.
		/// </summary>
		public static void SubstituteControl(object newControl, ref Control oldControl, bool copyText)
		{
			Control control = newControl as Control;
			if (control == null || oldControl == null || control == oldControl)
				return;

			Control parent = oldControl.Parent;
			control.Bounds = oldControl.Bounds;
			control.Dock = oldControl.Dock;
			control.Anchor = oldControl.Anchor;
			control.TabIndex = oldControl.TabIndex;
			control.TabStop = oldControl.TabStop;
			control.Name = oldControl.Name;
			if (copyText)
				control.Text = oldControl.Text;
			if (parent != null)
			{
				parent.SuspendLayout();
				int index = parent.Controls.GetChildIndex(oldControl);
				parent.Controls.Remove(oldControl);
				parent.Controls.Add(control);
				parent.Controls.SetChildIndex(control, index);
				parent.ResumeLayout();
			}
			oldControl.Dispose();
			oldControl = control;
		}

		#endregion

		#region SQL log

		/// <summary>
		/// Writes to the SQL log pane of the output window: the SQL text the program runs
		/// (isSql), or a note about the object being saved. Nothing is written when the log of
		/// schema object changes is turned off in the options.
		/// </summary>
		public static void AddSqlToOutput(object dbObject, string text, bool isSql)
		{
			object enabled = null;
			try
			{
				enabled = ServiceManager.Options.GetValue("SqlLogSchemaObjectEditor");
			}
			catch (ArgumentException)
			{
			}
			if (enabled is bool && !(bool)enabled)
				return;

			string line = text == null ? string.Empty : text;
			if (dbObject != null)
				line = line.Length == 0 ? "-- " + dbObject.ToString() : "-- " + dbObject.ToString() + Environment.NewLine + line;
			if (line.Length == 0)
				return;
			if (isSql && !line.TrimEnd().EndsWith(";"))
				line = line.TrimEnd() + ";";
			ServiceManager.Output.OutputString(SqlLogPane, line, false);
		}

		#endregion
	}
}
