/*
 * Lists the export formats: HTML, XML, Excel and plain text.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
    public enum ExportFormat
    {
        HTML,
        XML,
        Excel,
        Text
    }
}
