using System;
using System.IO;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Base of the documents. Changing the name or the modified state refreshes the document's
	/// window (tab title and "*").
	/// </summary>
	internal abstract class Document : IDocument
	{
		protected string fileName = string.Empty;
		protected string name = string.Empty;
		protected DocumentViewCollection views = new DocumentViewCollection();
		protected bool isNew = true;
		private bool modified;
		private bool readOnly;
		protected string initialView;
		private int imageId = -1;
		private IDocumentWindow window;
		private IHierarchy hierarchy;
		private INode item;

		protected Document(IHierarchy hierarchy, INode item, string initialView)
		{
			this.hierarchy = hierarchy;
			this.item = item;
			this.initialView = initialView;
		}

		#region Properties
		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
				{
					name = value;
					if (window != null)
						window.OnDocumentStateChanged();
				}
			}
		}

		public string FileName
		{
			get { return fileName; }
		}

		public virtual string Moniker
		{
			get { return fileName != null && fileName.Length > 0 ? fileName : name; }
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					if (window != null)
						window.OnDocumentStateChanged();
				}
			}
		}

		public virtual bool Modified
		{
			get { return modified; }
			set
			{
				if (modified != value)
				{
					modified = value;
					if (window != null)
						window.OnDocumentStateChanged();
				}
			}
		}

		public bool IsNew
		{
			get { return isNew; }
		}

		/// <summary>
		/// -1 means no image.
		/// </summary>
		public virtual int ImageId
		{
			get { return imageId; }
			protected set
			{
				if (imageId != value)
				{
					imageId = value;
					if (window != null)
						window.OnDocumentStateChanged();
				}
			}
		}

		public string InitialView
		{
			get { return initialView; }
		}

		public IDocumentViewCollection Views
		{
			get { return views; }
		}

		public IDocumentWindow Window
		{
			get { return window; }
			set { window = value; }
		}

		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		/// <summary>
		/// The project item or database node the document belongs to.
		/// </summary>
		public INode Item
		{
			get { return item; }
			set { item = value; }
		}

		public virtual bool CanUndo
		{
			get { return false; }
		}

		public virtual bool CanRedo
		{
			get { return false; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Takes the file as the document's file; derived documents read its content.
		/// </summary>
		public virtual bool Load(string fileName)
		{
			this.fileName = fileName;
			Name = Path.GetFileName(fileName);
			isNew = false;
			return File.Exists(fileName);
		}

		public abstract void OnSave(string fileName);

		public virtual void Undo()
		{
			// The base document keeps no undo history.
		}

		public virtual void Redo()
		{
			// The base document keeps no undo history.
		}

		/// <summary>
		/// Makes the view visible and shows it in the document's window.
		/// </summary>
		public virtual void OpenView(IDocumentView view)
		{
			view.Visible = true;
			if (window != null)
				window.OnViewOpen(view);
		}

		public virtual void OnActivate()
		{
			// Derived documents refresh what they show when their window becomes active.
		}

		public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
			// Any view may be activated unless a derived document objects.
		}

		public virtual void OnActiveViewChanged(IDocumentView view)
		{
			// Derived documents react to the new view.
		}

		/// <summary>
		/// A text with NUL characters is binary and is not opened as text.
		/// </summary>
		protected virtual bool CanOpenText(string text)
		{
			if (text != null && text.IndexOf('\0') >= 0)
			{
				Tracer.WriteInfoLine("Not a text file: " + fileName);
				return false;
			}
			return true;
		}

		public virtual void Dispose()
		{
			foreach (IDocumentView view in views)
			{
				Control control = view.Control;
				if (control != null && !control.IsDisposed)
					control.Dispose();
			}
			window = null;
		}
		#endregion

		public override string ToString()
		{
			return name;
		}
	}
}
