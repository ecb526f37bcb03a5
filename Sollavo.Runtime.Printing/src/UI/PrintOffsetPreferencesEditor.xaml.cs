/*
 * Preference editor for print offsets. When the template is applied, it hands the inherited
 * PreferenceItem to its view model and then rebinds to that view model.
 */
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.ViewModels;
using System.Windows.Controls;

namespace Sollavo.Runtime.Printing.UI
{
    public partial class PrintOffsetPreferencesEditor : UserControl
    {
        private readonly PrintOffsetPreferencesViewModel _viewModel;
        
        public PrintOffsetPreferencesEditor(PrintOffsetPreferencesViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_viewModel != null)
            {
                // This has to run before DataContext is overwritten, since only then does it still
                // hold the PreferenceItem.
                _viewModel.Preference = DataContext as PreferenceItem;
            }

            DataContext = _viewModel;
        }
    }
}
