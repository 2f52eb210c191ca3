/*
 * Keeps a text file as a document that an editor control shows and edits. The editor is created
 * when a view needs a control, and the private Text property goes to the editor when it exists and
 * to a field otherwise. Text set by code is fenced with bEditorTextChange so that it does not mark
 * the document modified, while user edits do. XmlTextDocument only changes the editor kind and the
 * icon.
 */
using System;
using System.IO;
using System.Text;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class TextDocument: Document
	{
		#region Private Fields
		ITextEditor editor = null;
		/// <summary>
		/// True while code sets the editor text, so that OnEditorTextChanged ignores that change.
		/// </summary>
		bool bEditorTextChange = false;
		string text;
		#endregion

		public TextDocument(string fileName, IHierarchy hierarchy, INode item)
			: base(hierarchy, item, ConfigRes.Text)
		{
			this.fileName = fileName;
			Name = Path.GetFileName(fileName);
			views.Add(new DocumentView(ConfigRes.Text/*type=editor*/, GlossaryRes.Text, ServiceManager.Commands.Contexts[ConfigRes.TextContext], 
				string.Empty, 1300, 1400));
			
			// Creates the editor during construction; EditorType is virtual, so a subclass's
			// editor kind already applies here.
			UpdateView((DocumentView)views[ConfigRes.Text]);
		}

		#region Public Properties
		public override bool CanRedo
		{
			get
			{
				return (editor != null && editor.CanRedo);
			}
		}

		public override bool CanUndo
		{
			get
			{
				return (editor != null && editor.CanUndo);
			}
		}

		public override int ImageId
		{
			get
			{
				// The extension check is case-sensitive, so a .TXT file gets the other icon.
				if(Path.GetExtension(fileName) == ".txt")
					return 139;
				else
					return 134;
			}
		}
		#endregion

		public override bool Modified
		{
			set
			{
				base.Modified = value;
				// Marking the document modified notifies the document service; clearing the flag
				// also clears the editor's own flag.
				if(value)
					ServiceManager.Documents.OnDocumentChanged(new DocumentEventArgs(this));
				else if(editor != null)
					editor.Modified = false;
			}
		}

		protected virtual string EditorType
		{
			get
			{
				return "TextEditor";
			}
		}
		
		private string Text
		{
			get
			{
				if(editor != null)
					return editor.Text;
				else
					return this.text;
			}
			set
			{		
				if(editor != null)
					editor.Text = value;
				else
					this.text = value;
			}
		}
		#region Public Methods
		public override bool Load(string fileName)
		{
			try
			{
				this.fileName = fileName;
				Name = Path.GetFileName(fileName);
				StreamReader reader = new StreamReader(fileName, Encoding.Default);
				if(reader!=null)
				{
					string fileText = reader.ReadToEnd();
					reader.Close();
					// When CanOpenText rejects the text, this returns false before the text, the
					// read-only state and the modified flag are set.
					if(CanOpenText(fileText)==false)
						return false;
					bEditorTextChange = true;
					Text = fileText;
					bEditorTextChange = false;
				}
				isNew = false;
				// Read-only follows the file's attribute.
				ReadOnly = File.Exists(fileName) && ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0);
				Modified = false;
				return true;
			}
			catch(Exception exp)
			{
				ServiceManager.Messages.ShowError(null, exp);
				return false;
			}
		}

		public override void OnSave(string fileName)
		{
			// An empty or null name saves to the current file.
			if(fileName == "" || fileName ==null)
				fileName = this.fileName;
			StreamWriter writer = new StreamWriter(fileName, false, Encoding.Default);
			try
			{
				writer.Write(Text);
				writer.Flush();
			}
			finally
			{
				writer.Close();
			}
			isNew = false;
			if(fileName != this.fileName)
			{
				this.fileName = fileName;
				name = Path.GetFileName(fileName);
				// When the file is saved under a new name with no unsaved changes, the window is
				// told directly so that it shows the new name.
				if(!Modified && Window != null)
				{
					Window.OnDocumentStateChanged();
				}
			}
			Modified = false;
		}

		public override void Undo()
		{
			editor.Undo();
			if(editor.CanUndo)
				Modified = true;
			else
			{
				// With no more undo steps the document counts as unchanged, except for a new
				// document that the current project lists by moniker, which stays modified.
				if(!isNew || ServiceManager.ProjectManager.CurrentProject == null 
					|| ServiceManager.ProjectManager.CurrentProject.GetFileByMoniker(Moniker, false) == null)
					Modified = false;
			}
		}

		public override void Redo()
		{
			editor.Redo();
		}
		public override void OpenView(IDocumentView view)
		{
			if(view.Control == null)
				UpdateView(view);
			base.OpenView (view);
		}
		#endregion Public Methods
	
		#region Private Methods
		private void UpdateView(IDocumentView view)
		{
			if(view.Control == null)
			{
				editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(EditorType);
				editor.TextChanged += new EventHandler(OnEditorTextChanged);
				((DocumentView)view).Control = (System.Windows.Forms.Control)editor;
				editor.Document = this;
				bEditorTextChange = true;
				editor.Text = Text;
				bEditorTextChange = false;
			}
			view.Visible = true;
		}

		private void OnModified()
		{
			// Reached from editor text changes; it notifies the window only for new or empty
			// documents.
			if(isNew || editor.IsEmpty)
				Window.OnDocumentStateChanged();
		}
		#endregion Private Methods

		#region Event Handing
		void OnActivate(object sender, EventArgs e)
		{
			if(Window != null)
				((IWindow)Window).SelectedObject = null;
		}

		void OnEditorTextChanged(object sender, EventArgs e)
		{
			if(!bEditorTextChange)
			{
				Modified = true;
				OnModified();
			}
		}
		#endregion
	}	

	class XmlTextDocument : TextDocument
	{
		public XmlTextDocument(string moniker, IHierarchy hierarchy, INode item): base(moniker, hierarchy, item)
		{
		}

		protected override string EditorType
		{
			get
			{
				return "XmlEditor";
			}
		}

		public override int ImageId
		{
			get
			{
				return 140;
			}
		}
	}
}
