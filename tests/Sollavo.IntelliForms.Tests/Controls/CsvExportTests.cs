/*
 * Covers both ends of a CSV export: how the internal writer quotes cells, and how the progress
 * view model settles a run's overall status. The writer is reached by reflection and fed an
 * ExportData of string rows, header first. The file goes to a temp path that is deleted even when
 * an assertion fails. The progress test swaps out the thread's synchronization context and puts it
 * back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Sollavo.Runtime.Controls.Exports;
using Sollavo.Runtime.Controls.Exports.DataGridExport;
using Sollavo.UI.Wpf.UI.Progress;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Controls
{
    /// <summary>
    /// DetailTableCsvExporter writes the rows DetailTableExportDataProvider gives (header first)
    /// with its internal CsvExportDataWriter. The provider reads the grid's WPF collection view, so
    /// the test starts from the ExportData it returns.
    /// </summary>
    public class CsvExportTests
    {
        [Fact]
        public void RowsAreWrittenQuotedAndALeadingZeroNumberIsKeptAsText()
        {
            // Each inner list is one row. The header row comes first, and the empty Amount shows
            // how a blank cell is written.
            var data = new ExportData
            {
                new List<string> { "Name", "Code", "Amount" },
                new List<string> { "Lee, Jr.", "007", "1,200.50" },
                new List<string> { "Say \"hi\"", "10", "" }
            };
            // A new GUID as the file name keeps parallel runs from writing to the same file.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                // The writer type is internal, so it is found by name in ExportData's assembly.
                // Write is static, which is why Invoke gets a null target.
                typeof(ExportData).Assembly.GetType("Sollavo.Runtime.Controls.Exports.CsvExportDataWriter")
                    .GetMethod("Write").Invoke(null, new object[] { path, data });

                // The header and the cell 10 stay bare. Cells holding a comma or a quote are
                // quoted, with inner quotes doubled. 007 becomes ="007" inside quotes, so a
                // spreadsheet keeps the leading zeros.
                Assert.Equal(new[] { "Name,Code,Amount", "\"Lee, Jr.\",\"=\"\"007\"\"\",\"1,200.50\"", "\"Say \"\"hi\"\"\",10," },
                    File.ReadAllLines(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AFileNotSavedStaysAFailureWhenTheExportCompletes()
        {
            var context = SynchronizationContext.Current;
            // Without a context the view model's progress raises each event as it is reported.
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                var progressViewModel = new ExportDetailTableProgressViewModel();
                // The events arrive in the order Started, FileNotSaved, Completed. Completed, the
                // last event, must not clear the error that FileNotSaved recorded.
                progressViewModel.EventProgress.Report(new ExportDataEventArgs(ExportDataEvent.Started));
                progressViewModel.EventProgress.Report(new ExportDataEventArgs(ExportDataEvent.FileNotSaved));
                progressViewModel.EventProgress.Report(new ExportDataEventArgs(ExportDataEvent.Completed));

                Assert.Equal(OperationStatus.CompletedWithErrors, progressViewModel.OverallStatus);
            }
            finally
            {
                // Restores the saved context so that later tests on this thread run as before.
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
