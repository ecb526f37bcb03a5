/*
 * Preference editor for check return reports. When the template is applied, it hands the inherited
 * PreferenceItem to its own view model and then rebinds itself to that view model.
 */
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.ViewModels;
using System.Windows.Controls;

namespace Sollavo.Runtime.Printing.UI
{
    /// <summary>
    /// Interaction logic for CheckReturnReportsPreferencesEditor.xaml
    /// </summary>
    public partial class CheckReturnReportsPreferencesEditor : UserControl
    {
        readonly CheckReturnReportsPreferencesViewModel _viewModel;
        
        public CheckReturnReportsPreferencesEditor(CheckReturnReportsPreferencesViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_viewModel != null)
            {
                // This must run before DataContext is replaced below, because that is the only
                // point where the inherited PreferenceItem is still readable; a non-PreferenceItem
                // context gives null.
                _viewModel.Preference = DataContext as PreferenceItem;
            }

            DataContext = _viewModel;
        }
    }
}
