/*
 * Print-job processor that, for the virtual PDF internal printer only, reads the general printing
 * preference flags and records in the job's bag whether PDF bookmarks should be added. All three
 * stages return true, so it never halts the pipeline.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.ComponentModel.Composition;
    using Core;
    using Core.Model;
    using Core.Preferences;
    using Models;
    using Preferences;
    using ViewModels;

    [Export(typeof(IPrintJobProcessor))]
    public class BookmarksPrintJobProcessor : IPrintJobProcessor
    {
        private readonly PreferenceRepository _preferences;

        [ImportingConstructor]
        public BookmarksPrintJobProcessor(PreferenceRepository preferences)
        {
            _preferences = preferences;
        }

        public int Rank
        {
            get { return 5; } // Before the rendering virtual pdf printer processor
                              // but after the XPS printer just in case this is a doc being preprinted.
        }

        public bool PreProcess(IPrintJob printJob)
        {
            return true;
        }

        public bool Process(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            // Cancelled jobs and other devices leave the bag untouched.
            if (wasCancelled || !printJob.PrintDevice.IsVirtualPdfInternalPrinter())
            {
                return true;
            }

            // If the preference can't be read as an integer, the bag entry is false; otherwise the
            // AddPdfBookmarks bit is tested, so a settings value that includes that flag among
            // others still yields true.
            var addPdfBookmarks = _preferences.Metadata[UserPrintingPreferences.GeneralSettings].TryAsInt32;
            printJob.Bag["AddPdfBookmarks"] = addPdfBookmarks.IsSuccess && ((PrintGeneralSettingsTypes) addPdfBookmarks.Value).HasFlag(PrintGeneralSettingsTypes.AddPdfBookmarks);
            return true;
        }

        public bool PostProcess(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null)
        {
            return true;
        }
    }
}
