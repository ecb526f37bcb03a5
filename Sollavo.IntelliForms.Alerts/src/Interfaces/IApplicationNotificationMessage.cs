/*
 * Application notice with a display window, link data, a checkbox flag and a brand identifier.
 */
using System;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IApplicationNotificationMessage : IAlertMessageBase
    {
        /// <summary>
        /// Startup shows the notice only while the local time falls inside StartDateTime to
        /// EndDateTime, with both ends included.
        /// </summary>
        DateTime StartDateTime { get; set; }
        DateTime EndDateTime { get; set; }
        bool HasCheckBox { get; set; }
        string Link { get; set; }
        string ButtonLink { get; set; }
        string BrandId { get; set; }
    }
}
