/*
 * Models a MySQL user as a project item with Name before the @ and Owner after it. FullName quotes
 * each part, while ToString shows them unquoted.
 */
using JallaRel.DbTools;
using System.ComponentModel;

namespace JallaRel.DbTools.Projects.MySql
{
    internal class MySqlUserItem : ObjectItem
    {
        public MySqlUserItem(string objectType, string owner, string name)
            : base(objectType, owner, name)
        {
        }

        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // With Name bob and Owner %, this yields 'bob'@'%', each part first passed through
                // DoubleStringQuote.
                return "'" + MySqlNameConverter.Instance.DoubleStringQuote(Name) + 
                    "'@'" + MySqlNameConverter.Instance.DoubleStringQuote(Owner) + "'";
            }
        }

        public override string ToString()
        {
            return Name + "@" + Owner;
        }
    }
}
