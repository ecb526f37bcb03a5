/*
 * Code-behind for the alert dialog: it takes its view model as DataContext and closes when Escape
 * is pressed with no modifier keys.
 */
using System.Windows;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors.Core;

using Sollavo.UI.Wpf.UI;

namespace Sollavo.Intelliforms.Alerts.UI
{
    public partial class AlertMessageBox : StandardDialog
    {
        public AlertMessageBox(AlertMessageBoxViewModel alertMessageBoxViewModel)
        {
            InitializeComponent();
            DataContext = alertMessageBoxViewModel;
            InputBindings.Add(new KeyBinding(new ActionCommand(Close), Key.Escape, ModifierKeys.None));
        }
    }
}
