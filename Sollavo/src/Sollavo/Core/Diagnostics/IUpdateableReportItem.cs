namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// A text report item that can be appended to until the report is saved.
    /// </summary>
    public interface IUpdateableReportItem : IDiagnosticsReportItem
    {
        void Append(string text);
        void Append(string format, params object[] args);
        void AppendLine(string text);
        void AppendLine(string format, params object[] args);
    }
}
