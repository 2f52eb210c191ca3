/*
 * Specializes the generator for MySQL. Script text is formatted with a MySQL parser, root objects
 * are databases by owner or the security object for users, and objects are emitted in a fixed type
 * order. A structure hierarchy lists the children of one chosen database and shows its objects as
 * leaves.
 */
using System;
using System.Collections;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.MySql;

namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// DDL generator for MySQL database
	/// </summary>
	internal class MySqlDdlGenerator : DdlGenerator
	{
		public MySqlDdlGenerator() : base()
		{
			this.sqlFormatter = new SqlFormatter(new MySqlSyntaxParser());
		}

		/// <summary>
		/// Clears Options first, so the base run uses its no-options defaults: no drop statements,
		/// no comments or header, and no triggers, while constraint, index, grant and comment
		/// groups stay included.
		/// </summary>
		public override IDdlCollection GenerateDDL(ObjectEnumerator enumerator)
		{
			this.Options = null;
			return base.GenerateDDL(enumerator);
		}

		protected override void BringToConformity(IList list, object[] criteria)
		{
			// Only servers without information schema support are filtered. Returned tables or
			// views that match no criterion by case-insensitive name are dropped, and each
			// criterion matches at most once. With criteria a and b and results a, c, A, only the
			// first a stays.
			if(!this.ConnectionSupport.IsSupported("SupportsInformationSchema"))
			{
				if(criteria != null && list.Count > 0)
				{
					if(list[0] is MySqlTable || list[0] is MySqlView)
					{
						ArrayList remainTables = new ArrayList(criteria);
						bool isListLike = criteria[0] is string;
						for(int i = 0; i < list.Count; i++)
						{
							int index = GetIndex(remainTables, list[i], isListLike);
							if(index == -1)
								list.RemoveAt(i--);
							else remainTables.RemoveAt(index);
						}
					}
				}
			}
			base.BringToConformity(list, criteria);
		}

		protected override IDbObject GetRootObject(string groupName, string ownerName)
		{
			if(groupName == "User")
			{
				// The User group roots at the security object; any other group roots at the
				// database named by ownerName.
				return ((DataConnectionSupport)ConnectionSupport).SecurityHierarchy.SecurityObject;
			}
			else
				return ((MySqlDataConnectionSupport)this.ConnectionSupport).GetDatabase(ownerName);
		}

		protected override string GetComment(string commentType, IDbObject dbObject)
		{
			if(commentType == "ScriptCommentGeneral")
			{
				// Header with a fixed product title, the current time, and the server and client
				// versions.
				return string.Format(SR.CommentScriptGeneral,
					"JallaRel MyDeveloper Studio", DateTime.Now, this.ConnectionSupport.ServerVersion,
				    ((MySqlDataConnectionSupport)this.ConnectionSupport).ClientVersion);
			}
			else
				return base.GetComment(commentType, dbObject);
		}

		protected override IList DescribeRootObjects(IDbObject rootObject, string groupName, object[] criteria)
		{
			// Only the security root is described recursively; database roots describe each object
			// directly.
			bool describeComplex = rootObject.ObjectType == "Security";
			return base.DescribeObjectInformation(rootObject, groupName, criteria, describeComplex);
		}

		protected override ArrayList SortByDependencies(System.Collections.IDictionary objectsByTypes)
		{
			ArrayList result = new ArrayList();
			// Tables come before the views, routines and triggers that use them; other groups follow.
			ArrayList groupNames = new ArrayList(new string[] { "User", "Table", "View", "Function", "Procedure", "Trigger", "Event" });
			// Groups outside the fixed list follow in the dictionary's enumeration order, which
			// the fixed order does not control.
			foreach(DictionaryEntry o in objectsByTypes)
				if(!groupNames.Contains(o.Key))
					groupNames.Add(o.Key);
			foreach(string groupName in groupNames)
			{
				if(objectsByTypes.Contains(groupName))
					result.AddRange(objectsByTypes[groupName] as ICollection);
			}
			return result;
		}

		protected override string GetSortGroupName(string type)
		{
			return type;
		}
		
		/// <summary>
		/// Users are matched by their criteria string and other objects by name. Criteria entries
		/// are strings or objects compared by Name, ignoring case. Returns -1 when nothing matches.
		/// </summary>
		private int GetIndex(IList list, object toFind, bool isListLike)
		{
			string check = string.Empty;
			if(toFind is MySqlUser)
			{
				check = MySqlUserHelper.GetMySqlUserCriteria((MySqlUser)toFind);
			}
			else
				check = ((IDbObject)toFind).Name;

			for(int i = 0; i < list.Count; i++)
			{
				string o = isListLike ? (string)list[i] : ((IDbObject)list[i]).Name;
				if(string.Compare(o, check, true) == 0)
				{
					return i;
				}
			}
			return -1;
		}

	}

	internal class StructureHierarchy : DataConnectionHierarchy
	{
		private string _dbName;
		public StructureHierarchy(IDataConnectionSupport connectionSupport, string databaseName) : base(connectionSupport)
		{
			_dbName = databaseName;
		}

		protected override System.Collections.IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			// A null node stands for the root, which is the database named at construction.
			if (nodeObject == null)
			{
				MySqlDatabase db = ((MySqlDataConnectionSupport)this.connectionSupport).GetDatabase(_dbName);
				return ((DbObjectManager)this.connectionSupport.DbObjectManager).CreateChildren(command,
					(IContainerObject)db, force, this.schemaType, asyncOperation);
			}

			return ((DbObjectManager)this.connectionSupport.DbObjectManager).CreateChildren(command,
				(IContainerObject)nodeObject, force, this.schemaType, asyncOperation);
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = base.CreateNode(parentNode, nodeObject);
			// Object nodes are flagged IsAlwaysLeaf; other nodes keep the base behavior.
			if (node is DbObjectNode)
			{
				((Node)node).IsAlwaysLeaf = true;
			}

			return node;
		}
	}
}
