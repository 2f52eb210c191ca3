/*
 * Declares a callback that receives DDL text for creating a new object.
 */
namespace JallaRel.DbTools.DbObjects
{
    internal delegate void CreateNewObject(string ddlText);
}
