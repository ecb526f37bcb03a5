/*
 * Dialog window for resetting fields, bound to a ResetFieldsViewModel that is handed to the
 * StandardDialog base, with its layout loaded by InitializeComponent.
 */
using System.Windows;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// Interaction logic for ResetFieldsDialog.xaml
    /// </summary>
    public partial class ResetFieldsDialog : StandardDialog
    {
        public ResetFieldsDialog(ResetFieldsViewModel vm) : base(vm)
        {
            this.InitializeComponent();
        }
    }
}
