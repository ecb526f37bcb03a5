using System;
using System.IO;
using Sollavo.Runtime.Controls.Imports;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Controls
{
    /// <summary>
    /// The import dialog reads the CSV file with CsvImportDataReader, and the appliers turn each
    /// cell into the column's type with ToVariant before it goes into the grid's array.
    /// </summary>
    public class CsvImportTests
    {
        [Fact]
        public void RowsAreReadPaddedAndConvertedAndABadNumberLeavesItsCellEmpty()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            File.WriteAllText(path, "Name,Amount\nAnn,2.6\nBob\nCy,abc\n");
            try
            {
                bool specificError;
                var data = CsvImportDataReader.ReadMetadata(path, out specificError);

                Assert.False(specificError);
                Assert.Equal(4, data.Count);
                // The short row is padded to the widest row.
                Assert.Equal(new[] { "Bob", "" }, data[2]);

                Assert.Equal(2.6, ApplyArrayImportData.ToVariant(data[1][1], typeof(double)).AsDouble);
                Assert.Null(ApplyArrayImportData.ToVariant(data[3][1], typeof(double)));
                Assert.Null(ApplyArrayImportData.ToVariant(data[2][1], typeof(string)));
                Assert.Equal("Cy", ApplyArrayImportData.ToVariant(data[3][0], typeof(string)).AsString);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
