/*
 * A pluggable stage in job handling with a Rank and three steps, PreProcess, Process and
 * PostProcess, each returning bool. The last two steps are told whether the job was cancelled and
 * may receive a progress view model.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using Sollavo.Core;
    using Sollavo.Core.Model;
    using Sollavo.Runtime.Printing.Models;
    using Sollavo.Runtime.Printing.ViewModels;

    public interface IPrintJobProcessor
    {
        int Rank { get; }
        bool PreProcess(IPrintJob printJob);
        bool Process(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null);
        bool PostProcess(IPrintJob printJob, bool wasCancelled, IProgressViewModel<PrintingProcessEventArgs> progress = null);
    }
}
