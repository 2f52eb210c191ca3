/*
 * Document for a MySQL database object, where debugging applies only to stored procedures. Compile
 * first saves any edits and stops if the error list then holds entries for this document. It then
 * hands created objects to the procedure node's compile and records the change in the connection
 * hierarchy.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlObjectDocument : DbObjectDocument
    {
        public MySqlObjectDocument(IDatabaseProviderObjectFactory factory, IHierarchy hierarchy, INode item, string initialView)
            : base(factory, hierarchy, item, initialView)
        {
        }

        public override bool CanLaunchDebug
        {
            get { return base.CanLaunchDebug && (DbObject is MySqlProcedure); }
        }

        public override bool Debuggable
        {
            get { return (DbObject is MySqlProcedure) ?
                ((MySqlProcedure)DbObject).Debuggable : base.Debuggable; }
        }

        public override void Compile(bool debug, bool showMessage)
        {
            DbObject dbObject = (DbObject)DbObject;
            // Only procedures, functions and triggers may be compiled; any other type throws.
            if (dbObject.ObjectType != "Procedure" && dbObject.ObjectType != "Function" && dbObject.ObjectType != "Trigger")
                throw new ArgumentException();

            if (Modified)
            {
                ServiceManager.Documents.SaveDocument(this, false, null);
                // Any error-list entry matching this document's moniker ends the compile after the
                // save.
                for (int i = 0; i < ServiceManager.ErrorList.Count; i++)
                    if (ServiceManager.ErrorList[i].Moniker == Moniker)
                        return;

                // A modified document compiled without debugging ends here with the message; only
                // debug compiles go on.
                if (!debug)
                {
                    ServiceManager.Messages.ShowMessage(null, DbSourceObjectNode.GetCompileMessageBoxText(dbObject, debug, false, false));
                    return;
                }
            }

            if (!dbObject.IsNotCreated)
                MySqlProcedureNode.Compile(dbObject, debug, showMessage);

            // loading stays true only while the hierarchy records the modified object.
            loading = true;
            ((DataConnectionHierarchy)DbObject.ConnectionSupport.Hierarchy).ModifyObject(dbObject);
            loading = false;
        }

    }
}
