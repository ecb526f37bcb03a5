using System;

namespace SOLLAVO.Core.Globals
{
    /// <summary>
    /// Internal master pages messages, this messages are displayed when some event is triggered in master pages adm or data.
    /// </summary>
    public class Messages
    {
        #region Shared Messages
        /// <summary>
        /// Fixed interface text. Some entries are English and others Spanish, and callers show them
        /// as they stand.
        /// </summary>
        public static string AreYouSureYouWantToDelete { get { return "Are you sure you want to delete?"; } }
        public static string TheItemHasBeenDeleted { get { return "The item has been deleted"; } }
        public static string SelectAll { get { return "Select all"; } }
        public static string UnSelectAll { get { return "Unselect all"; } }
        public static string NotPermission { get { return "No tienes los permisos suficientes para acceder"; } }
        public static string TheDataHasBeenSaved { get { return "Los datos han sido guardados"; } }
        /// <summary>
        /// The surrounding spaces are part of the label.
        /// </summary>
        public static string Save { get { return " Save "; } }
        /// <summary>
        /// {0} is filled with string.Format using the displayed field name.
        /// </summary>
        public static string RequiredField { get { return "El campo '{0}' es requerido"; } } // PropertyMetadata.DataNameShows Required error message
        public static string RangeOut { get { return "El valor de '{0}' está fuera del rango válido"; } } // PropertyMetadata.DataNameShows Range error message
        public static string ErrorFormat { get { return "El formato de '{0}' no es el correcto"; } } // PropertyMetadata.DataNameShows Error message [Mail, Phone, Url...]
        #endregion
    }

    /// <summary>
    /// Enum for DateAndTime.DateDiff(give you the difference between two dates) method to specify result months, day, month, hour, second...
    /// </summary>
    public enum DateInterval
    {
        Day,
        Minute,
        Month,
        Quarter,
        Second,
        Weekday,
        WeekOfYear,
        Year,
        DayOfYear,
        Hour
    }
    /// <summary>
    /// Helper to diff dates
    /// </summary>
    public class DateAndTime
    {
        #region Public Method
        /// <summary>
        ///     Returns the difference of two dates given a enum DateInterval and a FirstDayOfWeek (Default is the Framewrok configurated first day of week).
        /// </summary>
        /// <param name="interval" type="Globals.DateInterval">
        ///     <para>
        ///         Interval for the returned value (minutes, seconds, days, months...).
        ///     </para>
        /// </param>
        /// <param name="dt1" type="DateTime">
        ///     <para>
        ///         First date
        ///     </para>
        /// </param>
        /// <param name="dt2" type="DateTime">
        ///     <para>
        ///         Second Date
        ///     </para>
        /// </param>
        /// <returns>
        ///     Return the difference of two dates as a long value.
        /// </returns>
		public static long DateDiff(DateInterval interval, DateTime dt1, DateTime dt2)
        {
            // Uses the first day of the week from the current culture. Results for WeekOfYear can
            // differ between cultures.
            return DateDiff(interval, dt1, dt2, System.Globalization.DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek);
        }

        #endregion
        #region Private Methods
		/// <summary>
		/// Maps months 1 to 12 onto quarters 1 to 4. Values outside that range fall to 1 or 4.
		/// </summary>
		private static int GetQuarter(int nMonth)
        {
            if (nMonth <= 3)
            {
                return 1;
            }
            if (nMonth <= 6)
            {
                return 2;
            }
            if (nMonth <= 9)
            {
                return 3;
            }
            return 4;
        }


		/// <summary>
		/// dt2 minus dt1, so the result is negative when dt2 is earlier. Any interval not handled
		/// below returns 0.
		/// </summary>
		public static long DateDiff(DateInterval interval, DateTime dt1, DateTime dt2, DayOfWeek eFirstDayOfWeek)
        {

            if (interval == DateInterval.Year)
            {
                // Counts calendar year boundaries, not elapsed years. For example, Dec 31 2020 to
                // Jan 1 2021 gives 1.
                return (dt2.Year - dt1.Year);
            }

            // Convert Day and Month values into Integer, assign to new vars
            if (interval == DateInterval.Month)
            {
                // Counts month boundaries. For example, Nov 2020 to Feb 2021 gives (2-11)+12 = 3,
                // whatever the day of month.
                return (dt2.Month - dt1.Month) + (12 * (dt2.Year - dt1.Year));
            }

            // Get the value for other parameter.
            System.TimeSpan _timeSpan = dt2 - dt1;
            if (interval == DateInterval.Day || interval == DateInterval.DayOfYear)
            {
                // DayOfYear is treated the same as Day: whole elapsed days, truncated. For
                // example, 1.9 days gives 1.
                return Round(_timeSpan.TotalDays);
            }

            if (interval == DateInterval.Hour)
            {
                return Round(_timeSpan.TotalHours);
            }

            if (interval == DateInterval.Minute)
            {
                return Round(_timeSpan.TotalMinutes);
            }

            if (interval == DateInterval.Second)
            {
                return Round(_timeSpan.TotalSeconds);
            }

            if (interval == DateInterval.Weekday)
            {
                // Weekday here counts whole elapsed weeks, not working days.
                return Round(_timeSpan.TotalDays / 7.0);
            }

            if (interval == DateInterval.WeekOfYear)
            {
                // Moves each date back to the start of its own week, at most 6 steps. The
                // difference then counts week boundaries crossed.
                while (dt2.DayOfWeek != eFirstDayOfWeek)
                {
                    dt2 = dt2.AddDays(-1);
                }
                while (dt1.DayOfWeek != eFirstDayOfWeek)
                {
                    dt1 = dt1.AddDays(-1);
                }
                _timeSpan = dt2 - dt1;
                return Round(_timeSpan.TotalDays / 7.0);
            }

            if (interval == DateInterval.Quarter)
            {
                double _q1 = GetQuarter(dt1.Month);
                double _q2 = GetQuarter(dt2.Month) - _q1;
                // Each year apart adds 4 quarters. For example, Nov 2020 (Q4) to Feb 2021 (Q1)
                // gives 1-4+4 = 1.
                double _yrs = 4 * (dt2.Year - dt1.Year);
                return Round(_q2 + _yrs);
            }
            return 0;
        }

        /// <summary>
        /// Truncates toward zero rather than rounding. For example, 2.7 gives 2 and -2.7 gives -2,
        /// so negative spans are symmetric with positive ones.
        /// </summary>
        private static long Round(double dVal)
        {
            if (dVal >= 0)
            {
                return (long)System.Math.Floor(dVal);
            }
            else
            {
                return (long)System.Math.Ceiling(dVal);
            }
        }
        #endregion
    }
}
