/*
 * Dialog view model whose command opens the user guide PDF. The file is found by a path relative
 * to the current working directory and is passed to Process.Start.
 */
using System.Diagnostics;
using System.IO;

using Prism.Commands;

namespace Sollavo.UI.Wpf.UI
{
    public class HelpAlternativeDialogViewModel : StandardDialogViewModel
    {
        private const string UserGuidePath = "Help\\BRASAREN User Guide.pdf";

        public HelpAlternativeDialogViewModel()
        {
          OpenHelpAlternativeCommand = new DelegateCommand<object>(OpenHelpAlternativeCommandExecute);
        }

        public System.Windows.Input.ICommand OpenHelpAlternativeCommand { get; private set; }

        private void OpenHelpAlternativeCommandExecute(object obj)
        {
            // If the file is not there, the command does nothing and shows no message.
            if (File.Exists(UserGuidePath))
            {
                Process.Start(UserGuidePath);
            }
        }
    }
}
