namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// One file of a diagnostics report: it is written into the report under
    /// GetNameForSaving() when HasData.
    /// </summary>
    public interface IDiagnosticsReportItem
    {
        bool HasData { get; }
        byte[] GetBytes();
        string GetNameForSaving();
    }
}
