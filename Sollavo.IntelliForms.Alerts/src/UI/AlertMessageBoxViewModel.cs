/*
 * View model for the alert dialog, holding the text, the checkbox visibility and its state, and a
 * fixed help keyword.
 */
using Sollavo.UI.Wpf.UI;

namespace Sollavo.Intelliforms.Alerts.UI
{
    public class AlertMessageBoxViewModel : StandardDialogViewModel
    {
        public AlertMessageBoxViewModel(string alertText, bool dontShowAgainVisible)
        {
            AlertText = alertText;
            DontShowAgainVisible = dontShowAgainVisible;
        }

        public string AlertText { get; set; }
        public bool DontShowAgainVisible { get; set; }
        /// <summary>
        /// The presenter reads this after the dialog closes and returns it to its caller.
        /// </summary>
        public bool DontShowAgain { get; set; }

        public string HelpKeyword
        {
            get
            {
                // A constant keyword, so every alert dialog maps to the same help topic.
                return "Form Alert";
            }
        }
    }
}
