/*
 * Models one saved database connection as a node in the explorer tree. It wraps a
 * provider-specific IDataConnectionSupport object, which is either handed to the constructor or
 * created lazily the first time ConnectionSupport is read. Options are loaded from a registry key
 * and written back through SaveOptions. The password is stripped from the displayed connection
 * string and, when SavePassword is set, is stored DES-encrypted under a separate value. The
 * support object's StateChange event and changes to the validity, grouping and show-all flags all
 * lead to UpdateNodeStatus, which runs on the UI thread so the node's icon and expansion stay
 * current. DbObjectNodeFactory maps database object type names to image indices for node
 * factories.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	#region DataConnection
	/// <summary>
	/// Represents an implementation of <see cref="JallaRel.DbTools.IDataConnection"/>.
	/// </summary>
	public sealed partial class DataConnection : IDataConnection, IDisposable
	{
		#region Private members
		/// <summary>
		/// Key and IV shared by Encrypt and Decrypt. If they change, passwords already saved in the
		/// registry can no longer be read back, and Decrypt returns an empty string for them.
		/// </summary>
		private static byte[] _key =  { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
		private static byte[] _iv =  { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

		/// <summary>
		/// Owner window for this class's error and question dialogs, read from the explorer's
		/// hosted control on every access.
		/// </summary>
		private static IWin32Window DbExplorerWindow
		{
			get
			{
				return ServiceManager.Explorer.Window.HostedControl;
			}
		}

		/// <summary>
		/// Registry value names that this class handles itself. LoadMiscOptions copies every other
		/// value of the connection key into _miscOptions, so provider-specific settings survive a
		/// save without this class knowing their names.
		/// </summary>
		readonly static string[] _builtinKeys = new string[]{
															"Database",
															"Name",
															"ConnectionString",
															MiscUtils.ERK_Password,
															"ShowAllObjects",
															"GroupObjects",
															"ShowSystemObjects",
															"SQLServer2005"
														};

		/// <summary>
		/// Provider-specific options read from the registry. They are copied onto the support
		/// object when ConnectionSupport creates it, and SaveOptions writes them back unchanged
		/// while no support object exists.
		/// </summary>
		Hashtable _miscOptions;

		// connection support object
		IDataConnectionSupport support = null;
		/// <summary>
		/// GUID used to look up the provider in ServiceManager.Providers when the support object or
		/// the prompt dialog has to be created.
		/// </summary>
		private Guid _provider;
		string _name = String.Empty;
		private IHierarchy _hierarchy;
		private bool _savePassword;
		/// <summary>
		/// Starts true. A failed support creation or prompt-dialog creation sets it false; after
		/// that ConnectionSupport throws instead of retrying, and the node shows the disabled icon
		/// and cannot be expanded or renamed.
		/// </summary>
		private bool _validConnection = true;

		/// <summary>
		/// Connection string with its Password/Pwd pairs removed. It is shown in the property grid,
		/// and it is saved to the registry when SavePassword is off.
		/// </summary>
		private string _displayConnectionString;
		/// <summary>
		/// Full connection string including the password, as last taken from the support object or
		/// from the DisplayConnectionString setter.
		/// </summary>
		private string m_ConnectionString;

		/// <summary>
		/// Last component returned by GetBrowseObject; OnDelete clears it.
		/// </summary>
		private IComponent _browseObject;
		private UpdateUIDelegate _updateNodeStatusHandler;
		private EventHandler _stateChangeHandler;

		private bool m_ShowAllObjects = false;
		private bool m_GroupObjects = true;

		private DataConnection()
		{
			// Both delegates are created once, so the same instance can later be removed from a
			// support object's StateChange event in AssignConnectionSupport.
			_stateChangeHandler = new EventHandler(ConnectionStateChanged);
			_updateNodeStatusHandler = new UpdateUIDelegate(UpdateNodeStatus);
		}

		/// <summary>
		/// Creates a connection and loads its options from the supplied registry key.
		/// </summary>
		/// <param name="connectionKey">The registry key the connection is stored in.</param>
		public DataConnection(RegistryKey connectionKey) : this()
		{
			// With a null key every option keeps its field default, and _miscOptions is not
			// filled.
			if (connectionKey != null)
				LoadOptions(connectionKey);
		}

		/// <summary>
		/// Creates a connection for the supplied connection support object.
		/// </summary>
		/// <param name="support">The connection support object.</param>
		public DataConnection(IDataConnectionSupport support) : this()
		{
			// Name, provider and connection string come from the supplied object, not from the
			// registry.
			AssignConnectionSupport(support);
			_validConnection = true;
		}

		/// <summary>
		/// Runs on every StateChange of the support object. It refreshes the node, writes a
		/// connected or disconnected line to the General output pane and, after opening, selects
		/// this node unless it is already the current connection.
		/// </summary>
		private void ConnectionStateChanged(object sender, EventArgs e)
		{
			if (ParentHierarchy != null)
				ParentHierarchy.UpdateNodeStatus(this);
			if (IsOpen)
			{
				ServiceManager.Output.OutputString("General", string.Format(SR.Connected, Name), false);
				if (ServiceManager.Connections.CurrentConnection != this)
					ServiceManager.Explorer.HierarchyWindow.SelectNode(this, true);
			}
			else
				ServiceManager.Output.OutputString("General", string.Format(SR.Disconnected, Name), false);
		}

		/// <summary>
		/// An invalid connection's node is collapsed before its status is refreshed, because
		/// IsAlwaysLeaf is true for it and an expanded subtree would otherwise remain visible.
		/// Nothing happens while the connection is not placed in a hierarchy.
		/// </summary>
		private void UpdateNodeStatus()
		{
			if (_hierarchy != null)
			{
				if (!IsValid)
					ServiceManager.Explorer.HierarchyWindow.CollapseNode(this);
				_hierarchy.UpdateNodeStatus(this);
			}
		}
		#endregion

		#region Exposed functions

		/// <summary>
		/// Gets a version of the server this connection represents.
		/// </summary>
		[ReadOnly(true)]
		public string ServerVersion
		{
			get
			{
				// Reads the field rather than ConnectionSupport, so showing this property never
				// creates the support object. It returns empty until one exists.
				if (support == null)
					return string.Empty;
				return support.ServerVersion;
			}
		}

		/// <summary>
		/// Modifies the connection after the modified dependent documents are optionally saved.
		/// </summary>
		public void ModifyConnectionClick(object sender, EventArgs e)
		{
			// Collects open documents bound to this connection's support object that have unsaved
			// changes and do not allow their connection to be changed.
			ArrayList dependentComponents = new ArrayList();
			foreach(IDocument doc in ServiceManager.Documents)
			{
				IConnectable connectableDoc = doc as IConnectable;
				if (connectableDoc != null && connectableDoc.ConnectionSupport == ConnectionSupport && doc.Modified && !connectableDoc.AllowChangeConnection)
					dependentComponents.Add(doc);
			}
			if (dependentComponents.Count > 0)
			{
				// The result is the index of the chosen button: 0 saves the documents first and
				// stops if saving fails, 1 continues without saving, and 2 (Cancel) or -1 stops
				// without modifying.
				int result = ServiceManager.Messages.ShowCustomMessage(null, SR.SaveModifiedObjects, ServiceManager.Messages.DefaultCaption,
					new string[]{GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton}, 0, 2, MessageBoxIcon.Warning);
				if (result == 2 || result == -1)
					return;
				if (result == 0)
				{
					IDocument[] dependents = new IDocument[dependentComponents.Count];
					dependentComponents.CopyTo(dependents);
					if (!ServiceManager.Documents.SaveDocuments(dependents))
						return;
				}
			}
			// Tool windows are told the connection is changing before the modify dialog runs.
			// ConfirmDeleteNode passes true here when the connection is removed instead.
			DataConnectionComboBox.ToolWindowsConnectionChanging(this, false);
			ServiceManager.Connections.ModifyConnection(this);
		}

		/// <summary>
		/// Attaches the supplied connection support object to this connection.
		/// </summary>
		/// <param name="connectionSupport">The connection support object.</param>
		public void AssignConnectionSupport(IDataConnectionSupport connectionSupport)
		{
			// Unhooks the previous support object so its later state changes no longer update this
			// node.
			if (support != null)
				support.StateChange -= _stateChangeHandler;
			support = connectionSupport;
			support.DataConnection = this;
			// A new unique default name is generated on every assignment, replacing any earlier
			// name.
			_name = MiscUtils.MakeUniqueName(this, support.GetDefaultName());
			support.StateChange += _stateChangeHandler;
			_provider = support.Provider;
			m_ConnectionString = support.ConnectionString;
			_displayConnectionString = RemovePasswordFromConnectionString(m_ConnectionString);
			// Pushes the current ShowAllObjects and GroupObjects choice into the newly attached
			// support object.
			UpdateSchemaType();
		}

		#endregion

		#region private methods

		internal delegate void UpdateUIDelegate();
		/// <summary>
		/// Runs UpdateNodeStatus on the thread that owns the global marshal control when the caller
		/// is on another thread. Invoke blocks until the update has finished.
		/// </summary>
		private void UpdateValidConnection()
		{
			Control control = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
			if (control.InvokeRequired)
				control.Invoke(_updateNodeStatusHandler);
			else
				UpdateNodeStatus();
		}

		/// <summary>
		/// Handler for the assign-to-project menu items. The clicked item's text is matched against
		/// project names. The single-project item carries the name appended in quotes, so it
		/// matches none, and the first of all projects is used then.
		/// </summary>
		private void OnAttachConnection(object sender, EventArgs e)
		{
			// find an appropriate project to attach connection
			IProject activeProj = null;
			foreach (IProject proj in ServiceManager.ProjectManager.Projects)
			{
				if (proj.Name == ((MenuItem)sender).Text)
				{
					activeProj = proj;
					break;
				}
			}
			if (activeProj == null && ServiceManager.ProjectManager.Projects.Length > 0)
				activeProj = ServiceManager.ProjectManager.Projects[0];

			if (activeProj != null)
			{
				try
				{
					// Any exception from assigning is shown to the user rather than escaping the
					// menu handler.
					activeProj.Connection = this;
				}
				catch(Exception ex)
				{
					ServiceManager.Messages.ShowError(DataConnection.DbExplorerWindow, ex);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether should be password be saved in the registry.
		/// </summary>
		[Browsable(true),ReadOnly(true)]
		public bool SavePassword
		{
			get{ return _savePassword; }
			set
			{
				_savePassword = value;
			}
		}

		/// <summary>
		/// Gets a Guid of the current provider.
		/// </summary>
		[Browsable(false)]
		public Guid Provider
		{
			get {return _provider;}
		}

		/// <summary>
		/// Gets or sets the name of the connection.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public string Name
		{
			get{ return _name; }
			// Renames without forcing, so a duplicate name shows an error instead of throwing.
			set{ SetConnectionName( value, false); }
		}

		/// <summary>
		/// Gets or sets a database provider dependent connection string.
		/// </summary>
		[ReadOnly(true), DisplayName("Connection String")]
		public string DisplayConnectionString
		{
			get{ return _displayConnectionString; }
			set
			{
				// Keeps the full string privately, strips the password for display, and passes the
				// unstripped value to the support object, creating that object if needed.
				m_ConnectionString = value;
				_displayConnectionString = RemovePasswordFromConnectionString(m_ConnectionString);
				// Checked before the support object's string changes, so a generated name is
				// regenerated from the new string while a user-chosen name is kept.
				bool autoGen = ConnectionSupport.IsNameAutoGenerated(_name);
				ConnectionSupport.ConnectionString = value;
				if (autoGen)
					_name = MiscUtils.MakeUniqueName(this, ConnectionSupport.GetDefaultName());
			}
		}

		/// <summary>
		/// Gets a data connection support object, that provides properties and methods to keep track of the state of the current connection.
		/// </summary>
		/// <value>A data connection support object.</value>
		[Browsable(false)]
		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				// Lazy creation: the provider's DataConnectionSupport object is built on first
				// access. It is linked back to this connection, given a connection string, hooked
				// to StateChange, loaded with the registry misc options and told the schema type.
				if (support == null)
				{
					if (_validConnection)
					{
						try
						{
							support = ServiceManager.Providers[_provider].CreateObject("DataConnectionSupport") as IDataConnectionSupport;
							support.DataConnection = this;
							// Without a saved password the support object gets the password-free
							// string, so Open must obtain the password through the prompt dialog.
							support.ConnectionString = _savePassword ? m_ConnectionString : _displayConnectionString;
							support.StateChange += _stateChangeHandler;
							// Copies the provider-specific registry values onto the support
							// object's properties.
							ObjectSerializer.LoadObject(new HashTableStorage(_miscOptions), support);
							UpdateSchemaType();
							IsValid = true;
						} 
						catch (Exception e)
						{
							// A user cancel only marks validation as canceled, which empties the
							// context menu, and leaves the connection valid. Any other failure
							// marks it invalid. The exception is rethrown in both cases.
							if (e is OperationAbortedException)
								_validationCanceled = true;
							else
								IsValid = false;
							throw;
						}
					}
					else
						throw new DbToolsException(string.Format("Failed to load database provider for {0}.", ServiceManager.Providers[Provider].DisplayName));
				}
				return support;
			}
		}

		/// <summary>
		/// Gets whether the connection support object has been initialized or not.
		/// </summary>
		[Browsable(false)]
		public bool IsConnectionSupportCreated
		{
			get
			{
				return support != null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the connection is committed or rolled back.
		/// </summary>
		[Browsable(false)]
		public bool InTransaction
		{
			get
			{
				// Same rule as IsOpen: it never creates the support object.
				if (support == null)
					return false;
				return support.InTransaction;
			}
		}

		/// <summary>
		/// Gets whether connection is open or not.
		/// </summary>
		[DisplayName("Open")]
		public bool IsOpen
		{
			get
			{
				// Reads the field, not ConnectionSupport, so checking the state never creates the
				// support object. It is false until one exists.
				if (support == null)
					return false;
				return support.IsOpen;
			}
		}

		/// <summary>
		/// Gets or sets whether connection is valid or not.
		/// </summary>
		[Browsable(false)]
		public bool IsValid
		{
			get{ return _validConnection; }
			set
			{
				// Only a real change triggers the cross-thread node refresh.
				if (_validConnection != value)
				{
					_validConnection = value;
					UpdateValidConnection();
				}
			}
		}

		/// <summary>
		/// Set when the user cancels while the support object is being created. Once set,
		/// GetContextMenuItems returns an empty menu.
		/// </summary>
		bool _validationCanceled = false;

		/// <summary>
		/// Gets or sets whether all objects/only objects owned by the connection user will be loaded .
		/// </summary>
		[Browsable(false)]
		public bool ShowAllObjects
		{
			get
			{
				return m_ShowAllObjects;
			}
			set
			{
				if (m_ShowAllObjects != value)
				{
					m_ShowAllObjects = value;
					// UpdateSchemaType writes to the support object directly, so it is skipped
					// while none exists. The stored flag is applied later, when
					// AssignConnectionSupport or ConnectionSupport attaches one.
					if (support != null)
                        UpdateSchemaType();
                    UpdateValidConnection();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the tree is grouped by the database object type.
		/// </summary>
		[Browsable(false)]
		public bool GroupObjects
		{
			get
			{
				return m_GroupObjects;
			}
			set
			{
				if (m_GroupObjects != value)
				{
					m_GroupObjects = value;
                    if (support != null)
                        UpdateSchemaType();
                    UpdateValidConnection();
				}
			}
		}

		/// <summary>
		/// Maps the two flags to a schema type. With ShowAllObjects off the result is None whatever
		/// the grouping. With it on, the result is GroupedAll when grouped and AllObjects
		/// otherwise. Requires support to be non-null.
		/// </summary>
		private void UpdateSchemaType()
		{
			SchemaType st = SchemaType.None;
			if (ShowAllObjects)
			{
				st = this.GroupObjects ? SchemaType.GroupedAll : SchemaType.AllObjects;
			}
			support.SchemaType = st;
		}
	
		/// <summary>
		/// DES-encrypts the UTF-16 bytes of the string with the fixed key and IV. With the default
		/// PKCS7 padding a 3-character password (6 bytes) encrypts to 8 bytes.
		/// </summary>
		private byte[] Encrypt(string val)
		{
			DES des = new DESCryptoServiceProvider();
			ICryptoTransform desEncrypt = des.CreateEncryptor(_key, _iv);
			byte[] valBytes = Encoding.Unicode.GetBytes(val);
			return desEncrypt.TransformFinalBlock(valBytes, 0, valBytes.Length);
		}

		/// <summary>
		/// Inverse of Encrypt. Any failure, such as truncated data or a different key, is traced
		/// and returns an empty string instead of throwing.
		/// </summary>
		private string Decrypt(byte[] encVal)
		{
			try
			{
				DES des = new DESCryptoServiceProvider();
				ICryptoTransform desDecrypt = des.CreateDecryptor(_key, _iv);
				byte[] val=desDecrypt.TransformFinalBlock(encVal, 0, encVal.Length);
				return Encoding.Unicode.GetString(val);
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				return "";
			}
		}

		/// <summary>
		/// Opens the connection. If there is no savepassword option set, the PromtDialog is shown.
		/// </summary>
		public void Open()
		{
			// The finally block refreshes the node status after every attempt, including failures
			// and user cancels.
			try
			{
				if (!IsOpen)
				{
					IDataConnectionPromptDialog prompt = null;
					// Without a saved password, the provider's prompt dialog is shown for the
					// support object, which is created here if needed. OK saves all connections;
					// any other result throws OperationAbortedException. Open itself calls
					// InternalOpen only on the saved-password path.
					if (!SavePassword)
					{
						try
						{
							prompt = ServiceManager.Providers[_provider].CreateObject("DataConnectionPromptDialog") as IDataConnectionPromptDialog;
						}
						catch
						{
							// Sets the field directly instead of IsValid, so the node refresh
							// happens once, in the finally block.
							_validConnection = false;
							throw;
						}
						// If the provider returns no dialog, nothing is opened and no error is
						// raised.
						if (prompt != null)
						{
							if (prompt.ShowDialog(ConnectionSupport) == DialogResult.OK)
							{
								ServiceManager.Connections.SaveConnections();
							}
							else
								throw new OperationAbortedException();
						}
					}
					else
					{
						ConnectionSupport.InternalOpen();
					}
				}
			}
			finally
			{
				UpdateValidConnection();
			}
		}

		/// <summary>
		/// Closes the connection if it is open.
		/// </summary>
		public void Close()
		{
			if (IsOpen)
			{
				// An open transaction is committed or rolled back according to the user's answer
				// before the close, so no work is left pending.
				if (ConnectionSupport.InTransaction)
				{
					if (ServiceManager.Messages.AskQuestion(DataConnection.DbExplorerWindow, string.Format(SR.DataConnectionSupport_CommitOnClose, Name)))
						ConnectionSupport.Commit();
					else
						ConnectionSupport.Rollback();
				}
				ConnectionSupport.Close();
			}
		}

		/// <summary>
		/// Saves a connection using a supplied registry key. Connection support object is asked to save its options as well.
		/// </summary>
		/// <param name="nodeKey">The registry key to save the connection in.</param>
		public void SaveOptions(RegistryKey nodeKey)
		{
			// The provider GUID is stored under "Database", one of the built-in keys that
			// LoadMiscOptions skips.
			nodeKey.SetValue("Database", Provider);
			nodeKey.SetValue("Name", Name);
			// With SavePassword on, the connection string is saved with its password value
			// replaced by "1", and the old password is saved encrypted as a separate binary value.
			if (SavePassword)
			{
				string val;
				if (support == null)
					val = m_ConnectionString;
				else
					val = support.ConnectionString;
				string password;
				// If neither Password nor Pwd is present, InsertPassword returns the string
				// unchanged with an empty password, which still encrypts to one padding block.
				val = InsertPassword(m_ConnectionString, "1", out password);
				nodeKey.SetValue("ConnectionString", val);
				nodeKey.SetValue(ConfigRes.Password, Encrypt(password));
			}
			else
			{
				nodeKey.SetValue("ConnectionString", DisplayConnectionString);
			}
			// Booleans are stored as their text, "True" or "False".
			nodeKey.SetValue("ShowAllObjects", ShowAllObjects.ToString());
			nodeKey.SetValue("GroupObjects", GroupObjects.ToString());
			// A live support object saves its own options. Otherwise the misc options loaded
			// earlier are written back, so settings of a connection never used in this session are
			// kept.
			if (support != null)
			{
				ObjectSerializer.SaveObject(new RegistryStorage(nodeKey), support);
			}
			else
			{
				foreach (Object key in _miscOptions.Keys)
				{
					nodeKey.SetValue(key.ToString(), _miscOptions[key]);
				}
			}
		}
		#endregion

		#region IConnectable Members

		/// <summary>
		/// Gets the index of image in the image list. (see IHierarchy.ImageList)
		/// </summary>
		/// <value>The index of image in the image list.</value>
		[Browsable(false)]
		public int IconIndex
		{
			get
			{
				// Invalid takes precedence over open when the icon is chosen.
				if (!_validConnection)
					return (int)IconIndices.DataConnectionDisabled;
				if (IsOpen)
					return (int)IconIndices.DataConnectionOpen;
				return (int)IconIndices.DataConnectionClosed;
			}
		}

		/// <summary>
		/// Gets the connection name to be displayed.
		/// </summary>
		/// <value>The name to be displayed.</value>
		[Browsable(false)]
		public string Text
		{
			get
			{
				// The provider name is appended only when more than one provider is installed. For
				// example, connection "Sales" with a provider named "X" shows "Sales (X)", and an
				// empty provider name shows the unknown-provider text.
				if (ServiceManager.Providers.Count > 1)
				{
					string providerName = ServiceManager.Providers[Provider].DisplayName;
					if (providerName == String.Empty)
						providerName = SR.UnknownProviderName;
					return String.Format("{0} ({1})", Name, providerName);
				}
				return Name;
			}
		}

		/// <summary>
		/// Gets the connection tool tip.
		/// </summary>
		/// <value>The tool tip.</value>
		[Browsable(false)]
		public string ToolTip
		{
			get { return Text; }
		}

		/// <summary>
		/// Gets a value indicating whether text can be edited.
		/// </summary>
		/// <value>Returns true if text could be changed (e.g. by renaming using Explorer's context menu); otherwise returns false.</value>
		/// <remarks>Note, that this method does not block text editing by form-based TreeView-editor (Explorer control). To restrict editing by Explorer's context menu, please use <see cref="CanDeleteNode"/> property. You can also block text editing in Explorer control in <see cref="IHierarchy.BeginLabelEdit"/> method.</remarks>
		[Browsable(false)]
		public bool CanEditText
		{
			// Invalid connections cannot be renamed.
			get{ return _validConnection; }
		}

		/// <summary>
		/// Gets a value indicating whether node can be deleted.
		/// </summary>
		/// <value>Returns true if node could be deleted (e.g. by Delete item on Explorer's context menu); otherwise returns false.</value>
		/// <remarks>Note, that this method does not block node removal from Explorer control. To restrict actual deletion of node, please use block removal in <see cref="JallaRel.DbTools.IHierarchy.RemoveNode"/> method.</remarks>
		[Browsable(false)]
		public bool CanDeleteNode
		{
			get{ return true; }
		}

		/// <summary>
		/// Gets whether the connection's hierarchy should not be expanded. True for an invalid connection.
		/// </summary>
		[Browsable(false)]
		public bool IsAlwaysLeaf
		{
			// Invalid connections show no expand sign.
			get{ return !_validConnection; }
		}

		bool _IsExpanded;
		/// <summary>
		/// Gets or sets whether connection is expanded in Explorer or not.
		/// </summary>
		[Browsable(false)]
		public bool IsExpanded
		{
			get
			{
				return _IsExpanded;
			}
			set
			{
				_IsExpanded = value;
			}
		}

		///<summary>
		/// This method is not supposed to be overridden. Please use <see cref="Text"/> property to retrieve and supply the text to be displayed in TreeView.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public string EditText
		{
			get
			{
				return this.Name;
			}
			set
			{
				// The message is built before the rename because Name changes. With force, a
				// duplicate name throws DbToolsException, so neither the save nor the output
				// message happen in that case.
				string oldName = Name;
				string msg = string.Empty;
				if (value != oldName)
					msg = string.Format(SR.ConnectionModifiedRename, Name, value);
				SetConnectionName(value, true);
				ServiceManager.Connections.SaveConnections();
				if (msg != string.Empty)
					ServiceManager.Output.OutputString("General", msg);
			}
		}

		/// <summary>
		/// Gets or sets a hierarchy in which current node should be displayed.
		/// </summary>
		[Browsable(false)]
		public IHierarchy ParentHierarchy
		{
			get{ return _hierarchy;}
			set{ _hierarchy = value;}
		}

		/// <summary>
		/// Gets whether current node has nested hierarchy. Node with nested hierarchy has a plus sign, allowing tree to be expanded.
		/// </summary>
		/// <value>Returns true if current node has a nested hierarchy; otherwise false.</value>
		[Browsable(false)]
		public bool HasNestedHierarchy
		{
			get {return true;}
		}

		/// <summary>
		/// Gets whether current node has references or not. Node with references also has a plus sign, allowing tree to be expanded.
		/// </summary>
		/// <value>Returns true if current node has references; otherwise false.</value>
		[Browsable(false)]
		public bool HasReferences
		{
			get {return false;}
		}
	
		/// <summary>
		/// Reserved for future use.
		/// </summary>
		[Browsable(false)]
		public int OverlayIndex
		{
			get{return -1;}
		}

		/// <summary>
		/// Gets the object represented by the node.
		/// </summary>
		[Browsable(false)]
		public object NodeObject
		{
			get{return this;}
		}

		/// <summary>
		/// Used for nested hierarchy. Always null for a connection.
		/// </summary>
		[Browsable(false)]
		public INode ParentNode
		{
			get{return null;}
			set{}
		}

		/// <summary>
		/// Gets a nested hierarchy for the current node. The returned object is DataConnection-s support <see cref="JallaRel.DbTools.IDataConnectionSupport.Hierarchy"/> implementation.
		/// </summary>
		public IHierarchy GetNestedHierarchy()
		{
			// Reading ConnectionSupport may create the support object and may throw if the
			// provider fails.
			return ConnectionSupport.Hierarchy;
		}

		/// <summary>
		/// Asks user for confirmation to remove connection. If yes, all documents connected to this situation are closed. 
		/// </summary>
		/// <returns>Returns true if connection support object should proceed deletion. Otherwise false.</returns>
		public bool ConfirmDeleteNode()
		{
			string addStr = SR.DataConnection_ConfirmRemove;
			ArrayList dependentComponents = new ArrayList();
			// Unlike ModifyConnectionClick, every document bound to this connection counts here,
			// modified or not. All of them are closed without saving once the user confirms.
			foreach(IDocument doc in ServiceManager.Documents)
			{
				IConnectable connectableDoc = doc as IConnectable;
				if (connectableDoc != null && connectableDoc.ConnectionSupport == ConnectionSupport)
					dependentComponents.Add(doc);
			}
			if (dependentComponents.Count > 0)
				addStr += SR.DataConnection_ConfirmRemoveNote;

			// Short-circuit: documents are closed only after a yes answer, and deletion goes ahead
			// only if closing succeeds.
			if (ServiceManager.Messages.AskQuestionFormatted(DataConnection.DbExplorerWindow, addStr, _name) 
				&& ServiceManager.Documents.CloseDocuments(dependentComponents, SaveChanges.No))
			{
				DataConnectionComboBox.ToolWindowsConnectionChanging(this, true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets object, that is passed to Properties control for node object editing.
		/// </summary>
		/// <returns>Returns the browse component for this connection.</returns>
		public object GetBrowseObject()
		{
			// When closed, the browse component is built around this connection. When open, it is
			// built around the support object with a prefix of i+4 spaces, where i is the
			// provider's index; index 0 gives four spaces. If the connection is open but no
			// provider matches, the result is null.
			_browseObject = null;
			if (!IsOpen)
			{
				_browseObject = BrowseComponentBuilder.GetBrowseComponent(" ", this, Name, support);
			}
			else
			{
				for (int i = 0; i < ServiceManager.Providers.Count; i++)
				{
					if (ServiceManager.Providers[i].Guid == support.Provider)
					{
						string offset = "".PadRight(i + 4, ' ');
						_browseObject = BrowseComponentBuilder.GetBrowseComponent(offset, support, Name, this);
						break;
					}
				}
			}
			if (_browseObject != null)
				_browseObject.GetType().GetProperty("Connection String").SetValue(_browseObject, DisplayConnectionString, null);
			return _browseObject;
		}
	
		/// <summary>
		/// Fills in the current node's context menu items list.
		/// </summary>
		/// <param name="menuItems">Context menu items.</param>
		public void GetContextMenuItems(IList menuItems)
		{
			try
			{
				// Invalid, canceled or unavailable connections get an empty menu. Reading
				// ConnectionSupport here may create the support object.
				if (!IsValid || _validationCanceled || ConnectionSupport == null)
				{
					menuItems.Clear();
					return;
				}
				ContextMenuItem mnu;
				// Project assignment is offered only when the project service is registered. One
				// matching project gives a single clickable item with the project name, shortened
				// to 40 characters, appended. Several projects become sub-items. None leaves a
				// disabled item.
				if (ServiceManager.IsServiceRegistered(typeof(IProjectService)))
				{
					mnu = new ContextMenuItem(SR.AssignConnectionToProject);
					ArrayList projs = new ArrayList();
					foreach (IProject proj in ServiceManager.ProjectManager.Projects)
					{
						if (proj.Factory.Provider == _provider)
							projs.Add(proj);
					}
					if (projs.Count == 1)
					{
						mnu.Click += new EventHandler(OnAttachConnection);
                        mnu.Text += string.Format(" '{0}'", FileUtils.GetShortPath(((IProject)projs[0]).Name, 40));
					}
					else
					{
						foreach (IProject proj in projs)
						{
							mnu.MenuItems.Add(new ContextMenuItem(proj.Name, new EventHandler(OnAttachConnection)));
						}
					}
					mnu.Enabled = projs.Count > 0;
					menuItems.Add(mnu);
				}
				// Items from the support object's hierarchy, requested with a null argument, are
				// appended in their order.
				IList list = ConnectionSupport.Hierarchy.GetContextMenuItems(null);
				for (int i = 0 ; i < list.Count; i++)
				{
					menuItems.Add(list[i]);
				}
				if (ConnectionSupport.IsSupported("GroupByObjectsSupported"))
				{
					mnu = new ContextMenuItem(SR.GroupObjects, new EventHandler(OnToggleGroupObjects));
					mnu.Checked = GroupObjects;
					menuItems.Add(mnu);
				}
				// A single item shows Open or Close depending on the current state. OnConnect
				// decides what to do from the state at click time.
				mnu = new ContextMenuItem(SR.DataConnection_Open, new EventHandler(OnConnect));
				if (IsOpen)
					mnu.Text = SR.DataConnection_Close;
				menuItems.Add(mnu);
				mnu = new ContextMenuItem(SR.DataConnection_Modify, new EventHandler(ModifyConnectionClick));
				mnu.DefaultItem = true;
				menuItems.Add(mnu);
			}
			catch (OperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(DataConnection.DbExplorerWindow, e);
				throw new OperationAbortedException();
			}
		}

		private void OnToggleGroupObjects(object sender, EventArgs e)
		{
			// The tree is refreshed only when ShowAllObjects is on, because UpdateSchemaType
			// ignores grouping otherwise. A closed connection uses a smart refresh, which requires
			// the parent hierarchy to be a DataConnectionService.
			GroupObjects = !GroupObjects;
			if (ShowAllObjects)
			{
				if (IsOpen)
					ParentHierarchy.StartRefresh(this);
				else
					(ParentHierarchy as DataConnectionService).SmartRefresh(this, false);
			}
		}

		private void OnConnect(object sender, EventArgs e)
		{
			// The finally block always stops the wait indicator, even if Close throws.
			ServiceManager.Wait.Start();
			try
			{
				if (IsOpen)
				{
						Close();
				}
				else
				{
					try
					{
						Open();
						ParentHierarchy.StartRefresh(this);
					}
					catch(Exception ex)
					{
						// After a failed open, an error the provider judges fatal closes the
						// connection before the error is shown. The exception is not rethrown.
						if (ConnectionSupport != null && ConnectionSupport.IsFatalError(ex))
							Close();
						ServiceManager.Messages.ShowError(DataConnection.DbExplorerWindow, ex);
					}
				}
			} 
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Supposed to be called when current node is removed from the tree or the whole tree gets reinitialized (e.g. due to SQL Server versioning change). Connection support should be destroyed here.
		/// </summary>
		public void OnDelete()
		{
			// Closing first lets an open transaction be committed or rolled back before the
			// connection is removed from the service.
			Close();
			_browseObject = null;
			ServiceManager.Connections.RemoveConnection(this);
		}

		/// <summary>
		/// Called when current node is double clicked in the tree. This method should return true if you want to prohibit other actions.
		/// </summary>
		/// <returns>True, if no action should be performed after the event; otherwise false.</returns>
		public bool OnDoubleClick()
		{
			// Returns true after a failed open so the tree takes no further double-click action.
			// The exception goes to the global handler.
			try
			{
				Open();		
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(DataConnection.DbExplorerWindow, e);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Retrieves whether this object creates nontrivial data object.
		/// </summary>
		[Browsable(false)]
		public bool HasDataObject
		{
			get
			{
				return true;
			}
		}
		
		/// <summary>
		/// Create data object, that represents current connection. If the connection support object returns null, default data object is returned. The default one contains only string data specyfing this connection on one of the standard data formats.
		/// </summary>
		/// <returns>The created Data Object.</returns>
		public System.Windows.Forms.IDataObject CreateDataObject()
		{
			IDataObject result = null;
			// The provider's data object is used when the connection is valid and creating it
			// succeeds; a failure is only traced. In every case the result carries this connection
			// under the connection format and its name as text, so plain-text drop targets receive
			// the name.
			if (_validConnection)
			{
				try
				{
					result = ((IHierarchyDropSource)ConnectionSupport).CreateDataObject();
				}
				catch(Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}
			if (result == null)
			{ 
				result = new DataObject(ConfigRes.DataConnectionFormat, this);
			}
			else
				result.SetData(ConfigRes.DataConnectionFormat, this);
			result.SetData(DataFormats.Text, Name);
			return result;
		}

		#endregion

		/// <summary>
		/// Returns a name for the current connection.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Empty implementation of IDisposable
		/// </summary>
		public void Dispose()
		{
		}

		private bool CheckConnectionName(string connName)
		{
			// Case-insensitive comparison against every other connection. This connection is
			// excluded, so a change of case alone, such as "MyConn" to "myconn", passes.
			string lower = connName.ToLower();
			foreach (IDataConnection conn in ServiceManager.Connections)
			{
				if (conn != this && lower == conn.Name.ToLower())
					return false;
			}
			return true;
		}

		private void SetConnectionName(string connName, bool force)
		{
			// Setting the current name again does nothing, and null becomes empty. A name already
			// taken is rejected: with force a DbToolsException is thrown; otherwise an error is
			// shown and the old name kept. The node is refreshed on the paths that do not throw.
			if (_name != connName)
			{
				bool name_set = false;
				if (connName == null)
					connName = string.Empty;
				if (CheckConnectionName(connName))
				{
					_name = connName;
					name_set = true;
				}
				if (!name_set)
				{
					string err = string.Format(SR.ConnectionNameExists, connName);
					if (force)
					{
						throw new DbToolsException(err);
					}
					ServiceManager.Messages.ShowError(null, err);
				}
				UpdateValidConnection();
			}
		}

		private void LoadMiscOptions(RegistryKey connectionKey)
		{
			// Values whose names are in _builtinKeys are skipped. Hashtable.Add throws if
			// _miscOptions already holds a key, so this runs once per connection.
			string[] keys = connectionKey.GetValueNames();
			foreach (string key in keys)
			{
				if (Array.IndexOf(_builtinKeys, key) < 0)
					_miscOptions.Add(key, connectionKey.GetValue(key));
			}
		}
		
		private void SaveMiscOptions(RegistryKey nodeKey)
		{
			foreach (Object key in _miscOptions.Keys)
			{
				nodeKey.SetValue(key.ToString(), _miscOptions[key]);
			}
		}

		/// <summary>
		/// Looks for "Password" and then "Pwd". The first key found has its value replaced, its old
		/// value is returned, and the string is rebuilt. For example, "Server=s;Pwd=abc" with "1"
		/// returns old value "abc" and a rebuilt string with Pwd set to 1.
		/// </summary>
		private string InsertPassword(string connectionString, string password, out string oldPassword)
		{
			DbConnectionString dbcs =  new DbConnectionString(connectionString, null);
			string[] keyNames = new string[]{"Password", "Pwd"};
			for (int i = 0 ; i < keyNames.Length ; i++)
			{
				if (dbcs.ContainsKey(keyNames[i]))
				{
					oldPassword = dbcs[keyNames[i]];
					dbcs[keyNames[i]] = password;
					return dbcs.ToString();
				}
			}
			oldPassword = "";
			return connectionString;
		}

		/// <summary>
		/// Removes every Password and Pwd pair and leaves the rest of the string.
		/// </summary>
		private string RemovePasswordFromConnectionString(string connString)
		{
			string newConnString = connString;
			string[] keyNames = new string[] {"Password", "Pwd"};
			return DbConnectionString.RemoveKeyValuePairs(newConnString, keyNames);
		}
	}
	#endregion
	
	/// <summary>
	/// This class generates custom nodes for database objects.
	/// </summary>
	public abstract class DbObjectNodeFactory
	{
		/// <summary>
		/// Current connection support object the node belongs to. It can be null, so if you want to use it in the generic node, please check the object for null.
		/// </summary>
		protected IDataConnectionSupport connectionSupport;
		/// <summary>
		/// Maps object type names to image indices. Folder entries use the type name with "Folder"
		/// appended, for example "Table" and "TableFolder".
		/// </summary>
		Hashtable _nodeImageIndices = new Hashtable();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="connectionSupport"></param>
		public DbObjectNodeFactory(IDataConnectionSupport connectionSupport)
		{
			// connectionSupport may be null; the image table does not depend on it.
			this.connectionSupport = connectionSupport;
			
			_nodeImageIndices.Add("Array Type", (int)IconIndices.ArrayType);
			_nodeImageIndices.Add("CheckConstraint", (int)IconIndices.CheckConstraint);
			_nodeImageIndices.Add("Cluster", (int)IconIndices.Cluster);
			_nodeImageIndices.Add("Column", (int)IconIndices.Column);
			_nodeImageIndices.Add("Database Link", (int)IconIndices.DatabaseLink);
			_nodeImageIndices.Add("Event", (int)IconIndices.Event);
			_nodeImageIndices.Add("ForeignKey", (int)IconIndices.ForeignKey);
			_nodeImageIndices.Add("Function", (int)IconIndices.Function);
			_nodeImageIndices.Add("Index", (int)IconIndices.Index);
			// Several types share icons: Job uses the Event icon, and Object Type and Table Type
			// use the Array Type icon.
			_nodeImageIndices.Add("Job", (int)IconIndices.Event);
			_nodeImageIndices.Add("Materialized View", (int)IconIndices.MaterializedView);
			_nodeImageIndices.Add("Materialized View Log", (int)IconIndices.MaterializedViewLog);
			_nodeImageIndices.Add("Object Table", (int)IconIndices.ObjectTable);
			_nodeImageIndices.Add("Object Type", (int)IconIndices.ArrayType);
			_nodeImageIndices.Add("Type Body", (int)IconIndices.ProcedureBody);
			_nodeImageIndices.Add("Package", (int)IconIndices.Package);
			_nodeImageIndices.Add("Package Body", (int)IconIndices.PackageBody);
			_nodeImageIndices.Add("Profile", (int)IconIndices.Profile);
			_nodeImageIndices.Add("Role", (int)IconIndices.Role);
			_nodeImageIndices.Add("Sequence", (int)IconIndices.Sequence);
			_nodeImageIndices.Add("Synonym", (int)IconIndices.Synonym);
			_nodeImageIndices.Add("Table", (int)IconIndices.Table);
			_nodeImageIndices.Add("Tablespace", (int)IconIndices.Tablespace);
			_nodeImageIndices.Add("Table Type", (int)IconIndices.ArrayType);
			_nodeImageIndices.Add("Trigger", (int)IconIndices.Trigger);
			_nodeImageIndices.Add("Udf", (int)IconIndices.Function);
			_nodeImageIndices.Add("User", (int)IconIndices.User);
			_nodeImageIndices.Add("UniqueKey", (int)IconIndices.UniqueKey);
			_nodeImageIndices.Add("View", (int)IconIndices.View);
			_nodeImageIndices.Add("Primary", (int)IconIndices.Primary);
			_nodeImageIndices.Add("Procedure", (int)IconIndices.Procedure);
			_nodeImageIndices.Add("XmlSchema", (int)IconIndices.XMLSchema);
			_nodeImageIndices.Add("Xml Table", (int)IconIndices.XmlTable);
			
			_nodeImageIndices.Add("TableFolder", (int)IconIndices.FolderTables);
			_nodeImageIndices.Add("ViewFolder", (int)IconIndices.FolderViews);
			_nodeImageIndices.Add("ColumnFolder", (int)IconIndices.FolderColumns);
			_nodeImageIndices.Add("IndexFolder", (int)IconIndices.FolderIndexes);
			_nodeImageIndices.Add("ProcedureFolder", (int)IconIndices.FolderProcedures);
			_nodeImageIndices.Add("FunctionFolder", (int)IconIndices.FolderFunctions);
			_nodeImageIndices.Add("TriggerFolder", (int)IconIndices.FolderTriggers);
			_nodeImageIndices.Add("SynonymFolder", (int)IconIndices.FolderSynonyms);
			// The Profile and Role folders map to index 0 rather than to a folder image.
			_nodeImageIndices.Add("ProfileFolder", 0);
			_nodeImageIndices.Add("RoleFolder", 0);
			_nodeImageIndices.Add("SequenceFolder", (int)IconIndices.FolderSequences);
			_nodeImageIndices.Add("Array TypeFolder", (int)IconIndices.FolderTypes);
			_nodeImageIndices.Add("Materialized ViewFolder", (int)IconIndices.FolderMaterializedViews);
			_nodeImageIndices.Add("Materialized View LogFolder", (int)IconIndices.FolderMaterializedViewLogs);
			_nodeImageIndices.Add("Object TableFolder", (int)IconIndices.FolderTables);
			_nodeImageIndices.Add("Object TypeFolder", (int)IconIndices.FolderTypes);
			_nodeImageIndices.Add("PackageFolder", (int)IconIndices.FolderPackages);
			_nodeImageIndices.Add("Table TypeFolder", (int)IconIndices.FolderTypes);
			_nodeImageIndices.Add("XmlSchemaFolder", (int)IconIndices.FolderXMLSchemas);
			_nodeImageIndices.Add("Xml TableFolder", (int)IconIndices.FolderTables);
			_nodeImageIndices.Add("UdfFolder", (int)IconIndices.FolderFunctions);
			_nodeImageIndices.Add("EventFolder", (int)IconIndices.FolderEvents);
			_nodeImageIndices.Add("JobFolder", (int)IconIndices.FolderEvents);
			_nodeImageIndices.Add("Database LinkFolder", (int)IconIndices.FolderDbLinks);
			_nodeImageIndices.Add("ClusterFolder", (int)IconIndices.FolderClusters);
			_nodeImageIndices.Add("DependencyFolder", (int)IconIndices.FolderDependency);
			_nodeImageIndices.Add("ConstraintFolder", (int)IconIndices.FolderConstraints);
		}

		/// <summary>
		/// Creates a node for database object passed as a parameter.
		/// </summary>
		/// <param name="dbObject">The database object to create node object for.</param>
		public abstract INode CreateNode(object dbObject);

		/// <summary>
		/// Returns a predefined image index for object type.
		/// </summary>
		public int GetNodeImageIndex(string objectType)
		{
			// Unknown type names, such as "Queue", fall back to GenericDbObject. The lookup is
			// case-sensitive, so "table" is not found and also gets the generic icon.
			object val = _nodeImageIndices[objectType];
			if (val == null)
				return (int)IconIndices.GenericDbObject;
			return (int)val;
		}

	}
}
