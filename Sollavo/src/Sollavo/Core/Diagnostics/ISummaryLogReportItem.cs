namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// The summary log that every diagnostics report carries.
    /// </summary>
    public interface ISummaryLogReportItem : IUpdateableReportItem
    {
    }
}
