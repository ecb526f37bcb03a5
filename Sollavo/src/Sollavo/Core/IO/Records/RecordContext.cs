namespace Sollavo.Core.IO.Records
{
    /// <summary>
    /// State shared by the records of one stream while they are read or written, starting with
    /// the format version of the stream.
    /// </summary>
    public class RecordContext
    {
        public int Version { get; protected set; }
    }
}
