/*
 * Tree node for a stored procedure or function, told apart by an ObjectType equal to "Function",
 * which picks both the icon and the drop confirmation text. Its menu adds Execute and Open after
 * the base items. Double-click executes the procedure instead of running the base action when the
 * ProcedureFunctionDefaultAction option is "Execute".
 */
using System;
using System.Collections;

using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbStoredProcedureNode : DbSourceObjectNode
	{
		public DbStoredProcedureNode (IContainerObject containerObject) : base (containerObject)
		{
			iconIndex = (int) ResImgIndex.StoredProcedure;
			confirmDropText = ((DbObject)NodeObject).ObjectType == "Function" ? SR.ConfirmDropFunction : SR.ConfirmDropProcedure;

			canGenerateDdl = true;
			canDuplicateObject = true;
			IsAlwaysLeaf = false;

			// Nodes whose object is a DbDependency cannot be deleted from the tree.
			if (NodeObject is DbDependency)
				CanDeleteNode = false;
		}

		public override int IconIndex
		{
			get 
			{ 
				iconIndex = (NodeObject as DbObject).ObjectType == "Function" ?
					(int)ResImgIndex.Function : (int)ResImgIndex.StoredProcedure;

				return iconIndex; 
			}
		}


		public override bool HasDataObject
		{
			get { return true; }
		}


		DbStoredProcedure DbStoredProcedure
		{
			get { return (DbStoredProcedure)GetDbObject(); }
		}


		public override System.Windows.Forms.IDataObject CreateDataObject() 
		{
			System.Windows.Forms.IDataObject data = base.CreateDataObject();
			return data;
		}

		public override bool OnDoubleClick()
		{
			IOptionService options = ServiceManager.Options;
			// Without an options service the double-click is reported as not handled.
			if (options == null)
				return false;
			string action = options.GetValue("ProcedureFunctionDefaultAction") as string;
			if (action == "Execute") 
			{
				ExecuteHandler(null, null);
				return true;
			}
			return base.OnDoubleClick();
		}


		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			// The group flag goes on the last base item only when the base added one, so an empty
			// list is left alone.
			if (menuItems.Count > 0)
				(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;

			menuItems.Add(new ContextMenuItem(
				SR.ProcedureExecute, ServiceManager.ImageRepository.GetImage((int) ResImgIndex.Execute), true,
				new EventHandler(ExecuteHandler)));

			menuItems.Add(new ContextMenuItem(SR.Open, new EventHandler(OpenClick)));
		}

		private void ExecuteHandler(object sender, EventArgs e)
		{
			IDataConnectionSupport connectionSupport = DbStoredProcedure.ConnectionSupport;
			SqlExecutor executor = (SqlExecutor)connectionSupport.Factory.CreateObject("SqlExecutor");
			// Execution goes through a SqlExecutor made by the connection's own factory, with
			// PutSqlToOutput turned off.
			executor.PutSqlToOutput = false;
			executor.ConnectionSupport = connectionSupport;
			executor.ExecuteStoredProcedure(DbStoredProcedure);
		}
	}
}
