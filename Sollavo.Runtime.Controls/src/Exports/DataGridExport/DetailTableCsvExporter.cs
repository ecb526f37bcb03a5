/*
 * Exports a detail table to a CSV file chosen by the user, on a background task, and reports
 * progress events along the way. The dialog overload asks for a path and passes the dialog result
 * to the worker overload, which does nothing unless that result is true. The worker sets the row
 * total on the progress model and builds the rows through DetailTableExportDataProvider. It then
 * writes them with CsvExportDataWriter and reports FileSaved and Completed. The Completed event
 * opens a modal progress dialog.
 */
using Microsoft.Win32;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.UI.Wpf.UI.Progress;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Sollavo.Runtime.Controls.Exports.DataGridExport
{
    public class DetailTableCsvExporter
    {
        public static void Export(IDetailTable table, Window parent)
        {
            var dialog = new SaveFileDialog { DefaultExt = ".csv",  Title = "Save Export As", Filter = "Export Files (*.csv)|*.csv", CheckFileExists = false };
            var dgResult = dialog.ShowDialog(parent);
            // The file name is passed even when the dialog was cancelled. The dgResult check in
            // the other overload stops the export in that case.
            Export(dialog.FileName, dgResult, table);
        }

        public static void Export(string filePath, bool? dgResult, IDetailTable table)
        {
            if (dgResult == true)
            {
                var progressViewModel = new ExportDetailTableProgressViewModel();
                progressViewModel.ProgressChanged += (s2, e2) =>
                {
                    if (e2.Data.Event != ExportDataEvent.Completed)
                        return;
                                    
                    new ProgressDialog<ExportDataEventArgs>(progressViewModel) { Owner = Application.Current.MainWindow }.ShowDialog();
                };
                // Reading, formatting and writing run on a task, so this method returns before the
                // file is written.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // One is added for the header row, because the provider reports one
                        // ItemExported for the header and one per data row. For 10 rows the total
                        // is 11.
                        progressViewModel.SetRowCount(table.Data.DataView.OfType<DetailRowView>().Count() + 1);
                        progressViewModel.Location = filePath;
                        var source = new DetailTableExportDataProvider();

                        // default gives a token that is never cancelled, so the provider's Aborted
                        // branch is not reached from here.
                        var data = source.GetData(table, default, (ExportDataEvent exportDataEvent) =>
                                     {
                                         ReportProgress(exportDataEvent, progressViewModel.EventProgress);
                                     });

                        CsvExportDataWriter.Write(filePath, data);
                        ReportProgress(ExportDataEvent.FileSaved, progressViewModel.EventProgress);
                        ReportProgress(ExportDataEvent.Completed, progressViewModel.EventProgress);
                    }
                    catch (Exception ex)
                    {
                        // Any failure ends with FileNotSaved and an error message; the progress
                        // dialog is never shown, because it opens only on Completed.
                        ReportProgress(ExportDataEvent.FileNotSaved, progressViewModel.EventProgress);
                        Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                            MessageBox.Show("The export could not be saved to " + filePath + ":\n" + ex.Message,
                                "Save Export As", MessageBoxButton.OK, MessageBoxImage.Error)));
                    }
                });
            }
        }

        /// <summary>
        /// Does nothing when no progress sink is given. Otherwise each event is wrapped in new args
        /// and reported.
        /// </summary>
        private static void ReportProgress(ExportDataEvent evt, IProgress<ExportDataEventArgs> progress)
        {
            if (progress == null)
                return;

            var args = new ExportDataEventArgs(evt);
            progress.Report(args);
        }
    }
}
