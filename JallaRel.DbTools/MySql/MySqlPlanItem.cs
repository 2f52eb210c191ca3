/*
 * Turns one row of a MySQL EXPLAIN result into a node of the execution plan tree. The constructor
 * either builds the root statement item, which reads nothing, or reads one row's columns through
 * SetProperties, then always fills in the description. The three-character server version decides
 * both which columns are read and how the description is formed, so it must be set before
 * SetProperties and SetDescription run. The properties expose the stored values, and SetStep
 * stores the step position.
 */
using System.Data;
using System.ComponentModel;
using JallaRel.DbTools;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlPlanItem : IPlanItem
    {
        /// <summary>
        /// Every item read from a row gets parent 0, so the tree is flat: one root with all rows
        /// directly beneath it.
        /// </summary>
        private long itemId;
        private long parentId;

        private int keyLength;
        private int rows;
        private string selectType;
        private string table;
        /// <summary>
        /// Starts empty so the root and pre-4.1 comment rows still have a join type; SetDescription
        /// reads an empty join type on a SIMPLE row as "ALL".
        /// </summary>
        private string joinType = "";
        private string possibleKeys;
        private string key;
        private string keyReference;
        private string extra;

        /// <summary>
        /// The root appends " STATEMENT" to this, and ImageIndex relies on that exact resulting
        /// text.
        /// </summary>
        private string name = "SELECT";
        private string content;
        private string description;
        private int step;
        private int stepCount;

        private string version;

        public MySqlPlanItem(IDataReader reader, long itemId, string version)
        {
            this.version = version;
            // Only items with a positive id read the reader; id 0 is the root, with parent -1 and
            // the fixed name "SELECT STATEMENT".
            if (itemId > 0)
            {
                this.itemId = itemId;
                parentId = 0;
                SetProperties(reader);
            }
            else
            {
                this.itemId = 0;
                parentId = -1;
                name += " STATEMENT";
                content = name;
                selectType = name;
            }
            SetDescription();
        }

        /// <summary>
        /// Hidden from property browsing, so only the plan columns below are shown there.
        /// </summary>
        [Browsable(false)]
        public string Content
        {
            get { return content; }
        }

        [Browsable(false)]
        public string Description
        {
            get { return description; }
        }

        [Browsable(false)]
        public long ItemId
        {
            get { return itemId; }
        }

        [Browsable(false)]
        public long ParentId
        {
            get { return parentId; }
        }

        [Browsable(false)]
        public int ImageIndex
        {
            get
            {
                // The root is recognised by its name alone, so only the root gets the first image.
                switch (name)
                {
                    case "SELECT STATEMENT":
                        return 500;
                    default:
                        return 2;
                }
            }
        }

        [Browsable(false)]
        public int Step
        {
            get { return step; }
        }

        public string Name
        {
            get { return name; }
        }

        public string SelectType
        {
            get { return selectType; }
        }

        public string Table
        {
            get { return table; }
        }

        public string JoinType
        {
            get { return joinType; }
        }

        public string PossibleKeys
        {
            get { return possibleKeys; }
        }

        public string Key
        {
            get { return key; }
        }

        public int KeyLength
        {
            get { return keyLength; }
        }

        public string KeyReference
        {
            get { return keyReference; }
        }

        public int Rows
        {
            get { return rows; }
        }

        public string Extra
        {
            get { return extra; }
        }

        /// <summary>
        /// Number is returned by Step.
        /// </summary>
        public void SetStep(int number, int count)
        {
            step = number;
            stepCount = count;
        }

        private void SetProperties(IDataReader reader)
        {
            // Before 4.1, a plan with a single column carries only a comment, which is shown as
            // the extra text.
            if (IsBefore41() && (reader.FieldCount == 1))
                extra = reader.GetString(reader.GetOrdinal("Comment"));
            else
            {
                // Columns are looked up by name, so the order of the EXPLAIN columns does not
                // matter.
                keyLength = reader.GetInt32(reader.GetOrdinal("key_len"));
                rows = reader.GetInt32(reader.GetOrdinal("rows"));
                table = reader.GetString(reader.GetOrdinal("table"));
                joinType = reader.GetString(reader.GetOrdinal("type"));
                possibleKeys = reader.GetString(reader.GetOrdinal("possible_keys"));
                key = reader.GetString(reader.GetOrdinal("key"));
                keyReference = reader.GetString(reader.GetOrdinal("ref"));
                extra = reader.GetString(reader.GetOrdinal("Extra"));
            }

            // Servers before 4.1 report no select type, so every row is treated as SIMPLE.
            if (IsBefore41())
                selectType = "SIMPLE";
            else
                selectType = reader.GetString(reader.GetOrdinal("select_type"));

            // Rows without a table name leave out the "from" part of the displayed text.
            if (table == null || table == string.Empty)
                content = string.Format("{0} {1}", selectType, name);
            else
                content = string.Format("{0} {1} from \"{2}\"", selectType, name, table);
        }

        private bool IsBefore41()
        {
            // The version holds three characters, such as "5.7" or "10.".
            string[] parts = version.Split('.');
            // TryParse leaves a part at 0 when it does not parse. For example, "10." gives major
            // 10 and minor 0, so it is not before 4.1. "4.0" gives 4 and 0, so it is before 4.1.
            int major, minor;
            int.TryParse(parts[0], out major);
            int.TryParse(parts.Length > 1 ? parts[1] : "", out minor);
            return major < 4 || (major == 4 && minor < 1);
        }

        private void SetDescription()
        {
            // For the root, the description is built from "SELECT STATEMENT" and an empty join
            // type, since SetProperties never ran for it.
            if (IsBefore41())
                description = MySqlPlanSR.SimpleSelect;
            else
                description = ExecutionPlan.GetDescriptionString(new string[] {
                    selectType,
                    joinType == string.Empty && selectType == "SIMPLE" ? "ALL" : joinType
                });
        }

    }
}
