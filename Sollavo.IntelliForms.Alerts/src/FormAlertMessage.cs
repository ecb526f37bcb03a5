/*
 * Holds one form alert read from the form alerts XML and matched to a form through Key, with its
 * caption, icon, text and buttons.
 */
using System.Collections.Generic;
using Sollavo.Intelliforms.Alerts.Interfaces;

namespace Sollavo.Intelliforms.Alerts
{
    public class FormAlertMessage : IFormAlertMessage
    {
        public FormAlertMessage()
        {
            // Empty list so buttons can be added directly.
            Buttons = new List<string>();
        }

        public string Key { get; set; }

        public string Icon { get; set; }

        public string JurisdictionFullName { get; set; }

        public string FormName { get; set; }

        public string FormDescription { get; set; }

        public string Text { get; set; }
        
        public List<string> Buttons { get; set; }

        public string Caption { get; set; }
    }
}
