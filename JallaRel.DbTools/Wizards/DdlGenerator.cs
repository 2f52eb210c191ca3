/*
 * Collects requested database objects by group and owner, describes them through their root
 * objects in chunks, can reorder them by dependency, and turns each one into script text. That
 * text goes to a callback, to a returned collection, or to both. AddObjectInfo calls fill
 * objectsInfo before GenerateDDL runs. GenerateDDL then walks that map through DescribeRootObjects
 * and the recursive DescribeObjectExtendedInformation, which fill describedObjects. Failed reads
 * and describes pass through HandleException, which can retry, ignore, ignore all later errors or
 * abort via a dialog or the Error event. Shared progress counters feed the ObjectProcessed event,
 * and Abort sets a flag that ends the run with a null result.
 */
using System;
using JallaRel.DbTools.DbObjects;
using System.Data;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// Subclasses supply root objects, group mapping, comments and dependency order through the
	/// virtual and abstract hooks, while this class drives the reading, error handling and
	/// progress.
	/// </summary>
	internal abstract class DdlGenerator : IDdlGenerator
	{
		private IDataConnectionSupport _connectionSupport;
		private bool _analyseDependencies;
		private bool _abort = false;
		/// <summary>
		/// When true, non-fatal errors are shown in a message box; when false they go to the Error
		/// event, and if no handler marks them handled the original exception is rethrown.
		/// </summary>
		private bool _useDefaultErrorHandler = true;
		/// <summary>
		/// Set after an ignore-all choice so that later errors are ignored without a dialog; reset
		/// at the start of each GenerateDDL.
		/// </summary>
		private bool _doNotShowErrorDialog = false;

		#region Private fields

		/// <summary>
		/// _totalObjectCount counts one step per owner entry plus one per chunk of requested
		/// objects, and _describedObjects advances as chunks and groups finish; their ratio is the
		/// coarse progress.
		/// </summary>
		private int _totalObjectCount = 0;
		private int _describedObjects = 0;
		/// <summary>
		/// Done and expected counts inside the current step, used by ProgressPosition for the fine
		/// part of the progress.
		/// </summary>
		private int _objectProcessed = 0;
		private int _processedObjectCount = 0;
		/// <summary>
		/// Chunk size: request lists are split into arrays of this many objects before being passed
		/// as criteria to schema queries.
		/// </summary>
		private int _criteriaCount = 200;

		/// <summary>
		/// Last values sent by Progress, used to suppress repeated ObjectProcessed events.
		/// </summary>
		private string _prevOwner = string.Empty;
		private string _prevType = string.Empty;
		private string _prevName = string.Empty;
		private string _prevGroupName = string.Empty;

		private int _prevProgress = -1;

		/// <summary>
		/// Recreated from the connection's factory whenever ConnectionSupport is set; quotes bare
		/// names in comments when the schema prefix is off.
		/// </summary>
		private SchemaObjectNameConverter _schemaNameValidator;

		private IOptionGroup _generatorOptions;

		private bool _generateComments = true;

		private SchemaType _schemaType = SchemaType.Simple;
		/// <summary>
		/// _rowCount is the zero-based index of the last row read so far and _rowRead the rows
		/// consumed in the current group; both go to progress as the max and min index.
		/// </summary>
		private int _rowCount = 0;
		private int _rowRead = 0;

		#endregion

		#region Protected fields

		/// <summary>
		/// Objects described in the current run, in script order; the generation loop also accepts
		/// ObjectInfo items that carry ready text.
		/// </summary>
		protected ArrayList describedObjects;

		/// <summary>
		/// When a list fills whole chunks and the last chunk plus the remainder would exceed this
		/// length, the remainder gets its own chunk instead of joining the last one.
		/// </summary>
		protected int criticalCriteriaLength = 1000;
		/// <summary>
		/// Copied from the IncludeTriggers option at the start of each run; turns on trigger
		/// collection from described tables and duplicate checks.
		/// </summary>
		protected bool useIncludeTriggers = false;

		/// <summary>
		/// Maps a group name to a SortedList of owner to object list; a null list is passed on as a
		/// single pass with null criteria.
		/// </summary>
		protected SortedList objectsInfo = new SortedList();
		/// <summary>
		/// When a subclass sets this, every generated script text is passed through it before
		/// output.
		/// </summary>
		protected SqlFormatter sqlFormatter = null;

		#endregion

		/// <summary>
		/// Reused buffer for one object's script; cleared before each object in GenerateDDL.
		/// </summary>
		protected System.Text.StringBuilder text = new System.Text.StringBuilder();

		#region Constructors

		public DdlGenerator()
		{

		}

		#endregion

		#region Properties

		public bool UseDefaultErrorHandler
		{
			get { return _useDefaultErrorHandler; }
			set { _useDefaultErrorHandler = value; }
		}

		#endregion

		/// <summary>
		/// Adds coarse and fine progress: finished steps over total steps, plus the current step's
		/// done-over-expected ratio scaled down to one step. With 2 of 4 steps done and 5 of 10
		/// objects in the current one, (0.5/4 + 2/4) * 100 = 62.5, returned as 62.
		/// </summary>
		int ProgressPosition
		{
			get
			{
				float pos = (this._objectProcessed / (float)this._processedObjectCount / this._totalObjectCount +
					 this._describedObjects / (float)this._totalObjectCount) * 100;

				return (int)pos;
			}
		}

		#region Events

		/// <summary>
		/// Raised through Progress with owner, names, group, percentage and row indexes.
		/// </summary>
		public event ObjectProcessedEventHandler ObjectProcessed;

		/// <summary>
		/// Raised for non-fatal errors only when UseDefaultErrorHandler is false.
		/// </summary>
		public event DdlErrorEventHandler Error;

		#endregion

		#region IDdlGenerator Members

		public IDataConnectionSupport ConnectionSupport
		{
			get { return _connectionSupport; }
			set 
			{ 
				if (_connectionSupport != value)
				{
					_connectionSupport = value;					
				}
				// Every assignment, even of the same connection, builds a new name converter from
				// the connection's factory, so the value must be non-null.
				this._schemaNameValidator = 
					(SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			}
		}

		public SchemaType SchemaType
		{
			get { return this._schemaType; }
			set
			{
				// NonSchemaSpecific is stored as Simple, so schema queries never receive it.
				this._schemaType = value == SchemaType.NonSchemaSpecific ? SchemaType.Simple : value;
			}
		}

		public IDbConnection Connection
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public bool AnalyseDependencies
		{
			get { return _analyseDependencies; }
			set
			{
				if (_analyseDependencies != value)
				{
					_analyseDependencies = value;
				}
			}
		}

		public IOptionGroup Options
		{
			get { return _generatorOptions; }
			set { _generatorOptions = value; }
		}

		public void AddObjectInfo(string owner, string objectType, IDbObject[] dbObjects)
		{
			this.AddObjectInfoInternal(owner, objectType, dbObjects);
		}

		public void AddObjectInfo(string owner, string objectType, string[] names)
		{
			this.AddObjectInfoInternal(owner, objectType, names);
		}

		/// <summary>
		/// Clears requests only; objects described in a previous run stay until the next
		/// GenerateDDL resets them.
		/// </summary>
		public void ClearObjectInfo()
		{
			objectsInfo.Clear();
		}

		/// <summary>
		/// Only sets a flag; the run stops at the next abort check inside extended description, and
		/// GenerateDDL then returns null.
		/// </summary>
		public void Abort()
		{
			this._abort = true;
		}

		#region Private methods

		/// <summary>
		/// With a type, the objects are added under that type's group. Without one, every schema
		/// info group of the owner's Table root object is added with a null list; if GetRootObject
		/// gives null, as in this class, nothing is added.
		/// </summary>
		private void AddObjectInfoInternal(string owner, string objectType, IList dbObjects)
		{
			if (objectType != null)
			{
				Add(owner, objectType, dbObjects);
			}
			else
			{				
				IDbObject parent = GetRootObject("Table", owner);
				if (parent != null)
				{
					string[] infoGroups = parent.GetSchemaInfoGroups();
					foreach (string groupName in infoGroups)
						Add(owner, groupName, null);
				}
			}
		}

		/// <summary>
		/// Group keys pass through GetGroupName, so several object types can share one group. A
		/// null list replaces whatever is stored for the owner. A list is merged into an existing
		/// one, skipping items already present by Equals, or copied into a new ArrayList.
		/// </summary>
		private void Add(string owner, string objectName, IList dbObjects)
		{
			SortedList groupList = null;
			string groupName = this.GetGroupName(objectName);
			if (objectsInfo.ContainsKey(groupName))
			{
				groupList = (SortedList)objectsInfo[groupName];
			}
			else
			{
				groupList = new SortedList();
				objectsInfo.Add(groupName, groupList);
			}

			if (dbObjects == null)
			{
				groupList[owner] = null;
			}
			else
			{
				if (groupList.ContainsKey(owner))
				{
					IList objectList = (IList)groupList[owner];
					foreach (object obj in dbObjects)
					{
						if (!objectList.Contains(obj))
							objectList.Add(obj);
					}
				}
				else
				{
					ArrayList list = new ArrayList();
					list.AddRange(dbObjects);
					groupList.Add(owner, list);
				}
			}
		}

		#endregion

		/// <summary>
		/// Without an enumerator the results are collected and returned as a DdlCollection.
		/// </summary>
		public IDdlCollection GenerateDDL()
		{
			return GenerateDDL(null);
		}

		/// <summary>
		/// Runs in four phases: count steps for progress, describe every requested group per owner,
		/// optionally reorder by dependency, then build and emit script text. Returns the
		/// collection when no enumerator is given, null when one is given, and null after an abort.
		/// </summary>
		public virtual IDdlCollection GenerateDDL(ObjectEnumerator enumerator)
		{
			// Options may be null; every option read in this method then falls back to false.
			useIncludeTriggers = this.Options != null && (bool)Options.GetValue("IncludeTriggers");
			this._totalObjectCount = 0;
			this._describedObjects = 0;
			// Each owner entry adds one step. Each object list adds one step per full chunk of
			// _criteriaCount, or one step for a shorter list, and a null list adds one. For 450
			// objects DivRem gives 2 remainder 50, so 2 steps, matching the two arrays
			// PrepareCriteria makes.
			foreach (ICollection childrenByOwner in objectsInfo.Values)
			{
				this._totalObjectCount += childrenByOwner.Count;
				foreach (IList list in ((SortedList)childrenByOwner).Values)
				{
					if (list != null)
					{
						int criteria = list.Count;
						int criteriaCount, rem;
						criteriaCount = Math.DivRem(criteria, _criteriaCount, out rem);
						if (criteriaCount == 0 && rem > 0)
							criteriaCount++;
						this._totalObjectCount += criteriaCount;
					}
					else
						this._totalObjectCount++;
				}
			}

			// With an enumerator, each piece of script goes only to the callback and the result
			// stays null.
			IDdlCollection result =
				enumerator == null ? new DdlCollection() : null;

			if (this.describedObjects == null)
				this.describedObjects = new ArrayList();
			else
				this.describedObjects.Clear();

			// Error and abort state from a previous run is cleared here.
			this._doNotShowErrorDialog = false;
			this._abort = false;

			try
			{
				// oKvp.Key is a group key and the inner keys are owners, as Add stores them;
				// GetRootObject receives them in that order.
				foreach (DictionaryEntry oKvp in this.objectsInfo)
				{
					string owner = string.Empty;
					owner = (string)oKvp.Key;
					SortedList objectCollections = (SortedList)oKvp.Value;
					foreach (string groupName in objectCollections.Keys)
					{
						try
						{
							// Each request list is cut into chunks; a null list becomes one null
							// chunk and an empty list gives no chunks.
							IList criteria = PrepareCriteria((IList)objectCollections[groupName]);

							// Per-group counters are reset so that fine progress and row indexes
							// start fresh for each group.
							this._processedObjectCount = 0;
							this._objectProcessed = 0;
							this._rowRead = 0;

							IDbObject parent = GetRootObject(owner, groupName);
							// When a root object exists, each chunk is read through
							// DescribeRootObjects. Otherwise each criterion is described on its
							// own, and strings are first resolved through GetRootObject with an
							// empty group and the string as owner.
							if (parent != null)
							{
								foreach (object[] objCriteria in criteria)
								{

									IList newObjects = this.DescribeRootObjects(parent, owner, objCriteria);
									
									this._describedObjects++;

									// With triggers included and a Trigger group requested,
									// AfterObjectDescribed may already have added some of these
									// objects, so duplicates are skipped.
									if (this.useIncludeTriggers && this.objectsInfo.Contains("Trigger"))
									{
										foreach (IDbObject dbObj in newObjects)
										{
											if (!this.describedObjects.Contains(dbObj))
												this.describedObjects.Add(dbObj);
										}
									}
									else
										this.describedObjects.AddRange(newObjects);

								}
							}
							else
							{
								foreach (object[] objCriteria in criteria)
								{
									foreach (object o in objCriteria)
									{
										IDbObject dbObject = o as string != null ? GetRootObject(string.Empty, (string)o) : (IDbObject)o;
										dbObject.Describe(true);
										this.describedObjects.Add(dbObject);
									}
								}
							}
						}
						finally
						{
							// Runs even when describing fails, so progress advances one step per
							// group and a blank progress entry is reported before the error
							// propagates.
							string owner1 = string.Empty;
							string typeName = string.Empty;
							string name = string.Empty;
							string groupName1 = string.Empty;

							this._describedObjects = ++this._describedObjects;
							Progress(owner1, typeName, name, groupName1,
								(int)(this._describedObjects / (float)this._totalObjectCount * 100), 0, 0);

						}
					}
				}

				// Objects are bucketed by GetSortGroupName of their type, and the subclass returns
				// one reordered list that replaces describedObjects.
				if (AnalyseDependencies)
				{
					Hashtable objectsByTypes = new Hashtable();
					foreach (DbObject dbObject in this.describedObjects)
					{
						string groupName = GetSortGroupName(dbObject.ObjectType);
						if (! objectsByTypes.Contains(groupName))
							objectsByTypes[groupName] = new ArrayList();
						((IList)objectsByTypes[groupName]).Add(dbObject);
					}
					this.describedObjects = this.SortByDependencies(objectsByTypes);
				}

				// The general header from PreProcessDdlCollection is emitted before any object's
				// script.
				_generateComments = this.Options != null && (bool)Options.GetValue("GenerateComments");
				this.PreProcessDdlCollection(result, enumerator);

				bool includeDrop = (bool)(this.Options != null ? Options.GetValue("IncludeDrop") : false);
				// Items that are not IDbObject are taken as ObjectInfo with ready text; they are
				// formatted and followed by a blank line only when a formatter is set.
				for (int i = 0; i < this.describedObjects.Count; i++)
				{
					IDbObject dbObject = this.describedObjects[i] as IDbObject;
					if (dbObject != null)
					{
						this.text.Length = 0;
						this.GenerateDdlText(this.text, dbObject, _generateComments, includeDrop);

						string ddlText = this.text.ToString();
						if (this.sqlFormatter != null)
							ddlText = this.sqlFormatter.FormatText(ddlText);
						
						this.ProcessReadyDdl(dbObject, ddlText, enumerator, result);
					}
					else
					{
						ObjectInfo info = (ObjectInfo)this.describedObjects[i];
						if (this.sqlFormatter != null)
							info.Ddl = this.sqlFormatter.FormatText(info.Ddl) + Environment.NewLine + Environment.NewLine;
						
						this.ProcessReadyDdl(info, enumerator, result);
					}
				}
			}
			catch (OperationAbortedException)
			{
				// Abort from the flag or from an abort choice in error handling lands here and
				// discards the partial collection; script already sent to an enumerator is not
				// recalled.
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Order is comment, drop statement, create statement, then the ending from
		/// CheckEndDdlText; Options is passed as is and may be null.
		/// </summary>
		private void GenerateDdlText(System.Text.StringBuilder ddlText, IDbObject dbObject, bool generateComments, bool includeDrop)
		{
			if (generateComments)
				ddlText.Append(GetComment("ScriptCommentCreateObject", dbObject));

			if (includeDrop)
			{
				ddlText.Append(dbObject.GetDropText(Options));
				ddlText.Append(Environment.NewLine);
			}

			ddlText.Append(dbObject.GetDdlText(Options));

			CheckEndDdlText(ddlText, dbObject);
		}

		protected virtual void PreProcessDdlCollection(IDdlCollection ddls, ObjectEnumerator enumerator)
		{
			// Emits the general header as a pseudo-object with null owner and name; the base
			// GetComment has no case for it and returns an empty string, and MySqlDdlGenerator
			// overrides GetComment to supply it.
			if (_generateComments)
				ProcessReadyDdl(new ObjectInfo(null, "ScriptCommentGeneral", null, this.GetComment("ScriptCommentGeneral", null)), enumerator, ddls);
		}

		/// <summary>
		/// Returns root object for specified group name
		/// </summary>
		/// <param name="groupName">Name of object group</param>
		protected virtual IDbObject GetRootObject(string groupName, string ownerName)
		{
			// A null root sends GenerateDDL down the direct-describe path and makes AddObjectInfo
			// with a null type add nothing.
			return null;
		}

		protected virtual string GetGroupName(string objectName)
		{
			// Identity mapping; subclasses can fold several object types into one group key.
			return objectName;
		}

		protected virtual IList DescribeRootObjects(IDbObject rootObject, string groupName, object[] criteria)
		{
			// The base always asks for the full recursive description of the root's objects.
			return DescribeObjectInformation(rootObject, groupName, criteria, true);
		}

		protected virtual string GetComment(string commentType, IDbObject dbObject)
		{
			// Only two comment types are known here; any other, including the general header,
			// returns an empty string.
			switch (commentType)
			{
				case "ScriptCommentDropping":
					return SR.CommentDropping;
				case "ScriptCommentCreateObject":
					string dependent = string.Empty;

					string objectName;
					// Without options, or with UseSchemaNamePrefix on, the full name is used;
					// otherwise the bare name is quoted only when the converter finds it
					// necessary.
					if (_generatorOptions == null || (bool)_generatorOptions.GetValue("UseSchemaNamePrefix"))					
						objectName = dbObject.FullName;
					else
						objectName = _schemaNameValidator.Validate(dbObject.Name, ValidateOptions.DoubleQuoteIfRequired);

					// Listed types get a type phrase through CommentDefinitionPattern; any other
					// type uses CommentDefinition with only the name.
					if (dbObject.ObjectType == "Table")
						dependent = SR.ForTable;
					else if (dbObject.ObjectType == "View")
						dependent = SR.ForView;					
					else if (dbObject.ObjectType == "Procedure")
						dependent = SR.ForProcedure;
					else if (dbObject.ObjectType == "Function")
						dependent = SR.ForFunction;					
					else if (dbObject.ObjectType == "Trigger")
						dependent = SR.ForTrigger;
					else if (dbObject.ObjectType == "Package")
						dependent = SR.ForPackage;
					else if (dbObject.ObjectType == "Sequence")
						dependent = SR.ForSequence;
					else if (dbObject.ObjectType == "Materialized View")
						dependent = SR.ForMaterializedView;
					else if (dbObject.ObjectType == "Materialized View Log")
						dependent = SR.ForMaterializedViewLog;					
					else if (dbObject.ObjectType == "Synonym")
						dependent = SR.ForSynonym;
					else if (dbObject.ObjectType == "Cluster")
						dependent = SR.ForCluster;					
					else if (dbObject.ObjectType == "Database Link")
						dependent = SR.ForDbLink;
					else if (dbObject.ObjectType == "User")
						dependent = SR.ForUser;
					else if (dbObject.ObjectType == "Role")
						dependent = SR.ForRole;
					else if (dbObject.ObjectType == "Profile")
						dependent = SR.ForProfile;
					else
						return string.Format(SR.CommentDefinition, objectName);

					return string.Format(SR.CommentDefinitionPattern, dependent, objectName);
			}
			return string.Empty;
		}

		protected void CheckEndDdlText(System.Text.StringBuilder ddlText, IDbObject dbObject)
		{
			string type = dbObject.ObjectType;
			// Objects of these kinds get an extra line holding a single slash after their text;
			// every object then ends with a blank line that separates it from the next script.
			if (type == "Trigger" || dbObject.ObjectType == "Table Type" ||
				dbObject.ObjectType == "Array Type" || dbObject is DbSourceObject ||
				type == "Event")
				ddlText.Append(Environment.NewLine + "/");
			
			ddlText.Append(Environment.NewLine + Environment.NewLine);
		}

		/// <summary>
		/// Called only for a group that follows a skipped one; returning false skips it as well.
		/// The base accepts every group.
		/// </summary>
		protected virtual bool IsGroupValid(string group, string prevInvalidGroup)
		{
			return true;
		}

		/// <summary>
		/// Maps group names to include options. Without options, triggers are left out and the
		/// other listed groups are kept; unlisted groups are always described.
		/// </summary>
		protected virtual bool CanDescribe(string groupName)
		{
			switch (groupName)
			{
				case "Constraint":
					if (this.Options != null)
						return (bool)Options.GetValue("IncludeConstraints");
					return true;

				case "Index":
					if (this.Options != null)
						return (bool)Options.GetValue("IncludeIndexes");
					return true;

				case "Trigger":
					if (this.Options != null)
						return (bool)Options.GetValue("IncludeTriggers");
					return false;

				case "ObjectPrivileges":
					if (this.Options != null)
						return (bool)Options.GetValue("IncludeObjectGrants");
					return true;

				case "Comment":
					return this.Options == null || (bool)Options.GetValue("IncludeComments");
			}
			return true;
		}

		/// <summary>
		/// ObjectInfo items carry their own text and no object, so the enumerator receives null as
		/// the second argument.
		/// </summary>
		protected void ProcessReadyDdl(ObjectInfo info, ObjectEnumerator enumerator, IDdlCollection ddls)
		{
			if (enumerator != null)
				enumerator(info, null);

			if (ddls != null)
				ddls.AddObject(info.Owner, info.ObjectType, info.Name, info.Ddl);
		}

		/// <summary>
		/// Hook to filter or adjust described objects against the criteria that produced them;
		/// criteria is null when called from extended description.
		/// </summary>
		protected virtual void BringToConformity(IList list, object[] criteria)
		{
		}

		/// <summary>
		/// Splits a list into arrays of _criteriaCount items, folding the remainder into the last
		/// array unless that would pass criticalCriteriaLength. With 450 items DivRem gives 2
		/// remainder 50, and 200 + 50 is under 1000, so the arrays hold 200 and 250; 150 items give
		/// one array of 150. With the default values 200 + remainder is at most 399, so the
		/// remainder always joins the last array.
		/// </summary>
		IList PrepareCriteria(IList criteria)
		{
			ArrayList forIterate = new ArrayList(1);
			// A null list yields one null entry so that callers still make a single pass with no
			// criteria; an empty list yields no passes.
			if (criteria == null)
			{
				forIterate.Add(null);
				return forIterate;
			}

			if (criteria.Count == 0)
				return forIterate;
			int total = criteria.Count;
			int criteriaCount, rem;
			criteriaCount = Math.DivRem(total, _criteriaCount, out rem);
			if (criteriaCount == 0 && rem > 0 || criteriaCount > 0 && _criteriaCount + rem > criticalCriteriaLength)
				criteriaCount++;
			for (int i = 0; i < criteriaCount; i++)
			{
				int count = i + 1 < criteriaCount ? _criteriaCount : total - _criteriaCount * i;
				object[] realCriteria = new object[count];
				for (int j = 0; j < count; j++)
				{
					realCriteria[j] = criteria[i * _criteriaCount + j];
				}
				forIterate.Add(realCriteria);
			}
			return forIterate;
		}

		/// <summary>
		/// Reads one group of the root object for one chunk and builds objects from the reader. It
		/// then either describes them recursively or calls Describe on each one with retry. Returns
		/// the objects, possibly empty when the reader is null, has no rows, or an ignored error
		/// occurred.
		/// </summary>
		protected IList DescribeObjectInformation(IDbObject dbObject, string groupName, object[] criteria, bool describeComplex)
		{
			IDataReader reader = this.GetSchemaInfoInternal(dbObject, groupName, criteria);
			ArrayList objects = new ArrayList();
			if (reader != null)
			{
				try
				{
					// Objects are created only when the first Read succeeds; an empty result
					// leaves the list empty.
					if (reader.Read())
					{
						dbObject.CreateSchemaObjects(reader, groupName, objects);
						this.BringToConformity(objects, criteria);
					}
				}
				catch (Exception x)
				{
					// retry is passed as false, so the dialog offers no Retry button; an ignored
					// error keeps whatever objects were already built.
					bool retry = false;
					if (!HandleException(x, dbObject, ref retry))
						throw;
				}
				finally
				{
					if (!reader.IsClosed)
						reader.Close();
				}

				// Zero-based index of the last row so far: after 200 earlier rows and 150 new
				// objects it is 349, while _rowRead becomes 350 below.
				this._rowCount = this._rowRead + objects.Count - 1;

				if (describeComplex)
					this.DescribeObjectExtendedInformation(objects, true);
				else
				{
					// Simple path: the expected count grows by the number of objects, and each
					// object is described individually.
					this._processedObjectCount += objects.Count;

					foreach (IDbObject dependentObject in objects)
					{
						this.Progress(dependentObject.Owner, dependentObject.Name, groupName, string.Empty,
							ProgressPosition, this._rowRead, this._rowCount);

						bool retry;
						do
						{
							// retry is set true before handling so that the dialog can offer
							// Retry; HandleException leaves it true only when Retry is chosen,
							// which repeats the Describe.
							retry = false;
							try
							{
								dependentObject.Describe(true);
							}
							catch (Exception x)
							{
								retry = true;
								if (!HandleException(x, dependentObject, ref retry))
									throw;
							}
						} while (retry);

						this._objectProcessed++;
					}
				}

				this._rowRead += objects.Count;
			}

			return objects;
		}

		/// <summary>
		/// When triggers are included, a table's triggers are appended to the script list after its
		/// Trigger group is read, skipping those already present.
		/// </summary>
		protected virtual void AfterObjectDescribed(IDbObject dbObject, string groupName)
		{
			if (this.useIncludeTriggers && groupName == "Trigger" && dbObject is DbTable)
			{
				IList triggers = ((DbTable)dbObject).Triggers;
				foreach (IDbObject trigger in triggers)
					if (!this.describedObjects.Contains(trigger))
						this.describedObjects.Add(trigger);
			}
		}

		/// <summary>
		/// Repeats the query while Retry is chosen; returns null when the error is ignored and
		/// rethrows unhandled errors.
		/// </summary>
		private IDataReader GetSchemaInfoInternal(IDbObject dbObject, string groupName,
			object[] criteria)
		{
			bool retry = false;
			IDataReader reader = null;

			do
			{
				retry = false;
				try
				{
					reader = dbObject.GetSchemaInfo(groupName, this._schemaType, criteria);
				}
				catch (Exception x)
				{
					retry = true;
					if (!HandleException(x, dbObject, ref retry))
						throw;
				}
			} while (retry);

			return reader;
		}

		/// <summary>
		/// Reads every schema group for a list of objects chunk by chunk and builds each object's
		/// related objects from the shared reader. It then recurses into each related list once
		/// that reader is closed. All objects in the list are read with the groups that the first
		/// object's GetSchemaInfoGroups returns.
		/// </summary>
		private void DescribeObjectExtendedInformation(IList objects, bool describeComplex)
		{
			if (this._abort)
				throw new OperationAbortedException();

			this.BringToConformity(objects, null);
			if (this._processedObjectCount > 0)
				this._processedObjectCount--;

			// Lists that hold no objects, and objects without groups, end the recursion.
			if (objects.Count > 0 && objects[0] is IDbObject)
			{
				IDbObject dbObject = (IDbObject)objects[0];
				string[] groupNames = dbObject.GetSchemaInfoGroups();
				if (groupNames == null || groupNames.Length == 0)
					return;

				IList criteria = PrepareCriteria(objects);

				int progressPosition = this._objectProcessed;
				// Expected work for this level is objects times groups: 3 objects with 4 groups
				// add 12.
				int progressTotal = objects.Count * groupNames.Length;
				this._processedObjectCount += progressTotal;

				ArrayList relatedObjects = new ArrayList();

				try
				{
					// Holds the last group that was skipped or returned nothing; IsGroupValid
					// decides whether a later group still runs, and a group that returns rows
					// clears it.
					string prevInvalidGroup = null;

					foreach (string groupName in groupNames)
					{
						if (!this.CanDescribe(groupName))
							prevInvalidGroup = groupName;
						else if (prevInvalidGroup == null || this.IsGroupValid(groupName, prevInvalidGroup))
						{
							foreach (object[] realCriteria in criteria)
							{
								if (this._abort)
									throw new OperationAbortedException();

								IDataReader reader = this.GetSchemaInfoInternal(dbObject, groupName, realCriteria);
								relatedObjects.Clear();

								if (reader != null)
								{
									try
									{
										if (reader.Read())
										{
											prevInvalidGroup = null;
											int i = 0;
											// The chunk's objects read their rows from the shared
											// reader in chunk order; objects already in
											// describedObjects are skipped without reading but are
											// still counted.
											foreach (IDbObject obj in realCriteria)
											{
												if (!this.describedObjects.Contains(obj))
												{
													ArrayList related = new ArrayList();
													try
													{
														// When the reader runs out of data, the rest of the
														// chunk is counted as processed and the loop stops;
														// the reader must derive from DbDataReaderBase for
														// this cast.
														if (((JallaRel.Common.DbDataReaderBase)reader).EndOfData)
														{
															this._objectProcessed += realCriteria.Length - i;
															break;
														}

														if (describeComplex)
															this.Progress(obj.Owner, obj.Name, GetGroupName(obj.ObjectType),
																groupName, ProgressPosition, this._rowRead, this._rowCount);

														obj.CreateSchemaObjects(reader, groupName, related);
														this.AfterObjectDescribed(obj, groupName);
													}
													catch (Exception x)
													{
														bool retry = false;
														if (!HandleException(x, obj, ref retry))
															throw;
													}

													// The related list is kept even after an ignored
													// error, so any objects built before the failure are
													// still described.
													relatedObjects.Add(related);
												}
												this._processedObjectCount++;
												this._objectProcessed++;
												i++;
											}
										}
										else
										{
											// An empty result marks the group as skipped for
											// IsGroupValid and counts the whole chunk as done.
											prevInvalidGroup = groupName;
											this._objectProcessed += realCriteria.Length;
											this.Progress(string.Empty, string.Empty, string.Empty,
												string.Empty, ProgressPosition, 0, 0);
										}
									}
									finally
									{
										if (!reader.IsClosed)
											reader.Close();
									}
								}
								else prevInvalidGroup = groupName;

								// Runs once this chunk's reader is closed; recursion passes
								// describeComplex false, so nested levels report no per-object
								// progress.
								foreach (IList rel in relatedObjects)
								{
									this.DescribeObjectExtendedInformation(rel, false);
								}

							}
						}
					}
				}
				finally
				{
					// Makes the done count reach at least the start plus this level's expected
					// work, so skipped groups and early breaks still move progress forward;
					// starting at 10 with 12 expected, it becomes at least 22.
					if (this._objectProcessed < progressPosition + progressTotal)
						this._objectProcessed = progressPosition + progressTotal;
				}
			}
		}

		/// <summary>
		/// Only non-fatal DbException and DbToolsException errors are offered for a choice; any
		/// other error returns false and the caller rethrows it. The incoming retry says whether
		/// Retry may be offered, and the proposed result is Ignore after ignore-all, Retry
		/// otherwise. Returns true to continue and sets retry only for Retry. Abort or any other
		/// choice throws OperationAbortedException, so GenerateDDL returns null.
		/// </summary>
		bool HandleException(Exception x, IDbObject dependentObject, ref bool retry)
		{
			if ((x is JallaRel.Common.DbException || x is DbToolsException) &&
				!ConnectionSupport.IsFatalError(x))
			{
				DdlErrorDialogResult result = this._doNotShowErrorDialog ?
					DdlErrorDialogResult.Ignore : DdlErrorDialogResult.Retry;

				if (this.ShowErrorDialog(dependentObject.FullName, x, ref result, retry))
				{
					retry = false;
					switch (result)
					{
						case DdlErrorDialogResult.Ignore:
							return true;
						case DdlErrorDialogResult.Retry:
							retry = true;
							return true;
						case DdlErrorDialogResult.IgnoreAll:
							this._doNotShowErrorDialog = true;
							return true;
						default:
							throw new OperationAbortedException();
					}
				}
				
				return false;
			}

			return false;
		}

		/// <summary>
		/// Raises ObjectProcessed only when some value differs from the previous call and never
		/// after Abort; the values are remembered either way.
		/// </summary>
		void Progress(string owner, string typeName, string name, string groupName, int progressPosition,
			int minIndex, int maxIndex)
		{
			if (this._prevOwner != owner || this._prevType != typeName || this._prevName != name ||
				this._prevGroupName != groupName || this._prevProgress != progressPosition)
			{
				if (!this._abort && ObjectProcessed != null)
				{
					ObjectProcessed(owner, typeName, name, groupName, progressPosition,
						minIndex, maxIndex);
				}

				this._prevOwner = owner;
				this._prevType = typeName;
				this._prevName = name;
				this._prevGroupName = groupName;
				this._prevProgress = progressPosition;
			}
		}

		/// <summary>
		/// Builds an ObjectInfo for the enumerator and passes the object along with it, then adds
		/// the text to the collection when one exists.
		/// </summary>
		void ProcessReadyDdl(IDbObject ddlObject, string ddl, ObjectEnumerator enumerator, IDdlCollection ddls)
		{
			if (enumerator != null)
				enumerator(new ObjectInfo(ddlObject.Owner, ddlObject.ObjectType, ddlObject.Name, ddl), ddlObject);
			if (ddls != null && ddlObject != null)
				ddls.AddObject(ddlObject.Owner, ddlObject.ObjectType, ddlObject.Name, ddl);
		}

		/// <summary>
		/// With the default handler, a proposed Ignore is accepted without a dialog; otherwise the
		/// message box choice is used. Without the default handler, Error handlers receive the
		/// proposed result and may set Handled and a new result. If none handles it, the result is
		/// Abort and false is returned, so the caller rethrows the original exception.
		/// </summary>
		private bool ShowErrorDialog(string objectName, Exception e, ref DdlErrorDialogResult result, bool isRetryPossible)
		{
			DdlErrorEventArgs args = new DdlErrorEventArgs(objectName, e);
			if (this._useDefaultErrorHandler)
			{
				if (result == DdlErrorDialogResult.Ignore)
					return true;
				result = ShowErrorDialog(args, isRetryPossible);
				return true;
			}

			if (Error != null)
			{
				args.DialogResult = result;
				Error(this, args);
				if (args.Handled)
				{
					result = args.DialogResult;
					return true;
				}
			}

			result = DdlErrorDialogResult.Abort;
			return false;
		}

		/// <summary>
		/// Buttons are Yes, No, Retry and ignore-all, or Yes, No and ignore-all when retry is not
		/// possible, so indexes 2 and 3 mean different things in each layout. Yes ignores this
		/// error; No and any unmatched index abort.
		/// </summary>
		private DdlErrorDialogResult ShowErrorDialog(DdlErrorEventArgs e, bool isRetryPossible)
		{
			IMessageService messageService = JallaRel.DbTools.ServiceManager.Messages;

			// The object part of the message is left out when the name is empty.
			string objectDescribed = e.ObjectName == string.Empty ? string.Empty :
				string.Format(SR.ErrorGeneratingDDLDescribe, e.ObjectName);

			string message = string.Format(SR.ErrorGeneratingDDL, objectDescribed,
				e.Exception.Message);

			string caption = JallaRel.DbTools.ServiceManager.Messages.DefaultCaption;

			int index;
			string[] buttons = isRetryPossible ?
				new string[4] { GlossaryRes.YesButton, GlossaryRes.NoButton,
				SR.RetryButton, SR.IgnoreAllErrors } :
			new string[3] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.IgnoreAllErrors };

			index = messageService.ShowCustomMessage(null,
				message, caption,
				buttons, 0, 1, System.Windows.Forms.MessageBoxIcon.Warning);

			switch (index)
			{
				case 0:
					return DdlErrorDialogResult.Ignore;
				case 2:
					return isRetryPossible ? DdlErrorDialogResult.Retry : DdlErrorDialogResult.IgnoreAll;
				case 3:
					return isRetryPossible ? DdlErrorDialogResult.IgnoreAll : DdlErrorDialogResult.Abort;
				default:
					return DdlErrorDialogResult.Abort;
			}
		}

		#endregion

		#region Abstract methods

		/// <summary>
		/// Receives buckets of group key to object list and returns the full script order, which
		/// replaces describedObjects.
		/// </summary>
		protected abstract ArrayList SortByDependencies(IDictionary objectsByTypes);
		/// <summary>
		/// Maps an object type to the bucket key used before SortByDependencies.
		/// </summary>
		protected abstract string GetSortGroupName(string type);

		#endregion
	}

	/// <summary>
	/// Carries one error to Error handlers; DialogResult arrives preset to the proposed result and
	/// is read back only when a handler sets Handled.
	/// </summary>
	internal class DdlErrorEventArgs : EventArgs
	{
		string objectName;
		Exception exception;

		DdlErrorDialogResult _dialogResult = DdlErrorDialogResult.Ignore;
		bool _handled = false;

		public DdlErrorEventArgs(string objectName, Exception exception)
		{
			this.objectName = objectName;
			this.exception = exception;
		}

		public string ObjectName
		{
			get { return objectName; }
		}

		public Exception Exception
		{
			get { return exception; }
		}

		public bool Handled
		{
			set { _handled = value; }
			get { return _handled; }
		}

		public DdlErrorDialogResult DialogResult
		{
			set { _dialogResult = value; }
			get { return _dialogResult; }
		}
	}
}
