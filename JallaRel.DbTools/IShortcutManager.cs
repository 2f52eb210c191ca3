using System;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Global keyboard shortcuts: the keymaps (schemes) and the contexts their tables belong to.
	/// </summary>
	public interface IShortcutManager
	{
		IShortcutScheme ActiveScheme { get; set; }

		IShortcutSchemeCollection Schemes { get; }

		IShortcutContextCollection Contexts { get; }

		IShortcutContext GetActiveContext();

		event EventHandler ActiveSchemeChanged;

		event KeyEventHandler KeyDown;

		event KeyEventHandler KeyUp;
	}

	/// <summary>
	/// A keymap: one shortcut table per context.
	/// </summary>
	public interface IShortcutScheme
	{
		string Name { get; }

		string DisplayName { get; }

		IShortcutTableCollection ShortcutTables { get; }

		/// <summary>
		/// Loads the scheme: with reset, the built-in keymap; otherwise the user's saved copy when
		/// there is one.
		/// </summary>
		void Load(bool reset);

		void AssignCommandShortcut(string commandName, string groupName, string contextName, Shortcut firstKey, Shortcut secondKey);

		void RemoveCommandShortcut(string commandName, string groupName, string contextName, Shortcut firstKey, Shortcut secondKey);

		/// <summary>
		/// The entries of every table that use the key combination, or start with the first key
		/// when secondKey is None.
		/// </summary>
		IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey);
	}

	public interface IShortcutSchemeCollection : IEnumerable
	{
		int Count { get; }

		IShortcutScheme this[int index] { get; }

		IShortcutScheme this[string name] { get; }

		IShortcutScheme Add(string name, string displayName);
	}

	/// <summary>
	/// A keyboard context, e.g. Global or the text editor.
	/// </summary>
	public interface IShortcutContext
	{
		string Name { get; }

		string DisplayName { get; }
	}

	public interface IShortcutContextCollection : IEnumerable
	{
		int Count { get; }

		IShortcutContext this[int index] { get; }

		IShortcutContext this[string name] { get; }

		IShortcutContext Add(string name, string displayName);
	}

	/// <summary>
	/// The shortcuts of one context in one scheme.
	/// </summary>
	public interface IShortcutTable : IEnumerable
	{
		string ContextName { get; }

		int Count { get; }
	}

	public interface IShortcutTableCollection : IEnumerable
	{
		IShortcutTable this[string contextName] { get; }
	}

	/// <summary>
	/// A command bound to one key or to a chord of two keys.
	/// </summary>
	public interface IShortcutTableEntry
	{
		ICommand Command { get; }

		Shortcut FirstKey { get; }

		Shortcut SecondKey { get; }

		IShortcutTable Table { get; }
	}
}
