/*
 * Makes the MySQL project tree create a MySqlUserItem for objects of type "User" and hand every
 * other object type to the base hierarchy.
 */
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Projects.MySql
{
    internal class MySqlProjectHierarchy : ProjectHierarchy
    {
        public MySqlProjectHierarchy(IProjectFactory factory, string projectPath, bool isNew)
            : base(factory, projectPath, isNew)
        {
        }

        protected override ObjectItem CreateObjectItem(string objectType, string owner, string name)
        {
            // The match is exact and case-sensitive, so a type such as "user" gets the base item.
            if (objectType == "User")
            {
                return new MySqlUserItem(objectType, owner, name);
            }
            return base.CreateObjectItem(objectType, owner, name);
        }
    }
}
