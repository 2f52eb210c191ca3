/*
 * Keeps a database's completion lists for one or more connections that share them. AddConnection
 * records each connection and subscribes to its object tree. StartCacheUpdate runs an
 * UpdateCacheOperation that locks a database connection and calls GetObjects, which derived
 * classes fill in. StopCacheUpdate cancels that operation and hands the load to another open
 * connection if one exists. Tree events queue added, removed and changed objects in three tables,
 * and CommitCollectionChanges merges them into the sorted collections in objectsSet, but waits
 * while a tree refresh is running.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Resources;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.IntelliSense
{
	internal class DbCompletionProvider : CompletionProvider
	{

    private UpdateCacheOperation updateOp;
		private bool                 m_updateOpShared     = false; // means that connection is locked by another object
		/// <summary>
		/// -1 means no load progress has been accepted. CheckAndAdvanceUpdateCacheProgress raises
		/// it, while completion, failure, or a stop with no other open connection resets it.
		/// StartCacheUpdate clears the lists only while it is -1.
		/// </summary>
		private int                  acceptedUpdateVersion= -1;
		/// <summary>
		/// Every connection attached through AddConnection; RemoveConnection reports when this list
		/// becomes empty.
		/// </summary>
		private ArrayList            m_updateVersions     = new ArrayList();
		protected IDataConnectionSupport connectionSupport;
		/// <summary>
		/// Set while the update operation holds a locked connection; ExecuteReader reuses it
		/// instead of locking one of its own.
		/// </summary>
		protected IDbConnection          connection;

		/// <summary>
		/// Created once in the constructor, so AddConnection and RemoveConnection attach and detach
		/// the same delegate instances on each connection's hierarchy.
		/// </summary>
		private NodeEventHandler      treeHierarchy_RefreshStarted;
		private EventHandler          treeHierarchy_Refreshed;
		private NodeAddedEventHandler treeHierarchy_NodeAdded;
		private NodeEventHandler      treeHierarchy_NodeChanged;
		private NodeEventHandler      treeHierarchy_NodeDeleted;
		private NodeEventHandler      treeHierarchy_NodeChildrenInvalidated;
		private NodeEventHandler      treeHierarchy_NodeChildrenRemoved;

		private string                 m_initialConnectionString = null;
		/// <summary>
		/// True between a hierarchy's RefreshStarted and Refreshed events. While it is true,
		/// CommitCollectionChanges leaves the queued changes in place.
		/// </summary>
		private bool                   changeProcessingEnabled   = false;
		/// <summary>
		/// Keyed by completion type; each value is an ArrayList of completions built from added or
		/// deleted nodes.
		/// </summary>
		private Hashtable              nodesForAdding            = new Hashtable();
		private Hashtable              nodesForRemoval           = new Hashtable();
		/// <summary>
		/// Keyed by owner name, then by completion type. Each value is either the collection node,
		/// which requests a full reload, or a DictionaryEntry pairing that node with a list of
		/// changed completions.
		/// </summary>
		private Hashtable              changedNodes              = new Hashtable();

    #region Constructors

    public DbCompletionProvider() : base()
    {
			// The Completed, Failed and Done handlers reset acceptedUpdateVersion and release the
			// locked connection.
			updateOp = new UpdateCacheOperation(new UpdateCacheDelegate(Provide_UpdateCache));

      updateOp.Completed += new AsyncOperationEventHandler(Provide_UpdateCacheCompleted);
      updateOp.Failed    += new AsyncExceptionEventHandler(Provide_UpdateCacheFailed);
      updateOp.Done      += new AsyncOperationEventHandler(Provide_UpdateCacheDone);
			
			treeHierarchy_RefreshStarted = new NodeEventHandler(        HierarchyRefreshStarted);
			treeHierarchy_Refreshed      = new EventHandler(            HierarchyRefreshed );
			treeHierarchy_NodeAdded      = new NodeAddedEventHandler(   HierarchyNodeAdded );
			treeHierarchy_NodeChanged    = new NodeEventHandler(        HierarchyNodeChanged);
			treeHierarchy_NodeDeleted    = new NodeEventHandler(        HierarchyNodeDeleted);
			treeHierarchy_NodeChildrenInvalidated
																	 = new NodeEventHandler(
																			HierarchyNodeChildrenInvalidated);
			treeHierarchy_NodeChildrenRemoved
																	 = new NodeEventHandler(
																			HierarchyNodeChildrenRemoved);
    }

    #endregion

		#region Public methods

		public override IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return connectionSupport;
			}
		}

    internal string InitialConnectionString
    {
      get
      {
        return m_initialConnectionString;
      }
    }

		/// <summary>
		/// Example: with acceptedUpdateVersion at -1, progress 0 returns true and becomes accepted,
		/// and a second call with 0 returns false. A pending cancel request throws before any of
		/// this.
		/// </summary>
		protected bool CheckAndAdvanceUpdateCacheProgress(int progress)
		{
			CheckCancelRequest();
			if (progress > acceptedUpdateVersion)
			{
				acceptedUpdateVersion = progress;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// The first connection becomes the one loads run on. The first non-empty connection string
		/// is kept as the login key that CompletionProviderReference matches against.
		/// </summary>
		public void AddConnection(IDataConnectionSupport cs)
		{
      m_updateVersions.Add(cs);

      if (connectionSupport == null)
        connectionSupport = cs;
      if (MiscUtils.IsEmpty(m_initialConnectionString))
        m_initialConnectionString = cs.ConnectionString;
			
      cs.Hierarchy.RefreshStarted		+= treeHierarchy_RefreshStarted ;
			cs.Hierarchy.Refreshed				+= treeHierarchy_Refreshed      ;
			cs.Hierarchy.NodeAdded				+= treeHierarchy_NodeAdded      ;
			cs.Hierarchy.NodeChanged			+= treeHierarchy_NodeChanged    ;
			cs.Hierarchy.NodeDeleted			+= treeHierarchy_NodeDeleted    ;
			cs.Hierarchy.NodeChildrenInvalidated
																	+= treeHierarchy_NodeChildrenInvalidated;
			cs.Hierarchy.NodeChildrenRemoved
																	+= treeHierarchy_NodeChildrenRemoved;
		}

		/// <summary>
		/// Returns true when this was the last attached connection.
		/// </summary>
		public bool RemoveConnection(IDataConnectionSupport cs)
		{
      cs.Hierarchy.RefreshStarted		-= treeHierarchy_RefreshStarted ;
			cs.Hierarchy.Refreshed				-= treeHierarchy_Refreshed      ;
			cs.Hierarchy.NodeAdded				-= treeHierarchy_NodeAdded      ;
			cs.Hierarchy.NodeChanged			-= treeHierarchy_NodeChanged    ;
			cs.Hierarchy.NodeDeleted			-= treeHierarchy_NodeDeleted    ;
			cs.Hierarchy.NodeChildrenInvalidated
																	-= treeHierarchy_NodeChildrenInvalidated;
			cs.Hierarchy.NodeChildrenRemoved
																	-= treeHierarchy_NodeChildrenRemoved;
      
			m_updateVersions.Remove(cs);
			return m_updateVersions.Count == 0;
		}

    /// <summary>
    /// Holds the lock on objectsSet's SyncRoot while the base class builds the result.
    /// </summary>
    public override ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes)
    {
			lock (objectsSet.SyncRoot)
			{
      return base.GetCodeCompletions(fullName, allowedTypes);
			}
    }

    /// <summary>
    /// Does nothing when the LoadDbCompletions option is off, or when a load is running on a
    /// different connection. While no progress has been accepted, the request is also dropped if
    /// another attached connection is still open. Otherwise the running load is stopped, the lists
    /// are cleared if no progress was accepted, and the load starts on cs.
    /// </summary>
    public virtual void StartCacheUpdate(IDataConnectionSupport cs)
    {
			if (!(bool)ServiceManager.Options.GetValue("LoadDbCompletions"))
				return;
			if (!updateOp.IsDone && cs != connectionSupport)
				return;										// not our connection: ignore request
			if (acceptedUpdateVersion < 0)
			{
				foreach (IDataConnectionSupport connSupport in m_updateVersions)
					if (connSupport != cs && connSupport.IsOpen)
						return;							// another connection is still open
			}
			StopCacheUpdate(connectionSupport);
			if (acceptedUpdateVersion < 0)
        Clear();

			connectionSupport = cs;
			updateOp.Start();
    }

		/// <summary>
		/// Only the connection the load runs on can stop it. After CancelAndWait returns, the load
		/// moves to the first other open connection through StartCacheUpdate. acceptedUpdateVersion
		/// is reset only when no other connection is open.
		/// </summary>
		public virtual void StopCacheUpdate(IDataConnectionSupport cs)
		{
			if (connectionSupport != cs || updateOp.IsDone)
				return;												// not our connection or already stopped

			updateOp.CancelAndWait();

			//
			// Switch to another open connection
			//
			foreach (IDataConnectionSupport connSupport in m_updateVersions)
				if (connSupport != cs && connSupport.IsOpen)
				{
					StartCacheUpdate(connSupport);
					return;
				}

			//
			// Reset state contoller for GetCodeCompletions (now it knows nothing)
			//
			acceptedUpdateVersion = -1;
    }

		/// <summary>
		/// Types with no collection in objectsSet are ignored. Duplicated quotes are removed from
		/// the names so they match entries built from the tree. The new entry is appended, and the
		/// list is re-sorted on a separate thread.
		/// </summary>
		public override void CreateListMember(string name, string owner, string objectType)
		{
			long mType = GetMemberType(objectType);
			if (!objectsSet.Contains(mType))
				return;
			DbListMemberCollection completions = (DbListMemberCollection)objectsSet[mType];

			//
			// Add new member
			//
			CodeCompletion cc = new CodeCompletion(
					nameConverter.Validate(owner, ValidateOptions.RemoveDuplicateQuotes),
					nameConverter.Validate(name , ValidateOptions.RemoveDuplicateQuotes), mType);
			completions.Add(cc);

			//
			// Start background sort
			//
      RenewListMemberSort(completions);
		}

		/// <summary>
		/// Removes the entry whose normalized name, owner and type match; names that are not found
		/// are ignored.
		/// </summary>
		public override void DropListMember(string name, string owner, string objectType)
		{
			long mType = GetMemberType(objectType);
			if (!objectsSet.Contains(mType))
				return;
      DbListMemberCollection completions = (DbListMemberCollection)objectsSet[mType];
			int index = completions.IndexOf(
					nameConverter.Validate(name , ValidateOptions.RemoveDuplicateQuotes),
					nameConverter.Validate(owner, ValidateOptions.RemoveDuplicateQuotes), mType);
			// A negative IndexOf result means the entry was not found.
			if (index >= 0)
			{
				// user type objects are here
        completions.RemoveAt(index);
			}
		}

		public override void AlterListMember(string name, string owner, string objectType)
		{
			long mType = GetMemberType(objectType);
			if (!objectsSet.Contains(mType))
				return;
      DbListMemberCollection completions = (DbListMemberCollection)objectsSet[mType];
			int index = completions.IndexOf(
					nameConverter.Validate(name , ValidateOptions.RemoveDuplicateQuotes),
					nameConverter.Validate(owner, ValidateOptions.RemoveDuplicateQuotes), mType);
			// The same check as in drop applies. A null Members list makes the member schema
			// reload later.
			if (index >= 0)
			{
				// user type objects are here
				CodeCompletion cc = (CodeCompletion)completions[index];
				cc.Members = null;
			}
		}

    /// <summary>
    /// Runs a new thread to sort the list of code completions for the given type of
    /// completions. Used in particular after a new object has been created.
    /// </summary>
    /// <param name="completions"></param>
    private void RenewListMemberSort(DbListMemberCollection completions)
    {
      // Each thread sorts the collection it was started for.
      Thread sortThread = new Thread(new ThreadStart(completions.Sort));
      // Comparisons made during the sort use the culture from ServiceManager rather than the new
      // thread's default culture.
      sortThread.CurrentCulture = ServiceManager.CultureInfo;
      sortThread.CurrentUICulture = ServiceManager.CultureInfo;
      sortThread.Start();
    }

		#endregion

		/// <summary>
		/// Unknown names return 0, which IsNodeInvolveCodeCompletion treats as no completion type.
		/// </summary>
		protected virtual long GetMemberType(string objectType)
    {
      switch (objectType)
      {
        case "Table":
          return 128L;
        case "View":
          return 256L;
        case "Procedure":
          return 1024L;
        case "Function":
          return 2048L;
        default:
          return 0;
      }
    }

		/// <summary>
		/// Runs inside the update operation after Provide_UpdateCache has locked connection; the
		/// base version only sets the status text.
		/// </summary>
		protected virtual void GetObjects()
		{
			updateOp.StatusText = SR.BuildingCompletions;
		}

    /// <summary>
    /// The OperationAbortedException reaches Provide_UpdateCacheFailed, which only traces it.
    /// </summary>
    protected virtual void CheckCancelRequest()
    {
      if (this.updateOp.CancelRequested)
		  {
        throw new OperationAbortedException();
		  }
    }

    protected override void ChangeCurrentDatabase(string database)
		{
      currentDatabase = database;
      OnCurrentDatabaseChanged();
    }

    /// <summary>
    /// During a load it reuses the locked connection and leaves unlocking to the operation
    /// handlers. Otherwise it locks a connection just for this call and unlocks it in finally. Only
    /// in that case is a thrown exception checked with IsFatalError, so the unlock can report it.
    /// </summary>
    protected IDataReader ExecuteReader(string commandText)
    {
			bool  ownLocked = connection == null;
			bool  fatalErr  = false;
			if (ownLocked)
				connection = connectionSupport.LockIDbConnection();
			try
			{
				IDbCommand  cmd = connectionSupport.CreateCommand(commandText);
				cmd.Connection  = connection;
				QueryHelper.OutputTextToSqlLog(SqlType.BuildIntelliSense, commandText);
				return cmd.ExecuteReader();
			}
			catch (Exception ex)
			{
				if (ownLocked)
					fatalErr = connectionSupport.IsFatalError(ex);
				throw;
			}
			finally
			{
				if (ownLocked)
				{
					connectionSupport.UnlockIDbConnection(connection, fatalErr);
					connection = null;
				}
			}
    }

		#region Event handlers

		/// <summary>
		/// If a connection is still held, it is unlocked and m_updateOpShared is set, so
		/// Provide_UpdateCacheDone skips its unlock once and clears the flag. A fresh lock is then
		/// taken for GetObjects.
		/// </summary>
		private void Provide_UpdateCache()
		{
			if (connection != null)
			{
				connectionSupport.UnlockIDbConnection(connection, false);
				m_updateOpShared = true;
			}
			connection = connectionSupport.LockIDbConnection();
			GetObjects();
		}

		/// <summary>
		/// An abort is only traced, and the connection is left for Provide_UpdateCacheDone to
		/// release. Any other error resets progress, unlocks with the fatal flag and nulls
		/// connection so Done does not unlock it again, then raises LoadError.
		/// </summary>
		private void Provide_UpdateCacheFailed(object sender, AsyncExceptionEventArgs e)
    {
      if (e.Exception is OperationAbortedException)
      {
        Tracer.WriteLine("Cache update was aborted.");
      }
      else
			{
				acceptedUpdateVersion = -1;
				connectionSupport.UnlockIDbConnection(connection,
						connectionSupport.IsFatalError(e.Exception));
				connection = null;
        OnLoadError(new ThreadExceptionEventArgs(e.Exception));
      }
    }

		/// <summary>
		/// Resetting progress makes a later StartCacheUpdate clear the lists and load again.
		/// </summary>
		private void Provide_UpdateCacheCompleted(object sender, AsyncOperationEventArgs e)
    {
      acceptedUpdateVersion = -1;
      updateOp.StatusText = GlossaryRes.Ready;
    }

		private void Provide_UpdateCacheDone(object sender, AsyncOperationEventArgs e)
		{
			if (connection != null &&
					!m_updateOpShared)					// another AsyncOperation (UpdateCacheOperation) uses this connection
			{
				connectionSupport.UnlockIDbConnection(connection, false);
				connection = null;
			}
			m_updateOpShared = false;
		}

		#endregion

		#region Processing database changes

		/// <summary>
		/// With create set, a missing collection is made and stored under type, so callers that add
		/// entries always get one. Removal passes false and skips types that were never loaded.
		/// </summary>
		private DbListMemberCollection GetCollection(long type, bool create)
		{
			DbListMemberCollection col = objectsSet[type] as DbListMemberCollection;
			if (col == null && create)
			{
				col = new DbListMemberCollection(true, true);
				objectsSet[type] = col;
			}
			return col;
		}

		/// <summary>
		/// Walks up from the node, starting with the node itself, to the first one whose object is
		/// an IDbObject and returns its name. If none is found, it falls back to CurrentDatabase.
		/// </summary>
		private string GetObjectOwner(INode objectNode)
		{
			INode node = objectNode;
			while (node != null && !(node.NodeObject is IDbObject))
				node = node.ParentNode;
			return node == null ? CurrentDatabase : ((IDbObject)node.NodeObject).Name;
		}

		/// <summary>
		/// Name is normalized for matching, while DisplayText keeps the name exactly as the tree
		/// shows it.
		/// </summary>
		private ICodeCompletion NodeToCodeCompletion(long type, INode objectNode)
		{
			IDbObject obj = (IDbObject)objectNode.NodeObject;
			CodeCompletion completion = new CodeCompletion(obj.Owner,
					nameConverter.Validate(obj.Name, ValidateOptions.RemoveDuplicateQuotes),
					type);
			completion.DisplayText     = obj.Name;
			completion.ConnectionSupport = ConnectionSupport;
			return completion;
		}

		/// <summary>
		/// Does nothing during a hierarchy refresh; the queues stay filled until Refreshed calls
		/// this method again.
		/// </summary>
		private void CommitCollectionChanges()
		{
			if (changeProcessingEnabled)
				return;

			if (nodesForRemoval.Count > 0)
			{
				foreach (long type in nodesForRemoval.Keys)
				{
					ArrayList completions = (ArrayList)nodesForRemoval[type];
					DbListMemberCollection col = GetCollection(type, false);
					int index = 0;
					if (col != null)
					{
						IComparer comparer = col.Comparer;
            col.Sort(comparer);
            completions.Sort(comparer);
						lock (col.SyncRoot)
						{
							foreach (CodeCompletion completion in completions)
							{
								// The removal list is sorted with the same comparer, so the scan
								// carries on forward and resets to 0 after a miss; an entry that
								// is absent is logged as not found.
								for(; index < col.Count && comparer.Compare(completion, col[index]) != 0; index++);
                if (index < col.Count)
                {
									col.RemoveAt(index);
                }
                else
                {
                  index = 0;
                  Tracer.WriteInfoLine(string.Format(
											"Code completion \"{0}.{1}\" cannot be removed from completion list, as result of removing node in DB hierarchy, 'cos it was not found there.",
											completion.Parent, completion.Name));
                }
							}
						}
					}
				}
				nodesForRemoval.Clear();
			}

			if (nodesForAdding.Count > 0)
			{
				foreach (long type in nodesForAdding.Keys)
				{
					ArrayList completions = (ArrayList)nodesForAdding[type];
					DbListMemberCollection col = GetCollection(type, true);
					int index = 0;
					lock (col.SyncRoot)
					{	
            // Merge insertion into the sorted collection. Example: collection [A, C] with
            // additions [B, D]. B stops at C and is inserted at 1; D runs past the end and is
            // appended, giving [A, B, C, D].
            IComparer comparer = col.Comparer;
            col.Sort(comparer);
            completions.Sort(comparer);
            foreach (CodeCompletion completion in completions)
						{
							for(; index < col.Count && comparer.Compare(completion, col[index]) > 0;
									index++);
							col.Insert(index, completion);
						}
					}
				}
				nodesForAdding.Clear();
			}

      if (changedNodes.Count > 0)
      {
        foreach (string parent in changedNodes.Keys)
        {
          Hashtable nodeTypes = changedNodes[parent] as Hashtable;
          foreach (long type in nodeTypes.Keys)
          {
            object changeData = nodeTypes[type];
            // An INode value asks for a full comparison with no list of changed entries. A
            // DictionaryEntry supplies the node plus the completions whose members must be
            // reloaded.
            RefreshCollection(type, 
							parent,
							changeData as INode ?? (INode)((DictionaryEntry)changeData).Key,
							changeData is INode
							  ?	null
							  : (ArrayList)((DictionaryEntry)changeData).Value);
          }
          nodeTypes.Clear();
        }
        changedNodes.Clear();
      }
		}
		
    /// <summary>
    /// Reconciles the cached collection with the node's current children by walking both in
    /// comparer order; for type 16384 the children come from the collection node's parent. A child
    /// missing from the cache is inserted. A cached entry missing from the children is removed only
    /// if its Parent is this owner or the type is 16384; otherwise it is skipped. A matching entry
    /// has Members cleared when children is null or contains it. Example, with A&lt;B&lt;C and all
    /// entries owned by parent: cache [A, C] and children [A, B] end as [A, B].
    /// </summary>
    private void RefreshCollection(long type, string parent, INode parentCollectionNode, ArrayList children)
    {
			IList childrenActual =
					parentCollectionNode.ParentHierarchy.GetChildren(
							type == 16384L
								? parentCollectionNode.ParentNode
								: parentCollectionNode);
			ArrayList actualOrder = new ArrayList();
			foreach (INode node in childrenActual)
			{
				ICodeCompletion cc = NodeToCodeCompletion(type, node);
				actualOrder.Add(cc);
			}

      DbListMemberCollection col = GetCollection(type, true);

      lock (col.SyncRoot)
      {
				int     indexList   = 0;
				int     indexActual = 0;
        IComparer comparer = col.Comparer;
        actualOrder.Sort(comparer);
        if (children != null)
          children.Sort(comparer);
        for (;;)
				{
					ICodeCompletion ccList   = (indexList   < col.Count)
																? (ICodeCompletion)col[indexList]
																: null;
					ICodeCompletion ccActual = (indexActual < actualOrder.Count)
																? (ICodeCompletion)actualOrder[indexActual]
																: null;
					if (ccList == null && ccActual == null)
						break;
          
					// When the cache side is exhausted the result is -1, so the remaining children
					// are inserted. When the children side is exhausted the result is 1, so the
					// remaining cache entries go through the removal check.
					int compareResult = ccList == null
																?	-1
																: ccActual == null ? 1 : comparer.Compare(ccActual, ccList);
          if (compareResult < 0)
					{
            col.Insert(indexList, ccActual);
						indexActual++;
						indexList++;
  				}
					else if (compareResult > 0)
					{
						if (ccList.Parent == parent || type == 16384L)
  							col.RemoveAt(indexList);
						else
    						indexList++;
					}
  				else
					{
						if (children == null || children.BinarySearch(ccList, comparer) >= 0)
  							ccList.Members = null; // member was changed - schema must be updated
						indexActual++;
  					indexList++;
					}
				}
				actualOrder.Clear();
      }
    }

		/// <summary>
		/// The base version reads the type from a DbObjectCollection node's DbObjectTypeName and
		/// leaves node unchanged. The ref parameter lets an override substitute the node that
		/// callers then use as the collection node.
		/// </summary>
		protected virtual bool IsNodeInvolveCodeCompletion(ref INode node, INode childNode,
				out long completionType)
		{
			// Determine completion type of this node
			completionType = 0;
      if (node != null && node.NodeObject is DbObjectCollection)
				completionType = GetMemberType(((DbObjectCollection)node.NodeObject).DbObjectTypeName);

			return completionType != 0;
		}

    /// <summary>
    /// Remebers one more node that has been changed in the completions database, for making
    /// an update when this is possible (i.e. not in loading cache process).
    /// </summary>
    /// <param name="collectionNode">Node, the completions in which should be changed</param>
    /// <param name="completionType">Type of completions</param>
    protected virtual void MarkNodeChanged(INode collectionNode, INode changedNode, long completionType)
    {
      // Owner is empty for type 16384, so all such changes share one entry. A null changedNode
      // requests a full reload, which replaces any queued list. Once a reload is queued, later
      // single changes are not recorded. Otherwise the completion is built from changedNode, or
      // from the collection node for type 16384.
      string owner = completionType == 16384L ? "" : GetObjectOwner(collectionNode);
      Hashtable nodeTypes = changedNodes[owner] as Hashtable;
      if (nodeTypes == null)
      {
        changedNodes[owner] = nodeTypes = new Hashtable();
      }
			object reloadRequest = nodeTypes[completionType];
      // 'reloadRequest == null' is needed, 'cos existing node children request may remove all children
      // from the collection, and later we might need to refresh the collection
      if (changedNode == null && completionType != 16384L)
      {
        if (reloadRequest is DictionaryEntry)
          ((ArrayList)((DictionaryEntry)reloadRequest).Value).Clear();
 				nodeTypes[completionType] = reloadRequest = collectionNode;
				return;
			}
      if (!(reloadRequest is INode))
			{
        if (reloadRequest == null)
				  nodeTypes[completionType] = reloadRequest = new DictionaryEntry(collectionNode, new ArrayList());
        ((ArrayList)((DictionaryEntry)reloadRequest).Value).Add(
						NodeToCodeCompletion(completionType,
								completionType != 16384L ? changedNode : collectionNode));
      }
    }

    private void HierarchyRefreshStarted(object sender, NodeEventArgs e)
		{
			changeProcessingEnabled = true;
		}

    private void HierarchyRefreshed(object sender, EventArgs e)
		{
			changeProcessingEnabled = false;
			CommitCollectionChanges();
		}

    /// <summary>
    /// Queues a full reload of the collection and commits it, unless a refresh is running.
    /// </summary>
    private void HierarchyNodeChildrenInvalidated(object sender, NodeEventArgs e)
		{
			INode node = e.Node;
      long tmp;
			if (IsNodeInvolveCodeCompletion(ref node, null, out tmp))
      {
        MarkNodeChanged(node, null, tmp);
        CommitCollectionChanges();
      }
		}

    /// <summary>
    /// Applied at once rather than queued, and only for expanded nodes: every entry of the type
    /// whose Parent equals this node's owner is removed. The loop runs backward so that RemoveAt
    /// does not shift entries not yet visited.
    /// </summary>
    private void HierarchyNodeChildrenRemoved(object sender, NodeEventArgs e)
		{
      INode node = e.Node;
      long type;
			if (node != null && node.IsExpanded && IsNodeInvolveCodeCompletion(ref node, null, out type))
      {
        string owner = GetObjectOwner(node);
        DbListMemberCollection col = GetCollection(type, false);
        if (col != null)
        {
          lock (col.SyncRoot)
          {
            for(int index = col.Count - 1; index >= 0; index--)
            {
              ICodeCompletion completion = col[index];
              if (completion.Parent == owner)
              {
                col.RemoveAt(index);
              }
            }
          }
        }
      }
		}

    /// <summary>
    /// The new node's parent is the collection node that decides the type; the completion is queued
    /// and then committed.
    /// </summary>
    private void HierarchyNodeAdded(object sender, NodeAddedEventArgs e)
		{
			long type;
			INode parentNode = e.NewNode.ParentNode;
			if (IsNodeInvolveCodeCompletion(ref parentNode, e.NewNode, out type))
			{
				ArrayList completions = (ArrayList)nodesForAdding[type];
				if (completions == null)
				{
					completions = new ArrayList();
					nodesForAdding[type] = completions;
				}
				completions.Add(NodeToCodeCompletion(type, e.NewNode));
				CommitCollectionChanges();
			}
		}

    private void HierarchyNodeDeleted(object sender, NodeEventArgs e)
		{
			long type;
			INode parentNode = e.Node.ParentNode;
			if (IsNodeInvolveCodeCompletion(ref parentNode, e.Node, out type))
			{
				ArrayList completions = (ArrayList)nodesForRemoval[type];
				if (completions == null)
				{
					completions = new ArrayList();
					nodesForRemoval[type] = completions;
				}
				completions.Add(NodeToCodeCompletion(type, e.Node));
				CommitCollectionChanges();
			}
		}

    /// <summary>
    /// The parent decides the type. The changed node is queued so its Members are cleared when the
    /// change is committed.
    /// </summary>
    private void HierarchyNodeChanged(object sender, NodeEventArgs e)
		{
			INode node = e.Node.ParentNode;
      long tmp;
			if (IsNodeInvolveCodeCompletion(ref node, e.Node, out tmp))
      {
        MarkNodeChanged(node, e.Node, tmp);
        CommitCollectionChanges();
      }
		}

		#endregion

	}

}
