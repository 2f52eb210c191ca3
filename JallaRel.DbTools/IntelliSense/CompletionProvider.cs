/*
 * Caches database object completions by type and resolves dotted names against them for code
 * completion. Completions live in objectsSet, a table from a long type bitmask to a
 * DbListMemberCollection, guarded by its SyncRoot; Rules maps a parent type to a mask of the child
 * types that may follow it in a name. Find and SearchCompletion walk a split name part by part
 * through FindCompletion, which takes candidates either from a parent's members, loaded on demand
 * through a list's GetSubItems delegate, or from the top-level lists filtered by database.
 * AddDatabase counts registered databases in databaseMap, and Validate turns those names into
 * schema completions and sorts every list; ChangeCurrentDatabase empties the schema list and calls
 * Validate to rebuild it.
 */
using System;
using System.Collections;
using System.Threading;
using System.Text.RegularExpressions;

using System.Data;
using System.Data.Common;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.IntelliSense
{
	public class CompletionProvider : IDbCompletionProvider
	{
		/// <summary>
		/// Shared by all instances; it splits dotted names and validates database names, so it must
		/// be set before AddDatabase is given a real name and before any lookup runs.
		/// </summary>
		protected static SchemaObjectNameConverter nameConverter;
		/// <summary>
		/// Static extra database that every provider tries after the available one when resolving
		/// top-level names and listing owners.
		/// </summary>
		protected static string additionalDatabase = null;
		protected static string methodParameterFormat = null;
		
		public static string AdditionalDatabase
		{
			get
			{
				return CompletionProvider.additionalDatabase;
			}
			set
			{
				CompletionProvider.additionalDatabase = value;
			}
		}

		public static string MethodParameterFormat
		{
			get
			{
				return CompletionProvider.methodParameterFormat;
			}
			set
			{
				CompletionProvider.methodParameterFormat = value;
			}
		}

        public static SchemaObjectNameConverter NameConverter
        {
            get
            {
                return CompletionProvider.nameConverter;
            }
            set
            {
                // Write-once: the first non-null value sticks and later assignments are silently
                // ignored, so every provider in the process keeps that converter.
                if (CompletionProvider.nameConverter == null)
                    CompletionProvider.nameConverter = value;
            }
        }

		/// <summary>
		/// Maps a completion type bitmask (boxed long) to its list; its SyncRoot is the lock most
		/// methods here take around cache access.
		/// </summary>
		protected Hashtable objectsSet;
		private Hashtable rules;
		/// <summary>
		/// Database name to the number of AddDatabase calls for it; Validate makes one schema
		/// completion per key.
		/// </summary>
		private SortedList databaseMap;
		protected string currentDatabase = null;
		protected string localDatabase = null;
		/// <summary>
		/// Last object resolved by Find, reset at the start of each Find call.
		/// </summary>
		internal CodeCompletion currentOwner = null;
		/// <summary>
		/// Name parts left over when Find stops at an object it cannot expand; filled by
		/// IsDefiniteObject.
		/// </summary>
		private string[] undefinedNames = null;

		public const int MaxSynonymNesting = 10;
		public const string DefaultDatabase = "<user>";

		/// <summary>
		/// Put back to zero after every GetCodeCompletions and GetParameterInfo call, even when the
		/// lookup throws.
		/// </summary>
		protected int synonymNesting = 0;
		internal CompletionProvider()
		{
			objectsSet = new Hashtable();
			databaseMap = new SortedList();
		}

		internal Hashtable ObjectsSet
		{
			get
			{
				return objectsSet;
			}
		}

		public ICodeCompletion CurrentOwner
		{
			get
			{
				return currentOwner;
			}
		}

		internal string[] UndefinedNames
		{
			get
			{
				return undefinedNames;
			}
		}

		public virtual string CurrentDatabase
		{
			get
			{
				return currentDatabase;
			}

			set
			{
				// Empty strings and an unchanged value are ignored; null still passes when a
				// database is set, because null differs from String.Empty.
				if (value != String.Empty && currentDatabase != value)
					ChangeCurrentDatabase(value);
			}
		}

		public bool Empty
		{
			get
			{
				return objectsSet.Count == 0;
			}
		}

		public Hashtable Rules
		{
			get
			{
				// Created on first use; each entry maps a parent type to a long mask of the types
				// allowed after it, and FindCompletion fails for a type with no entry.
				if (rules == null)
					rules = new Hashtable();
				return rules;
			}

			set
			{
				rules = value;
			}
		}

		public void AddCollection(long collectionType, ICodeCompletionCollection collection)
		{
			lock (objectsSet.SyncRoot)
			{
				// Null collections are ignored and an existing entry for the type is replaced;
				// Validate and the lookups cast stored values to DbListMemberCollection, so only
				// that type fits here.
				if (collection != null)
				{
					objectsSet[collectionType] = collection;
				}
			}
		}

        /// <summary>
        /// Registers a database and bumps its use count; name is normalized in place so the caller
        /// sees the stored form. An empty or null name resolves to the current database
        /// (DefaultDatabase when none) but is counted under DefaultDatabase: with currentDatabase
        /// "db1", two calls with "" leave name as "db1" and databaseMap["&lt;user&gt;"] at 2.
        /// </summary>
        public void AddDatabase(ref string name)
        {
            bool def = false;
            if (name == null || name == String.Empty)
            {
                name = (currentDatabase == null || currentDatabase == string.Empty) ? DefaultDatabase : currentDatabase;
                def = true;
            }
            else if (name != DefaultDatabase)
                name = nameConverter.Validate(name, ValidateOptions.DequoteIfValid | ValidateOptions.AttachConnectionInfo);

            string curName = def ? DefaultDatabase : name;
            object nestedVal = databaseMap[curName];
            if (nestedVal != null)
                databaseMap[curName] = (int)nestedVal + 1;
            else
                databaseMap.Add(curName, 1);
        }

		public void AddCompletion(long collectionType, ICodeCompletion completion)
		{
			// Schema entries are de-duplicated by exact Name and their list is built without
			// parent tracking; other types get a parent-aware list and no duplicate check.
			bool isSorted = collectionType != CompletionType.Schema;
			lock (objectsSet.SyncRoot)
			{
				DbListMemberCollection collection = (DbListMemberCollection)objectsSet[collectionType];
				if (collection == null)
				{
					// The second argument is the hasParent flag, so isSorted decides whether
					// lookups in this list filter by owner name.
					collection = new DbListMemberCollection(true, isSorted);
					objectsSet.Add(collectionType, collection);
				}
				else if (!isSorted)
                    foreach (CodeCompletion cmp in collection)
                        if (cmp.Name == completion.Name)
                            return;
                collection.Add(completion);
                // Counts additions of non-schema types whose bits all lie inside the mask;
                // soleMember holds the first such completion and turns null at the second, staying
                // null until Clear resets the counter.
                if (isSorted && (collectionType & 0xFFFFFFE7FF80) == collectionType)
                    soleMember = (++soleMemberCount == 1) ? completion as CodeCompletion : null;
			}
		}

		/// <summary>
		/// Splits the dotted name with the shared converter and resolves it through Find with the
		/// requested type mask.
		/// </summary>
		public virtual ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes)
		{
			try
			{
				return Find(nameConverter.Split(fullName, false), allowedTypes);
			}
			finally
			{
				synonymNesting = 0;
			}
		}

		public ICodeCompletionCollection GetParameterInfo(string fullName)
		{
			try
			{
				string[] splittedName = nameConverter.Split(fullName, false);
				// Find returns null here unless the resolved object carries a 2048 or 1024 type
				// bit.
				ICodeCompletionCollection completions = Find(splittedName, CompletionType.Parameter);
				
				return completions;
			}
			finally
			{
				synonymNesting = 0;
			}
		}

		public void Clear()
		{
			lock (objectsSet.SyncRoot)
			{
				// Sole-member tracking is reset along with the caches so SoleMember counts from
				// zero again; Rules and the current database are kept.
				soleMemberCount = 0;
				soleMember = null;
				databaseMap.Clear();
				objectsSet.Clear();
			}
		}

		public ICodeCompletionCollection Search(string pattern, long allowedTypes, bool fullSearch)
		{
			// Each part between member-access characters becomes a regex pattern, and the array
			// overload matches them one level at a time.
			string[] parts = pattern.Split(((SqlSyntaxScheme)SqlSyntaxScheme.Instance).MemberAccess);
			for (int i = 0; i < parts.Length; i++)
                parts[i] = MiscUtils.MakePattern(parts[i], true);
			return Search(parts, allowedTypes, fullSearch);
		}

		public ICodeCompletionCollection GetSchemas(bool showDefaultSchema)
		{
            // With showDefaultSchema false, the DefaultDatabase and additionalDatabase schema
            // entries are left out.
            return GetOwners(CompletionType.Schema, showDefaultSchema);
		}

		#region Internal implementation

		private DbListMemberCollection GetRule(string pattern, CodeCompletion parent, long parentType, long allowedTypes, bool fullSearch)
		{
			// Default mask lets every type through when the parent is AllObjects or has no rule.
			long parentTypeRule = 0xFFFFFFFFFFFF;

			if (parentType != CompletionType.AllObjects && Rules.Contains(parentType))
				parentTypeRule = (long)Rules[parentType];

			DbListMemberCollection completions = new DbListMemberCollection();
			// For each type allowed by both masks, top-level items whose Parent equals the
			// parent's name and the parent's own members of that type are both collected.
			foreach (long cmpType in CompletionType.Iterator(parentTypeRule, allowedTypes))
			{
				if (!CompletionType.IsValidType(cmpType))
					continue;
				DbListMemberCollection collection = objectsSet[cmpType] as DbListMemberCollection;
				if (collection != null)
					completions.AddRange(GetCollection(
						pattern, parent == null ? null : parent.Name,
						collection, allowedTypes, fullSearch));

				if (parent != null && parent.Members != null)
				{
					collection = parent.GetMembers(cmpType);
					completions.AddRange(GetCollection(
						pattern, parent == null ? null : parent.Name,
						collection, allowedTypes, fullSearch));
				}
			}
			return completions;
		}

		private DbListMemberCollection GetCollection(string pattern, string parent, DbListMemberCollection collection, long allowedTypes, bool fullSearch)
		{
			DbListMemberCollection completions = new DbListMemberCollection();
			foreach (CodeCompletion cmp in collection)
			{
				// Names are matched as case-insensitive regular expressions, so pattern must
				// already be a regex; an item passes only if all its type bits are in allowedTypes
				// and, when parent is given, its Parent equals it ignoring case.
				bool isFit = Regex.Match(cmp.Name, pattern,
					RegexOptions.IgnoreCase).Success;
				bool hasType = (allowedTypes & cmp.Type) == cmp.Type;
				bool isChild = parent == null ||
					String.Compare(parent, cmp.Parent, true) == 0;
				if (isFit && hasType && isChild)
				{
					// Items of type 2048 or 1024 that have members are replaced by those members
					// that pass CheckType, so the container itself is not listed.
					bool isPackage = cmp.Type == 2048L ||
						cmp.Type == 1024L;
					if (isPackage && cmp.Members != null)
					{
						foreach (CodeCompletion cmp1 in cmp.Members)
							if (cmp1.CheckType(2048L,
								1024L))
								completions.Add(cmp1);
					}
					else
						completions.Add(cmp);
				}

				// With fullSearch at top level, the members of every item are searched too,
				// matched or not, under the rule of that item's type.
				if (fullSearch && parent == null && cmp.Members != null)
					completions.AddRange(GetRule(pattern, cmp,
						cmp.Type, allowedTypes, fullSearch));
			}
			return completions;
		}

		/// <summary>
		/// True when the walk may continue: an object was resolved and it is either not of type
		/// 32768 or already has members. For names {"a","b","c"} with "a" resolved to a memberless
		/// 32768 object, current is 1 and undefinedNames becomes {"b","c"}.
		/// </summary>
		protected virtual bool IsDefiniteObject(string[] names, int current)
		{
			if (currentOwner == null)
				return false;

			if (currentOwner.Type != 32768L || currentOwner.Members != null)
				return true;

			if (current < names.Length)
			{
				undefinedNames = new string[names.Length - current];
				Array.Copy(names, current, undefinedNames, 0,
					undefinedNames.Length);
			}

			return false;
		}

		protected ICodeCompletionCollection Find(string[] fullName, long types)
		{
			// Cleared first so CurrentOwner and UndefinedNames always describe this call, even on
			// an early return.
			currentOwner = null;
			undefinedNames = null;
			// A null name or an empty cache gives null; an empty name array lists the top-level
			// owners instead.
			if (fullName == null || objectsSet.Count == 0)
				return null;
			else if (fullName.Length == 0)
				return GetOwners(types, false);

			lock (objectsSet.SyncRoot)
			{
				int count = 0;
				long findedType = CompletionType.AllObjects;
				DbListMemberCollection items = null;
				foreach (string currentName in fullName)
				{

					// Each part is resolved under the previous one; items and findedType carry the
					// candidate list and the matched type into the next step.
					currentOwner = FindCompletion(currentOwner,
						CompletionType.AllValidObjects,
						currentName, ref items, ref findedType);
					// Returns null at the first part that cannot be resolved or expanded, so past
					// the loop currentOwner is never null.
					if (!IsDefiniteObject(fullName, ++count))
						return null;
				}

				DbListMemberCollection completions = null;

				// Parameter requests need an owner with a 2048 or 1024 bit, and requests for type
				// 32 need one of the 896 bits; otherwise the result is null.
				if (types == CompletionType.Parameter &&
					(currentOwner.Type & 3072L) == 0)
					return completions;

                if (types == 32L &&
                    (currentOwner.Type & 896L) == 0)
                    return completions;

                // Loads the owner's members through the list's delegate when not yet cached;
                // GetSubItems stores them on currentOwner.Members.
                if (items != null && items.GetSubItems != null)
                    completions = GetSubItems(items, currentOwner);
				
				completions = currentOwner.GetMembers(types);
				if (completions == null)
					completions = new DbListMemberCollection(false, false);

				// Owners matched as one of the 896 types get a fresh copy, sorted only when the
				// SortColumns option is on, so the cached member list keeps its order.
				if ((findedType & 896L) != 0)
				{
					DbListMemberCollection objects = new DbListMemberCollection();
					objects.AddRange(completions);
					objects.Sortable = (bool)ServiceManager.Options.GetValue("SortColumns");
					if (objects.Sortable)
						objects.Sort();
					return objects;
				}

				
				if (Rules[findedType] != null)
				{

					// The request is narrowed to what the rule allows after the matched type; a
					// Parameter request then appends the owner's whole member list when GetMembers
					// gave a different list, any other request gathers the owner's children from
					// the top-level lists.
					types &= (long)Rules[findedType];
					// try to find in other state objects
					if (currentOwner.Members != completions &&
						types == CompletionType.Parameter)
					{
						DbListMemberCollection tableCollection = currentOwner.Members as DbListMemberCollection;
                        if (tableCollection != null)
						    completions.AddRange(tableCollection);
					}
					else
						this.FindAdvanceCompletion(completions, currentOwner, types);
				}
				return completions;
			}
		}

		private CodeCompletion FindCompletion(CodeCompletion parent, long parentTypes, string pattern, ref DbListMemberCollection items, ref long findedType)
		{
			// The rule is picked by the previous match's type; after a 32768 match the parent's
			// RealCompletion type is used, so the rules of that completion apply.
			object temp = Rules[findedType == 32768L && parent != null ?
				parent.RealCompletion.Type : findedType];
			// No rule for the type means nothing may follow it, so this step fails.
			if (temp == null)
				return null;

			foreach (long cmpType in CompletionType.Iterator((long)temp, parentTypes))
			{
				if (!CompletionType.IsValidType(cmpType))
					continue;
				
                // Below a non-schema parent, candidates come from the parent: unloaded members are
                // fetched through the previous list's GetSubItems and cached, loaded ones are
                // taken by type and sorted. At top level or under a schema, the global list for
                // the type is used.
                if (parent != null && parent.Type != CompletionType.Schema)
                {
                    if (parent.Members == null && items != null && items.GetSubItems != null)
                    {
                        items = GetSubItems(items, parent);
                        parent.Members = items;
                    }
                    else if (parent.Members != null)
                    {
                        items = parent.GetMembers(cmpType);
                        if (items != null && items.Count > 0)
                            items.Sort();
                    }
                }
                else
                    items = objectsSet[cmpType] as DbListMemberCollection;

                if (items != null && items.Count != 0)
				{
					int index = -1;
                    if (parent != null || !items.HasParent)
                    {
                        string owner = null;
                        if (parent != null)
                            owner = (parent.Type == 32768L) ? parent.RealCompletion.Name : parent.Name;
                        index = items.IndexOf(pattern, owner, cmpType);
					}
					else
					{
						// A top-level name in a parent-aware list is tried under
						// AvailableDatabase, then additionalDatabase, then DefaultDatabase: with
						// current "db1" and additional "db2", "orders" is looked up as a child of
						// db1, then db2, then "<user>".
						if (AvailableDatabase != null)
							index = items.IndexOf(pattern, AvailableDatabase, cmpType);
						if (index < 0 && additionalDatabase != null)
							index = items.IndexOf(pattern, additionalDatabase, cmpType);
						if (index < 0)
							index = items.IndexOf(pattern, DefaultDatabase, cmpType);
					}

					if (index > -1)
					{
						// The matched type is recorded for the next step's rule lookup.
						findedType = cmpType;
						return items[index] as CodeCompletion;
					}
				}
			}
			items = null;
			return null;
		}

		private void FindAdvanceCompletion(DbListMemberCollection completions, CodeCompletion owner, long types)
		{
			// Adds, for each allowed type except Parameter, the top-level items whose Parent
			// equals the owner's name; lists without parent tracking are added whole, since
			// FindChildItem returns them unfiltered.
			foreach (long cmpType in CompletionType.Iterator(types, CompletionType.AllValidObjects))
			{
				if (cmpType == CompletionType.Parameter ||
					!CompletionType.IsValidType(cmpType))
					continue;

				DbListMemberCollection collection = objectsSet[cmpType]
					as DbListMemberCollection;

				if (collection != null)
					collection = collection.FindChildItem(owner);

				if (collection != null && collection.Count > 0)
					completions.AddRange(collection);
			}
		}

		private DbListMemberCollection GetOwners(long types, bool showDefaultSchema)
		{
			DbListMemberCollection owners = new DbListMemberCollection(false, false);

			// Schema entries are copied first, then the Schema bit is cleared so the loop below
			// does not pick the schema list again by that bit.
			if ((types & CompletionType.Schema) == CompletionType.Schema)
			{
				DbListMemberCollection collection = objectsSet[CompletionType.Schema] as DbListMemberCollection;
                if (collection != null)
                {
                    owners.AddRange(collection);
                    if (!showDefaultSchema)
                    {
                        int index = owners.IndexOf(DefaultDatabase, null, CompletionType.Schema);
                        if (index > -1)
                            owners.RemoveAt(index);
                        if (additionalDatabase != null)
                        {
                            index = owners.IndexOf(additionalDatabase, null, CompletionType.Schema);
                            if (index > -1)
                                owners.RemoveAt(index);
                        }
                    }
                }
				types &= ~CompletionType.Schema;
			}

			DbListMemberCollection ownerCollection = null;
			lock (objectsSet.SyncRoot)
			{
			foreach (long cmpType in objectsSet.Keys)
			{
				// Each cached type lying fully inside types, or every type when types is
				// AllObjects, contributes its objects owned by the available database, the default
				// one, and additionalDatabase unless it equals the available one.
				if (!(types == CompletionType.AllObjects ||
					(types & cmpType) == cmpType))
					continue;
				if (AvailableDatabase != null)
				{
					ownerCollection = ((DbListMemberCollection)objectsSet[cmpType]).FindChildItem(AvailableDatabase);
                    if (ownerCollection.Count > 0)
                        owners.AddRange(ownerCollection);
				}

				ownerCollection = ((DbListMemberCollection)objectsSet[cmpType]).FindChildItem(DefaultDatabase);
				if (ownerCollection.Count > 0)
					owners.AddRange(ownerCollection);

                if (additionalDatabase != null && AvailableDatabase != additionalDatabase)
                {
                    ownerCollection = ((DbListMemberCollection)objectsSet[cmpType]).FindChildItem(additionalDatabase);
                    if (ownerCollection.Count > 0)
                        owners.AddRange(ownerCollection);
                }
			}
			}
			return owners;
		}

		/// <summary>
		/// Returns cached members when present; otherwise calls the list's loader and caches a
		/// non-null result on parent so later calls skip the loader. Gives null when nothing is
		/// cached and there is no loader.
		/// </summary>
		private DbListMemberCollection GetSubItems(DbListMemberCollection items, CodeCompletion parent)
		{
			if (parent.Members != null || items.GetSubItems == null)
				return parent.Members as DbListMemberCollection;

			DbListMemberCollection subItems = items.GetSubItems(parent);
			if (subItems != null)
				parent.Members = subItems;
			return subItems;
		}

		#endregion Internal implementation

		protected virtual void ChangeCurrentDatabase(string database)
		{
			// With no registered databases the name is only stored; the schema list is not
			// touched.
			if (databaseMap.Count == 0)
			{
				currentDatabase = database;
				return;
			}
			string curDatabase = (currentDatabase == null || currentDatabase == string.Empty) ? DefaultDatabase : currentDatabase;
			// The previous database, with DefaultDatabase standing in for none, leaves the map
			// only when its count is zero.
			if (GetDatabaseNesting(curDatabase) == 0)
				databaseMap.Remove(curDatabase);
			currentDatabase = database;
			// The schema list is emptied and Validate rebuilds it from databaseMap, so the
			// DefaultDatabase key now appears under the new database name.
			if (objectsSet[CompletionType.Schema] is DbListMemberCollection)
				((objectsSet[CompletionType.Schema] as DbListMemberCollection)).Clear();

            Validate();
		}

        /// <summary>
        /// Counts start at 1 in AddDatabase, so 0 means the name is not registered.
        /// </summary>
        private int GetDatabaseNesting(string currentDatabase)
        {
            object o = databaseMap[currentDatabase];
            if (o == null)
                return 0;
            else
                return (int)o;
        }

        #region ICompletionProvider Members

        /// <summary>
        /// The base provider has no connection support; subclasses override this and the three
        /// list-member hooks below, which do nothing here.
        /// </summary>
        public virtual IDataConnectionSupport ConnectionSupport
        {
            get { return null; }
        }

        public virtual void CreateListMember(string name, string owner, string objectType)
        {
        }

        public virtual void AlterListMember(string name, string owner, string objectType)
        {
        }

        public virtual void DropListMember(string name, string owner, string objectType)
        {
        }

        #endregion

        #region Properties

        public string LocalDatabase
        {
            get { return localDatabase; }
            set { localDatabase = value; }
        }

        private string AvailableDatabase
        {
            get
            {
                // A local database, when set, overrides the current one for top-level lookups and
                // owner lists.
                if (localDatabase == null)
                    return currentDatabase;
                return localDatabase;
            }
        }

        #endregion

        #region Notification

        public event System.Threading.ThreadExceptionEventHandler LoadError;

        protected void OnLoadError(ThreadExceptionEventArgs e)
        {
            if (LoadError != null)
                LoadError(this, e);
        }

        public event System.EventHandler CurrentDatabaseChanged;

        protected virtual void OnCurrentDatabaseChanged()
        {
            if (CurrentDatabaseChanged != null)
                CurrentDatabaseChanged(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Matches patterns level by level: the first against all top-level lists, each later one
        /// against the children of every item found before. buf1 keeps a copy of the previous level
        /// because buf2 is cleared before refilling; with two patterns, round one fills buf2 and
        /// round two copies it to buf1 and rebuilds buf2 from their children. An empty array
        /// returns null.
        /// </summary>
        public ICodeCompletionCollection Search(string[] patterns, long allowedTypes, bool fullSearch)
        {
            lock (objectsSet.SyncRoot)
            {
                DbListMemberCollection buf1 = null;
                DbListMemberCollection buf2 = null;
                foreach (string pattern in patterns)
                {
                    if (buf2 != null)
                    {
                        if (buf1 == null)
                            buf1 = new DbListMemberCollection();
                        else
                            buf1.Clear();
                        buf1.AddRange(buf2);
                    }
                    if (buf1 == null)
                        buf2 = GetRule(pattern, null, CompletionType.AllObjects,
                            allowedTypes, fullSearch);
                    else
                    {
                        buf2.Clear();
                        foreach (CodeCompletion cmp in buf1)
                            buf2.AddRange(GetRule(pattern, cmp,
                                cmp.Type, allowedTypes, fullSearch));
                    }
                }
                
                return buf2;
            }
        }

        /// <summary>
        /// Resolves a dotted name part by part like Find, but filters by allowedTypes and skips the
        /// IsDefiniteObject check. When a part is not found under its parent, the parent's members
        /// are loaded through the loader of the list it came from (itemsbackup) and the lookup is
        /// tried once more.
        /// </summary>
        public ICodeCompletion SearchCompletion(string name, long allowedTypes)
        {
            if ((name == null) || (name == string.Empty))
                return null;
            CodeCompletion pc = null;
            CodeCompletion cc = pc;
            string[] items = nameConverter.Split(name, false);
            lock (objectsSet.SyncRoot)
            {
                long foundType = CompletionType.AllObjects;
                DbListMemberCollection item = null;
                DbListMemberCollection itemsbackup = null;
                foreach (string s in items)
                {
                    cc = FindCompletion(pc, allowedTypes, s, ref item, ref foundType);
                    if ((cc == null) && (pc != null))
                    {
                        if ((itemsbackup != null) && (itemsbackup.GetSubItems != null))
                            item = GetSubItems(itemsbackup, pc);
                        cc = FindCompletion(pc, allowedTypes, s, ref item, ref foundType);
                    }
                    pc = cc;
                    itemsbackup = item;
                }
                return pc;
            }
        }

        /// <summary>
        /// Non-null only when exactly one qualifying completion has been added since the last
        /// Clear; see AddCompletion.
        /// </summary>
        public object SoleMember
        {
            get
            {
                return soleMember;
            }
        }

        private CodeCompletion soleMember = null;
        private int soleMemberCount = 0;

        public void Validate()
        {
            DbListMemberCollection databases = null;
            if (objectsSet.ContainsKey(CompletionType.Schema))
                databases = (DbListMemberCollection)objectsSet[CompletionType.Schema];
            foreach (string key in databaseMap.Keys)
            {
                string database = key;
                // The DefaultDatabase key shows as the current database name when one is set,
                // matching how AddDatabase counts unnamed databases.
                if (database == CompletionProvider.DefaultDatabase && currentDatabase != null && currentDatabase != string.Empty)
                    database = currentDatabase;
                // The probe is compared against the schema list and added itself when absent;
                // AddCompletion also skips schema names already present.
                CodeCompletion currentDatabaseCompletion = new CodeCompletion(null, database, CompletionType.Schema, null);
                bool notFound = true;
                if (databases != null)
                    notFound = databases.IndexOf(currentDatabaseCompletion) < 0;

                if (notFound)
                    AddCompletion(CompletionType.Schema, currentDatabaseCompletion);
            }
            // sort all completion lists
            foreach (DbListMemberCollection collection in objectsSet.Values)
                collection.Sort();
        }
	}
}
