/*
 * Wraps one Windows service controller so it can be listed, shown read-only in a property grid,
 * compared and saved. Every member except the ShortName setter locks on the instance. The
 * skipGettingStatus flag is shared with ServiceListBox. Once a lookup fails it is set, and names
 * and status then fall back to the plain service name and the unknown text without querying the
 * service again. LoadOptions rebinds the controller from a "machine:service" name and reattaches
 * connections from ServiceManager.Connections by name. SaveOptions writes those connections back
 * as numbered registry values.
 */
namespace JallaRel.DbTools.MySql
{
	using System;
	using System.Collections;
	using Microsoft.Win32;
	using System.ServiceProcess;
	using JallaRel.DbTools.Utils;
	using System.ComponentModel;

	internal class MySqlServiceInfo
	{
		private ServiceController serviceController;

		private ArrayList associatedConnections; 

		/// <summary>
		/// Set after a failed DisplayName read here or a failed status read in ServiceListBox.
		/// After that, DisplayName, GetName and Status stop asking the service manager.
		/// </summary>
		private bool skipGettingStatus;

		/// <summary>
		/// When true, non-technical names of remote services omit the "machine:" prefix; see
		/// GetName.
		/// </summary>
		private bool shortName = false;

		public MySqlServiceInfo(ServiceController serviceController)
		{
			this.serviceController = serviceController;
		}

		public MySqlServiceInfo(ServiceController serviceController, bool shortName): this(serviceController) 
		{
			this.shortName = shortName;			
		}

		public static string GetStatusText(ServiceControllerStatus status)
		{
			if (status == ServiceControllerStatus.Running)
			{
				return MySqlSR.ServiceControllerStatusRunning;
			}
			else if (status == ServiceControllerStatus.ContinuePending)
			{
				return MySqlSR.ServiceControllerStatusContinuePending;
			}
			else if (status == ServiceControllerStatus.StartPending)
			{
				return MySqlSR.ServiceControllerStatusStartPending;
			}
			else if (status == ServiceControllerStatus.Stopped)
			{
				return MySqlSR.ServiceControllerStatusStopped;
			}
			else if (status == ServiceControllerStatus.StopPending)
			{
				return MySqlSR.ServiceControllerStatusStopPending;
			} 
			else if (status == ServiceControllerStatus.Paused)
			{
				return MySqlSR.ServiceControllerStatusPaused;
			}
			else if (status == ServiceControllerStatus.PausePending)
			{
				return MySqlSR.ServiceControllerStatusPausePending;
			}
			else
			{
				return MySqlSR.ServiceControllerStatusUnknown;
			}
		}

		public static string GetStatusAction(ServiceControllerStatus status)
		{
			if (status == ServiceControllerStatus.Running)
			{
				return MySqlSR.ServiceStart;
			}
			else if (status == ServiceControllerStatus.Stopped)
			{
				return MySqlSR.ServiceStop;
			}
			else if (status == ServiceControllerStatus.PausePending)
			{
				return MySqlSR.ServiceRestart;
			}

			return string.Empty;
		}

		[Browsable(false)]
		public bool SkipGettingStatus
		{
			get
			{
				lock (this)
				{
					return skipGettingStatus;
				}
			}
			set
			{
				lock (this)
				{
					skipGettingStatus = value;
				}
			}
		}

		[Browsable(false)] 
		public ServiceController ServiceController
		{
			get
			{
				lock (this)
				{
					return serviceController;
				}
			}
		}

		[Browsable(true), ReadOnly(true)] 
		public string ServiceName
		{
			get
			{
				lock (this)
				{
					return serviceController.ServiceName;
				}
			}
		}

		[Browsable(true), ReadOnly(true)] 
		public string MachineName
		{
			get
			{
				lock (this)
				{
					// "." denotes the local computer and is reported as an empty string.
					if (serviceController.MachineName == ".")
					{
						return String.Empty;
					}

					return serviceController.MachineName;
				}
			}
		}

		[Browsable(true), ReadOnly(true)]
		public string DisplayName
		{
			get
			{
				lock (this)
				{
					// Starting from the service name keeps a usable label if the lookup throws.
					// The failure also sets skipGettingStatus, so later reads do not retry.
					string result = ServiceName;
					if (!skipGettingStatus)
					{
						try
						{
							result = serviceController.DisplayName;
						}
						catch (InvalidOperationException e)
						{
							Tracer.WriteException(e);
							skipGettingStatus = true;
						}
					}
					return result;
				}
			}
		}

