/*
 * Holds a caller-supplied byte array as a report item of kind "binary" and returns it unchanged
 * when saved.
 */
namespace Sollavo.Core.Diagnostics
{
    public class DataDiagnosticsReportItem : DiagnosticsReportItemBase
    {
        private readonly byte[] _data;

        public DataDiagnosticsReportItem(string path, string name, string extension, byte[] data) : base(path, name, extension, "binary")
        {
            _data = data;
        }

        #region Overrides of DiagnosticsReportItemBase

        public override bool HasData
        {
            // A null array makes the report skip this item; an empty array still counts as data.
            get { return _data != null; }
        }

        public override byte[] GetBytes()
        {
            return _data;
        }

        #endregion
    }
}
