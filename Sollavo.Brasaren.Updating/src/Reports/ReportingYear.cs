using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Reports.Output.Files
{
    /// <summary>
    /// The year reports and downloads are made for: the product's year.
    /// </summary>
    public static class ReportingYear
    {
        public static int CurrentYear => StorageConfiguration.ProductYear;
    }
}
