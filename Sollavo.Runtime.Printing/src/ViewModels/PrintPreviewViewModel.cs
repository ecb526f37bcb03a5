/*
 * Holds a preview document and a close-after-printing flag; Dispose only clears the document
 * reference.
 */
using System;
using System.Windows.Documents;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public class PrintPreviewViewModel: IDisposable
    {
        public IDocumentPaginatorSource PreviewForms { get; set; }
        public bool CloseAfterPrinting { get; set; }

        public void Dispose()
        {
            PreviewForms = null;
        }
    }
}
