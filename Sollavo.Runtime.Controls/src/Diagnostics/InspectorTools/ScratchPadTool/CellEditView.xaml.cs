/*
 * Shows the scratch pad edit dialog: the view model becomes the data context, the formula box gets
 * focus once loaded, and OK applies the edit and closes with a true result.
 */
using System.Windows;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.ScratchPadTool
{
    /// <summary>
    /// Interaction logic for CellEditView.xaml
    /// </summary>
    public partial class CellEditView
    {
        private readonly CellEditViewModel _vm;

        public CellEditView(CellEditViewModel vm)
        {
            DataContext = _vm = vm;
            InitializeComponent();
            Loaded += (s, e) => FormulaBox.Focus();
        }

        private void OkClicked(object sender, RoutedEventArgs e)
        {
            _vm.Apply();
            DialogResult = true;
        }
    }
}
