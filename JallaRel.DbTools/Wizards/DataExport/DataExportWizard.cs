/*
 * Runs a data-export wizard over a hidden copy of a grid view, so export settings never touch the
 * grid the user sees. Pages are created one at a time by NextPage and cached in _pages, with
 * _curPageIndex marking the current one. On every move a page saves its state into this wizard and
 * the next page loads from it. _options is shared by all pages and drives which page comes next.
 * Execute exports through the copied view, forwards progress and handles aborts. Templates store
 * each cached page's settings as XML and rebuild the page list from them.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Views.Base;
using System.Diagnostics;
using DevExpress.XtraGrid;



namespace JallaRel.DbTools.Wizards.DataExport
{
    public class DataExportWizard : IWizard
    {
        #region Fields

        /// <summary>
        /// Also returned by Name, so changing the caption changes the name too.
        /// </summary>
        private string _capText = SR.ExportWizard_NameText;
        /// <summary>
        /// Cache of visited pages in step order. A page's position in this list is its step number.
        /// </summary>
        private ArrayList _pages = new ArrayList(10);
        /// <summary>
        /// Starts at -1 so the first GetNextPage call moves it to 0.
        /// </summary>
        private int _curPageIndex = -1;
        /// <summary>
        /// When set, the next move drops the cached pages after the current one, so NextPage
        /// rebuilds them from the current options.
        /// </summary>
        private bool _changeSequence = false;        

        private ExportOptions _options = new ExportOptions();

        /// <summary>
        /// While true, ValidateCurrentPage will not let the user leave FileFormatPage.
        /// </summary>
        private bool _needResetPages = false;//True - loading of a template failed

        /// <summary>
        /// Set by Abort and checked in Link_Progress on each progress callback while the export
        /// runs.
        /// </summary>
        private bool _abortFlag = false;
        private bool _showResultOnFinish = false;

        /// <summary>
        /// Null after a successful Execute. It is cleared at the start of each run.
        /// </summary>
        private string _exportErrMsg = null;//Message of error occured when exporting

        private GridControl _viewControl;
        /// <summary>
        /// _srcView is the caller's view. _clnView is the hidden copy that is actually exported.
        /// </summary>
        private ColumnView _srcView, _clnView = null;

        #endregion

        #region Events

        public event WizardProgressEventHandler Progress;

        #endregion

        #region Constructor

        /// <summary>
        /// The copy is built at once, so the view must already be attached to a GridControl that
        /// has a parent control.
        /// </summary>
        public DataExportWizard(ColumnView view)
        {
            _srcView = view;
            _clnView = CreateClnView(_srcView);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Every cached page is cast to UserControl, so every page type must derive from it.
        /// FinishExport runs last and uses only _options and _showResultOnFinish, which are not
        /// cleared here.
        /// </summary>
        public void Dispose()
        {
            _srcView = null;
            _clnView = null;
            
            if (_viewControl != null)
            {
                _viewControl.DataSource = null;
                _viewControl.Parent = null;
                _viewControl = null;
            }             

            foreach (IWizardPage page in _pages)
            {
                ((UserControl)page).Dispose();
            }
            _pages.Clear();

            FinishExport();
        }

        #endregion

        #region IWizard Members

        //Descr: Set or gets the wizard's caption-text
        public string Caption
        {
            get { return _capText; }
            set { _capText = value; }
        }

        /// <summary>
        /// You may assign True for this property before going to Last page
        /// This will force GetNextPage or GetPrevPage to reread new wizard navigation sequence
        /// </summary>
        public bool ChangeSequence
        {
            get { return _changeSequence; }
            set { _changeSequence = value; }
        }

        //Descr: Wizard's identifier of the type of wizard (data export, new xsd schema template...)
        public string Name
        {
            get { return _capText; }
        }

        //Descr: DataExportwizard always does needs input from user. (Returns always True) 
        public bool NeedShowWizard
        {
            get { return true; }
        }

        /// <summary>
        /// Saves and checks the current page, trims the cache if ChangeSequence is set, then moves
        /// forward by reusing a cached page or creating one at the end. It returns null and keeps
        /// the index when validation fails or no page follows.
        /// </summary>
        public IWizardPage GetNextPage(IWizardPage currentPage)
        {
            if (currentPage != null)
            {
                currentPage.SaveState(this);

                if (!ValidateCurrentPage(currentPage))
                {
                    return null;
                }
                ResetPageCollection(currentPage);
            }

            IWizardPage nextPage = null;
            // For example, with 3 cached pages and index 2, the index becomes 3, which equals
            // Count, so a new page is built. With index 0, it becomes 1 and the cached page is
            // reused.
            if (++_curPageIndex == _pages.Count)
            {
                nextPage = NextPage(currentPage);
                if (nextPage != null)
                {
                    _pages.Add(nextPage);
                }
                else
                {
                    // Undoes the increment so the index still points at the current page when the
                    // sequence has ended.
                    _curPageIndex--;
                }
            }
            else
            {
                nextPage = (IWizardPage)_pages[_curPageIndex];
            }

            if (nextPage != null)
            {
                nextPage.LoadState(this);
            }
            return nextPage;
        }

        /// <summary>
        /// Must only be called when a previous page exists. On the first page the index would drop
        /// to -1 and the ArrayList indexer would throw.
        /// </summary>
        public IWizardPage GetPrevPage(IWizardPage currentPage)
        {
            if (currentPage != null)
            {
                currentPage.SaveState(this);
                ResetPageCollection(currentPage);
            }

            IWizardPage prevPage = (IWizardPage)_pages[--_curPageIndex];
            if (prevPage != null)
            {
                prevPage.LoadState(this);
            }
            return prevPage;
        }

        //Descr: Gets UI state for current wizard page. 
        public UISequenceState GetUISequenceState(IWizardPage currentPage)
        {
            // Interior is the default, and flags are OR'd onto it. ExportRangePage becomes
            // Interior|BeforeExecute and ProgressPage becomes Interior|Progress|CanAbort. The
            // first and finish pages replace it completely.
            UISequenceStep step = UISequenceStep.Interior;
            string btnNextText = SR.ExportWizard_NextText;

            if (currentPage is FileFormatPage)
            {
                step = UISequenceStep.First;
            }
            else if (currentPage is ExportRangePage)
            {
                step |= UISequenceStep.BeforeExecute;
                // The page after ExportRangePage is ProgressPage, where the export runs, so the
                // Next button is labelled as a start button.
                btnNextText = SR.ExportWizard_StartText;
            }
            else if (currentPage is ProgressPage)
            {
                step |= UISequenceStep.Progress | UISequenceStep.CanAbort;
            }
            else if (currentPage is ExportFinishPage)
            {
                step = UISequenceStep.Finish;
                btnNextText = SR.ExportWizard_FinishText;
            }
            
            UISequenceState state;
            state.Step = step;
            state.NextButtonText = btnNextText;
            return (state);
        }

        //Descr: Executes wizard. Called from the Wizard form
        public void Execute()
        {
            // Resets state so a message or a pending abort from an earlier run does not carry into
            // this one.
            _exportErrMsg = null;
            _abortFlag = false;
            IExportProvider provider = null;

            try
            {
                // Lets an existing read-only file that the user chose to overwrite be replaced.
                FileUtils.ClearReadOnlyAttribute(_options.FileName);
                provider = _options.GetExporter();                
                // The link is made from the copied view, so the column and format choices applied
                // to the copy are what gets written.
                BaseExportLink link = _clnView.CreateExportLink(provider);
                link.Progress += new ProgressEventHandler(Link_Progress);
                link.ExportAll = false;
                link.ExportTo(true);
            }
            catch (OperationAbortedException)
            {
                // The listed failures are stored for ExportErrorMessage instead of rethrown. Any
                // other exception type propagates to the caller.
                _exportErrMsg = SR.ExportWizard_ExportAbortedMsg; 
            }
            catch (IOException exc)
            {
                _exportErrMsg = exc.Message;
            }
            catch (System.Security.SecurityException exc)
            {
                _exportErrMsg = exc.Message;
            }
            catch (ArgumentException exc)
            {
                _exportErrMsg = exc.Message;
            }
        }

        //Descr: Window dialog close button was pressed. Abort Execute asynchronously if needed. 
        public void Abort()
        {
            // Only sets a flag. The running export sees it at its next progress callback, and
            // stops only if the user confirms.
            _abortFlag = true;
        }

        #endregion

        #region IWizardTemplate impl

        //Descr: Loads export template from file. Called from CommandLine or ExportDataWizardForm
        public void LoadTemplate(string fileName)
        {
            // Reads a template whose root must be DataExportOptions and rebuilds the page list by
            // walking NextPage from the first page. It stops after ExportRangePage, so the
            // progress and finish pages are not created. On any failure the cache is cut back to
            // the first page and _needResetPages is set.
            XmlTextReader xmlRdr = null;
            try
            {
                if (!File.Exists(fileName))
                {
                    throw new ArgumentException(SR.ExportWizard_TemplateNotExists);
                }

                xmlRdr = new XmlTextReader(fileName);
                xmlRdr.WhitespaceHandling = WhitespaceHandling.None;
                // Skips the XML declaration and the comments SaveTemplate writes, so the reader
                // lands on the root element.
                xmlRdr.MoveToContent();

                if (xmlRdr.Name != "DataExportOptions")
                {
                    xmlRdr = null;
                    throw new ArgumentException(SR.ExportWizard_FirstElement);
                }

                //Remove all pages besides first one (FileFormatPage)
                _pages.RemoveRange(1, _pages.Count - 1);

                // The order LoadState, LoadFromXml, SaveState puts each page's values into
                // _options before NextPage runs. Once Format Text is saved, NextPage after
                // DataFormatsPage returns TextOptionsPage.
                for (IWizardPage page = (IWizardPage)_pages[0]; page != null; page = NextPage(page))
                {
                    page.LoadState(this);
                    page.LoadFromXml(xmlRdr);
                    page.SaveState(this);

                    // The first page is already at index 0, so it is not added a second time.
                    if (!(page is FileFormatPage))
                    {
                        _pages.Add(page);
                    }

                    if (page is ExportRangePage)
                    {
                        break;
                    }
                }
                // A successful load lifts the block on leaving FileFormatPage.
                _needResetPages = false;
            }
            catch (Exception)
            {
                _needResetPages = true;
                _pages.RemoveRange(1, _pages.Count - 1);
                // The page list is reset first, then the original exception reaches the caller.
                throw;
            }
            finally
            {
                if (xmlRdr != null)
                {
                    xmlRdr.Close();
                }
            }
        }

        //Descr: Saves current export options to file. Called when any dropdown export option is chosen or 
        //        from SaveTemplate button in ExportDataWizardForm
        public void SaveTemplate(string fileName)
        {
            // A null or empty name skips saving without an error.
            if (fileName == null || fileName == string.Empty) return;
        
            XmlTextWriter xmlWriter = null;
            try
            {
                try
                {
                    xmlWriter = new XmlTextWriter(fileName, Encoding.UTF8);
                }
                catch (Exception exc)
                {
                    // Only a failure to create the writer, such as a bad path or denied access, is
                    // wrapped in DbToolsException. Errors from the pages propagate unchanged.
                    throw new DbToolsException(exc.Message, exc);
                }

                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartDocument();
                xmlWriter.WriteComment(" Example Vendor (www.vendor.example), the Data Export Template File ");
                xmlWriter.WriteComment(" Modifying this generated file will probably render it invalid ");

                // This name must match the root check in LoadTemplate.
                xmlWriter.WriteStartElement("DataExportOptions");
                xmlWriter.WriteAttributeString("FormatVersion", "1");
                // The timestamp is formatted with the current culture.
                xmlWriter.WriteAttributeString("SavedAt", DateTime.Now.ToString());

                // Only pages visited so far are written, in cache order, which is the order
                // LoadTemplate reads them back through NextPage.
                foreach (IWizardPage page in _pages)
                {
                    page.SaveToXml(xmlWriter);
                }

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
        }

        #endregion

        #region Misc Properties, Methods and Events

        public ExportOptions Options
        {
            get { return _options; }
            set { _options = value; }
        }

        public ColumnView SrcView
        {
            get { return _srcView; }
        }

        public ColumnView ExportView
        {
            get { return _clnView; }
            set { _clnView = value; }
        }

        public string ExportErrorMessage
        {
            // Null when the last Execute succeeded.
            get { return _exportErrMsg; }
        }

        public bool OpenResult
        {
            // Read by FinishExport when the wizard is disposed.
            get { return _showResultOnFinish; }
            set { _showResultOnFinish = value; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Performs opening of output file in a browser or the associated application
        /// </summary>
        void FinishExport()
        {
            // Does nothing unless OpenResult is set. Errors are shown to the user rather than
            // thrown, because this runs during Dispose.
            if (!_showResultOnFinish) return;

            try
            {
                if ((_options.Format == ExportFormat.HTML) || (_options.Format == ExportFormat.XML))
                {
                    // The path is wrapped in quotes so a path with spaces is passed as one
                    // argument.
                    MiscUtils.OpenLinkNewWindow("\"" + _options.FileName + "\"");
                }
                else
                {
                    Process proc = new Process();
                    proc.StartInfo.FileName = _options.FileName;
                    proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(_options.FileName);
                    proc.StartInfo.Verb = "Open";
                    // Shell execution is needed for the "Open" verb to launch the file's
                    // associated application.
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    proc.Start();
                }
            }
            catch (Exception exc)
            {
                ServiceManager.Messages.ShowError(null, exc);
            }
        }

        /// <summary>
        /// Does nothing without subscribers. Position 100 marks the end of a phase: Caching at 100
        /// gives the cached message, while any other phase at 40 gives the exporting message.
        /// </summary>
        protected virtual void OnProgress(ProgressEventArgs e)
        {
            if (this.Progress == null)
            {
                return;
            }

            int progress = e.Position;
            string message = "";
            if (e.Phase == ExportPhase.Caching)
            {
                message = (e.Position==100) ? SR.ExportWizard_DataCachedMsg : SR.ExportWizard_DataCachingMsg;
            }
            else
            {
                message = (e.Position == 100) ? SR.ExportWizard_DataExportedMsg : SR.ExportWizard_DataExportingMsg;
            }
            this.Progress(this, new WizardProgressEventArgs(progress, message));
        }

        #region ResetPage + CreatePage + ValidateCurrentPage

        /// <summary>
        /// Resets pageColl, bcs user specified ChangeSequence on Last page
        /// ResetPages is only in the "Forward" direction.
        /// </summary>
        private void ResetPageCollection(IWizardPage last)
        {
            // Drops every page after last. For example, with 6 pages and last at index 2,
            // RemoveRange(3, 3) leaves 3 pages. The flag is then cleared so the trim happens only
            // once.
            if (_changeSequence)
            {
                int lastIdx = _pages.IndexOf(last);
                _pages.RemoveRange(lastIdx + 1, _pages.Count - lastIdx - 1);
                _changeSequence = false;
            }
        }

        /// <summary>
        /// Builds the hidden copy. It handles CustomGridView and CustomCardView source views, and
        /// turns on KeepSelection for a grid view source.
        /// </summary>
        private ColumnView CreateClnView(ColumnView view)
        {
            _viewControl = new CustomGridControl();
            _viewControl.Visible = false; //Very important. Keep the cloned grid hidden
            // The hidden control sits in the same parent as the source grid.
            _viewControl.Parent = ((GridControl)view.GridControl).Parent;

            ColumnView clnView = null;
            if (view is CustomGridView)
            {
                (view as CustomGridView).KeepSelection = true;
                clnView = new CustomGridView();
            }
            else if (view is CustomCardView)
            {
                clnView = new CustomCardView();
            }

            _viewControl.MainView = clnView;

            //Assigning datasource of GridControl
            if (view == view.GridControl.MainView)//Grid
            {
                // A main view shares the grid's DataSource and DataMember. A detail view, used
                // when the grid's source is an IList, takes the detail view's own DataSource.
                _viewControl.DataSource = view.GridControl.DataSource;
                _viewControl.DataMember = view.GridControl.DataMember;
            }
            else if (view.GridControl.DataSource is IList)//Detail
            {
                _viewControl.DataSource = view.DataSource;
            }
            clnView.GridControl = _viewControl; 

            //Synchronizes the settings of the columnView with the view being cloned.
            clnView.Synchronize(view, DevExpress.XtraGrid.Views.Base.SynchronizationMode.Full);

            // Set after Synchronize so copying the source view's settings does not overwrite it.
            clnView.OptionsSelection.MultiSelect = true;
            return clnView;
        }

        /// <summary>
        /// Pages follow a fixed order: file format, columns, data formats, format-specific options,
        /// range, progress, finish. Null for an unknown format or after the finish page marks the
        /// end for GetNextPage.
        /// </summary>
        private IWizardPage NextPage(IWizardPage currentPage)
        {
            if (currentPage == null)
            {
                //First page
                return (new FileFormatPage());
            }
            else if (currentPage is FileFormatPage)
            {
                return (new ExportColumnsPage());
            }
            else if (currentPage is ExportColumnsPage)
            {
                return (new DataFormatsPage());
            }
            else if (currentPage is DataFormatsPage)
            {
                // The format is read when this runs, so a format changed on an earlier page needs
                // ChangeSequence to rebuild this branch.
                switch (_options.Format)
                {
                    case ExportFormat.HTML:
                        return (new HtmlOptionsPage());
                    case ExportFormat.XML:
                        return (new XmlOptionsPage());
                    case ExportFormat.Text:
                        return (new TextOptionsPage());
                    case ExportFormat.Excel:
                        return (new ExcelOptionsPage());
                    default:
                        return (null);
                }
            }
            else if (currentPage is HtmlOptionsPage || currentPage is XmlOptionsPage ||
                     currentPage is TextOptionsPage || currentPage is ExcelOptionsPage)
            {
                return (new ExportRangePage());
            }
            else if (currentPage is ExportRangePage)
            {
                return (new ProgressPage(SR.ExportWizard_ProgressPageCaption, SR.ExportWizard_ProgressPageDescription));
            }
            else if (currentPage is ProgressPage)
            {
                return (new ExportFinishPage());
            }

            return (null);
        }

        /// <summary>
        /// Only FileFormatPage is checked, and every other page passes.
        /// </summary>
        private bool ValidateCurrentPage(IWizardPage currentPage)
        {
            if (currentPage is FileFormatPage)
            {
                if (_needResetPages)
				{
					return false;
				}
                
				// A file that does not exist counts as rewritable. For an existing file without
				// permission, PathMustNotExist is added, the validator reports PathIsExisting, and
				// the page is refused. With permission, PathIsExisting is accepted.
				_options.CanRewrite = _options.CanRewrite || !File.Exists(_options.FileName);
                ValidatePathOptions opts = ValidatePathOptions.PathMandatory;
                if (!_options.CanRewrite)
                {
                    opts |= ValidatePathOptions.PathMustNotExist;
                }

                string sValidatePath = _options.FileName;

                // The path is passed by ref with the default export path, and the value it returns
                // is stored back into the options.
                ValidatePathResult valPathRes = 
                    FileUtils.ValidatePath(ref sValidatePath, ExportOptions.GetDefaultPath(), opts);
                _options.FileName = sValidatePath;
                
                if (valPathRes != ValidatePathResult.Succeeded) 
                {
                    if (!(valPathRes == ValidatePathResult.PathIsExisting && _options.CanRewrite))
                    {
                        return (false);
                    }
                }
                // After passing, a later check of the same file does not fail because it now
                // exists.
                _options.CanRewrite = true;

                // The folder is saved only after the path passes validation.
                SaveRegSetting();
            }
            return (true);
        }
        #endregion

        //Checks whether export should be aborted, and then invokes respond handlers (@OnProgress)
        private void Link_Progress(object sender, ProgressEventArgs e)
        {
            // The flag is cleared before asking, so one Abort gives one question, and declining
            // lets the export continue. The exception thrown here unwinds ExportTo into Execute's
            // handler.
            if (_abortFlag)
            {
                _abortFlag = false;
                if (ServiceManager.Messages.AskQuestion(null, SR.ExportWizard_ConfirmAbortQuery))
                {
                    throw new OperationAbortedException();
                }
            }
            OnProgress(e);
        }

        //Save export folder in registy
        private void SaveRegSetting()
        {            
            // The key is the product key global plus "Folders\\" under the current user.
            // CreateSubKey opens it or creates it, and only the folder, not the file name, is
            // stored.
            string regKeyName = ServiceManager.Globals[ConfigRes.ProductKey] + "Folders\\";
            RegistryKey keyUserFolders = Registry.CurrentUser.CreateSubKey(regKeyName);
            if (keyUserFolders == null) return;

            keyUserFolders.SetValue("ExportFolder", Path.GetDirectoryName(_options.FileName));
            keyUserFolders.Close();        
        }

        #endregion
    }
}
