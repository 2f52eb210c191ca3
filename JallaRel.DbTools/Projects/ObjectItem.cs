/*
 * Represents one database object as a project tree node, identified only by its type, owner and
 * name. The qualified name is built with the provider's name converter from the owning project
 * hierarchy, and the live connection comes from the parent connection node. The context menu and
 * double-click either find the object in the database explorer or security manager, or describe it
 * and open it as a document. For table-like types, the item itself is also put on the drag data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using System.Xml;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Windows.Forms;
using System.Security.Cryptography;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
  internal class ObjectItem : Node, IProjectItem
  {
    private string objectName;
    private string owner;

    protected string type;

    public ObjectItem(string type, string owner, string name)
      : base(null)
    {
      this.type = type;
      this.owner = owner;
      this.objectName = name;
      // The item is its own node object, so code reading NodeObject gets this item with its owner,
      // name and type.
      this.NodeObject = this;
    }

    #region Properties

    public string Owner
    {
      get
      {        
        return owner;
      }
    }

    [Browsable(false)]
    public virtual string FullName
    {
      get
      {
        // The item must belong to a ProjectHierarchy, because the converter comes from the
        // provider registered for that hierarchy's factory.
        Guid provider = ((ProjectHierarchy)this.ParentHierarchy).Factory.Provider;
        SchemaObjectNameConverter converter = (SchemaObjectNameConverter)
          ServiceManager.Providers[provider].CreateObject("SchemaObjectNameConverter");

        string str = "";
        // A null or empty owner gives just the validated object name, with no leading dot.
        if (Owner != null && Owner != "")
        {
          str = converter.Validate(Owner, ValidateOptions.Quoted | ValidateOptions.UpperCaseIdentifier) + ".";
        }

        return str + converter.Validate(objectName, ValidateOptions.Quoted | ValidateOptions.UpperCaseIdentifier);
      }
    }

    [Browsable(false)]
    public IDataConnection DataConnection
    {
      get
      {
        // The parent is assumed to be a ConnectionItem; the result is null when its NodeObject is
        // not an IDataConnection.
        if (this.ParentNode == null)
          return null;
        else
          return ((ConnectionItem)this.ParentNode).NodeObject as IDataConnection;
      }
    }

    #endregion

    #region Object methods

    public override bool Equals(object obj)
    {
      // The owner is compared ignoring case, but the object name is compared with case, so
      // "scott"/"EMP" equals "SCOTT"/"EMP" but not "SCOTT"/"emp".
      return obj is ObjectItem &&
        string.Compare(((ObjectItem)obj).owner, owner, true) == 0 &&
        string.Compare(((ObjectItem)obj).objectName, objectName) == 0;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    #endregion

    #region Methods

    /// <summary>
    /// The parent links are copied too, so the copy resolves FullName and DataConnection through
    /// the same hierarchy and connection as this item.
    /// </summary>
    public virtual void CopyTo(ObjectItem newObjectItem)
    {
      newObjectItem.objectName = this.objectName;
      newObjectItem.owner = this.owner;
      newObjectItem.type = this.type;
      newObjectItem.overlayIndex = this.overlayIndex;
      newObjectItem.ParentHierarchy = this.ParentHierarchy;
      newObjectItem.ParentNode = this.ParentNode;
    }

    public override string ToString()
    {
      return this.FullName;
    }

    private void FindInExplorer(object sender, EventArgs e)
    {
      // The wait indicator starts before the try block, so the finally block always stops it.
      // Errors are shown to the user rather than passed on to the menu or double-click caller.
      ServiceManager.Wait.Start();
      try
      {
        if (this.DataConnection == null || !this.DataConnection.IsValid)
          throw new DbToolsException(string.Format(SR.InvalidObjectLink, this.FullName));

        DataConnectionSupport connection = this.DataConnection.ConnectionSupport as DataConnectionSupport;
        connection.Open();

        // The object is created by name and type and checked before any window is touched; its
        // GetPath result drives both navigation branches below.
        DbObject dbObject = connection.CreateObjectByType(this.FullName, false, true, type) as DbObject;
        dbObject.CheckObjectValid();

        if (type == "User" || type == "Profile" || type == "Role")
        {
          // The connection and ConnectOnActivate are set before Activate, so the security manager
          // connects when it is activated and can then resolve the path.
          IToolWindow win = ServiceManager.Windows.FindToolWindow(DbSecurityNode.SecurityManagerId);
          ((IConnectable)win.HostedControl).ConnectionSupport = connection;
          ((IConnectable)win.HostedControl).ConnectOnActivate = true;
          win.Activate();
          INode node = ((DbSecurityManager)win.HostedControl).SelectNodeByPath(dbObject.GetPath());
          if (node == null)
          {
            throw new DbToolsException(string.Format(ErrorsRes.ObjectNotExists, this.FullName));
          }
          else
            win.Activate();
        }
        else
        {
          // Any other type is expanded in the connection's own explorer hierarchy; the found node
          // is selected in its hierarchy window, then the explorer is brought forward.
          INode node = ((HierarchyBase)connection.Hierarchy).ExpandPath(dbObject.GetPath(), false, true);

          if (node == null)
            throw new DbToolsException(string.Format(ErrorsRes.ObjectNotExists, this.FullName));
          else
          {
            node.ParentHierarchy.HierarchyWindow.SelectNode(node, true);
            ServiceManager.Explorer.Window.Activate();
          }
        }
      }
      catch (Exception err)
      {
        ServiceManager.Messages.ShowError(null, err);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    private void ShowInProjectManager(object sender, EventArgs e)
    {
      this.OnDoubleClick();
    }

    #endregion
    
    #region IProjectItem interface implementation

    [Browsable(false)]
    public IProject Project
    {
      get { return this.ParentHierarchy as IProject; }
    }

    public string Name
    {
      get { return objectName; }
    }

    [Browsable(false)]
    public string Type
    {
      get { return type; }
    }

    public object GetProperty(string propertyName)
    {
      // Only "FullName" is supported; any other name, including null, throws
      // NotSupportedException.
      if (propertyName == "FullName")
        return this.FullName;

      throw new NotSupportedException();
    }

    #endregion

    #region Node implementation

    [Browsable(false)]
    public override bool CanDeleteNode
    {
      get
      {
        // Removing the item is blocked while the project is deploying.
        return !((ProjectHierarchy)this.ParentHierarchy).IsDeploying;
      }
    }

    [Browsable(false)]
    public override bool CanEditText
    {
      get
      {
        return false;
      }
    }

    [Browsable(false)]
    public override bool HasDataObject
    {
      get
      {
        return true;
      }
    }

    [Browsable(false)]
    public override int IconIndex
    {
      get
      {
        if (this.DataConnection == null ||
          this.DataConnection.ConnectionSupport == null)
        {
          // With no connection support there is no node factory to ask, so a fixed image index is
          // used.
          return 19;
        }

        return ((DataConnectionSupport)this.DataConnection.ConnectionSupport).DbObjectNodeFactory.GetNodeImageIndex(type);
      }
    }

    public override void GetContextMenuItems(IList menuItems)
    {
      // Only the menu caption and image depend on the type; both entries run FindInExplorer, which
      // branches on the type again.
      if (type == "User" || type == "Profile" || type == "Role")
      {
        menuItems.Add(new ContextMenuItem(SR.FindInSecurityManager, ServiceManager.ImageRepository.GetImage(305), false,
          new EventHandler(FindInExplorer)));
      }
      else
      {
        menuItems.Add(new ContextMenuItem(SR.FindInDbExplorer, ServiceManager.ImageRepository.GetImage(109), false,
          new EventHandler(FindInExplorer)));
      }
      // Open runs the same path as a double-click.
      menuItems.Add(new ContextMenuItem(SR.Open, new EventHandler(ShowInProjectManager) ));
    }
    
    public override bool ConfirmDeleteNode()
    {
      // The question is filled with this item's full name and the project's name.
      return ServiceManager.Messages.AskQuestionFormatted(null,
        SR.ConfirmRemoveObjectItem, new object[] {FullName, ((ProjectHierarchy)this.ParentHierarchy).Name});
    }

    public override IDataObject CreateDataObject()
    {
      IDataObject data = base.CreateDataObject();
      // Only these five table-like types put the item itself on the data under ObjectItemFormat;
      // other types carry only the base node data.
      if (type == "Table" ||
        type == "View" ||
        type == "Materialized View" ||
        type == "Object Table" ||
        type == "Xml Table")
        data.SetData(ConfigRes.ObjectItemFormat, this);

      return data;
    }

    public override object GetBrowseObject()
    {
      return BrowseComponentBuilder.GetBrowseComponent("ObjectItem", this, this.Name);
    }

    public override bool OnDoubleClick()
    {
      // For User, Profile and Role, a double-click navigates like Find instead of opening a
      // document.
      if (type == "User" || type == "Profile" || type == "Role")
      {
        FindInExplorer(this, EventArgs.Empty);
        return true;
      }

      try
      {
        if (this.DataConnection == null || !this.DataConnection.IsValid)
          throw new DbToolsException(string.Format(SR.InvalidObjectLink, this.FullName));

        DataConnectionSupport connection = (DataConnectionSupport)this.DataConnection.ConnectionSupport;
        // The object is described from its full name and type and shown as a document with no
        // explorer node. Failures go to HandleException, and true is returned either way so the
        // double-click counts as handled.
        IDbObject obj = connection.DescribeDatabaseObject(this.FullName, true, type);
        DocumentUtils.ShowDocument((IDbObjectNode)null, obj);
      }
      catch (Exception err)
      {
        ServiceManager.HandleException(this, err);
      }
      return true;
    }

    #endregion
  }
}
