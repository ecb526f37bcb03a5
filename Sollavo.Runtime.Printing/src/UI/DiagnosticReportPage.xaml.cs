/*
 * Page that hosts a diagnostic report: both the page and its Report element are bound to the given
 * view model.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Printing.ViewModels;
using System.Windows.Controls;

namespace Sollavo.Runtime.Printing.UI
{
    /// <summary>
    /// Interaction logic for DiagnosticReportPage.xaml
    /// </summary>
    public partial class DiagnosticReportPage : Page
    {
        public DiagnosticReportPage(DiagnosticReportPageViewModel viewModel, RectFloat viewPort)
        {
            DataContext = viewModel;
            InitializeComponent();
            Report.DataContext = viewModel;
        }
    }
}
