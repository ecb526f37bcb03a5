/*
 * Properties shared by form alerts and application notifications: icon, caption, text and button
 * captions.
 */
using System.Collections.Generic;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IAlertMessageBase
    {
        string Icon { get; set; }
        string Caption { get; set; }
        string Text { get; set; }
        List<string> Buttons { get; set; }
    }
}
