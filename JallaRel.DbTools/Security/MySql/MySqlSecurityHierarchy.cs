/*
 * Security tree for MySQL connections: it creates a MySqlSecurity object for the connection,
 * returns a MySQL object-privileges hierarchy on request and puts new users into that object's
 * user list.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlSecurityHierarchy : SecurityHierarchy
	{
		public MySqlSecurityHierarchy(IDataConnectionSupport connectionSupport) : base(connectionSupport)
		{
			securityObject = new MySqlSecurity(connectionSupport);
		}

		#region Methods

		public override object GetProperty(string propertyName)
		{
			if (propertyName == "DbObjectPrivilegesHierarchy")
				return new MySqlObjectPrivilegesHierarchy(ConnectionSupport);
			return base.GetProperty(propertyName);
		}

		/// <summary>
		/// The parent node is not used; the object goes in at the given position of the user list.
		/// </summary>
		protected override void InsertDbObject(INode parentNode,
											   int index, DbObject dbObject)
		{
			securityObject.Users.Insert(index, dbObject);
		}
		#endregion
	}
}
