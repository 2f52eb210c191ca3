/*
 * Chooses the document type for a MySQL file by its extension. Files ending in sql or qry open as
 * SQL editor documents, an empty extension opens a database object document, and every other
 * extension goes to the base factory.
 */
using JallaRel.DbTools;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlDocumentFactory : DocumentFactory
    {
        public MySqlDocumentFactory(System.Guid provider, string extension) : base(provider, extension) { }

        protected override IDocument InternalCreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item)
        {
            switch (extension)
            {
                case "sql":
                case "qry":
                    SqlDocument doc = new SqlDocument(MySqlProviderModule.Instance, moniker, view, hierarchy, item);
                    // An existing file that fails to load gives null instead of an empty editor;
                    // new documents skip loading.
                    if (!createNew && !doc.Load(moniker))
                        return null;
                    return doc;
                case "":
                    return new MySqlObjectDocument(MySqlProviderModule.Instance, hierarchy, item, view);
                default:
                    return base.InternalCreateDocument(moniker, view, createNew, hierarchy, item);
            }
        }
    }
}
