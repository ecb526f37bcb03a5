/*
 * A WPF paginator source that is also disposable. It is set up from a print device and settings,
 * serves pages by number in its own IDocumentPage form with per-page print options, converts them
 * to WPF DocumentPage, and reports page count and progress values.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.Windows.Documents;

    using Sollavo.Runtime.Printing.Models;

    public interface IDocumentPaginator : IDocumentPaginatorSource, IDisposable
    {
        int ProgressMaxValue { get; }
        int ProgressValue { get; }
        int PageCount { get; }
        bool IsPageCountValid { get; }

        void UpdateSettings(IPrintDevice printDevice, IPrintSettings printSettings);
        void InitializePaginator(IPrintDevice printDevice, IPrintSettings printSettings);
        IDocumentPage GetDocumentPage(int pageNumber);

        PrintOptions GetPagePrintOptions(int pageNumber);

        DocumentPage ConvertDocumentPage(IDocumentPage documentPage);
    }
}
