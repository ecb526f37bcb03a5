using Sollavo.Core;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// A presentation record that reads and writes itself within a PresentationRecordContext, and
    /// sets its defaults in Initialize before it is read.
    /// </summary>
    public interface IPresentationRecordReaderWriter : IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, IInitializable
    {
    }
}
