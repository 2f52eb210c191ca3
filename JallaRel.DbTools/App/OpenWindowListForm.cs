/*
 * A dialog that lists the open windows and lets the user activate, save or close them. Setup fills
 * the list once, when the dialog is built: document windows appear with their file path, and tool
 * windows appear only when visible and not linkable. Each row's Tag holds its window.
 * UpdateButtons recomputes button states whenever the selection changes. Closing goes through the
 * document service, then removes the closed rows and reselects a nearby one. Activate records the
 * chosen window in WindowToActivate and ends the dialog with OK, so the caller reads that property
 * after the dialog returns.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App {
  /// <summary>
  /// Active window list dialog.
  /// </summary>
  internal class OpenWindowListForm : SizeableDialog {
    public OpenWindowListForm() {
      //
      //  Required for Windows Form Designer support
      //
      InitializeComponent();

      // Captions are assigned after InitializeComponent because the column and button objects must
      // exist first.
      InitializeResources();
      Font = WinUtils.FontTahoma;
      Setup();
      HelpKeyword = CommonHelpKeywords.WindowList;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Stays null unless Activate was pressed, which lets the caller tell Activate apart from
    /// Close, since both return OK.
    /// </summary>
    public IWindow WindowToActivate {
      get { return windowToActivate; }
    }

    /// <summary>
    /// Any window that is not a tool window is cast directly to IDocumentWindow, so the enumeration
    /// is expected to yield only these two kinds.
    /// </summary>
    private void Setup() {
      listView.BeginUpdate();
      try {
        listView.Items.Clear();
        foreach (IWindow window in ServiceManager.Windows) {
          string caption = window.Caption;
          string path = string.Empty;
          IToolWindow toolWindow = window as IToolWindow;
          if (toolWindow == null) {
            IDocument document = ((IDocumentWindow)window).Document;
            // Untitled documents keep an empty path cell.
            if (document.FileName != string.Empty) {
              path = document.FileName;
            }
          }
          else if (toolWindow.Linkable || ! toolWindow.Visible) {
            continue;
          }
          ListViewItem item = listView.Items.Add(caption);
          item.SubItems.Add(path);
          // Only the currently active window starts out selected and focused.
          item.Selected = ServiceManager.Windows.ActiveWindow == window;
          item.Focused = item.Selected;
          item.Tag = window;
        }
        if (! listView.Focused) {
          listView.Focus();
        }
      }
      finally {
        // Runs in finally so the list is repainted even if enumeration throws.
        listView.EndUpdate();
      }
    }

    /// <summary>
    /// Activate needs exactly one row, and Close needs at least one. Save needs at least one
    /// selected document that is modified, or that has a file name but is still new. For example,
    /// selecting a tool window and a saved, unmodified document leaves Save disabled.
    /// </summary>
    private void UpdateButtons() {
      int count = listView.SelectedItems.Count;
      btActivate.Enabled = count == 1;
      btCloseWindow.Enabled = count > 0;
      if (count > 0) {
        btSave.Enabled = false;
        foreach (ListViewItem item in listView.SelectedItems) {
          if (item.Tag is IDocumentWindow) {
            IDocument document = ((IDocumentWindow)item.Tag).Document;
            // ORs into the running value, so one qualifying document among several is enough to
            // enable Save.
            btSave.Enabled = btSave.Enabled || (
              document != null && (document.Modified 
              || document.FileName != "" && document.IsNew));
          }
        }
      }
      else {
        btSave.Enabled = false;
      }
    }
    
    #region Interface Builder stuff
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private Container components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.listView = new System.Windows.Forms.ListView();
      this.clName = new System.Windows.Forms.ColumnHeader();
      this.clPath = new System.Windows.Forms.ColumnHeader();
      this.btActivate = new System.Windows.Forms.Button();
      this.btSave = new System.Windows.Forms.Button();
      this.btCloseWindow = new System.Windows.Forms.Button();
      this.btClose = new System.Windows.Forms.Button();
      this.btHelp = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // listView
      // 
      this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
              this.clName,
              this.clPath});
      this.listView.FullRowSelect = true;
      this.listView.Location = new System.Drawing.Point(8, 8);
      this.listView.Name = "listView";
      this.listView.Size = new System.Drawing.Size(376, 248);
      this.listView.TabIndex = 0;
      this.listView.View = System.Windows.Forms.View.Details;
      this.listView.HideSelection = false;
      this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
      // 
      // clName
      // 
      this.clName.Width = 150;
      // 
      // clPath
      // 
      this.clPath.Width = 222;
      // 
      // btActivate
      // 
      this.btActivate.Enabled = false;
      this.btActivate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btActivate.Location = new System.Drawing.Point(392, 8);
      this.btActivate.Name = "btActivate";
      this.btActivate.Size = new System.Drawing.Size(104, 25);
      this.btActivate.TabIndex = 1;
      this.btActivate.Click += new System.EventHandler(this.btActivate_Click);
      // 
      // btSave
      // 
      this.btSave.Enabled = false;
      this.btSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btSave.Location = new System.Drawing.Point(392, 40);
      this.btSave.Name = "btSave";
      this.btSave.Size = new System.Drawing.Size(104, 25);
      this.btSave.TabIndex = 2;
      this.btSave.Click += new System.EventHandler(this.btSave_Click);
      // 
      // btCloseWindow
      // 
      this.btCloseWindow.Enabled = false;
      this.btCloseWindow.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCloseWindow.Location = new System.Drawing.Point(392, 80);
      this.btCloseWindow.Name = "btCloseWindow";
      this.btCloseWindow.Size = new System.Drawing.Size(104, 25);
      this.btCloseWindow.TabIndex = 3;
      this.btCloseWindow.Click += new System.EventHandler(this.btCloseWindow_Click);
      // 
      // btClose
      // 
      this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btClose.Location = new System.Drawing.Point(339, 272);
      this.btClose.Name = "btClose";
      this.btClose.Size = new System.Drawing.Size(75, 25);
      this.btClose.TabIndex = 4;
      this.btClose.Click += new System.EventHandler(this.btClose_Click);
      // 
      // btHelp
      // 
      this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btHelp.Location = new System.Drawing.Point(421, 272);
      this.btHelp.Name = "btHelp";
      this.btHelp.Size = new System.Drawing.Size(75, 25);
      this.btHelp.TabIndex = 5;
      this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
      // 
      // OpenWindowListForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.btClose;
      this.ClientSize = new System.Drawing.Size(506, 309);
      this.ShowInTaskbar = false;
      this.Controls.Add(this.btHelp);
      this.Controls.Add(this.btClose);
      this.Controls.Add(this.btCloseWindow);
      this.Controls.Add(this.btSave);
      this.Controls.Add(this.btActivate);
      this.Controls.Add(this.listView);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "OpenWindowListForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ResumeLayout(false);
    }

    private void InitializeResources() {
      clName.Text = AppRes.OpenWindowListForm_clNameText;
      clPath.Text = AppRes.OpenWindowListForm_clPathText;
      btActivate.Text = AppRes.OpenWindowListForm_btActivateText;
      btSave.Text = AppRes.OpenWindowListForm_btSaveText;
      btCloseWindow.Text = AppRes.OpenWindowListForm_btCloseWindowText;
      btClose.Text = AppRes.OpenWindowListForm_btCloseText;
      btHelp.Text = AppRes.OpenWindowListForm_btHelpText;
      Text = AppRes.OpenWindowListForm_Text;
    }
    #endregion

    /// <summary>
    /// Leaves windowToActivate untouched, so it stays null and the caller does nothing.
    /// </summary>
    private void btClose_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Hands all selected documents to the document service in one call, which may prompt to save.
    /// Tool windows are closed only if that call reports success.
    /// </summary>
    private void btCloseWindow_Click(object sender, EventArgs e) {
      listView.BeginUpdate();
      try {
        ArrayList documents = new ArrayList();
        ListView.SelectedListViewItemCollection selectedItems = listView.SelectedItems;
        for (int i = 0; i < selectedItems.Count; i++) {
          IDocumentWindow documentWindow = selectedItems[i].Tag as IDocumentWindow;
          if (documentWindow != null) {
            documents.Add(documentWindow.Document);
          }
        }
        bool windowsClosed = ServiceManager.Documents.CloseDocuments(
          documents, SaveChanges.PromptToSave);
        // The last selected index is captured before any row is removed, so a replacement row can
        // be selected afterwards. It always exists because the button is disabled with an empty
        // selection.
        int lastSelectedIndex = listView.SelectedIndices[
          listView.SelectedIndices.Count - 1];
        // Walks backwards so that removing a row does not shift the indices of the rows still to
        // be visited.
        for (int i = selectedItems.Count - 1; i >= 0; i--) {
          IDocumentWindow documentWindow = selectedItems[i].Tag as IDocumentWindow;
          if (documentWindow != null) {
            // A null Document means the service really closed it; documents the user kept open
            // keep their rows.
            if (documentWindow.Document == null) {
              listView.Items.RemoveAt(listView.SelectedIndices[i]);
            }
          }
          else if (selectedItems[i].Tag is IToolWindow) {
            // If the user cancelled a save prompt, the selected tool windows stay open as well.
            if (windowsClosed) {
              (selectedItems[i].Tag as IToolWindow).Close();
              listView.Items.RemoveAt(listView.SelectedIndices[i]);
            }
          }
        }
        // Mono renumbers rows only when an update ends: a row focused before that gets a stale index.
        listView.EndUpdate();
        listView.BeginUpdate();
        // If every selected row was removed, the row at the old last index is selected, clamped to
        // the end. For example, with rows 0 to 4 and rows 3 and 4 closed, index 4 becomes 2.
        if (listView.Items.Count > 0 && listView.SelectedItems.Count == 0) {
          if (lastSelectedIndex >= listView.Items.Count) {
            lastSelectedIndex = listView.Items.Count - 1;
          }
          listView.Items[lastSelectedIndex].Selected = true;
          listView.Items[lastSelectedIndex].Focused = true;
        }
      }
      finally {
        listView.EndUpdate();
      }
      // Refreshes the buttons explicitly after rows and the selection have been changed in code.
      UpdateButtons();
    }

    /// <summary>
    /// Saves the selected documents in order and stops at the first closed document or failed save,
    /// so later ones stay unsaved. A new document that already has a file name is saved with the
    /// flag raised, matching the condition that enables Save.
    /// </summary>
    private void btSave_Click(object sender, EventArgs e) {
      IDocumentService documents = ServiceManager.Documents;
      for (int i = 0; i < listView.SelectedItems.Count; i++) {
        if (! (listView.SelectedItems[i].Tag is IToolWindow)) {
          IDocument document = ((IDocumentWindow)listView.SelectedItems[i].Tag).Document;
          if (document == null) {
            break;
          }
          if (! documents.SaveDocument(document, document.FileName != "" && document.IsNew, null)) {
            break;
          }
          // The caption and path are re-read after saving, because a save can give the document a
          // name.
          string caption = document.Window.Caption;
          string path;
          if (document.FileName != string.Empty)
            path = Path.GetFullPath(document.FileName);
          else
            path = "";
          listView.SelectedItems[i].Text = caption;
          listView.SelectedItems[i].SubItems[1].Text = path;
        }
      }
    }

    /// <summary>
    /// Takes the first selected row; the button is enabled only when exactly one row is selected.
    /// </summary>
    private void btActivate_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
      windowToActivate = listView.SelectedItems[0].Tag as IWindow;
    }

    private void listView_SelectedIndexChanged(object sender, EventArgs e) {
      UpdateButtons();
    }

    private void btHelp_Click(object sender, EventArgs e) {
      ShowHelp();
    }

    private IWindow windowToActivate = null;
    private System.Windows.Forms.ListView listView;
    private System.Windows.Forms.Button btActivate;
    private System.Windows.Forms.Button btSave;
    private System.Windows.Forms.Button btCloseWindow;
    private System.Windows.Forms.Button btClose;
    private System.Windows.Forms.ColumnHeader clName;
    private System.Windows.Forms.ColumnHeader clPath;
    private System.Windows.Forms.Button btHelp;
  }
}
