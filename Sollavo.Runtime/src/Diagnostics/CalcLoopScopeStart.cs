/*
 * Opens a named calculation-loop scope in the runtime log by appending the scope name to the base
 * record's binary form. The protected constructor lets a subclass keep the name field while
 * tagging the record with a different record type.
 */
using System.IO;

namespace Sollavo.Runtime.Diagnostics
{
    public class CalcLoopScopeStart : RuntimeLogRecordBase
    {
        public string ScopeName;

        public CalcLoopScopeStart()
        {
            LogRecord = RuntimeLogRecordType.ScopeStart;
        }

        protected CalcLoopScopeStart( RuntimeLogRecordType recordType, int recalcId, int scopeId, long sequence, long timeInMilliseconds, string scopeName )
            : base(recordType, recalcId, scopeId, sequence, timeInMilliseconds)
        {
            ScopeName = scopeName;
        }

        public CalcLoopScopeStart( int recalcId, int scopeId, long sequence, long timeInMilliseconds, string scopeName )
            : base( RuntimeLogRecordType.ScopeStart, recalcId, scopeId, sequence, timeInMilliseconds)
        {
            ScopeName = scopeName; 
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write( ScopeName );
        }

        public override void Read(BinaryReader reader)
        {
            // Read mirrors Write, base fields first and then the name string, so a record written
            // by one instance reads back unchanged into another.
            base.Read(reader);

            ScopeName = reader.ReadString();
        }

        public override string ToString()
        {
            return string.Format("{0} ScopeName:{1}", base.ToString(), ScopeName);
        }
    }
}
