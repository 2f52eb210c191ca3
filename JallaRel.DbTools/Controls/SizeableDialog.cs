using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Base of the program's dialogs: a sizeable form that opens the help topic named by
	/// HelpKeyword on F1 or through ShowHelp, and that keeps the parts of its layout named by
	/// LayoutInfo in the registry under [ProductKey]Dialogs\[form name].
	/// </summary>
	public class SizeableDialog : Form
	{
		#region Fields

		private string helpKeyword = string.Empty;
		private LayoutInfo layoutInfo = LayoutInfo.None;
		/// <summary>
		/// Set by a dialog that hosts a bar manager: the keys then go to the focused control
		/// (and the bar manager) first, instead of being previewed by the form.
		/// </summary>
		protected bool useBarManager = false;

		#endregion

		public SizeableDialog()
		{
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = false;
			this.Font = WinUtils.FontTahoma;
		}

		#region Properties

		[Browsable(false), DefaultValue("")]
		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value == null ? string.Empty : value; }
		}

		[Browsable(false), DefaultValue(LayoutInfo.None)]
		public LayoutInfo LayoutInfo
		{
			get { return layoutInfo; }
			set { layoutInfo = value; }
		}

		private string LayoutKey
		{
			get
			{
				return ServiceManager.Globals[ConfigRes.ProductKey] + @"Dialogs\" +
					(Name != null && Name.Length > 0 ? Name : GetType().Name);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Opens the help topic of the dialog's help keyword.
		/// </summary>
		public void ShowHelp()
		{
			if (helpKeyword.Length > 0)
				ServiceManager.Help.ShowHelpFromF1Keyword(helpKeyword);
		}

		protected override void OnLoad(EventArgs e)
		{
			this.KeyPreview = !useBarManager;
			if (!DesignMode)
			{
				if (layoutInfo != LayoutInfo.None)
					RegUtils.LoadRegistryWindowInfo(LayoutKey, this, layoutInfo);
				// A dialog that writes settings of its own reads them from its key, made here when the
				// dialog is first shown, as it is made when it closes.
				RegistryKey key = SavesAdditionalInfo ? Registry.CurrentUser.CreateSubKey(LayoutKey) :
					Registry.CurrentUser.OpenSubKey(LayoutKey);
				try
				{
					LoadRegistryAdditionalInfo(key);
				}
				finally
				{
					if (key != null)
						key.Close();
				}
			}
			base.OnLoad(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			if (!DesignMode)
			{
				if (layoutInfo != LayoutInfo.None)
					RegUtils.SaveRegistryWindowInfo(LayoutKey, this, layoutInfo);
				// The key is created only when there is something to write into it.
				RegistryKey key = layoutInfo != LayoutInfo.None || SavesAdditionalInfo ?
					Registry.CurrentUser.CreateSubKey(LayoutKey) : null;
				try
				{
					if (key != null)
						SaveRegistryAdditionalInfo(key);
				}
				finally
				{
					if (key != null)
						key.Close();
				}
			}
			base.OnClosed(e);
		}

		/// <summary>
		/// True when a derived dialog writes settings of its own.
		/// </summary>
		private bool SavesAdditionalInfo
		{
			get
			{
				System.Reflection.MethodInfo method = GetType().GetMethod("SaveRegistryAdditionalInfo",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
					null, new Type[] { typeof(RegistryKey) }, null);
				return method != null && method.DeclaringType != typeof(SizeableDialog);
			}
		}

		/// <summary>
		/// Reads the dialog's own settings from its registry key; for a dialog that does not write
		/// settings of its own, the key is null when nothing has been saved yet.
		/// </summary>
		protected virtual void LoadRegistryAdditionalInfo(RegistryKey key)
		{
		}

		/// <summary>
		/// Writes the dialog's own settings to its registry key when the dialog closes.
		/// </summary>
		protected virtual void SaveRegistryAdditionalInfo(RegistryKey key)
		{
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			if (!hevent.Handled)
			{
				ShowHelp();
				hevent.Handled = true;
			}
		}

		#endregion
	}
}
