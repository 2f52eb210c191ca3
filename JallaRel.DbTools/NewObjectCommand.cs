using System;
using System.Reflection;
using DevExpress.XtraBars;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The "New Object" sub-menu of the Database menu: one item per object type (and one for the
	/// new object dialog), each with the object type as caption and the default name prefix as
	/// tag. A click is handled by the provider's subclass, through its static
	/// OnExecute(object, ItemClickEventArgs).
	/// </summary>
	public class NewObjectCommand
	{
		public const string NewObjectMenuBar = "NewObjectMenuBar";

		/// <summary>
		/// Position of the sub-menu in the Database menu.
		/// </summary>
		public const int NewObjectMenuPosition = 520;

		protected NewObjectCommand()
		{
		}

		public static void SetupUI()
		{
			ItemClickEventHandler handler = FindHandler();
			if (handler == null)
				return;

			string databaseMenu = DatabaseProviderModule.ContextPrefix + ConfigRes.DatabaseMenuBar;
			if (ServiceManager.CommandBars[databaseMenu] == null)
				return;
			ICommandBar menu = ServiceManager.CommandBars.Add(CommandBarType.MenuBar, databaseMenu,
				DatabaseProviderModule.ContextPrefix + NewObjectMenuBar, SR.NewObjectCmdText, NewObjectMenuPosition);
			App.AppMenuBar menuBar = menu as App.AppMenuBar;
			BarSubItem subItem = menuBar == null ? null : menuBar.NativeItem as BarSubItem;
			if (subItem == null)
				return;

			AddItem(subItem, SR.NewObjectCmdText, string.Empty, handler);
			AddItem(subItem, GlossaryRes.Table, "table", handler);
			AddItem(subItem, GlossaryRes.View, "view", handler);
			AddItem(subItem, GlossaryRes.Procedure, "procedure", handler);
			AddItem(subItem, GlossaryRes.Function, "function", handler);
			AddItem(subItem, GlossaryRes.Trigger, "trigger", handler);
			AddItem(subItem, GlossaryRes.Event, "event", handler);
		}

		private static void AddItem(BarSubItem subItem, string caption, string prefix, ItemClickEventHandler handler)
		{
			BarButtonItem item = new BarButtonItem(subItem.Manager, caption);
			item.Tag = prefix;
			item.ItemClick += new ItemClickEventHandler(delegate(object sender, ItemClickEventArgs e)
			{
				try
				{
					handler(sender, e);
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(null, ex);
				}
			});
			subItem.AddItem(item);
		}

		/// <summary>
		/// The static OnExecute(object, ItemClickEventArgs) of the provider's subclass.
		/// </summary>
		private static ItemClickEventHandler FindHandler()
		{
			foreach (Type type in typeof(NewObjectCommand).Assembly.GetTypes())
			{
				if (!type.IsSubclassOf(typeof(NewObjectCommand)))
					continue;
				MethodInfo method = type.GetMethod("OnExecute", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public,
					null, new Type[] { typeof(object), typeof(ItemClickEventArgs) }, null);
				if (method != null)
					return (ItemClickEventHandler)Delegate.CreateDelegate(typeof(ItemClickEventHandler), method);
			}
			return null;
		}
	}
}
