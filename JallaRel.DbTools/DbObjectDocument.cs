/*
 * Shows one database object in a window with up to three views: a design view hosting the object
 * editor, a text view with its source or DDL, and for tables a data view. Initialize binds the
 * document to an object, its hierarchy and its connection's object manager, subscribes to their
 * change, delete and rename events, describes the object and builds the views. Calling Initialize
 * again reloads the document in place. OnSave either runs edited source text or applies the
 * editor's changes, then updates the manager and hierarchy and reloads the views. The loading and
 * saving flags keep the document's own changes from triggering reloads.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
	internal class DbObjectDocument : ConnectedDocument, IDbObjectDocument
	{

		public DbObjectDocument(IDatabaseProviderObjectFactory factory, IHierarchy hierarchy, INode item, string initialView) :
			base(factory, hierarchy, item, initialView)
		{
			if (initialView == null || initialView == "")
				initialView = ConfigRes.Design;

			// The three handlers are built once and kept in fields so that Initialize and Dispose
			// can detach exactly the instances they attached.
			nodeChangedHandler = new NodeEventHandler(this.Node_ChildChanged);
			nodeDeletedHandler = new NodeEventHandler(this.Node_ChildDeleted);
			objectRenamedHandler = new DbObjectRenamedEventHandler(this.DbObject_Renamed);
		}

		public override void Dispose()
		{
			currentObject = null;
			if (objectHierarchy != null)
			{
				objectHierarchy.NodeChanged -= nodeChangedHandler;
				objectHierarchy.NodeDeleted -= nodeDeletedHandler;
			}
			if (objectManager != null)
				objectManager.DbObjectRenamed -= objectRenamedHandler;
			base.Dispose();
		}

		public IHierarchy DbObjectHierarchy 
		{
			get { return objectHierarchy; }
		}

		public override string Moniker 
		{
			get { return objectMoniker; }
		}

		public bool Invalid
		{

			get
			{
				return invalid;
			}
			set
			{
				invalid = value;
			}
		}

		/// <summary>
		/// On first use the base getter is relied on to create the executor and fill the
		/// sqlExecutor field. The next line then sets that executor to PL/SQL, after its error
		/// provider has been cleared; later reads just return it.
		/// </summary>
		public override SqlExecutor SqlExecutor
		{
			get
			{
				if (sqlExecutor == null)
				{
					base.SqlExecutor.ErrorProvider = null;
					sqlExecutor.SqlType = SqlType.PlSql;
				}

				return base.SqlExecutor;
			}
		}

		/// <summary>
		/// Pinned when the general option is on. For a DbSourceObject, the source-object option
		/// alone is also enough, e.g. general off and source on pins a DbSourceObject but nothing
		/// else.
		/// </summary>
		private bool IsPinnedByDefault
		{
			get
			{
				bool pinDoc = (bool)ServiceManager.Options.GetValue("PinDocumentByDefault");
				if (currentObject is DbSourceObject)
					return pinDoc || (bool)ServiceManager.Options.GetValue("PinDocumentDbSourceObject");
				else
					return pinDoc;			
			}
		}

		/// <summary>
		/// A second or later call, recognised by objectId already being set, reloads the document
		/// in place: existing views are reused, and pinning and icon are left alone. Before unsaved
		/// edits are reloaded the user is asked to save, and Cancel is offered only when the
		/// document isn't being debugged.
		/// </summary>
		public virtual void Initialize(IHierarchy dbObjectHierarchy, IDbObject dbObject)
		{
			IsReloading = objectId != null;
			try
			{
				firstTextViewOpen = true;
				if (isReloading && Modified)
				{
					int result = 0;
					if (ServiceManager.Debugger.IsDocumentDebugging(objectMoniker))
					{
						result = ServiceManager.Messages.ShowCustomMessage(null, string.Format(SR.ObjectModification, Name), ServiceManager.Messages.DefaultCaption, new string[2]{GlossaryRes.YesButton, GlossaryRes.NoButton}, 0, 1, MessageBoxIcon.Question);
					}
					else
					{
						result = ServiceManager.Messages.ShowCustomMessage(null, string.Format(SR.ObjectModification, Name), ServiceManager.Messages.DefaultCaption, new string[3]{GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton}, 0, 2, MessageBoxIcon.Question);
					}
					// 0 is Yes: save, and stop unless the save succeeded or a debug session holds
					// the document. 1 is No and carries on, dropping the edits. -1 and 2 (closed
					// or Cancel) leave everything as it is.
					switch (result)
					{
						case 0:
							if (!ServiceManager.Documents.SaveDocument(this, false, null) && !ServiceManager.Debugger.IsDocumentDebugging(objectMoniker))
							{
								return;
							}
							break;
						case -1:
						case 2:
							return;
					}
				}

				// Invalid or not-yet-created objects aren't described. Otherwise only the General
				// part is fetched, unless the text view is showing; then the full description is
				// loaded and firstTextViewOpen is cleared so OnActiveViewChanging won't repeat it.
				if (!invalid && !((DbObject)dbObject).IsNotCreated)
				{
					//Describe the object
					if (currentView != null && currentView.Control == textEditor)
					{
						dbObject.Describe(false);
						firstTextViewOpen = false;
					}
					else
						((DbObject)dbObject).PartialDescribe(false, "General");
				}

				Modified = false;
				if (objectHierarchy != null)
				{
					// Detaching from the previous hierarchy first keeps repeated calls from
					// subscribing twice.
					objectHierarchy.NodeChanged -= nodeChangedHandler;
					objectHierarchy.NodeDeleted -= nodeDeletedHandler;
				}

				objectHierarchy = (HierarchyBase)dbObjectHierarchy;
				dbObjectHierarchy.NodeChanged += nodeChangedHandler;
				dbObjectHierarchy.NodeDeleted += nodeDeletedHandler;

				currentObject = dbObject as DbObject;
				DataConnectionSupport conSup = (DataConnectionSupport)dbObject.ConnectionSupport;
				ConnectionSupport = conSup;
				//Set db object manager and subscribe to their events
				if (objectManager != null)
					objectManager.DbObjectRenamed -= objectRenamedHandler;
				objectManager = (DbObjectManager)conSup.DbObjectManager;
				objectManager.DbObjectRenamed += objectRenamedHandler;
				// objectId is the key for the live object in the manager and for matching
				// hierarchy and rename events. It is built here without an owner type.
				objectId = objectManager.GetObjectId(dbObject.GetType(), dbObject.FullName, null);

				UpdateDocumentProperties(dbObject as DbObject);
				OnReload();

				//Init properties
				IsNew = ((DbObject)dbObject).IsNotCreated;
				// Pin state and tab icon are set on the first open only. Uncreated objects take
				// the icon for their type; created ones take the icon of a freshly built node.
				if (!isReloading)
				{
					IsPinned = IsPinnedByDefault;
					DbObjectNodeFactory fact = ((DataConnectionSupport)dbObject.ConnectionSupport).DbObjectNodeFactory;
					if (((DbObject)dbObject).IsNotCreated)
						ImageId = fact.GetNodeImageIndex(dbObject.ObjectType);
					else
					{
						INode newNode = fact.CreateNode(dbObject);
						ImageId = newNode.IconIndex;
					}
				}
				//Init editor
				if (objectEditor == null)
				{
					// The editor is created once per document. On reload its Changed handler is
					// detached instead and reattached below, so it fires once per change.
					IDbObjectEditorFactory editorFact = (IDbObjectEditorFactory)dbObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
					objectEditor = (DbObjectEditor)editorFact.CreateEditor(dbObject.ObjectType);
				}
				else
					objectEditor.DbObjectChanged -= new EventHandler(this.DbObjectEvent_Changed);

				DocumentView designView = null;

				if (objectEditor != null)
				{
					if (!isReloading)
					{
						designView = new DocumentView(ConfigRes.Design, SR.Design, ServiceManager.Commands.Contexts[objectEditor.ContextName], string.Empty, 1304, 1404);
						designView.Control = objectEditor;
						designView.Visible = true;
					}
					// An invalid object still gets a design view, but its editor isn't
					// initialized.
					if (!invalid)
						objectEditor.Initialize(dbObject, this);

					objectEditor.DbObjectChanged += new EventHandler(this.DbObjectEvent_Changed);
				}

				DocumentView textView = null;
				// The data view exists only for tables and only while allowDataViewForTable is
				// true. On first open its control is built only if it starts visible; the rows are
				// fetched later, once the view is active.
				DocumentView dataView = null;

				//Text view
				if (isReloading)
					textView = (DocumentView)Views[ConfigRes.Text];
				else
					textView = new DocumentView(ConfigRes.Text, GlossaryRes.Text, null, string.Empty, 1300, 1400);
				CreateViewControl(textView);

				//dataview
				if (((IDbObject)DbObject) is IDbTable && allowDataViewForTable)
				{
					if (isReloading)
						dataView = (DocumentView)Views[ConfigRes.Data];
					else
					{
						dataView = new DocumentView(ConfigRes.Data, GlossaryRes.Data, ServiceManager.Commands.Contexts[ConfigRes.DataContext], string.Empty, 1302, 1402);
						dataView.Visible = (bool)ServiceManager.Options.GetValue("ShowTableDataView") || initialView == ConfigRes.Data;
						if (dataView.Visible)
						{
							CreateViewControl(dataView);
							dataViewNeedsUpdate = true;
						}
					}
				}

				(textEditor.Parser as SqlSyntaxParser).DocumentMoniker = Moniker;
				// Source objects get an editable text view holding their source, placed first.
				// Other objects get a read-only DDL text with code completion off and the design
				// view first. On reload their text is refreshed only if it is the current view,
				// and the data view is refreshed as well.
				if (currentObject is DbSourceObject)
				{
					textModifiedByUser = Modified;
					DoLoadObjectInText(dbObject, false);

					if (!isReloading)
					{
						views.Add(textView);
					}
					if (designView != null)
						views.Add(designView);
				}
				else
				{
					(textEditor.Parser as SqlSyntaxParser).Options &= ~SyntaxOptions.CodeCompletion;
					textEditor.ReadOnly = true;
					if (!isReloading)
					{
						views.Add(designView);
						views.Add(textView);
						if (dataView != null)
							views.Add(dataView);
					}
					else
					{
						if (currentView == textView)
							DoLoadObjectInText(dbObject, false);
						DoUpdateDataView(currentObject);
					}
				}
				// After a reload the debugger's breakpoint markers are created again in the text
				// editor.
				if (isReloading)
					if (textEditor != null)
						ServiceManager.Debugger.Breakpoints.CreateMarkers(textEditor, this);
			}
			finally
			{
				// Resets the reload flag even when a prompt above returned early.
				IsReloading = false;
			}
			// Source objects and triggers get a code command bar context on the text view; other
			// objects keep the one the view was created with.
			if (currentObject is DbSourceObject)
				(views[ConfigRes.Text] as DocumentView).CommandBarContext = ServiceManager.Commands.Contexts[ConfigRes.CodeContext];
			else if (currentObject is DbTrigger)
				(views[ConfigRes.Text] as DocumentView).CommandBarContext = ServiceManager.Commands.Contexts[ConfigRes.CodeObjectContext];
		}

		public override void OnActivate()
		{
			base.OnActivate();
			if (objectEditor != null && !invalid)
				objectEditor.Visible = true;
		}

		/// <summary>
		/// Text edits must be resolved before switching to the design view. If the document isn't
		/// Modified, the text is reloaded silently. Otherwise Yes saves and cancels the switch if
		/// the save fails, No reloads text and editor from the object, and Cancel stays put. The
		/// first switch to the text view instead triggers one full describe.
		/// </summary>
		public override void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
			if (view.Control == objectEditor)
			{
				if (textModifiedByUser)
				{
					int result;
					if (!Modified)
						result = 1;
					else
						result = ServiceManager.Messages.ShowCustomMessage(null, SR.ObjectTextModified, ServiceManager.Messages.DefaultCaption, new string[3]{GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton}, 0, 2, MessageBoxIcon.Question);
					if (result == 0)
					{
						cancel = !ServiceManager.Documents.SaveDocument(this, false, null);
					}
					else if (result == 1)
					{
						// The text editor's own modified flag is captured before the document flag
						// is cleared, and restored afterwards.
						bool flag = textEditor.Modified;

						DoLoadObjectInText(DbObject, true);
						objectEditor.Reload(currentObject);
						Modified = false;
						if (flag)
							textEditor.Modified = true;
					}
					else
						cancel = true;
				}
			}
			else if (!invalid && !IsNew && objectEditor != null && view.Control == textEditor && firstTextViewOpen)
			{
				objectEditor.FullDescribeObject();
				firstTextViewOpen = false;
			}
		}

		/// <summary>
		/// Brings the newly active view up to date from the editor. The loading flag, which
		/// Node_ChildChanged checks, is held during the refresh so hierarchy notifications raised
		/// meanwhile don't start a reload.
		/// </summary>
		public override void OnActiveViewChanged(IDocumentView view)
		{
			currentView = view;
			if (!invalid)
			{
				if (view.Control == objectEditor)
				{
					objectEditor.UpdateSelectedObject();
				}
				else if (objectEditor != null)
				{
					loading = true;
					try
					{
						if (view.Name == ConfigRes.Text)
						{
							// Shows DDL for the editor's current, possibly unsaved, state. For a
							// source object the editor text is replaced only when it is editable
							// and differs from the object's source text.
							string s = objectEditor.GetCurrentDdlText();
							if (sqlFormatter != null)
								s = sqlFormatter.FormatText(s);
							if (objectEditor.LocalObject is DbSourceObject)
							{
								if (!textEditor.ReadOnly && ((DbSourceObject)objectEditor.LocalObject).SourceText != textEditor.Text)
									textEditor.ReplaceText(new Point(0, 0), new Point(s.Length, s.Length), s);
							}
							else
								Text = s;
						}
						else if (view.Name == ConfigRes.Data)
						{
							// The data control is built on first activation, and its rows are
							// queried only if they are marked stale.
							CreateViewControl(view);
							if (dataViewNeedsUpdate)
								DoUpdateDataView(currentObject);
						}
					}
					finally
					{
						loading = false;
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when unmodified and refuses while the hierarchy is refreshing. The saving
		/// flag makes IsNeedReload answer false, so hierarchy events caused by this save don't
		/// prompt a reload.
		/// </summary>
		public override void OnSave(string fileName)
		{
			if (!Modified)
				return;

			if (ConnectionSupport.Hierarchy.IsRefreshing)
				throw new DbToolsException(SR.OperationsConflict);

			ServiceManager.ErrorList.RemoveErrors(this);
			saving = true;
			try
			{

				bool relocateNode = true;

				//Cast
				DbObject dbObject = (DbObject)DbObject;

				string oldFullName = dbObject.FullName;
				string oldName = dbObject.Name;

				// The text path is taken only when a source object is saved from the text view;
				// otherwise the design editor's changes are applied.
				bool isSource = dbObject is DbSourceObject && Window.ActiveView.Control == textEditor;		//This is SourceObject document in form of text
				if (isSource)		//types that are editable in SourceObject document in form of text
				{
					//save SourceObject document in form of text

					DbSourceObject newSrcObject = (DbSourceObject)dbObject.Clone();
					// The clone is described from the database if it exists and is given the
					// edited text. Its properties are copied back to dbObject only after
					// SaveSourceObject returns without throwing.
					if (!((DbObject)dbObject).IsNotCreated)
						newSrcObject.Describe(true);	//Describe it to have all properties retrieved from database

					newSrcObject.SourceText = Text;

					SqlExecutor sqlExecutor = (SqlExecutor)factory.CreateObject("SqlExecutor");
					sqlExecutor.ActivateOutput = false;		//Deactivate output
					sqlExecutor.SqlType = SqlType.PlSql;
					sqlExecutor.ErrorProvider = this;
					sqlExecutor.Name = newSrcObject.FullName;
					sqlExecutor.Moniker = Moniker;
					sqlExecutor.ConnectionSupport = ConnectionSupport;

					MiscUtils.AddSqlToOutput(newSrcObject, string.Empty, false);

					ServiceManager.Wait.Start();
					try
					{
						sqlExecutor.SaveSourceObject(newSrcObject.GetDdlText(null), newSrcObject.IsNotCreated ? null : dbObject);
					}
					finally
					{
						ServiceManager.Wait.Stop();
						MiscUtils.AddSqlToOutput(null, string.Format(StringsRes.DbObjectDocument_SavingObjectDone, newSrcObject.FullName), false);
					}

					newSrcObject.OnSave();					//Raise OnSave event

					newSrcObject.CopyTo(dbObject);		//Copies all properties
					DoLoadObjectInText(dbObject, true, oldName);
				}
				else if (objectEditor.ConfirmApplyChanges())
				{
					// If the editor doesn't confirm, the method returns with the document still
					// Modified. ApplyChanges' result decides whether the node and views are
					// refreshed below.
					relocateNode = objectEditor.ApplyChanges();
					DoLoadObjectInText(dbObject, relocateNode, oldName);
				}
				else
					return;

				// A newly created object is marked created in both the document's and the editor's
				// copies. Its entry under the old id is replaced in the manager. It gets a
				// hierarchy node, which is selected, when the connection supports schemas or the
				// owner is the connection's database.
				if (dbObject.IsNotCreated)
				{
					dbObject.IsNotCreated = false;
					if (objectEditor != null)
						objectEditor.LocalObject.IsNotCreated = false;
					//Remove not created foreign pointer to old object, that is now created
					IDbObject oldObject = (IDbObject)objectManager.GetObject(objectId);
					if (oldObject != null)
						objectManager.RemoveObject(oldObject);

					objectManager.AddObject(dbObject);
					if (dbObject.ConnectionSupport.SchemaType != SchemaType.NotSupported || dbObject.Owner == ((DataConnectionSupport)dbObject.ConnectionSupport).Database)
					{
						INode newNode = objectHierarchy.AddObject(dbObject);
						ServiceManager.Explorer.HierarchyWindow.SelectNode(newNode, true);
					}
				}
				else if (relocateNode)
				{
					//Object was renamed (also recent objects must be renamed)
					if (oldFullName != dbObject.FullName)
						objectManager.RenameObject(dbObject, dbObject.FullName);
					// ModifyObject runs with loading set, so Node_ChildChanged skips the change
					// this save itself causes.
					loading = true;
					try
					{
						objectHierarchy.ModifyObject(dbObject);
					}
					finally
					{
						loading = false;
					}
				}
				IsNew = false;

				// Refreshes editor, text and data from the saved object. objectId is recomputed
				// because the full name it is built from may have changed.
				if (relocateNode)
				{
					DoLoadObject(dbObject);

					createErrorMarkers = true;
					if (!isSource)
						DoLoadObjectInText(dbObject, false);
					DoUpdateDataView(dbObject);

					//Recreate foreign pointer with its new id
					objectId = objectManager.GetObjectId(dbObject.GetType(), dbObject.FullName, null);

					UpdateDocumentProperties(dbObject);
					OnReload();
				}

				Modified = false;
			}
			finally
			{
				saving = false;
			}
		}

		/// <summary>
		/// In the design view, undo means reverting to the stored object, so it is available
		/// whenever the document is modified. Other views defer to the base undo.
		/// </summary>
		public override bool CanUndo
		{
			get
			{
				if (Window.ActiveView.Name == ConfigRes.Design)
					return Modified;
				else
					return base.CanUndo;
			}
		}

		public override void Undo()
		{
			DoUndo(false);
		}		

		/// <summary>
		/// With clearText true the revert happens whatever view is active: editor and text are
		/// reloaded from the database object and Modified is cleared. Errors go to
		/// ServiceManager.HandleException rather than being thrown.
		/// </summary>
		private void DoUndo(bool clearText)
		{
			LockWindowUpdate = true;
			try
			{
				if (Window != null && Window.ActiveView != null
					&& (Window.ActiveView.Name == ConfigRes.Design || clearText)
					)
				{
					IDbObject dbObject = DbObject;
					DoLoadObject(dbObject);
					DoLoadObjectInText(dbObject, true);
					Modified = false;
					OnReload();
				}
				else
					base.Undo();
			}
			catch (Exception x)
			{
				ServiceManager.HandleException(this, x);
			}
			finally
			{
				LockWindowUpdate = false;
			}
		}

		/// <summary>
		/// Re-initializes the editor from the current object. An editor that had no local object is
		/// also loaded and made visible at the end. Replaying OnActiveViewChanged, with the data
		/// view marked stale, refreshes whichever view is current.
		/// </summary>
		public void Reload()
		{
			DbObject dbObject = (DbObject)DbObject;
			if (objectEditor != null)
			{
				bool isEditorEmpty = objectEditor.LocalObject == null;
				try
				{
					objectEditor.Initialize(dbObject, this);
					if (isEditorEmpty)
						DoLoadObject(dbObject);

					if (!IsNew && currentView != null && currentView.Control == textEditor)
						objectEditor.FullDescribeObject();
					dataViewNeedsUpdate = true;
					OnActiveViewChanged(currentView);
				}
				finally
				{
					if (isEditorEmpty)
						objectEditor.Visible = true;
				}
			}
			else
				DoLoadObjectInText(dbObject, true);
			Modified = false;
			OnReload();
		}

		/// <summary>
		/// Queries only when the object exists and the data view is visible, built and active. In
		/// every other case the view is cleared if it has a control and marked stale, so the next
		/// activation fetches again.
		/// </summary>
		private void DoUpdateDataView(DbObject dbObject)
		{
			IDocumentView dataViewDocument = views[ConfigRes.Data];
			if (!dbObject.IsNotCreated && dataViewDocument != null && dataViewDocument.Visible && dataViewDocument.Control != null && Window.ActiveView == dataViewDocument)
			{
				((IDataView)dataViewDocument.Control).Clear();
				dataViewNeedsUpdate = false;
				StartExecution();
			}
			else
			{
				dataViewNeedsUpdate = true;
				if (dataViewDocument != null && dataViewDocument.Control != null)
					((IDataView)dataViewDocument.Control).Clear();
			}
		}

		private void DoLoadObject(IDbObject dbObject)
		{
			if (objectEditor != null)
			{
				objectEditor.Loading = true;
				objectEditor.Reload(dbObject);
				objectEditor.Loading = false;
			}
		}
		protected override bool CanShowData()
		{
			return !currentObject.IsNotCreated;
		}

		/// <summary>
		/// For the text editor, reuses an existing SqlSyntaxParser or creates one through the
		/// factory. Either way, its completion repository is pointed at the connection's completion
		/// provider.
		/// </summary>
		protected override void CreateViewControl(IDocumentView view)
		{
			base.CreateViewControl(view);

			if (textEditor != null && view.Control == textEditor)
			{
				SqlSyntaxParser parser = textEditor.Parser as SqlSyntaxParser;
				if (parser == null)
					parser = (SqlSyntaxParser)factory.CreateObject("SyntaxParser");
				((IDbCompletionRepository)parser.CompletionRepository).CodeCompletionProvider = (ConnectionSupport as DataConnectionSupport).CompletionProvider;
				textEditor.Parser = parser;
			}
		}

		/// <summary>
		/// Describes only the General part again, and only when relocateNode is true; this overload
		/// doesn't touch the text.
		/// </summary>
		private void DoLoadObjectInText(DbObject o, bool relocateNode, string oldName)
		{
			if (relocateNode)
				o.PartialDescribe(true, "General");
		}

		/// <summary>
		/// Compares objectId with an id built from the node object's type, its full name and, if it
		/// has an owner, the owner's type. Nodes not holding a DbObject never match.
		/// </summary>
		private bool IsNodeForThisObject(INode node)
		{
			if (node.NodeObject is DbObject)
			{
				Type ownerObjType = null;
				if (((DbObject)node.NodeObject).OwnerObject != null)
					ownerObjType = ((DbObject)node.NodeObject).OwnerObject.GetType();
				string nodeObjId = objectManager.GetObjectId(node.NodeObject.GetType(), ((DbObject)node.NodeObject).FullName, ownerObjType);
				return nodeObjId == objectId;
			}
			return false;
		}

		/// <summary>
		/// Fills the text view with the source text for source objects and with generated DDL for
		/// others. When reloadObject is set and the object exists, it is described again first.
		/// </summary>
		private void DoLoadObjectInText(IDbObject dbObject, bool reloadObject)
		{
			DbSourceObject dbSourceObject = dbObject as DbSourceObject;
			loading = true;
			try
			{
				if (reloadObject && !((DbObject)dbObject).IsNotCreated)
					dbObject.Describe(false);
				string s;
				if (dbSourceObject != null)
					s = dbSourceObject.SourceText;
				else
					s = dbObject.GetDdlText(null);
				if (sqlFormatter != null)
					s = sqlFormatter.FormatText(s);
				Text = s;
			}
			finally
			{
				loading = false;
			}
		}

		/// <summary>
		/// Objects that aren't stored procedures run the query built from ConfigRes.SelectAllFrom
		/// and the full name, only when the executor is idle; exceptions are traced, not thrown. A
		/// created stored procedure is executed after offering to save edits: Save saves, No runs
		/// without saving, Cancel throws OperationAbortedException.
		/// </summary>
		public override void StartExecution()
		{
			if (!invalid)
			{	
				DbStoredProcedure sp = currentObject as DbStoredProcedure;
				if (sp == null)
				{
					try
					{
						if (SqlExecutor.IsDone)
						{
							SqlExecutor.Name = this.Name;
							SqlExecutor.Moniker = Moniker;
							SqlExecutor.Sql = string.Format(ConfigRes.SelectAllFrom, currentObject.FullName);
							SqlExecutor.IsFragmentaryExecute = false;
							GetPaginalOptions();
							SqlExecutor.Invoke();
						}
					}
					catch (Exception x)
					{
						Tracer.WriteException(x);
					}
				}
				else if (!((DbObject)sp).IsNotCreated)
				{
					if (Modified)
					{
						int result = ServiceManager.Messages.ShowCustomMessage(null, SR.ExecuteSaveSuggestion, Application.SafeTopLevelCaptionFormat, new string[3]{SR.SaveButton, GlossaryRes.NoButton, SR.CancelButton}, 0, 2, MessageBoxIcon.Asterisk);
						if (result == 0)
							ServiceManager.Documents.SaveDocument(this, false, null);
						else if (result == 2)
							throw new OperationAbortedException();
					}
					SqlExecutor.ExecuteStoredProcedure(sp);
				}
			}
		}

		/// <summary>
		/// The window is notified only when the moniker actually changed and window updates aren't
		/// locked.
		/// </summary>
		protected virtual void UpdateDocumentProperties(DbObject dbObject)
		{
			Name = dbObject.FullName;
			string oldMoniker = this.objectMoniker;
			this.objectMoniker = DocumentUtils.GenerateObjectMoniker(dbObject);
			if (oldMoniker != objectMoniker && !LockWindowUpdate && Window != null)
				Window.OnDocumentStateChanged();
		}

		protected virtual void OnReload()
		{
		}

		/// <summary>
		/// Decides whether an outside change should reload the document: never during its own save,
		/// at once when unmodified, and by asking the user when there are edits.
		/// </summary>
		protected virtual bool IsNeedReload()
		{
			if (!saving)
			{
				if (Modified)
				{
					return ServiceManager.Messages.AskQuestionFormatted(null, SR.OutsideObjectModification, Name);
				}
				else
					return true;
			}
			return false;
		}

		private void DbObjectEvent_Changed(object sender, EventArgs e)
		{
			Modified = true;
		}

		/// <summary>
		/// clearText true makes DoUndo reload whatever view is active.
		/// </summary>
		private void Node_ChildChanged(object sender, NodeEventArgs e)
		{
			if (!loading && IsNodeForThisObject(e.Node) && IsNeedReload())
				DoUndo(true);
		}

		/// <summary>
		/// If the user keeps the document after the object was deleted, it turns into a
		/// not-yet-created object carrying the editor's local state. It is marked modified, so a
		/// save goes through OnSave's creation path.
		/// </summary>
		private void Node_ChildDeleted(object sender, NodeEventArgs e)
		{
			if (IsNodeForThisObject(e.Node))
			{
				if (ServiceManager.Messages.AskQuestionFormatted(null, SR.AskCloseOnDelete, Name))
					ServiceManager.Documents.CloseDocument(this, SaveChanges.No);
				else
				{
					IsNew = true;
					currentObject = e.Node.NodeObject as DbObject;
					currentObject.IsNotCreated = true;
					if (objectEditor != null)
					{
						objectEditor.LocalObject.IsNotCreated = true;
						objectEditor.LocalObject.CopyTo(currentObject);
					}
					Reload();
					Modified = true;
					Window.OnDocumentStateChanged();
				}
			}
		}

		/// <summary>
		/// Follows a rename of this object by switching to the new id and refreshing the name and
		/// moniker.
		/// </summary>
		private void DbObject_Renamed(object sender, DbObjectRenamedEventArgs e)
		{
			if (objectId == (string)e.OldId)
			{
				objectId = (string)e.NewId;
				UpdateDocumentProperties((DbObject)e.DbObject);
			}
		}

		public override bool Debuggable
		{
			get
			{
				return currentObject is DbStoredProcedure || DbObject is DbTrigger;
			}
		}
		public override bool CanLaunchDebug
		{

			get
			{
				return currentObject is DbStoredProcedure;
			}
		}

		/// <summary>
		/// For created objects, prefers the instance the manager holds under objectId. Falls back
		/// to currentObject when the object isn't created or the manager returns none.
		/// </summary>
		public IDbObject DbObject 
		{
			get
			{
				DbObject result = null;
				if (!currentObject.IsNotCreated)
					result = (DbObject)objectManager.GetObject(objectId);
				if (result == null)
					result = currentObject;
				return result;
			}
		}
		public bool IsPinned
		{
			get { return isPinned; }
			set 
			{
				isPinned = value;
			}
		}

		public bool IsReloading
		{
			get { return isReloading; }
			set 
			{
				isReloading = value;
			}
		}

		private DbObjectManager objectManager;
		private string objectMoniker;
		private DbObject currentObject;
		private DbObjectEditor objectEditor;
		protected bool saving;
		private NodeEventHandler nodeChangedHandler;
		private NodeEventHandler nodeDeletedHandler;
		private DbObjectRenamedEventHandler objectRenamedHandler;
		private HierarchyBase objectHierarchy;
		private bool invalid;
		private bool isPinned;
		private bool isReloading;
		/// <summary>
		/// Null until the first Initialize, which is how later calls recognise a reload.
		/// </summary>
		private string objectId = null;
		private IDocumentView currentView = null;
		/// <summary>
		/// Set when the data view must fetch its rows again the next time it becomes active.
		/// </summary>
		private bool dataViewNeedsUpdate = false;

		protected bool allowDataViewForTable = true;

		/// <summary>
		/// When set, it formats every text the document puts into the text view.
		/// </summary>
		protected SqlFormatter sqlFormatter = null;
	}
}
