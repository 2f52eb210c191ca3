using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A drop-down list of the connections for a tool window bound to a connection. The
	/// static members tell all such tool windows that a connection changes or goes away.
	/// </summary>
	[ToolboxItem(false)]
	public class DataConnectionComboBox : ComboBox
	{
		private static ArrayList instances = new ArrayList();
		private IConnectable connectable;

		public DataConnectionComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			lock (instances)
				instances.Add(new WeakReference(this));
		}

		/// <summary>
		/// The window whose connection the list chooses.
		/// </summary>
		public IConnectable Connectable
		{
			get { return connectable; }
			set
			{
				connectable = value;
				FillConnections();
			}
		}

		public IDataConnection SelectedConnection
		{
			get { return SelectedItem as IDataConnection; }
			set { SelectedItem = value; }
		}

		/// <summary>
		/// Lists the valid connections and selects the one of the window.
		/// </summary>
		public void FillConnections()
		{
			BeginUpdate();
			try
			{
				Items.Clear();
				if (ServiceManager.Connections == null)
					return;
				foreach (IDataConnection connection in ServiceManager.Connections)
				{
					if (!connection.IsValid)
						continue;
					if (connectable != null && connectable.Provider != Guid.Empty && connection.Provider != connectable.Provider)
						continue;
					Items.Add(connection);
					if (connectable != null && connection.IsConnectionSupportCreated &&
						connection.ConnectionSupport == connectable.ConnectionSupport)
						SelectedItem = connection;
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		protected override void OnSelectionChangeCommitted(EventArgs e)
		{
			base.OnSelectionChangeCommitted(e);
			IDataConnection connection = SelectedConnection;
			if (connectable != null && connection != null && connectable.AllowChangeConnection)
			{
				try
				{
					connectable.ConnectionSupport = connection.ConnectionSupport;
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			lock (instances)
			{
				for (int i = instances.Count - 1; i >= 0; i--)
				{
					WeakReference reference = (WeakReference)instances[i];
					if (!reference.IsAlive || reference.Target == this)
						instances.RemoveAt(i);
				}
			}
			base.Dispose(disposing);
		}

		private static DataConnectionComboBox[] LiveInstances()
		{
			ArrayList live = new ArrayList();
			lock (instances)
			{
				for (int i = instances.Count - 1; i >= 0; i--)
				{
					WeakReference reference = (WeakReference)instances[i];
					if (reference.IsAlive)
						live.Add(reference.Target);
					else
						instances.RemoveAt(i);
				}
			}
			return (DataConnectionComboBox[])live.ToArray(typeof(DataConnectionComboBox));
		}

		/// <summary>
		/// Tells every tool window bound to the connection that it is modified or, when
		/// <paramref name="deleting"/>, removed; the lists are filled again.
		/// </summary>
		public static void ToolWindowsConnectionChanging(IDataConnection connection, bool deleting)
		{
			foreach (DataConnectionComboBox combo in LiveInstances())
			{
				IConnectable owner = combo.connectable;
				if (owner != null && connection.IsConnectionSupportCreated &&
					owner.ConnectionSupport == connection.ConnectionSupport)
				{
					try
					{
						owner.OnConnectionChanging(deleting);
					}
					catch (Exception e)
					{
						Tracer.WriteException(e);
					}
				}
				if (deleting)
					combo.Items.Remove(connection);
			}
		}

		/// <summary>
		/// Lets every tool window bound to a connection save its state before the program ends.
		/// </summary>
		public static void ToolWindowsClosing()
		{
			foreach (DataConnectionComboBox combo in LiveInstances())
			{
				if (combo.connectable == null)
					continue;
				try
				{
					combo.connectable.OnClosing();
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
				}
			}
		}
	}
}
