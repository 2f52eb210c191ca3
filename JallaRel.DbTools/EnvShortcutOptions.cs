using System.Collections;
using System.Windows.Forms;
using System;
using System.Drawing;

using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;

using JallaRel.DbTools.Controls;

using DevExpress.XtraEditors.Repository;


namespace JallaRel.DbTools
{
	/// <summary>
	/// Provides options for configuring environment shortcut options.
	/// </summary>
	public class EnvShortcutOptions : BaseOptionsControl
	{
		#region Designer created controls
		private System.Windows.Forms.Label lbSchemeText;
		private DevExpress.XtraEditors.ComboBoxEdit cbScheme;
		private System.Windows.Forms.Button btReset;
		private System.Windows.Forms.Label lbCommandSearch;
		private System.Windows.Forms.TextBox edFindString;
		private System.Windows.Forms.ListBox lbxCommandList;
		private System.Windows.Forms.Label lbSelected;
		private DevExpress.XtraEditors.ComboBoxEdit cbShortcuts;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Label lbContext;
		private DevExpress.XtraEditors.ComboBoxEdit cbContexts;
		private System.Windows.Forms.Label lbShortCut;
		private System.Windows.Forms.TextBox edKeys;
		private System.Windows.Forms.Button btAssign;
		private System.Windows.Forms.Label lbUsedBy;
		private DevExpress.XtraEditors.ComboBoxEdit cbCommands;
		private System.ComponentModel.Container components = null;
		#endregion

		#region Private fields
		/// <summary>
		/// Interface to shortcut manager.
		/// </summary>
		private IShortcutManager shManager;

		/// <summary>
		/// Interface to shortcut scheme.
		/// </summary>
		private IShortcutScheme shScheme;

		/// <summary>
		/// Sorted list of available commands.
		/// </summary>
		private SortedList commandList;

		/// <summary>
		/// ArrayList of changed shortcut schemes.
		/// </summary>
		private ArrayList changedSchemes = new ArrayList();

		/// <summary>
		/// First shortcut key.
		/// </summary>
		private Shortcut c_key1;

		/// <summary>
		/// Second shortcut key.
		/// </summary>
		private Shortcut c_key2;
		#endregion

		#region Constructors & destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="EnvShortcutOptions"/> class.
		/// </summary>
		public EnvShortcutOptions()
		{
			// The manager is read before the controls are built because the scheme and context
			// setup uses it.
			shManager = ServiceManager.CommandBars.ShortcutManager;

			InitializeComponent();
			InitializeResources();
			
			InitializeSchemeControls();
			InitializeContextGroup();
			InitializeCommandGroup();

			// The action controls start disabled until a command and keys are picked.
			btRemove.Enabled = false;
			btAssign.Enabled = false;
			cbShortcuts.Enabled = false;
			cbCommands.Enabled = false;

			if (!ServiceManager.DesignMode)
                WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);

		}

		/// <summary>
		/// Releases all resources used by the <see cref="EnvShortcutOptions"/>.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}
		#endregion

		#region Public methods and properties
		/// <summary>
		/// Saves changes to permanent storage.
		/// </summary>
		public override void ApplyChanges()
		{
			// Delete existing schemes
			if (btReset.Tag != null)
				foreach (ShortcutScheme scheme in shManager.Schemes)
					scheme.DeleteFile();

			// Save changed schemes
			foreach (ShortcutScheme scheme in changedSchemes)
				scheme.Save();

			// Cleared after saving so a later discard does not reload schemes that are already on
			// disk.
			changedSchemes.Clear();

			// Unload changed schemes that are not active
			foreach (ShortcutScheme scheme in shManager.Schemes)
				if (scheme != shScheme)
					scheme.Unload();
			
			// Setting a different active scheme is left to the manager; when the scheme is
			// unchanged the contexts rebuild their indexes so saved edits take effect.
			if (shManager.ActiveScheme != shScheme)
				shManager.ActiveScheme = shScheme;
			else
				// If the scheme isn't changed, rebuild shortcut indexes
				foreach (ShortcutContext context in shManager.Contexts)
					context.RebuildShortcutIndexes();
			
		}

