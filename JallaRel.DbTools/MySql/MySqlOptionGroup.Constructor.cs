using System;
using JallaRel.DbTools;

namespace JallaRel.DbTools.MySql
{
    internal partial class MySqlOptionGroup
    {
        /// <summary>
        /// Creates the MySQL option group of the module moduleId.
        /// </summary>
        public MySqlOptionGroup(Guid moduleId, string id, string displayName)
            : base(moduleId, id, displayName)
        {
        }
    }
}
