/*
 * Record context that carries the record format version it is given when built.
 */
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class PresentationRecordContext : RecordContext
    {
        public PresentationRecordContext(int version)
        {
            Version = version;
        }
    }
}
