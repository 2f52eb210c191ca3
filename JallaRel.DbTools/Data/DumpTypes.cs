/*
 * Declares dump modes for metadata, data or both, plus delegates for dump error and progress
 * events.
 */
namespace JallaRel.DbTools.Data
{
    internal delegate void DumpErrorEventHandler(object sender, DumpErrorEventArgs e);

    public enum DumpMode
    {
        Metadata,
        Data,
        All
    }

    public delegate void DumpProgressEventHandler(object sender, DumpProgressEventArgs e);
}
