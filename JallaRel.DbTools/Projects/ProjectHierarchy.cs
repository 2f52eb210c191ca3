/*
 * Holds one open project as a tree. The project node, with its folders and files, is the first
 * top-level node; when the project has a connection, a connection item holding the database object
 * links is the second. CreateChildren and CreateNode feed the base hierarchy, while AddObject and
 * RemoveNode keep the folders, the connection's Items and the deploy order in step with the tree
 * and set the modified flag. Load and Save move this state to and from the project file and
 * resolve paths against the project folder. Deploy runs the files from GetDeployFiles through a
 * dump restore on the connection, and the drop handlers add dropped files and database objects.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
    /// <summary>
    /// An open project: the tree of one project file (the project node with its folders and
    /// files, and the database object links under the project's connection) and the reading and
    /// writing of the project file.
    /// </summary>
    /// <remarks>
    /// The project file is XML:
    /// &lt;Project Provider="guid" Connection="name"&gt; with Folder (Name), File (Path,
    /// relative to the project folder, Deployable) and Object (Type, Owner, Name) elements, the
    /// folders nested as in the tree, and a DeployOrder element listing the files (File Path) in
    /// the order they are run.
    /// </remarks>
    internal class ProjectHierarchy : HierarchyBase, IProject, IHierarchyDropTarget
    {
        #region Fields

        /// <summary>
        /// Supplies the provider that connections must match; the Connection setter,
        /// PromptAndSetConnection, Load and Save all compare it or write it.
        /// </summary>
        private IProjectFactory factory;
        private ProjectNode projectNode;
        /// <summary>
        /// Null while the project has no connection; when set, it is the second top-level node.
        /// </summary>
        private ConnectionItem connectionItem;
        /// <summary>
        /// Stays true until the first successful Save; ExportToScript asks for a save while it is
        /// true.
        /// </summary>
        private bool isNew;
        private bool isDeploying;
        /// <summary>
        /// Holds ProjectFile nodes rather than paths; Load resolves the saved paths to nodes, and
        /// Save writes them back relative to the project folder.
        /// </summary>
        private ArrayList deployOrder = new ArrayList();
        private bool modified;
        /// <summary>
        /// Cache for GetCompletion, keyed by the path as passed; each value is an array of the
        /// file's last write time and its parsed completion.
        /// </summary>
        private Hashtable completions = new Hashtable();

        #endregion

        #region Constructors

        public ProjectHierarchy(IProjectFactory factory, string projectPath, bool isNew)
        {
            this.factory = factory;
            this.isNew = isNew;
            // The project node is tied to this hierarchy before Load, because LoadFolder hangs
            // every folder and file under it. A new project is not read, so its file need not
            // exist until Save.
            this.projectNode = new ProjectNode(projectPath);
            this.projectNode.ParentHierarchy = this;
            if (!isNew)
                Load();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when the project was changed since it was loaded or saved.
        /// </summary>
        public bool Modified
        {
            get { return modified; }
            set { modified = value; }
        }

        public IProjectFactory Factory
        {
            get { return factory; }
        }

        public string Name
        {
            get { return projectNode.Name; }
        }

        public string ProjectPath
        {
            get { return projectNode.ProjectPath; }
            set { projectNode.ProjectPath = value; }
        }

        public bool IsNew
        {
            get { return isNew; }
        }

        /// <summary>
        /// True while the project's scripts are being run against its connection; the tree may
        /// not be changed meanwhile.
        /// </summary>
        public bool IsDeploying
        {
            get { return isDeploying; }
            set { isDeploying = value; }
        }

        /// <summary>
        /// The project files (ProjectFile) in the order they are run.
        /// </summary>
        public ArrayList DeployOrder
        {
            get { return deployOrder; }
            set
            {
                // Null becomes an empty list so that callers can always iterate; any other list is
                // stored as given, by reference.
                deployOrder = value == null ? new ArrayList() : value;
                modified = true;
            }
        }

        public ProjectNode ProjectNode
        {
            get { return projectNode; }
        }

        /// <summary>
        /// The connection of the project; the links to database objects are kept under it.
        /// </summary>
        public IDataConnection Connection
        {
            // Null both when there is no connection item and when the item holds only the name of
            // a missing connection.
            get { return connectionItem == null ? null : connectionItem.Connection; }
            set
            {
                // Assigning the connection the project already has neither marks the project
                // modified nor touches the tree.
                if (Connection == value)
                    return;
                modified = true;
                // A connection whose provider differs from the factory's throws; with no factory,
                // any provider is accepted.
                if (value != null && factory != null && value.Provider != factory.Provider)
                    throw new DbToolsException(SR.InvalidProjectType);
                if (connectionItem == null)
                {
                    // Clearing the connection of a project that never had a connection item
                    // changes nothing in the tree.
                    if (value == null)
                        return;
                    connectionItem = new ConnectionItem(value, null);
                    AddObject(connectionItem);
                }
                else
                {
                    // The item is updated first. With null it is then taken out of the top level
                    // and dropped, and its object links go with it, so Save no longer writes them.
                    connectionItem.Connection = value;
                    if (value == null)
                    {
                        RemoveTopNode(connectionItem);
                        connectionItem = null;
                    }
                    else
                        UpdateNodeStatus(connectionItem);
                }
            }
        }

        #endregion

        #region Tree

        protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
        {
            ArrayList children = new ArrayList();
            // A null node object asks for the top level: the project node first, then the
            // connection item if there is one. GetChild(null, 0) relies on this order.
            if (nodeObject == null)
            {
                children.Add(projectNode);
                if (connectionItem != null)
                    children.Add(connectionItem);
            }
            else if (nodeObject is FolderItem)
            {
                // A folder yields its children in stored order, so the tree shows the order that
                // Save writes.
                foreach (object item in (FolderItem)nodeObject)
                    children.Add(item);
            }
            else if (connectionItem != null && (nodeObject == connectionItem || nodeObject == connectionItem.Connection))
            {
                // The base may ask with either node object, the connection or the item itself, and
                // both give the same links.
                children.AddRange(connectionItem.Items);
            }
            return children;
        }

        protected override INode CreateNode(INode parentNode, object nodeObject)
        {
            // Mapping the connection back to the item means the connection always gets a single
            // node, whichever object the base asks with.
            if (nodeObject != null && connectionItem != null && (nodeObject == connectionItem.Connection || nodeObject == connectionItem))
                nodeObject = connectionItem;
            INode node = base.CreateNode(parentNode, nodeObject);
            // The top-level nodes have no parent node.
            if (nodeObject is INode && parentNode == null && (node == projectNode || node == connectionItem))
                node.ParentNode = null;
            return node;
        }

        /// <summary>
        /// Folders and files are also put into the folder they are added to, and object links
        /// into the connection item, so the project file keeps them.
        /// </summary>
        public override INode AddObject(object nodeObject)
        {
            // Only a file system object whose parent node is a FolderItem is put into that folder,
            // at the position the folder chooses, and only if it is not there already.
            IFileSystemObject item = nodeObject as IFileSystemObject;
            FolderItem folder = nodeObject is INode ? ((INode)nodeObject).ParentNode as FolderItem : null;
            if (item != null && folder != null)
            {
                bool contains = false;
                // This loop compares references, whereas the owner.Items.Contains check further
                // down uses Equals.
                foreach (object child in folder)
                {
                    if (child == nodeObject)
                    {
                        contains = true;
                        break;
                    }
                }
                if (!contains)
                    folder.Insert(folder.GetPosition(item), item);
            }
            ObjectItem objectItem = nodeObject as ObjectItem;
            if (objectItem != null && objectItem.ParentNode is ConnectionItem)
            {
                ConnectionItem owner = (ConnectionItem)objectItem.ParentNode;
                if (!owner.Items.Contains(objectItem))
                    owner.Items.Add(objectItem);
            }
            // Every add marks the project modified, including the connection item that the
            // Connection setter adds.
            modified = true;
            return base.AddObject(nodeObject);
        }

        public override bool RemoveNode(INode node)
        {
            // Nothing is unlinked unless the base actually removed the node.
            if (!base.RemoveNode(node))
                return false;
            ObjectItem objectItem = node as ObjectItem;
            if (objectItem != null && connectionItem != null)
                connectionItem.Items.Remove(objectItem);
            // A removed file also leaves the deploy order, so Save does not write a path for it.
            if (node is ProjectFile)
                deployOrder.Remove(node);
            modified = true;
            return true;
        }

        private void RemoveTopNode(INode node)
        {
            // The connection item is taken out of the top-level list by hand; listeners and the
            // window are then told, as for any deleted node.
            IList nodes = GetNodes(null);
            if (nodes != null)
                nodes.Remove(node);
            OnNodeDeleted(new NodeEventArgs(this, node));
            if (HierarchyWindow != null)
                HierarchyWindow.DeleteNode(node);
        }

        public INode GetChild(INode node, int index)
        {
            // An index out of range, or a null children list, gives null instead of throwing.
            IList children = GetChildren(node);
            if (children == null || index < 0 || index >= children.Count)
                return null;
            return (INode)children[index];
        }

        INode IProject.GetFileByMoniker(string moniker, bool ignoreCase)
        {
            return GetFileByMoniker(moniker, ignoreCase);
        }

        /// <summary>
        /// The project file for the path, or null. Paths are compared in full form.
        /// </summary>
        public ProjectFile GetFileByMoniker(string moniker, bool ignoreCase)
        {
            // A null or empty moniker matches nothing.
            if (moniker == null || moniker.Length == 0)
                return null;
            // Both sides go through GetFullPath, so a relative moniker is resolved against the
            // current directory and "x\..\b.sql" matches "b.sql" in the same place.
            string path = GetFullPath(moniker);
            // Scans every file of the project in a line; the first match in tree order wins.
            foreach (ProjectFile file in GetFiles(projectNode, new ArrayList()))
            {
                if (string.Compare(GetFullPath(file.Path), path, ignoreCase) == 0)
                    return file;
            }
            return null;
        }

        /// <summary>
        /// All project files below the folder, in tree order.
        /// </summary>
        public ArrayList GetFiles(FolderItem folder, ArrayList files)
        {
            // Depth-first: the files in a subfolder come before the items that follow that
            // subfolder in its parent.
            foreach (object item in folder)
            {
                if (item is ProjectFile)
                    files.Add(item);
                else if (item is FolderItem)
                    GetFiles((FolderItem)item, files);
            }
            return files;
        }

        private static string GetFullPath(string path)
        {
            try
            {
                // A path that Path.GetFullPath rejects is returned unchanged, so comparisons fall
                // back to the raw text instead of failing.
                return Path.GetFullPath(path);
            }
            catch (Exception)
            {
                return path;
            }
        }

        /// <summary>
        /// The object the first CREATE statement of a script file of the project creates, as a
        /// completion whose type is the parser's object kind; null when the file creates none
        /// or cannot be read.
        /// </summary>
        public CodeCompletion GetCompletion(string path)
        {
            try
            {
                // A missing file gives null and is not cached.
                if (path == null || !File.Exists(path))
                    return null;
                // The result is kept until the file changes, as the tree asks on every repaint.
                DateTime written = File.GetLastWriteTime(path);
                // A null completion is cached as well, so a file that creates nothing is not
                // parsed again until it is written.
                object[] cached = (object[])completions[path];
                if (cached != null && (DateTime)cached[0] == written)
                    return (CodeCompletion)cached[1];
                CodeCompletion completion = ParseCompletion(path);
                completions[path] = new object[] { written, completion };
                return completion;
            }
            catch (Exception)
            {
                // Any read or parse failure yields null, and nothing is cached for it.
                return null;
            }
        }

        private static CodeCompletion ParseCompletion(string path)
        {
            string text;
            // Only the characters returned by one Read call, at most 8192, are examined; a CREATE
            // statement beyond them is not found.
            using (StreamReader reader = new StreamReader(path, Encoding.Default))
            {
                char[] buffer = new char[8192];
                text = new string(buffer, 0, reader.Read(buffer, 0, buffer.Length));
            }
            // Comments are dropped first so that a commented-out statement does not count.
            text = System.Text.RegularExpressions.Regex.Replace(text, @"/\*.*?\*/|(--|#)[^\n]*", " ", System.Text.RegularExpressions.RegexOptions.Singleline);
            // Optional OR REPLACE and any number of DEFINER, ALGORITHM, SQL SECURITY, TEMPORARY
            // and AGGREGATE clauses may come before the object kind. Group 1 captures the kind and
            // group 2 the name, optionally owner-qualified, with each part plain or in backticks.
            // Example: "create definer=`u`@`h` view `db`.`v1` as" gives VIEW and "`db`.`v1`".
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text,
                @"\bCREATE\s+(?:OR\s+REPLACE\s+)?(?:(?:DEFINER\s*=\s*\S+|ALGORITHM\s*=\s*\w+|SQL\s+SECURITY\s+\w+|TEMPORARY|AGGREGATE)\s+)*" +
                @"(TABLE|VIEW|PROCEDURE|FUNCTION|TRIGGER|EVENT)\s+(?:IF\s+NOT\s+EXISTS\s+)?((?:`[^`]+`|[\w$]+)(?:\s*\.\s*(?:`[^`]+`|[\w$]+))?)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!match.Success)
                return null;
            long type;
            // Each recognised kind maps to a fixed type code; EVENT falls through to the default
            // case.
            switch (match.Groups[1].Value.ToUpper())
            {
                case "TABLE": type = 128L; break;
                case "VIEW": type = 256L; break;
                case "PROCEDURE": type = 1024L; break;
                case "FUNCTION": type = 2048L; break;
                case "TRIGGER": type = 2097152L; break;
                default: type = 140737488355328L; break;
            }
            // Example: "`db`.`v1`" splits into owner "db" and name "v1" once spaces and backticks
            // are trimmed, while a bare name gives a null owner.
            string[] parts = match.Groups[2].Value.Split('.');
            string name = parts[parts.Length - 1].Trim().Trim('`');
            string owner = parts.Length > 1 ? parts[0].Trim().Trim('`') : null;
            return new CodeCompletion(owner, name, type, null);
        }

        /// <summary>
        /// Adds a link to the database object under the project's connection; the project takes
        /// the object's connection when it has none.
        /// </summary>
        public ObjectItem AddDbObjectLink(IDbObject dbObject)
        {
            // The cast requires a DbObject, because the connection, owner and type are read from
            // its members.
            DbObject obj = (DbObject)dbObject;
            IDataConnection connection = obj.ConnectionSupport.DataConnection;
            // A project without a connection takes the object's connection, which creates the
            // connection item; a different connection throws.
            if (Connection == null)
                Connection = connection;
            else if (Connection != connection)
                throw new DbToolsException(string.Format(SR.AskAssignConnectionToProject, Name));

            // An object without an owner object is stored with an empty owner, which Save writes
            // as an empty attribute.
            string owner = obj.OwnerObject == null ? string.Empty : obj.OwnerObject.Name;
            ObjectItem item = CreateObjectItem(obj.ObjectType, owner, obj.Name);
            // A link counts as a duplicate when Equals holds and the Type also matches; the
            // existing link is then selected and returned instead of a second one being added.
            foreach (ObjectItem existing in connectionItem.Items)
            {
                if (existing.Equals(item) && existing.Type == item.Type)
                {
                    if (HierarchyWindow != null)
                        HierarchyWindow.SelectNode(existing, true);
                    return existing;
                }
            }
            // ParentNode is set before AddObject, which uses it to put the link into the
            // connection item's Items.
            item.ParentNode = connectionItem;
            AddObject(item);
            if (HierarchyWindow != null)
                HierarchyWindow.SelectNode(item, true);
            return item;
        }

        /// <summary>
        /// Used by both AddDbObjectLink and Load, so a subclass override changes the type of every
        /// link in the project.
        /// </summary>
        protected virtual ObjectItem CreateObjectItem(string objectType, string owner, string name)
        {
            return new ObjectItem(objectType, owner, name);
        }

        #endregion

        #region Connection

        /// <summary>
        /// Lets the user pick one of the open connections of the project's provider for the
        /// project.
        /// </summary>
        public void PromptAndSetConnection()
        {
            ArrayList connections = new ArrayList();
            // Only connections of the factory's provider are offered; when there are none the
            // method returns silently and the project's connection stays as it was.
            foreach (IDataConnection connection in ServiceManager.Connections)
            {
                if (connection.Provider.Equals(factory.Provider))
                    connections.Add(connection);
            }
            if (connections.Count == 0)
                return;

            IDataConnection chosen = null;
            // A single candidate is not shown in a list but confirmed with a yes/no question.
            if (connections.Count == 1)
            {
                chosen = (IDataConnection)connections[0];
                if (!ServiceManager.Messages.AskQuestion(null, string.Format(SR.AskAssignConnectionToProject, Name)))
                    return;
            }
            else
            {
                using (Form form = new Form())
                {
                    form.Text = SR.AssignConnectionProject;
                    form.FormBorderStyle = FormBorderStyle.FixedDialog;
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.MinimizeBox = false;
                    form.MaximizeBox = false;
                    form.ShowInTaskbar = false;
                    form.ClientSize = new System.Drawing.Size(300, 240);
                    ListBox list = new ListBox();
                    list.SetBounds(8, 8, 284, 190);
                    foreach (IDataConnection connection in connections)
                        list.Items.Add(connection.Name);
                    // The first entry is preselected; this branch always has at least two entries.
                    list.SelectedIndex = 0;
                    Button ok = new Button();
                    ok.Text = SR.OkButton;
                    ok.DialogResult = DialogResult.OK;
                    ok.SetBounds(136, 206, 75, 25);
                    Button cancel = new Button();
                    cancel.Text = SR.CancelButton;
                    cancel.DialogResult = DialogResult.Cancel;
                    cancel.SetBounds(217, 206, 75, 25);
                    form.Controls.AddRange(new Control[] { list, ok, cancel });
                    form.AcceptButton = ok;
                    form.CancelButton = cancel;
                    // Double-clicking an entry closes the dialog as OK.
                    list.DoubleClick += delegate { form.DialogResult = DialogResult.OK; };
                    // List indexes line up with connections because the names were added in the
                    // same order.
                    if (form.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK || list.SelectedIndex < 0)
                        return;
                    chosen = (IDataConnection)connections[list.SelectedIndex];
                }
            }
            // Goes through the Connection setter, which checks the provider and creates or updates
            // the connection item.
            Connection = chosen;
        }

        #endregion

        #region Export

        /// <summary>
        /// Writes the project's scripts, in deploy order and then the remaining ones in tree
        /// order, into one script file the user chooses.
        /// </summary>
        public void ExportToScript()
        {
            try
            {
                // A new or changed project must be saved first; declining the question or a failed
                // save ends the export.
                if (isNew || modified)
                {
                    if (!ServiceManager.Messages.AskQuestion(null, SR.AskSaveProjectBeforeExport))
                        return;
                    if (!ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.SaveAll))
                        return;
                }
                // The suggested file is the project name with .sql added, in the project folder.
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = SR.SqlFileFilter + "|" + GlossaryRes.AnyFileFilter;
                dialog.FileName = Name + ".sql";
                dialog.InitialDirectory = Path.GetDirectoryName(ProjectPath);
                if (dialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
                    return;

                // Deploy order first, then every other project file in tree order, each one once,
                // whether deployable or not. Example: tree order A, B, C with deploy order C, A
                // gives C, A, B.
                ArrayList files = new ArrayList();
                files.AddRange(deployOrder);
                foreach (ProjectFile file in GetFiles(projectNode, new ArrayList()))
                {
                    if (!files.Contains(file))
                        files.Add(file);
                }

                using (StreamWriter writer = new StreamWriter(dialog.FileName, false, Encoding.Default))
                {
                    foreach (ProjectFile file in files)
                    {
                        // The output file itself is skipped if it belongs to the project, and so
                        // are files missing on disk.
                        if (string.Compare(GetFullPath(file.Path), GetFullPath(dialog.FileName), true) == 0 || !File.Exists(file.Path))
                            continue;
                        string text;
                        using (StreamReader reader = new StreamReader(file.Path, Encoding.Default))
                        {
                            text = reader.ReadToEnd();
                        }
                        // Each script is preceded by a -- line with the file name and followed by
                        // a blank line.
                        writer.WriteLine("-- " + file.Name);
                        writer.WriteLine(text.TrimEnd());
                        writer.WriteLine();
                    }
                }
                // The written script is opened as a document of the project's provider.
                DocumentUtils.OpenFile(dialog.FileName, factory.Provider, false, null, null);
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }

        #endregion

        #region Deploy

        /// <summary>
        /// Set only while a file is being restored, so CancelDeploy can abort the running dump.
        /// </summary>
        private Data.Dump deployDump;
        /// <summary>
        /// Checked before each file; CancelDeploy sets it and Deploy clears it when it starts.
        /// </summary>
        private bool deployCancelled;

        /// <summary>
        /// The project files that are run by Deploy: the deploy order, else all deployable files
        /// in tree order.
        /// </summary>
        public ArrayList GetDeployFiles()
        {
            ArrayList files = new ArrayList();
            // A saved deploy order replaces the tree entirely, so files not in it are not
            // deployed; files that are not deployable are dropped from either source.
            ArrayList source = deployOrder.Count > 0 ? deployOrder : GetFiles(projectNode, new ArrayList());
            foreach (ProjectFile file in source)
            {
                if (file.Deployable && !files.Contains(file))
                    files.Add(file);
            }
            return files;
        }

        /// <summary>
        /// Runs the project's scripts against its connection, one after the other; errors are
        /// asked about (ignore, retry, abort) as in the schema import. Modified documents of the
        /// files are saved first.
        /// </summary>
        public void Deploy()
        {
            // A second call while a deploy runs, for instance through DoEvents below, returns at
            // once.
            if (isDeploying)
                return;
            // Without a connection the user is asked for one; if there is still none, nothing is
            // deployed.
            if (Connection == null)
                PromptAndSetConnection();
            if (Connection == null)
                return;
            IDataConnectionSupport connectionSupport = Connection.ConnectionSupport;
            // Only MySqlDataConnectionSupport is accepted, because the restore below uses
            // MySqlDump.
            if (!(connectionSupport is JallaRel.DbTools.MySql.MySqlDataConnectionSupport))
                throw new DbToolsException(SR.InvalidProjectType);
            // If the save is declined or fails, the deploy does not start.
            if (!ServiceManager.ProjectManager.SaveProject(this, ProjectSaveMode.SaveAll))
                return;
            if (!connectionSupport.IsOpen)
                connectionSupport.Open();

            // The flag is raised only after all the checks, so an early return never leaves it
            // set, and the finally block resets it.
            isDeploying = true;
            deployCancelled = false;
            ServiceManager.Wait.Start();
            try
            {
                ServiceManager.Output.OutputString("General", string.Format(SR.Project_Deploy, Name), true);
                foreach (ProjectFile file in GetDeployFiles())
                {
                    // Cancel takes effect before the next file starts.
                    if (deployCancelled)
                        break;
                    // A missing file is reported and skipped rather than treated as an error.
                    if (!File.Exists(file.Path))
                    {
                        ServiceManager.Output.OutputString("General", string.Format(SR.InvalidFileItem, file.Name), true);
                        continue;
                    }
                    ServiceManager.Output.OutputString("General", file.Path, true);
                    // A fresh dump is made for each file and pointed at the connection's current
                    // database.
                    deployDump = new Data.MySql.MySqlDump();
                    deployDump.ConnectionSupport = connectionSupport;
                    deployDump.Database = connectionSupport.Database;
                    deployDump.Restore(file.Path);
                    // Lets queued window messages, such as the cancel command, run between files.
                    Application.DoEvents();
                }
            }
            catch (OperationAbortedException)
            {
            }
            finally
            {
                // Always runs: it clears the dump and the flag, stops the wait indicator and
                // refreshes the connection's tree, since the scripts may have changed the schema.
                deployDump = null;
                isDeploying = false;
                ServiceManager.Wait.Stop();
                if (connectionSupport.Hierarchy != null)
                    connectionSupport.Hierarchy.StartRefresh(null);
            }
        }

        /// <summary>
        /// Stops a running deploy after the current statement.
        /// </summary>
        public void CancelDeploy()
        {
            // The flag stops the loop before the next file, and Abort ends the current restore if
            // one is running.
            deployCancelled = true;
            Data.Dump dump = deployDump;
            if (dump != null)
                dump.Abort();
        }

        #endregion

        #region Load and save

        /// <summary>
        /// Reads the project file.
        /// </summary>
        public void Load()
        {
            XmlDocument xml = new XmlDocument();
            try
            {
                // Any read or XML error is wrapped in a DbToolsException naming the project file.
                xml.Load(ProjectPath);
            }
            catch (Exception ex)
            {
                throw new DbToolsException(string.Format(SR.InvalidProjectFile, ProjectPath), ex);
            }
            XmlElement root = xml.DocumentElement;
            // The root element must be named Project.
            if (root == null || root.Name != "Project")
                throw new DbToolsException(string.Format(SR.InvalidProjectFile, ProjectPath));

            string projectDir = Path.GetDirectoryName(ProjectPath);
            // Existing folders and files are cleared before the file is read.
            projectNode.Clear();
            LoadFolder(root, projectNode, projectDir);

            string connectionName = root.GetAttribute("Connection");
            XmlElement objects = root["Objects"];
            // A connection item is made when a connection name or an Objects element is present,
            // even if no such connection exists on this machine.
            if (connectionName.Length > 0 || objects != null)
            {
                IDataConnection connection = null;
                foreach (IDataConnection conn in ServiceManager.Connections)
                {
                    // A match needs both the same name and the factory's provider; otherwise the
                    // item keeps only the name.
                    if (conn.Name == connectionName && conn.Provider.Equals(factory.Provider))
                    {
                        connection = conn;
                        break;
                    }
                }
                connectionItem = new ConnectionItem(connection, connectionName);
                connectionItem.ParentHierarchy = this;
                if (objects != null)
                {
                    // GetElementsByTagName searches all descendants, so nested Object elements are
                    // read as well.
                    foreach (XmlElement element in objects.GetElementsByTagName("Object"))
                    {
                        ObjectItem item = CreateObjectItem(element.GetAttribute("Type"), element.GetAttribute("Owner"), element.GetAttribute("Name"));
                        item.ParentHierarchy = this;
                        item.ParentNode = connectionItem;
                        connectionItem.Items.Add(item);
                    }
                }
            }

            // Read after the folders, because each path must find a file node that is already
            // loaded; a path with no matching file, or one listed twice, is skipped.
            deployOrder = new ArrayList();
            XmlElement order = root["DeployOrder"];
            if (order != null)
            {
                foreach (XmlElement element in order.GetElementsByTagName("File"))
                {
                    // Example: with the project folder C:\p and Path "sql\a.sql", the lookup is
                    // for C:\p\sql\a.sql, ignoring case.
                    ProjectFile file = GetFileByMoniker(Path.Combine(projectDir, element.GetAttribute("Path")), true);
                    if (file != null && !deployOrder.Contains(file))
                        deployOrder.Add(file);
                }
            }
            // A freshly read project counts as unmodified.
            modified = false;
        }

        private void LoadFolder(XmlElement element, ProjectFolder folder, string projectDir)
        {
            // Only element children are read; elements with other names, such as Objects and
            // DeployOrder under the root, are not taken as folders or files.
            foreach (XmlNode child in element.ChildNodes)
            {
                XmlElement item = child as XmlElement;
                if (item == null)
                    continue;
                if (item.Name == "Folder")
                {
                    // A nested folder gets its parent's Path plus a backslash and its name, so
                    // "db" and "views" give "db\views"; under a parent with an empty Path it gets
                    // just the name.
                    string path = folder.Path == "" ? item.GetAttribute("Name") : folder.Path + "\\" + item.GetAttribute("Name");
                    ProjectFolder sub = new ProjectFolder(path, projectNode);
                    sub.ParentHierarchy = this;
                    sub.ParentNode = folder;
                    folder.Add(sub);
                    LoadFolder(item, sub, projectDir);
                }
                else if (item.Name == "File")
                {
                    string path = item.GetAttribute("Path");
                    // A relative path is taken from the project folder and normalised, so ".."
                    // parts are resolved.
                    if (!Path.IsPathRooted(path))
                        path = Path.GetFullPath(Path.Combine(projectDir, path));
                    ProjectFile file = new ProjectFile(path, projectNode);
                    file.ParentHierarchy = this;
                    file.ParentNode = folder;
                    // A file is deployable unless the attribute is exactly "false", so a missing
                    // attribute means deployable.
                    file.Deployable = item.GetAttribute("Deployable") != "false";
                    folder.Add(file);
                }
            }
        }

        /// <summary>
        /// Writes the project file to the project path.
        /// </summary>
        public void Save()
        {
            string projectDir = Path.GetDirectoryName(ProjectPath);
            // Creates the project folder if needed; a bare file name has an empty folder part and
            // is saved in the current directory.
            if (projectDir.Length > 0 && !Directory.Exists(projectDir))
                Directory.CreateDirectory(projectDir);

            XmlDocument xml = new XmlDocument();
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xml.CreateElement("Project");
            xml.AppendChild(root);
            // The "B" format writes the provider GUID in braces.
            root.SetAttribute("Provider", factory.Provider.ToString("B"));
            // Only the name is written, so a missing connection is saved under its remembered
            // name.
            if (connectionItem != null)
                root.SetAttribute("Connection", connectionItem.ConnectionName);
            SaveFolder(xml, root, projectNode, projectDir);

            // Objects is written only when links exist; on load it creates a connection item even
            // without a Connection attribute.
            if (connectionItem != null && connectionItem.Items.Count > 0)
            {
                XmlElement objects = xml.CreateElement("Objects");
                root.AppendChild(objects);
                foreach (ObjectItem item in connectionItem.Items)
                {
                    XmlElement element = xml.CreateElement("Object");
                    element.SetAttribute("Type", item.Type);
                    element.SetAttribute("Owner", item.Owner == null ? string.Empty : item.Owner);
                    element.SetAttribute("Name", item.Name);
                    objects.AppendChild(element);
                }
            }

            if (deployOrder.Count > 0)
            {
                XmlElement order = xml.CreateElement("DeployOrder");
                root.AppendChild(order);
                foreach (ProjectFile file in deployOrder)
                {
                    XmlElement element = xml.CreateElement("File");
                    element.SetAttribute("Path", GetRelativePath(projectDir, file.Path));
                    order.AppendChild(element);
                }
            }

            // A read-only project file is made writable before it is saved.
            if (File.Exists(ProjectPath))
            {
                FileAttributes attributes = File.GetAttributes(ProjectPath);
                if ((attributes & FileAttributes.ReadOnly) != 0)
                    File.SetAttributes(ProjectPath, attributes & ~FileAttributes.ReadOnly);
            }
            xml.Save(ProjectPath);
            // Only after a successful save is the project neither new nor modified; if xml.Save
            // throws, both flags stay as they were.
            isNew = false;
            modified = false;
        }

        private void SaveFolder(XmlDocument xml, XmlElement element, FolderItem folder, string projectDir)
        {
            foreach (object item in folder)
            {
                // Mirrors LoadFolder: Deployable is written only when false, which matches its
                // default of true on load.
                if (item is ProjectFile)
                {
                    ProjectFile file = (ProjectFile)item;
                    XmlElement child = xml.CreateElement("File");
                    child.SetAttribute("Path", GetRelativePath(projectDir, file.Path));
                    if (!file.Deployable)
                        child.SetAttribute("Deployable", "false");
                    element.AppendChild(child);
                }
                else if (item is FolderItem)
                {
                    XmlElement child = xml.CreateElement("Folder");
                    // Only the folder's Name is stored; LoadFolder rebuilds the Path from the
                    // nesting.
                    child.SetAttribute("Name", ((FolderItem)item).Name);
                    element.AppendChild(child);
                    SaveFolder(xml, child, (FolderItem)item, projectDir);
                }
            }
        }

        /// <summary>
        /// The path relative to the project folder when the file lies below it, else the full
        /// path.
        /// </summary>
        private static string GetRelativePath(string projectDir, string path)
        {
            // Example: projectDir "C:\p" and file "C:\p\sql\a.sql" give "sql\a.sql", ignoring
            // case. Appending the separator keeps "C:\pp\x.sql" from counting as under "C:\p", so
            // that file keeps its full path.
            string full = GetFullPath(path);
            string dir = GetFullPath(projectDir);
            if (dir.Length > 0 && !dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dir += Path.DirectorySeparatorChar;
            if (full.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
                return full.Substring(dir.Length);
            return full;
        }

        #endregion

        #region IHierarchyDropTarget

        private DragDropEffects GetDropEffect(IDataObject dataObject, INode node)
        {
            // Nothing can be dropped while a deploy runs or when there is no data.
            if (isDeploying || dataObject == null)
                return DragDropEffects.None;
            // Files are accepted as a copy only over a node that has a folder above it, which
            // excludes the connection item and its links.
            if (dataObject.GetDataPresent(DataFormats.FileDrop) && GetDropFolder(node) != null)
                return DragDropEffects.Copy;
            // Database objects show as a link; GetDroppedObject looks through every format of the
            // data.
            if (dataObject.GetDataPresent(typeof(DbObjectNode)) || GetDroppedObject(dataObject) != null)
                return DragDropEffects.Link;
            return DragDropEffects.None;
        }

        private static ProjectFolder GetDropFolder(INode node)
        {
            while (node != null && !(node is ProjectFolder))
                node = node.ParentNode;
            return node as ProjectFolder;
        }

        private static IDbObject GetDroppedObject(IDataObject dataObject)
        {
            foreach (string format in dataObject.GetFormats())
            {
                // Takes the first format whose data is a database object, or is a node whose
                // object is one.
                object data = dataObject.GetData(format);
                if (data is IDbObject)
                    return (IDbObject)data;
                if (data is INode && ((INode)data).NodeObject is IDbObject)
                    return (IDbObject)((INode)data).NodeObject;
            }
            return null;
        }

        /// <summary>
        /// The effect is computed again on every drag event, so it follows the node under the
        /// pointer.
        /// </summary>
        public int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
        {
            effect = GetDropEffect(dataObject, node);
            return 0;
        }

        public int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
        {
            effect = GetDropEffect(dataObject, node);
            return 0;
        }

        public int DragLeave()
        {
            return 0;
        }

        /// <summary>
        /// Files dropped on a folder (or a file in it) are added to that folder; database objects
        /// are added as links.
        /// </summary>
        public int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect)
        {
            // Computed again rather than taken from DragOver, so a deploy started meanwhile still
            // blocks the drop.
            effect = GetDropEffect(dataObject, node);
            try
            {
                if (effect == DragDropEffects.Copy)
                {
                    ProjectFolder folder = GetDropFolder(node);
                    foreach (string fileName in (string[])dataObject.GetData(DataFormats.FileDrop))
                    {
                        // Files already in the project, matched ignoring case, and paths that are
                        // not existing files, such as dropped folders, are skipped.
                        if (File.Exists(fileName) && GetFileByMoniker(fileName, true) == null)
                            folder.AddFileItem(fileName);
                    }
                }
                else if (effect == DragDropEffects.Link)
                {
                    IDbObject dbObject = GetDroppedObject(dataObject);
                    if (dbObject != null)
                        AddDbObjectLink(dbObject);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and the effect is reset to None; files added before the error
                // stay in the project.
                ServiceManager.Messages.ShowError(null, ex);
                effect = DragDropEffects.None;
            }
            return 0;
        }

        #endregion
    }
}
