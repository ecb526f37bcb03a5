/*
 * Supplies a save location for print jobs sent to the internal virtual PDF printer, running as an
 * IPrintJobProcessor exported through MEF. Only PreProcess does work. Jobs on other devices, and
 * jobs that already carry a PDF stream, pass through unchanged. Otherwise a free file name is
 * built in a preset FolderPath, or a path is requested from the file system, and the job stops
 * when none comes back. Process and PostProcess always let the job continue.
 */
using System.ComponentModel.Composition;
using System.IO;

using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.ViewModels;

namespace Sollavo.Runtime.Printing.Services
{
    /// <summary>
    /// Makes sure that the virtual PDF print jobs get their save location.
    /// </summary>
    [Export(typeof(IPrintJobProcessor))]
    public class VirtualPdfPrintJobProcessor : IPrintJobProcessor
    {
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// MEF builds the processor through this constructor, which wires in a concrete FileSystem;
        /// the other constructor accepts any IFileSystem.
        /// </summary>
        [ImportingConstructor]
        public VirtualPdfPrintJobProcessor() : this(new FileSystem()) { }

        public VirtualPdfPrintJobProcessor(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public int Rank { get { return 2; } }

        /// <returns>TRUE if print job should continue. FALSE otherwise</returns>
        public bool PreProcess(IPrintJob printJob)
        {
            if (!PrintDeviceExtensions.IsVirtualPdfInternalPrinter(printJob.PrintDevice))
            {
                return true;
            }
            return ProcessWorker(printJob);
        }

        /// <returns>TRUE if print job should continue. FALSE otherwise</returns>
        public bool Process(IPrintJob printJob, bool wasCancelled,
            IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            return true;
        }

        /// <returns>TRUE if save is to continue. FALSE is save should be cancelled.</returns>
        public bool PostProcess(IPrintJob printJob, bool wasCancelled,
            IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            return true;
        }

        private bool ProcessWorker(IPrintJob printJob)
        {
            if (printJob.GetPdfStream() != null)
            {
                return true; // no need to prompt.
            }
            if (!string.IsNullOrEmpty(printJob.FolderPath))
            {
                // With CopyName set, the cleaned copy name is joined to the title with an
                // underscore; otherwise the title alone is used.
                var fileName = (!string.IsNullOrEmpty(printJob.CopyName)
                    ?printJob.CopyName.RemoveNonAlphaNumericCharactersAndWhiteSpaces()+"_"+printJob.TitleOfPrintJob
                    : printJob.TitleOfPrintJob) + ".pdf";
                var counter = 1;
                // Appends a counter until the name is unused in FolderPath: for title Return,
                // Return.pdf is tried first, then Return(1).pdf, Return(2).pdf and so on.
                while (_fileSystem.FileExists(System.IO.Path.Combine(printJob.FolderPath, fileName)))
                {
                    fileName = (!string.IsNullOrEmpty(printJob.CopyName) 
                        ? printJob.CopyName.RemoveNonAlphaNumericCharactersAndWhiteSpaces() + "_" + printJob.TitleOfPrintJob
                        : printJob.TitleOfPrintJob) + "(" + counter + ").pdf";
                    ++counter;
                }
                printJob.FileName = fileName;
                return true; // we are good, don't want dialog in the middle of print job.
            }
            // Without a folder, the path comes from GetPdfFileName; a null or empty result returns
            // false, which tells the caller not to continue the job.
            string filePath = _fileSystem.GetPdfFileName(printJob.TitleOfPrintJob);
            if (!string.IsNullOrEmpty(filePath))
            {
                printJob.FolderPath = System.IO.Path.GetDirectoryName(filePath);
                printJob.FileName = System.IO.Path.GetFileName(filePath);
                return true;
            }
            return false;    
        }
    }
}
