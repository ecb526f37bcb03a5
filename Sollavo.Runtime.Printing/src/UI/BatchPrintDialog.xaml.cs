/*
 * Code-behind for the batch print dialog: it builds the XAML content and then binds it to the
 * supplied batch print view model.
 */
using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.Runtime.Printing.UI
{
    public partial class BatchPrintDialog : StandardDialog
    {
        public BatchPrintDialog(IBatchPrintViewModel batchPrintViewModel)
        {
            InitializeComponent();
            DataContext = batchPrintViewModel;
        }
    } // BatchPrintDialog
}
