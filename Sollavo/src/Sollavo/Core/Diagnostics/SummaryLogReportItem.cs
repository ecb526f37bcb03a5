/*
 * An updateable text item saved at the archive root as SummaryLog.yyyyMMdd.HHmmss.fff.txt.
 */
namespace Sollavo.Core.Diagnostics
{
    public class SummaryLogReportItem : UpdateableReportItem, ISummaryLogReportItem
    {
        public SummaryLogReportItem() : base(string.Empty, "SummaryLog", "txt") {}
    }
}
