/*
 * Preference editor for general settings. When the template is applied, it gives its view model
 * the inherited PreferenceItem and then binds itself to that view model.
 */
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.ViewModels;
using System.Windows.Controls;

namespace Sollavo.Runtime.Printing.UI
{
    /// <summary>
    /// Interaction logic for GeneralSettingsPreferencesEditor.xaml
    /// </summary>
    public partial class GeneralSettingsPreferencesEditor : UserControl
    {
        readonly GeneralSettingsPreferencesViewModel _viewModel;
        
        public GeneralSettingsPreferencesEditor(GeneralSettingsPreferencesViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_viewModel != null)
            {
                // The PreferenceItem has to be taken from DataContext before it is overwritten on
                // the next statement; a null view model leaves DataContext null.
                _viewModel.Preference = DataContext as PreferenceItem;
            }

            DataContext = _viewModel;
        }
    }
}
