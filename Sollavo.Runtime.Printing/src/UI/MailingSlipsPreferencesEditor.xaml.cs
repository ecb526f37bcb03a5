/*
 * Preference editor for mailing slips. When the template is applied, it passes the inherited
 * PreferenceItem to its view model and then rebinds the control to that view model.
 */
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.ViewModels;
using System.Windows.Controls;

namespace Sollavo.Runtime.Printing.UI
{
    /// <summary>
    /// Interaction logic for MailingSlipsPreferencesEditor.xaml
    /// </summary>
    public partial class MailingSlipsPreferencesEditor : UserControl
    {
        readonly MailingSlipsPreferencesViewModel _viewModel;
        
        public MailingSlipsPreferencesEditor(MailingSlipsPreferencesViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_viewModel != null)
            {
                // This step must come before DataContext is replaced, because afterwards the
                // inherited PreferenceItem is no longer reachable from this control.
                _viewModel.Preference = DataContext as PreferenceItem;
            }

            DataContext = _viewModel;
        }
    }
}
