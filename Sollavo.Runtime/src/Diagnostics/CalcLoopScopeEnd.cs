/*
 * Marks the end of a calculation-loop scope. It adds no fields, so its binary form is only the
 * base record tagged as ScopeEnd.
 */
namespace Sollavo.Runtime.Diagnostics
{
    public class CalcLoopScopeEnd : RuntimeLogRecordBase
    {
        public CalcLoopScopeEnd()
        {
            LogRecord = RuntimeLogRecordType.ScopeEnd;
        }

        public CalcLoopScopeEnd( int recalcId, int scopeId, long sequence, long timeInMilliseconds)
            : base(RuntimeLogRecordType.ScopeEnd, recalcId, scopeId, sequence, timeInMilliseconds)
        {
        }
    }
}
