using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    /// <summary>
    /// The welcome message shown at start-up (WelcomeMessageOnApplicationStartup).
    /// </summary>
    public class WelcomeMessageDialogViewModel : StandardDialogViewModel
    {
        public string Title => "Welcome to IntelliForms";

        public string Message => "Choose a state and select the blank forms to open, or open a client's forms from Client Forms.";
    }
}
