/*
 * A named set of command bars plus a toolbar layout list. The static LayoutChanged event fires
 * when any context is activated or deactivated. It also fires when the layout list of an active
 * context changes. Layout changes of an inactive context raise nothing, and changes to CommandBars
 * are not watched.
 */
using System;

namespace JallaRel.DbTools
{
	internal class CommandBarContext : ICommandBarContext
	{
		private string name;
		private int id;
		private bool isActive;
		/// <summary>
		/// Changes to this collection never raise LayoutChanged; only toolsBarsLayout is watched.
		/// </summary>
		private CommandBarCollection commandBars = new CommandBarCollection();
		private CommandBarCollection toolsBarsLayout = new CommandBarCollection();

		public CommandBarContext(string name)
		{
			this.name = name;
			toolsBarsLayout.Changed += new EventHandler(ToolsBarsLayout_Changed);
		}

		/// <summary>
		/// Raised when the context is activated or deactivated, or when the bars it shows change.
		/// </summary>
		public static event EventHandler LayoutChanged;

		public string Name
		{
			get { return name; }
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public bool IsActive
		{
			get { return isActive; }
			set
			{
				if (isActive != value)
				{
					isActive = value;
					OnLayoutChanged();
				}
			}
		}

		public ICommandBarCollection CommandBars
		{
			get { return commandBars; }
		}

		public ICommandBarCollection ToolsBarsLayout
		{
			get { return toolsBarsLayout; }
		}

		private void ToolsBarsLayout_Changed(object sender, EventArgs e)
		{
			if (isActive)
				OnLayoutChanged();
		}

		private void OnLayoutChanged()
		{
			// LayoutChanged is static and shared by all contexts; its handlers stay referenced
			// until they unsubscribe, and sender tells which context changed.
			if (LayoutChanged != null)
				LayoutChanged(this, EventArgs.Empty);
		}

		public override string ToString()
		{
			return name;
		}
	}
}
