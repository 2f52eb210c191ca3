/*
 * Tree node for a procedure parameter whose icon follows the parameter's direction.
 */
using System.Data;
using System.Windows.Forms;

using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbParameterNode : DbObjectNode
	{
		public DbParameterNode (object nodeObject) : base(nodeObject)
		{
		}

		public override int IconIndex
		{
			get 
			{
				ParameterDirection pd = ((DbParameter)NodeObject).Direction;
				// Recomputed on every read: Input gives ParamIn, ReturnValue gives ParamSpecial,
				// and any other direction, such as Output or InputOutput, gives ParamOut.
				if (pd == ParameterDirection.Input)
					iconIndex = (int) ResImgIndex.ParamIn;
				else if (pd == ParameterDirection.ReturnValue)
					iconIndex = (int) ResImgIndex.ParamSpecial;
				else
					iconIndex = (int) ResImgIndex.ParamOut;

				return iconIndex; 
			}
		}
	}
}
