/*
 * Ordered in-memory list of DDL entries, each holding owner, object type, name and DDL text,
 * exposed through IDdlCollection. Entries keep insertion order, and indexing, Script and
 * GetObjectInfo all follow that order.
 */
using System.Collections;
using System.Text;

namespace JallaRel.DbTools.Wizards {
    /// <summary>
    /// Plain value record for one entry. It is boxed into the ArrayList and unboxed on each read.
    /// </summary>
    internal struct ObjectInfo {
        public string Owner;
        public string ObjectType;
        public string Name;
        public string Ddl;

        public ObjectInfo(string owner, string objectType, string name, string ddl) {
            Owner = owner;
            ObjectType = objectType;
            Name = name;
            Ddl = ddl;
        }
    }

    internal class DdlCollection : IDdlCollection {
        ArrayList items = new ArrayList();

        public DdlCollection() {
        }

        #region IDdlCollection Members

        public string this[int index] {
            get {
                return ((ObjectInfo)items[index]).Ddl;
            }
        }

        public int Count {
            get {
                return items.Count;
            }
        }

        /// <summary>
        /// Joins every entry's DDL in insertion order with no separator, so any statement
        /// delimiters must already be in the DDL text. An empty collection gives an empty string.
        /// </summary>
        public string Script {
            get {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < Count; i++) {
                    ObjectInfo info = (ObjectInfo)items[i];
                    sb.Append(info.Ddl);
                }
                return sb.ToString();
            }
        }

        public void GetObjectInfo(int index, out string owner,
                                        out string objectType, out string name) {
            ObjectInfo info = (ObjectInfo)items[index];
            owner = info.Owner;
            objectType = info.ObjectType;
            name = info.Name;
        }

        /// <summary>
        /// Linear search with case-sensitive ordinal equality on all three keys. With duplicates
        /// the earliest added entry wins, and no match throws NotExistedException with the name.
        /// </summary>
        public string GetObjectDdl(string owner, string objectType, string name) {
            foreach (ObjectInfo info in items) {
                if (info.Owner == owner && info.ObjectType == objectType && info.Name == name) {
                    return info.Ddl;
                }
            }

            throw new DbObjects.NotExistedException(name);
        }

        /// <summary>
        /// No duplicate check is made, so the same owner, type and name can be added more than
        /// once.
        /// </summary>
        public void AddObject(string owner, string objectType, string name, string ddl) {
            items.Add(new ObjectInfo(owner, objectType, name, ddl));
        }

        #endregion
    }
}
