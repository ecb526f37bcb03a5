/*
 * Plain data holders for a calendar invitation. CalendarEvent carries the event's identity,
 * timing, recurrence, text, location and people, and each organizer or attendee is a CalendarUser
 * with an email and display name.
 */
using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.Net
{
    /// <summary>A calendar invitation sent with a mail (Mail.cs writes it as iCalendar).</summary>
    public class CalendarEvent
    {
        public string IDEvent { get; set; }
        public int Change { get; set; }
        public bool Canceled { get; set; }
        public bool CandeledAllItems { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public FrequencyTypes? SimpleFrequency { get; set; }
        public DateTime? FrequencyTo { get; set; }
        public CalendarUser Orgaizer { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so users can be added straight away without a
        /// null check.
        /// </summary>
        public List<CalendarUser> Organizators { get; set; } = new List<CalendarUser>();
        public List<CalendarUser> Attendants { get; set; } = new List<CalendarUser>();
    }

    /// <summary>An organizer or attendee of a calendar event.</summary>
    public class CalendarUser
    {
        public string Email { get; set; }
        public string DisplayName { get; set; }
    }
}
