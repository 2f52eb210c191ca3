/*
 * Runs a DDL generation wizard: the user picks database objects, optionally sets DDL options, and
 * then a script is generated and written into a SQL editor document. Setting ConnectionSupport
 * opens the connection and creates the generator, so it must happen before SetInitialNode, Execute
 * or Abort. Pages are created on demand in GetNextPage and cached in a list addressed by a shared
 * index, which GetPrevPage walks back through. Execute groups the selected nodes by owner and
 * type, passes each group to the generator, then appends the script to the active SQL document or
 * to a new one. Generator progress is relayed through the Progress event.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.DbObjects;
using System.Collections.Generic;
using System.Linq;

namespace JallaRel.DbTools.Wizards.Ddl
{
	internal class DdlWizard : IWizard
	{
		#region Private Fields
		private IDataConnectionSupport dataConnection;
		/// <summary>
		/// None means no schema type has been chosen yet; the ConnectionSupport setter and
		/// SetInitialNode can replace it.
		/// </summary>
		private SchemaType schemaType = SchemaType.None;
		private string optionGroupName;
		private IOptionGroup options = null;
		private bool hideOptionsPage = false;
		protected bool usePartialDescribe = false;
		private string name = SR.DdlWizard_NameText;
		private ArrayList pages = new ArrayList(3);
		/// <summary>
		/// Starts at -1, so the first GetNextPage call increments it to 0 and creates the first
		/// page.
		/// </summary>
		private int pageIndex = -1;
		/// <summary>
		/// When set, leaving the current page discards every cached page after it, so later pages
		/// are rebuilt on the next forward step.
		/// </summary>
		private bool changeSequence = false;
		private ArrayList nodes = new ArrayList();
		private bool keepName = true;
		private bool waitAsyncOperation = false;
		private IDdlGenerator generator = null;
		private bool aborting = false;
		#endregion

		#region Properties
		public string Caption
		{
			get { return name + " - [" + dataConnection.DataConnection.Name + "]"; }
		}

		public bool ChangeSequence
		{
			get { return changeSequence; }
			set { changeSequence = value; }
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get { return dataConnection; }
			// A connection reporting All is narrowed to Own, and the new generator's
			// ObjectProcessed event is wired to OnProgress.
			set
			{
				dataConnection = value;
				schemaType = dataConnection.SchemaType;
				if (schemaType == SchemaType.All)
					schemaType = SchemaType.Own;
				dataConnection.Open();
				generator = (IDdlGenerator)dataConnection.Factory.CreateObject("DdlGenerator");
				generator.ConnectionSupport = dataConnection;
				generator.AnalyseDependencies = true;
				generator.ObjectProcessed += new ObjectProcessedEventHandler(OnProgress);
			}
		}

		public string Name
		{
			get { return name; }
		}

		public ArrayList Nodes
		{
			get { return nodes; }
		}

		public bool WaitAsyncOperation
		{
			get { return waitAsyncOperation; }
			set { waitAsyncOperation = value; }
		}

		public bool UsePartialDescribe
		{
			get { return usePartialDescribe; }
			set { usePartialDescribe = value; }
		}

		public SchemaType SchemaType
		{
			get { return schemaType; }
			set { schemaType = value; }
		}

		public string OptionGroupName
		{
			get { return optionGroupName; }
		}

		public IOptionGroup OptionGroup
		{
			get
			{
				// Looked up once by OptionGroupName, then cached until replaced through the
				// setter.
				if (options == null)
					options = ServiceManager.Options.GetOptionGroup(this.OptionGroupName);
				return options;
			}
			set { options = value; }
		}

		public bool NeedShowWizard
		{
			get
			{
				// The wizard is needed unless exactly one database object is selected and the
				// global ShowDdlOptions value is false.
				return !SingleObjectSelected || (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions");
			}
		}

		private bool SingleObjectSelected
		{
			get { return nodes.Count == 1 &&
				nodes[0] is DbObjectNode; }
		}
		#endregion

		#region Public Methods

		public DdlWizard(string optionGroupName)
			: this(optionGroupName, false)
		{
		}

		public DdlWizard(string optionGroupName, bool hideOptionsPage)
		{
			this.optionGroupName = optionGroupName;
			this.hideOptionsPage = hideOptionsPage;
		}

		public void Dispose()
		{
			foreach (IWizardPage page in pages)
				((UserControl)page).Dispose();
			pages.Clear();
		}

		/// <summary>
		/// Only the first node is kept, and only while the list is empty; the schema type becomes
		/// Own when that object's owner differs from the connection's database.
		/// </summary>
		public void SetInitialNode(INode node)
		{
			if (node != null && nodes.Count == 0)
				nodes.Add(node);
			if (schemaType == SchemaType.None)
			{
				if (node is DbObjectNode)
				{
					IDbObject o = (IDbObject)node.NodeObject;
					if (ConnectionSupport.Database != o.Owner)
						schemaType = SchemaType.Own;
				}
			}
		}

		/// <summary>
		/// Example: on the first call with a null page, pageIndex goes from -1 to 0, which equals
		/// the empty list's count, so a page is created and cached. If no page follows the current
		/// one (the progress page), the index is stepped back and null is returned.
		/// </summary>
		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				// State is saved before the page-order check, so the next page loads values that
				// include this page's input.
				currentPage.SaveState(this);
				if (!PassNext(currentPage))
					return null;
				ClearPasses(currentPage);
			}

			IWizardPage nextPage = null;
			if (++pageIndex == pages.Count)
			{
				if (currentPage == null)
				{
					if (SingleObjectSelected && !hideOptionsPage)
						nextPage = new DdlOptionsPage();
					else
						nextPage = new DdlObjectPage();
				}
				else if (currentPage is DdlObjectPage)
				{
					if ((bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions")
						&& !hideOptionsPage)
						nextPage = new DdlOptionsPage();
					else
						nextPage = new DdlProgressPage();
				}
				else if (currentPage is DdlOptionsPage)
				{
					nextPage = new DdlProgressPage();
				}

				if (nextPage != null)
					pages.Add(nextPage);
				else
					--pageIndex;
			}
			else if (pageIndex < pages.Count)
			{
				nextPage = (IWizardPage)pages[pageIndex];
			}
			else
			{
				throw new IndexOutOfRangeException();
			}

			if (nextPage != null)
				nextPage.LoadState(this);

			return nextPage;
		}

		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				ClearPasses(currentPage);
			}

			IWizardPage prevPage = null;
			// From index 0 there is normally no previous page and null is returned; any index
			// outside the list throws.
			if (pageIndex > 0 && pageIndex < pages.Count)
			{
				prevPage = (IWizardPage)pages[--pageIndex];
			}
			else if (pageIndex != 0)
			{
				throw new IndexOutOfRangeException();
			}

			// The options page can be first when a single object was selected. Example: the
			// options page sits at index 0; going back inserts a new object page at index 0 and
			// moves the options page to 1.
			if (prevPage == null && currentPage is DdlOptionsPage)
			{
				prevPage = new DdlObjectPage();
				pages.Insert(pageIndex, prevPage);
			}

			if (prevPage != null)
				prevPage.LoadState(this);

			return prevPage;
		}

		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceStep step = UISequenceStep.Interior;

			string nextButtonText = SR.DdlWizard_NextText;

			if (currentPage is DdlObjectPage)
			{
				step = UISequenceStep.First;
				// The name flag is cleared on the first visit to the object page, so this block
				// runs only once.
				if (keepName)
				{
					if (nodes.Count > 0 && nodes[0] is DbObjectNode && !(currentPage is DdlObjectPage))
						step |= UISequenceStep.Skip;
					keepName = false;
				}
				// When options will not be shown, the object page is the last page before
				// execution and its button starts generation.
				if (!(bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "ShowDdlOptions")
					 || hideOptionsPage)
				{
					step |= UISequenceStep.BeforeExecute;
					nextButtonText = SR.DdlWizard_StartText;
				}
			}
			else if (currentPage is DdlOptionsPage)
			{
				step = UISequenceStep.Interior | UISequenceStep.BeforeExecute;
				// A lone Database object makes the options page the first step, and an empty
				// selection makes input required.
				if (nodes.Count == 1 && nodes[0] is DbObjectNode
					 && ((DbObject)((INode)nodes[0]).NodeObject).ObjectType == "Database")
				{
					step |= UISequenceStep.First;
				}
				else if (nodes.Count == 0)
					step |= UISequenceStep.RequiredInput;
				nextButtonText = SR.DdlWizard_StartText;
			}
			else if (currentPage is DdlProgressPage)
			{
				step = UISequenceStep.Progress | UISequenceStep.CanAbort | UISequenceStep.Finish;
			}

			// Hold is added on any page while an asynchronous operation is pending.
			if (waitAsyncOperation)
			{
				step |= UISequenceStep.Hold;
			}

			UISequenceState state;
			state.Step = step;
			state.NextButtonText = nextButtonText;

			return state;
		}

		public void Abort()
		{
			aborting = true;
			generator.Abort();
		}

		public void Execute()
		{
			ServiceManager.Wait.Start();
			try
			{
				ArrayList objects = new ArrayList();
				string owner = string.Empty, type = string.Empty;
				bool first = true;

				// Each pass takes the first node's owner and type and removes every node that
				// matches both, so the selection is emptied. Example: TABLE A, VIEW B and TABLE C,
				// all with the same owner, produce the group A, C and then the group B.
				while (nodes.Count > 0)
				{
					owner = string.Empty;
					type = string.Empty;
					first = true;

					for (int i = 0; i < nodes.Count; ++i)
					{
						IDbObject obj = ((INode)nodes[i]).NodeObject as IDbObject;
						// Dependency nodes are unwrapped so their target object is what gets
						// grouped and generated.
						if (obj is DbDependency)
							obj = ((DbDependency)obj).DbObject;
						if (first)
						{
							type = obj.ObjectType;
							owner = obj.Owner;
							first = false;
						}
						if (obj.ObjectType == type && obj.Owner == owner)
						{
							objects.Add(obj);
							// Decrementing i after RemoveAt keeps the loop from skipping the node
							// that shifts into the removed slot.
							nodes.RemoveAt(i--);
						}
					}

					IDbObject[] objList = new IDbObject[objects.Count];
					objects.CopyTo(objList);
					generator.AddObjectInfo(owner, type, objList);
					objects.Clear();
				}

				// The schema type and options are applied only after every object group has been
				// added and before generation starts.
				generator.SchemaType = schemaType;
				generator.Options = this.OptionGroup;

				IDdlCollection ddlCollection = generator.GenerateDDL();

				// Abort
				if (ddlCollection == null || aborting)
					return;

				// Write DDL
				IDocument document = null;
				string ddl = ddlCollection.Script;
				// The active document is used only when this option is on and that document is a
				// SqlDocument; otherwise a new document is created.
				if ((bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "AppendDdlToActiveDocument"))
					document = ServiceManager.Documents.ActiveDocument as SqlDocument;

				if (document != null)
				{
					document.Window.ActiveView = document.Views[ConfigRes.Text];
					ITextEditor textEditor = (ITextEditor)document.Window.ActiveView.Control;
					// The "/" separator is added only when the editor already has text and the new
					// script is not empty.
					if (!textEditor.IsEmpty && ddl.Length > 0)
						ddl = Environment.NewLine + "/" + Environment.NewLine + Environment.NewLine + ddl;
				}
				else
				{
					document = CreateSqlDocument();
				}
				AppendTextToDocument(document, ddl);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}
		#endregion

		/// <summary>
		/// Removes every cached page after the current one and resets the flag, so the page
		/// sequence can be rebuilt.
		/// </summary>
		private void ClearPasses(IWizardPage currentPage)
		{
			if (changeSequence)
			{
				int pageIndex = pages.IndexOf(currentPage);
				pages.RemoveRange(pageIndex + 1, pages.Count - pageIndex - 1);
				changeSequence = false;
			}
		}

		private bool PassNext(IWizardPage page)
		{
			return true;
		}

		/// <summary>
		/// Creates a text SQL document bound to the connection's provider and opens a window for
		/// it.
		/// </summary>
		private IDocument CreateSqlDocument()
		{
			IDocument doc = ServiceManager.Documents.CreateDocument(
				DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Text),
				ServiceManager.Providers[ConnectionSupport.Provider].Guid,
				ConfigRes.Text, true, null, null);
			ServiceManager.Windows.CreateDocumentWindow(doc);
			return doc;
		}

		private void AppendTextToDocument(IDocument document, string text)
		{
			ITextEditor editor = document.Window.ActiveView.Control as ITextEditor;
			int lineCount = editor.GetProperty(TextEditorProperty.LineCount);
			editor.Append(text);
			if (lineCount == 1)
				lineCount--;
			editor.CaretPosition = new Point(0, lineCount);
			document.Window.Activate();
			document.Modified = true;
		}

		private void OnProgress(string objectOwner, string objectName,
			string objectType, string objectText, int position, int total, int operation)
		{
			if (Progress != null)
			{
				// Reports "owner.name" as the item name, or an empty string when there is no
				// owner.
				string name = objectOwner == string.Empty ? string.Empty : (objectOwner + "." + objectName);
				Progress(this, new WizardProgressEventArgs(position, name));
			}
		}

		public event WizardProgressEventHandler Progress;
	}
}
