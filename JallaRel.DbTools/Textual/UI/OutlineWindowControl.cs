/*
 * Shows the outline of the active document's text editor in a tool window, keeping one
 * SyntaxOutlineControl per editor so that switching documents reuses the built tree. Only one
 * child is visible at a time, chosen through SetCurrent. The empty label stands in when there is
 * no editor or parser. Handlers are attached to the document service in the constructor and
 * removed in Dispose, and a closed document's outline is removed and disposed.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools.Textual.UI
{
	/// <summary>
	/// The "Document Outline" tool window: shows the syntax outline of the editor of the active
	/// document, one outline tree per editor.
	/// </summary>
	internal class OutlineWindowControl : JallaRel.DbTools.Controls.ToolWindowControl
	{
		/// <summary>
		/// The keys are ITextEditor instances and the values are their outline controls.
		/// </summary>
		private Hashtable outlines = new Hashtable();
		private Label emptyLabel;
		private Control current;

		public static Control OutlineWindowControlCreator()
		{
			return new OutlineWindowControl();
		}

		public OutlineWindowControl()
		{
			emptyLabel = new Label();
			emptyLabel.Dock = DockStyle.Fill;
			emptyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			emptyLabel.Text = string.Empty;
			Controls.Add(emptyLabel);
			// The empty label is the first current control, so SetCurrent always has something to
			// hide.
			current = emptyLabel;
			if (ServiceManager.Documents != null)
			{
				ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(OnDocumentActivated);
				ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(OnDocumentClosed);
				ShowDocument(ServiceManager.Documents.ActiveDocument);
			}
		}

		private void OnDocumentActivated(object sender, DocumentEventArgs e)
		{
			ShowDocument(e.Document);
		}

		private void OnDocumentClosed(object sender, DocumentEventArgs e)
		{
			ITextEditor editor = GetEditor(e.Document);
			if (editor != null && outlines.Contains(editor))
			{
				Control outline = (Control)outlines[editor];
				outlines.Remove(editor);
				// The current control switches to the label before the outline is removed, so
				// current never points at a disposed control.
				if (current == outline)
					SetCurrent(emptyLabel);
				Controls.Remove(outline);
				outline.Dispose();
			}
		}

		private static ITextEditor GetEditor(IDocument document)
		{
			if (document == null || document.Window == null || document.Window.ActiveView == null)
				return null;
			return document.Window.ActiveView.Control as ITextEditor;
		}

		/// <summary>
		/// Shows the outline of the document's editor, or an empty pane when it has no parser.
		/// </summary>
		private void ShowDocument(IDocument document)
		{
			ITextEditor editor = GetEditor(document);
			// An editor without a parser gets no outline.
			if (editor == null || editor.Parser == null)
			{
				SetCurrent(emptyLabel);
				return;
			}
			SyntaxOutlineControl outline = outlines[editor] as SyntaxOutlineControl;
			if (outline == null)
			{
				outline = new SyntaxOutlineControl(editor);
				outline.Dock = DockStyle.Fill;
				outlines[editor] = outline;
				Controls.Add(outline);
				// the outline is built at once from a new parse of the text
				TextEditor textEditor = editor as TextEditor;
				if (textEditor != null)
					textEditor.Reparse();
				outline.UpdateTree();
			}
			SetCurrent(outline);
		}

		private void SetCurrent(Control control)
		{
			// The previous control is hidden only when it differs from the new one, so showing the
			// same control twice leaves it visible.
			if (current != null && current != control)
				current.Visible = false;
			current = control;
			current.Visible = true;
			current.BringToFront();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && ServiceManager.Documents != null)
			{
				// Removing through new delegates works because delegate equality compares target
				// and method.
				ServiceManager.Documents.DocumentActivated -= new DocumentEventHandler(OnDocumentActivated);
				ServiceManager.Documents.DocumentClosed -= new DocumentEventHandler(OnDocumentClosed);
			}
			base.Dispose(disposing);
		}
	}
}
