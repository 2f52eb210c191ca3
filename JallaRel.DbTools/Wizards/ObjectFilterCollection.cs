/*
 * Keeps a list of ObjectFilter entries with at most one entry per object type, and looks them up
 * by position or by type. It also totals the object names held across all filters. Add relies on
 * Find to reject a second filter for a type that is already present.
 */
using System;
using System.Collections;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards
{
    public class ObjectFilterCollection : CollectionBase
    {
        public ObjectFilterCollection()
        {
        }

        public ObjectFilter this[int index]
        {
            get
            {
                lock (((ICollection)List).SyncRoot)
                {
                    return ((ObjectFilter)(InnerList[index]));
                }
            }
        }

        public ObjectFilter this[string objectType]
        {
            get { return Find(objectType); }
        }

        public int AllObjectsCount
        {
            // Adds up the ObjectNames length of each filter: filters with 3 and 2 names give 5,
            // and an empty collection gives 0.
            get
            {
                int res = 0;
                foreach (ObjectFilter cur in InnerList)
                {
                    res += cur.ObjectNames.Length;
                }
                return res;
            }
        }

        public int Add(ObjectFilter item)
        {
            // Looks up the type with the linear search in Find, so a second filter for an existing
            // ObjectType throws instead of being added; otherwise the method returns the index of
            // the new entry.
            if (this[item.ObjectType] != null)
            {
                throw new InvalidOperationException(
                    "The Collection can't contain same object filters.");
            }

            lock (((ICollection)List).SyncRoot)
            {
                return InnerList.Add(item);
            }
        }

        public void CopyTo(Array array)
        {
            InnerList.CopyTo(array);
        }

        public void Clear()
        {
            InnerList.Clear();
        }

        public ObjectFilter Find(string objectType)
        {
            // Scans in insertion order and compares types with case-sensitive string equality,
            // returning the first match or null when nothing matches, including when the
            // collection is empty.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ObjectType == objectType)
                {
                    return this[i];
                }
            }
            return null;
        }
    }
}