		/// <summary>
		/// Called if changes are discarded.
		/// </summary>
		public override void DiscardChanges()
		{
			// Reset the scheme if it was changed by reset button or changed by any assignment
			if (btReset.Tag != null 
				|| changedSchemes.Contains(shManager.ActiveScheme))
				foreach (ShortcutScheme scheme in shManager.Schemes)
					// Reset the active scheme
					if (shManager.ActiveScheme == scheme)
						scheme.Load(false);
					else
						// Unload other schemes
						scheme.Unload();
				
			// Emptied in both paths so a later apply writes nothing from this session.
			changedSchemes.Clear();
		}

		/// <summary>
		/// Processes a dialog key.
		/// </summary>
		/// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
		/// <returns></returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Track Enter that is entered as first char of shortcut
			// so it won't close dialog
			if (ActiveControl == edKeys && keyData == Keys.Enter)
			{	
				// Enter with no first key held is swallowed without assigning; with a first key
				// held it assigns, so Enter never closes the dialog from this box.
				if (keyData == Keys.Enter && (int)c_key1 != 0)
					btAssign_Click(null, EventArgs.Empty);
				return true;
			}
			// Let the standard code make its job
			return base.ProcessDialogKey (keyData);
		}

		/// <summary>
		/// Loads the controls with its default values.
		/// </summary>
		public override void LoadToControls()
		{
			FillCommandList();
			// Assumes at least one context exists; an empty list leaves no context selected and
			// assignment then fails on a null context.
			cbContexts.SelectedIndex = 0;
		}
		#endregion

		#region Initialization code
		/// <summary>
		/// Initializes two comboboxes for selecting the shortcut scheme.
		/// </summary>
		private void InitializeSchemeControls()
		{
			// Save reference to active scheme
			shScheme = shManager.ActiveScheme;		
			
			cbScheme.Properties.Items.Clear();
			
			// Fill combo
			foreach (IShortcutScheme scheme in shManager.Schemes)
				cbScheme.Properties.Items.Add(scheme);
			
			cbScheme.SelectedItem = shScheme;
		}

		/// <summary>
		/// Initializes the command list box with all available commands.
		/// </summary>
		private void InitializeCommandGroup()
		{
			commandList = new SortedList();

			foreach (ICommand command in ((CommandService)ServiceManager.Commands).GetCommandList())
				commandList.Add(command.ToString() + command.Group, command);
		}

		/// <summary>
		/// Initializes the context combobox with all available context.
		/// </summary>
		private void InitializeContextGroup()
		{
			cbContexts.Properties.Items.Clear();

			foreach (IShortcutContext context in shManager.Contexts)
				cbContexts.Properties.Items.Add(context);

		}

		/// <summary>
		/// Fills the command list box.
		/// </summary>
		private void FillCommandList()
		{
			string FindString = edFindString.Text;

			lbxCommandList.BeginUpdate();
			lbxCommandList.Items.Clear();
			
			foreach (ICommand cmd in commandList.Values)
			{
				// An empty or blank search shows every command; matching ignores case and looks
				// only at the display text, not the group.
				if (FindString.Trim() == string.Empty ||
					cmd.ToString().ToUpper().IndexOf(FindString.ToUpper()) > -1)
					lbxCommandList.Items.Add(cmd);
			}

			if (lbxCommandList.Items.Count > 0)
				lbxCommandList.SelectedItem = lbxCommandList.Items[0];
			else
			{
				cbShortcuts.Properties.Items.Clear();
				// With no command listed nothing raises the selection event, so the shortcut combo
				// is cleared here instead.
				cbShortcuts.Text = string.Empty;				
			}

			lbxCommandList.EndUpdate();
		}

		/// <summary>
		/// Update <see cref="cbShortcuts"/> combobox to show current available shortcuts for current command.
		/// </summary>
		private void UpdateShortCutCombo()
		{
			cbShortcuts.Properties.Items.Clear();
			cbShortcuts.Text = string.Empty;
			btRemove.Enabled = false;
			cbShortcuts.Enabled = false;

			ICommand cmd = (ICommand)lbxCommandList.SelectedItem;
			if (cmd == null)
				return;

			IShortcutTable shTab;
			foreach(IShortcutContext context in shManager.Contexts)
			{
				// Contexts with no table in this scheme are skipped.
				shTab = shScheme.ShortcutTables[context.Name];
				if(shTab != null)
					foreach (IShortcutTableEntry shEntry in shTab)
					{
						if (shEntry.Command == cmd)
						{
							cbShortcuts.Properties.Items.Add(shEntry);
							// Only the first match is selected and enables removal; later matches
							// are just listed.
							if(cbShortcuts.Properties.Items.Count == 1)
							{
								cbShortcuts.SelectedItem = shEntry;
								btRemove.Enabled = true;
								cbShortcuts.Enabled = true;
							}
						}
					}
			}
		}

		/// <summary>
		/// Update <see cref="edKeys"/> textbox to show current pressed shortcuts for current command.
		/// </summary>
		private void UpdateKeysText()
		{
			string newValue = string.Empty;
						
			// A zero key means that part is empty; a second key alone is shown as ", key".
			if ((int)c_key1 != 0)
				newValue = ShortcutTableEntry.KeyToString(c_key1);
			
			if ((int)c_key2 != 0)
				newValue += ", " + ShortcutTableEntry.KeyToString(c_key2);
			
			if (edKeys.Text != newValue)
			{
				edKeys.Text = newValue;
				// Keeps the caret at the end after the text is rebuilt.
				edKeys.SelectionStart = edKeys.Text.Length;
			}
		}

		/// <summary>
		/// Update <see cref="cbCommands"/> combobox to show current command to user.
		/// </summary>
		private void UpdateCommandsCombo()
		{
			btAssign.Enabled = edKeys.Text != string.Empty;

			cbCommands.Properties.Items.Clear();
			cbCommands.Text = string.Empty;
			cbCommands.Enabled = false;
			bool selected = false;

			if (edKeys.Text != string.Empty)
			{
				int i;
				string usedByFormat = "{0} ({1})";
				foreach(IShortcutTableEntry shEntry in shScheme.GetConflicts(c_key1, c_key2))
				{
					i = cbCommands.Properties.Items.Add(string.Format(usedByFormat, ((ICommand)shEntry.Command).ToString(), shEntry.ToString()));
					// Prefers the conflict in the chosen context; if several match, the last one
					// wins.
					if (cbContexts.SelectedItem != null && shEntry.Table.ContextName == ((IShortcutContext)cbContexts.SelectedItem).Name)
					{
						cbCommands.SelectedIndex = i;
						selected = true;
					}
				}

				// Items here are strings while the shortcut combo holds entries, so this selection
				// may match nothing; the index fallback below covers that.
				if (!selected && cbShortcuts.Properties.Items.Count > 0)
					cbCommands.SelectedItem = cbShortcuts.Properties.Items[0];
				if (cbCommands.SelectedIndex < 0)
					cbCommands.SelectedIndex = 0;
				if (cbCommands.Properties.Items.Count > 0)
					cbCommands.Enabled = true;
			}
		}
		#endregion

		#region Additional private methods
        /// <summary>
        /// Adds the scheme to the list of changed schemes.
        /// </summary>
        /// <param name="scheme"></param>
		private void AddToChanged(IShortcutScheme scheme)
		{
			if (!changedSchemes.Contains(scheme))
				changedSchemes.Add(scheme);
		}


		/// <summary>
		/// Processes a PreFilterMessage
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Processes a PreFilterMessage to prevent beep
			bool result = base.ProcessKeyPreview (ref m);

			if (m.Msg == (int)Win32.WM.WM_KEYDOWN)
			{
				if (m.WParam.ToInt32() == (int)Keys.F1 && edKeys.Focused)
				{
					// remove pending WM_KEYF1 (0x4D) messages so there is no help popup
					JallaRel.Common.NativeMethods.Message nativeMsg = new JallaRel.Common.NativeMethods.Message();
					while(UnsafeNativeMethods.PeekMessage(ref nativeMsg, 0, 0x4D, 0x4D, 1));
				}
			}
			
			return result;
		}

		/// <summary>
		/// Processes a dialog char.
		/// </summary>
		/// <param name="charCode">The character to process.</param>
		/// <returns></returns>
		protected override bool ProcessDialogChar(char charCode)
		{
			// Swallow characters while the shortcut box has focus
			if (edKeys.Focused)
				return true;

			return base.ProcessDialogChar (charCode);
		}

		#endregion

		#region Event handling code
		/// <summary>
		/// Handles selection from the search <see cref="edFindString"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void edFindString_TextChanged(object sender, EventArgs e)
		{
			FillCommandList();
		}

		/// <summary>
		/// Handles selection from the command <see cref="lbxCommandList"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lbxCommandList_SelectedValueChanged(object sender, EventArgs e)
		{
			UpdateShortCutCombo();
		}

		/// <summary>
		/// Handles <see cref="btRemove"/> button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btRemove_Click(object sender, EventArgs e)
		{
			IShortcutTableEntry editor = (IShortcutTableEntry)cbShortcuts.SelectedItem;
			// The entry is removed by its command, context and both keys, so only that exact
			// binding goes.
			shScheme.RemoveCommandShortcut(editor.Command.Name, editor.Command.Group, editor.Table.ContextName, editor.FirstKey, editor.SecondKey);
			cbShortcuts.Properties.Items.Remove(editor);
			AddToChanged(shScheme);

			UpdateShortCutCombo();
			UpdateCommandsCombo();
		}

		/// <summary>
		/// Handles <see cref="btReset"/> button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btReset_Click(object sender, EventArgs e)
		{
			// ask for confirmation
			if (!ServiceManager.Messages.AskQuestion(null, SR.ShortcutResetQuestion))
				return;

			// Mark as reseted for later use
			btReset.Tag = true;

			// Clear list of changed schemes
			changedSchemes.Clear();

			// Reset everything to default
			foreach (IShortcutScheme scheme in shManager.Schemes)
				scheme.Load(true);
			
			// Update form...
			UpdateShortCutCombo();
			UpdateCommandsCombo();
		}

		/// <summary>
		/// Handles <see cref="btAssign"/> button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btAssign_Click(object sender, EventArgs e)
		{
			ICommand cmd = (ICommand)lbxCommandList.SelectedItem;
			IShortcutContext context = (IShortcutContext)cbContexts.SelectedItem;
			
			if (cmd == null)
				return;
			
			if ((int)c_key1 == 0 && (int)c_key2 == 0)
				return;

			// A context with no name cannot be bound; the null check on the context itself is
			// absent, so an empty context list fails here.
			if (context.Name == null)
				return;

			shScheme.AssignCommandShortcut(cmd.Name, cmd.Group, context.Name, c_key1, c_key2);
				
			AddToChanged(shScheme);
			UpdateShortCutCombo();
				
			// Selects the new binding among the entries just reloaded; matching needs both keys.
			for (int i = 0; i < cbShortcuts.Properties.Items.Count; i++)
			{
				IShortcutTableEntry selEdit = (IShortcutTableEntry)cbShortcuts.Properties.Items[i];
				if (selEdit.FirstKey == c_key1 && selEdit.SecondKey == c_key2)
					cbShortcuts.SelectedIndex = i;
			}
				
			// Clearing the keys updates the text box, which refreshes the conflict list.
			c_key1 = (Shortcut)0;
			c_key2 = (Shortcut)0;
			UpdateKeysText();
		}

		/// <summary>
		/// Handles key preessed in <see cref="edKeys"/> textbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void edKeys_KeyDown(object sender, KeyEventArgs e)
		{
			// prevent default handling
			e.Handled = true;
			
			// Modifier keys pressed alone do nothing; they only count together with a following
			// key.
			if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu || e.KeyCode == Keys.CapsLock)
				return;

			// Handling of backspace
			if (e.Modifiers == Keys.None && e.KeyCode == Keys.Back)
			{
				// Remove second part
				if ((int)c_key2 != 0)
					c_key2 = 0;
				else
				// Otherwise remove first part
					c_key1 = 0;
			}
			else
			{
				// Other keys
				if (!IsValidShortcut(e))
					return;

				// reset the first key
				if ((int)c_key1 != 0 && (int)c_key2 != 0)
					c_key2 = c_key1 = (Shortcut)0;
			
				// The previous shortcut was complete, or no first key is held, so this key begins
				// a new shortcut and any second key is dropped.
				if((int)c_key1 == 0 || (int)c_key2 != 0)
				{
					// save first shortcut
					c_key1 = (Shortcut)e.KeyData;
					c_key2 = (Shortcut)0;
				}
				else
				{
					// save second shortcut
					c_key2 = (Shortcut)e.KeyData;
				}
			}
			// Update form
			UpdateKeysText();
		}

		/// <summary>
		/// Handles <see cref="edKeys"/> textbox change.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void edKeys_TextChanged(object sender, EventArgs e)
		{
			UpdateCommandsCombo();
		}

		/// <summary>
		/// Handles key being pressed in <see cref="edKeys"/> textbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void edKeys_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Validates pressed keys.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private bool IsValidShortcut(KeyEventArgs e)
		{
			// Function keys F1..F24 are always accepted
			if (e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F24)
				return true;

			// Handling of Tab: only accepted with Shift
			if (e.KeyCode == Keys.Tab)
				if (e.Modifiers == Keys.None || ((int)e.Modifiers & (int)Keys.Control) == (int)Keys.Control || ((int)e.Modifiers & (int)Keys.Alt) == (int)Keys.Alt)
					return false;
				else
					return true;

			// Handling of Delete
			if (e.KeyCode == Keys.Delete)
				return true;

			// Navigation and editing keys require a modifier
			if (e.KeyCode == Keys.Home
				|| e.KeyCode == Keys.End
				|| e.KeyCode == Keys.Insert
				|| e.KeyCode == Keys.Prior
				|| e.KeyCode == Keys.Next
				|| e.KeyCode == Keys.Down
				|| e.KeyCode == Keys.Space
				|| e.KeyCode == Keys.Enter
				|| e.KeyCode == Keys.Back
				|| e.KeyCode == Keys.Left
				|| e.KeyCode == Keys.Right
				|| e.KeyCode == Keys.Up
				|| e.KeyCode == Keys.Cancel
				|| e.KeyCode == Keys.OemPeriod)
				return (e.Modifiers != Keys.None);

			// Key has to be between 0 and 9, or A and Z
			if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.Z)
			{
				// a first key needs a modifier other than Shift alone
				if (c_key1 == 0)
					if (e.Modifiers == Keys.None ||
						((int)e.Modifiers & (int)(Keys.Shift | Keys.Control | Keys.Alt)) == (int)Keys.Shift)
						return false;
				return true;
			}

			// Any other key, including punctuation other than the period, is rejected.
			return false;
		}

		/// <summary>
		/// Handles the change in selected scheme.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cbScheme_SelectedValueChanged(object sender, EventArgs e)
		{
			if (shScheme == (IShortcutScheme)cbScheme.SelectedItem)
				return;

			shScheme = (IShortcutScheme)cbScheme.SelectedItem;
			// Schemes already edited, or reset, in this session keep their in-memory state instead
			// of being reloaded from storage.
			if (!changedSchemes.Contains(shScheme) && btReset.Tag == null)
				shScheme.Load(false);	// Reload all settings of current scheme, except env settings

			UpdateShortCutCombo();
			// Contexts are refilled since the scheme may change which contexts are shown.
			InitializeContextGroup();
			UpdateCommandsCombo();
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSchemeText = new System.Windows.Forms.Label();
			this.cbScheme = new DevExpress.XtraEditors.ComboBoxEdit();
			this.btReset = new System.Windows.Forms.Button();
			this.edFindString = new System.Windows.Forms.TextBox();
			this.lbCommandSearch = new System.Windows.Forms.Label();
			this.lbxCommandList = new System.Windows.Forms.ListBox();
			this.btRemove = new System.Windows.Forms.Button();
			this.cbShortcuts = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbSelected = new System.Windows.Forms.Label();
			this.lbContext = new System.Windows.Forms.Label();
			this.cbContexts = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbShortCut = new System.Windows.Forms.Label();
			this.edKeys = new System.Windows.Forms.TextBox();
			this.btAssign = new System.Windows.Forms.Button();
			this.lbUsedBy = new System.Windows.Forms.Label();
			this.cbCommands = new DevExpress.XtraEditors.ComboBoxEdit();
			this.SuspendLayout();
			// 
			// lbSchemeText
			// 
			this.lbSchemeText.Location = new System.Drawing.Point(8, 1);
			this.lbSchemeText.Name = "lbSchemeText";
			this.lbSchemeText.Size = new System.Drawing.Size(376, 16);
			this.lbSchemeText.TabIndex = 0;
			// 
			// cbScheme
			// 
			this.cbScheme.Location = new System.Drawing.Point(10, 17);
			this.cbScheme.Name = "cbScheme";
			this.cbScheme.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
			this.cbScheme.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbScheme.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbScheme.Size = new System.Drawing.Size(304, 21);
			this.cbScheme.TabIndex = 1;
			this.cbScheme.SelectedValueChanged += new System.EventHandler(this.cbScheme_SelectedValueChanged);
			// 
			// btReset
			// 
			this.btReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btReset.Location = new System.Drawing.Point(321, 16);
			this.btReset.Name = "btReset";
			this.btReset.Size = new System.Drawing.Size(75, 23);
			this.btReset.TabIndex = 2;
			this.btReset.Click += new System.EventHandler(this.btReset_Click);
			// 
			// lbCommandSearch
			// 
			this.lbCommandSearch.Location = new System.Drawing.Point(8, 43);
			this.lbCommandSearch.Name = "lbCommandSearch";
			this.lbCommandSearch.Size = new System.Drawing.Size(376, 16);
			this.lbCommandSearch.TabIndex = 3;
			// 
			// edFindString
			// 
			this.edFindString.Location = new System.Drawing.Point(10, 59);
			this.edFindString.Name = "edFindString";
			this.edFindString.Size = new System.Drawing.Size(384, 20);
			this.edFindString.TabIndex = 4;
			this.edFindString.TextChanged += new System.EventHandler(this.edFindString_TextChanged);
			// 
			// lbxCommandList
			// 
			this.lbxCommandList.Location = new System.Drawing.Point(10, 83);
			this.lbxCommandList.Name = "lbxCommandList";
			this.lbxCommandList.Size = new System.Drawing.Size(384, 69);
			this.lbxCommandList.TabIndex = 5;
			this.lbxCommandList.SelectedValueChanged += new System.EventHandler(this.lbxCommandList_SelectedValueChanged);
			// 
			// btRemove
			// 
			this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRemove.Location = new System.Drawing.Point(321, 177);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(75, 23);
			this.btRemove.TabIndex = 8;
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// cbShortcuts
			// 
			this.cbShortcuts.Location = new System.Drawing.Point(10, 177);
			this.cbShortcuts.Name = "cbShortcuts";
			this.cbShortcuts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
			this.cbShortcuts.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbShortcuts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbShortcuts.Size = new System.Drawing.Size(304, 21);
			this.cbShortcuts.TabIndex = 7;
			// 
			// lbSelected
			// 
			this.lbSelected.Location = new System.Drawing.Point(8, 161);
			this.lbSelected.Name = "lbSelected";
			this.lbSelected.Size = new System.Drawing.Size(376, 16);
			this.lbSelected.TabIndex = 6;
			// 
			// lbContext
			// 
			this.lbContext.Location = new System.Drawing.Point(8, 205);
			this.lbContext.Name = "lbContext";
			this.lbContext.Size = new System.Drawing.Size(160, 16);
			this.lbContext.TabIndex = 9;
			// 
			// cbContexts
			// 
			this.cbContexts.Location = new System.Drawing.Point(10, 221);
			this.cbContexts.Name = "cbContexts";
			this.cbContexts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
			this.cbContexts.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbContexts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbContexts.Size = new System.Drawing.Size(168, 21);
			this.cbContexts.TabIndex = 10;
			// 
			// lbShortCut
			// 
			this.lbShortCut.Location = new System.Drawing.Point(179, 205);
			this.lbShortCut.Name = "lbShortCut";
			this.lbShortCut.Size = new System.Drawing.Size(133, 19);
			this.lbShortCut.TabIndex = 11;
			// 
			// edKeys
			// 
			this.edKeys.Location = new System.Drawing.Point(182, 221);
			this.edKeys.Name = "edKeys";
			this.edKeys.Size = new System.Drawing.Size(132, 20);
			this.edKeys.TabIndex = 12;
			this.edKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edKeys_KeyDown);
			this.edKeys.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edKeys_KeyPress);
			this.edKeys.TextChanged += new System.EventHandler(this.edKeys_TextChanged);
			// 
			// btAssign
			// 
			this.btAssign.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAssign.Location = new System.Drawing.Point(321, 221);
			this.btAssign.Name = "btAssign";
			this.btAssign.Size = new System.Drawing.Size(75, 23);
			this.btAssign.TabIndex = 13;
			this.btAssign.Click += new System.EventHandler(this.btAssign_Click);
			// 
			// lbUsedBy
			// 
			this.lbUsedBy.Location = new System.Drawing.Point(8, 248);
			this.lbUsedBy.Name = "lbUsedBy";
			this.lbUsedBy.Size = new System.Drawing.Size(376, 16);
			this.lbUsedBy.TabIndex = 14;
			// 
			// cbCommands
			// 
			this.cbCommands.Location = new System.Drawing.Point(10, 264);
			this.cbCommands.Name = "cbCommands";
			this.cbCommands.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
			this.cbCommands.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbCommands.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbCommands.Size = new System.Drawing.Size(384, 21);
			this.cbCommands.TabIndex = 15;
			// 
			// EnvShortcutOptions
			// 
			this.ClientSize = new System.Drawing.Size(400, 286);
			this.Controls.Add(this.cbCommands);
			this.Controls.Add(this.btAssign);
			this.Controls.Add(this.edKeys);
			this.Controls.Add(this.cbContexts);
			this.Controls.Add(this.cbShortcuts);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.lbxCommandList);
			this.Controls.Add(this.edFindString);
			this.Controls.Add(this.btReset);
			this.Controls.Add(this.cbScheme);
			this.Controls.Add(this.lbUsedBy);
			this.Controls.Add(this.lbShortCut);
			this.Controls.Add(this.lbContext);
			this.Controls.Add(this.lbSelected);
			this.Controls.Add(this.lbCommandSearch);
			this.Controls.Add(this.lbSchemeText);
			this.Name = "EnvShortcutOptions";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Loads additinal resources dynamically
		/// </summary>
		private void InitializeResources()
		{
			lbSchemeText.Text = OptionsRes.EnvShortcutOptions_lbSchemeTextText;
			lbCommandSearch.Text = OptionsRes.EnvShortcutOptions_lbCommandSearchText;
			lbSelected.Text = OptionsRes.EnvShortcutOptions_lbSelectedText;
			lbContext.Text = OptionsRes.EnvShortcutOptions_lbContextText;
			lbShortCut.Text = OptionsRes.EnvShortcutOptions_lbShortCutText;
			lbUsedBy.Text = OptionsRes.EnvShortcutOptions_lbUsedByText;
			btReset.Text = OptionsRes.EnvShortcutOptions_btResetText;
			btRemove.Text = OptionsRes.EnvShortcutOptions_btRemoveText;
			btAssign.Text = OptionsRes.EnvShortcutOptions_btAssignText;
		}
		#endregion
	}
}