		[Browsable(false)]
		public ArrayList AssociatedConnections
		{
			get
			{
				lock (this)
				{
					// Created on first access. SaveOptions reads the field directly, so a list
					// that was never touched writes nothing.
					if (associatedConnections == null)
					{
						associatedConnections = new ArrayList();
					}

					return associatedConnections;
				}
			}
		}

		[Browsable(true), ReadOnly(true)]
		public string Status
		{
			get
			{
				lock (this)
				{
					// Returns the unknown text without querying the controller when there is no
					// service name or a lookup has already failed.
					if (ServiceName != null && ServiceName != string.Empty && !skipGettingStatus)
					{
						return GetStatusText(serviceController.Status);
					}
					else 
					{
						return MySqlSR.ServiceControllerStatusUnknown;
					}

				}
			}
		}

		[Browsable(false)]
		public bool IsMysqlService
		{
			get
			{
				lock (this)
				{
					// Case-insensitive substring test, so a name like "MySQL57" also counts.
					return this.ServiceName.ToLower().IndexOf("mysql") >= 0;
				}
			}
		}

		[Browsable(false)]
		public bool ShortName
		{
			set
			{
				shortName = value;
			}
		}

		public object GetBrowsableObject()
		{
			lock (this)
			{
				return BrowseComponentBuilder.GetBrowseComponent(
					"Service", 
					this, 
					this.DisplayName);
			}
		}

		public void Close()
		{
			lock (this)
			{
				serviceController.Close();
			}
		}

		public ServiceControllerStatus GetStatus()
		{
			lock (this)
			{
				return serviceController.Status;
			}
		}

		public void SaveOptions(RegistryKey nodeKey)
		{
			lock (this)
			{
				// Values are named connection0, connection1 and so on in list order, each holding
				// the item's ToString(). LoadOptions later matches those strings against
				// connection names. Higher-numbered values already under the key are left in
				// place.
				int i = 0;
				if (associatedConnections != null)
				{
					foreach (object o in associatedConnections)
					{
						nodeKey.SetValue("connection" + i++, o.ToString());
					}
				}
			}
		}

		public void LoadOptions(RegistryKey nodeKey, string name)
		{
			lock (this)
			{
				// A single token is a local service name; two tokens are machine and service, e.g.
				// "db1:MySQL". Any other number of colons throws, naming the registry key.
				string[] tokens = name.Split(':');
				if (tokens.Length == 1)
				{
					serviceController.MachineName = ".";
					serviceController.ServiceName = tokens[0];
				}
				else if (tokens.Length == 2)
				{
					serviceController.MachineName = tokens[0];
					serviceController.ServiceName = tokens[1];
				}
				else
				{
					throw new Exception(string.Format(
						MySqlSR.CannotLoadService,
						nodeKey.Name));
				}

				// Every value under the key is read as a connection name, whatever the value is
				// called. Each connection in ServiceManager.Connections with that name is
				// appended, so loading twice adds to the existing list rather than replacing it.
				string[] valueNames = nodeKey.GetValueNames();

				foreach (string valueName in valueNames)
				{
					string connName = (string)nodeKey.GetValue(valueName);
					foreach (IDataConnection conn in ServiceManager.Connections)
					{
						if (conn.Name == connName)
						{
							AssociatedConnections.Add(conn);
						}
					}
				}
			}
		}

		public override string ToString()
		{
			lock (this)
			{
				return GetName(false);
			}
		}

		public bool IsEqualTo(MySqlServiceInfo si)
		{
			lock (this)
			{
				// Goes through the MachineName property, so a local service compares as an empty
				// machine name on both sides.
				return si != null && 
					si.MachineName == this.MachineName && 
					si.ServiceName == this.ServiceName;
			}
		}

		public string GetName(bool technical)
		{
			lock (this)
			{
				string result = serviceController.ServiceName;
				if (!technical && !skipGettingStatus)
				{
					try
					{
						result = serviceController.DisplayName;
					}
					catch (InvalidOperationException e)
					{
						Tracer.WriteException(e); 
						skipGettingStatus = true;
					}
				}
				// Example for service "MySQL" on machine "db1" displayed as "MySQL Server":
				// GetName(true) gives "db1:MySQL"; GetName(false) gives "db1:MySQL Server", or
				// just "MySQL Server" when shortName is true. A local service never gets a prefix.
				if (this.serviceController.MachineName != ".")
				{
					if (technical || !this.shortName)
						return this.serviceController.MachineName + ":" + result;
				}
				return result;
			}
		}
	}
}
