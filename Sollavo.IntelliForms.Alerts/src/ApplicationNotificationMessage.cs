/*
 * Holds one application notification as read from the alert XML: header attributes, display
 * window, text, buttons, checkbox flag, links and brand.
 */
using System;
using System.Collections.Generic;
using Sollavo.Intelliforms.Alerts.Interfaces;

namespace Sollavo.Intelliforms.Alerts
{
    public class ApplicationNotificationMessage : IApplicationNotificationMessage
    {
        public ApplicationNotificationMessage()
        {
            // Starts with an empty list so parsers can add buttons without a null check.
            Buttons = new List<string>();
        }

        public string Icon { get; set; }

        public string Caption { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public string Text { get; set; }

        public List<string> Buttons { get; set; }

        public bool HasCheckBox { get; set; }

        public string Link { get; set; }

        public string ButtonLink { get; set; }

        public string BrandId { get; set; }
    }
}
