using System;

namespace SOLLAVO.Core.Utilities
{
    /// <summary>The calendar difference between two dates in whole years, months and days.</summary>
    public struct DateTimeSpan
    {
        public int Years { get; private set; }
        public int Months { get; private set; }
        public int Days { get; private set; }

        /// <summary>From the earlier to the later date: years and months counted on the calendar
        /// (Jan 31 to Feb 28 is 0 months 28 days), Months being the months past the whole years.</summary>
        public static DateTimeSpan CompareDates(DateTime date1, DateTime date2)
        {
            if (date2 < date1)
            {
                var swap = date1; date1 = date2; date2 = swap;
            }
            int months = (date2.Year - date1.Year) * 12 + date2.Month - date1.Month;
            if (date1.AddMonths(months) > date2) months--;
            DateTime anchor = date1.AddMonths(months);
            return new DateTimeSpan() { Years = months / 12, Months = months % 12, Days = (date2.Date - anchor.Date).Days };
        }
    }
}
