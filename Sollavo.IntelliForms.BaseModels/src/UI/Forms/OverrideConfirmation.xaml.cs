/*
 * Confirmation dialog for overriding a cell that, once loaded, puts keyboard focus on the button
 * matching the view model's default action.
 */
using System.Windows;
using Sollavo.Runtime;
using Sollavo.UI.Wpf;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    public partial class OverrideConfirmation : StandardDialog
    {
        /// <summary>
        /// Read once in the constructor, so the focus choice uses the default action as it was at
        /// construction.
        /// </summary>
        private readonly OverrideConfirmationResult _defaultAction;

        public OverrideConfirmation(OverrideConfirmationViewModel overrideConfirmationViewModel) : base(overrideConfirmationViewModel)
        {
            InitializeComponent();
            _defaultAction = overrideConfirmationViewModel.DefaultAction;
        }

        /// <summary>
        /// Any default other than JumpTo or Override focuses Cancel.
        /// </summary>
        private void OverrideConfirmationDialogLoaded(object sender, RoutedEventArgs e)
        {
            switch (_defaultAction)
            {
                case OverrideConfirmationResult.JumpTo:
                    JumpToButton.Focus();
                    break;
                case OverrideConfirmationResult.Override:
                    OverrideButton.Focus();
                    break;
                default:
                    CancelButton.Focus();
                    break;
            }
        }
    }
}
