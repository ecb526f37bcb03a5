/*
 * Prepares jobs for a specific PDF print driver by writing an .ini file that gives the driver the
 * folder and file name to save to and turns off its own save-as prompt. The work happens in
 * PreProcess, on the application dispatcher when one exists; Process and PostProcess do nothing.
 * The config path comes from FileName or else from a registry value. The PDF path comes from a
 * save dialog or from the job title.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Printing;
    using System.Windows;
    using System.Windows.Threading;
    using Core;
    using Core.Model;
    using Gibraltar.Agent;
    using Microsoft.Win32;
    using Models;
    using Runtime.Windows;
    using ViewModels;

    [Export(typeof(IPrintJobProcessor))]
    public class LorreRoPdfPrintQueuePrintJobProcessor : IPrintJobProcessor
    {
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE whose DialogPath value names the folder for the per-job
        /// config file.
        /// </summary>
        private const string RegKey = @"SOFTWARE\MELRILIX Small Firm Services\MELRILIXPrinter";

        public int Rank
        {
            get { return 2; }
        }

        /// <summary>
        /// When set, used as the config file path instead of the registry lookup.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// When false, the job title is used as the output file name without asking the user.
        /// </summary>
        public bool ShowSaveAs { get; set; }

        public LorreRoPdfPrintQueuePrintJobProcessor() : this(string.Empty)
        {
        }

        public LorreRoPdfPrintQueuePrintJobProcessor(string fileName)
        {
            FileName = fileName;
            ShowSaveAs = true;
        }

        public bool PreProcess(IPrintJob printJob)
        {
            var result = true;

            if (printJob.PrintDevice.IsMelrilixPrinter())
            {
                if (Application.Current != null && Application.Current.Dispatcher != null)
                {
                    // Invoke blocks until the worker finishes, so result holds its value on
                    // return, and the save dialog is shown on the dispatcher's thread.
                    Application.Current.Dispatcher.Invoke(()  => { result = this.ProcessWorker(printJob); }, DispatcherPriority.Normal); 
                }
                else
                {
                    result = this.ProcessWorker(printJob);
                }
            }

            return result;
        }

        public bool Process(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            return true;
        }

        public bool PostProcess(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            return true;
        }

        private bool ProcessWorker(IPrintJob printJob)
        {
            var outputFileName = string.Empty;

            // Settings are wrapped before any early return, so jobs that skip the config file
            // still get the wrapped settings.
            printJob.Settings = new LorreRoPdfPrinterSettings(printJob.Settings, new PrintTicket());

            try
            {
                outputFileName = GetConfigFileName(printJob);

                // No config path, meaning no FileName and no registry key, lets printing continue
                // without a config file.
                if (string.IsNullOrEmpty(outputFileName))
                {
                    return true;
                }

                var fileName = GetFileName(printJob.TitleOfPrintJob.IsNullOrEmpty() ? @"Document" : printJob.TitleOfPrintJob);

                // An empty name comes from a dismissed save dialog, the only case that returns
                // false.
                if (fileName.IsNullOrEmpty())
                {
                    return false;
                }

                // Keep PrintToPaperlessPlus=false to allow the LORRERO PDF Print to have file name and directory used
                File.WriteAllLines(outputFileName, new[]
                {
                    "PrintToPaperlessPlus=False", 
                    "ShowSaveAs=False", 
                    "InitialDirectory={0}".FormatWith(Path.GetDirectoryName(fileName)),
                    "FileName={0}".FormatWith(Path.GetFileName(fileName))
                    });
            }
            catch (Exception ex)
            {
                // Write failures are only logged as warnings, and the method still returns true.
                Log.Warning(ex, "Exception Messages", "Process Worker", "Unable to write LORRERO PDF Print Driver config file [{0}] to specify Save As file name with the following error: {1}".FormatWith(outputFileName, ex.Message));
            }

            return true;
        }

        private string GetFileName(string defaultFileName)
        {
            if (ShowSaveAs)
            {
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = "PDF files (*.pdf)|*.pdf",
                    DefaultExt = ".pdf",
                    FileName = defaultFileName
                };

                if (saveFileDialog.ShowDialog(Application.Current.GetCurrentActiveWindow()).Value == false)
                {
                    return string.Empty;
                }
                else
                {
                    return saveFileDialog.FileName;
                }
            }
            else
            {
                return defaultFileName;
            }
        }

        private string GetConfigFileName(IPrintJob printJob)
        {
            if (!string.IsNullOrEmpty(FileName))
            {
                return FileName;
            }
            
            using (var key = Registry.LocalMachine.OpenSubKey(RegKey))
            {
                // For example, DialogPath C:\Cfg and job name Job1 give C:\Cfg\Job1.ini; a missing
                // key gives an empty string.
                return key != null ? "{0}\\".FormatWith((string)key.GetValue("DialogPath")) + printJob.PrintJobName + ".ini" : string.Empty;
            }
        }

    }
}
