namespace System
{
    using global::Sollavo.Core;

    /// <summary>
    /// Excel date extensions.
    /// </summary>
    /// <remarks>
    /// Goes to and from excel.
    /// </remarks>
    public static class ExcelDateExtensions
    {
        /// <summary>
        /// Min datetime in excel.
        /// </summary>
        private static readonly DateTime ExcelMinDate = DateTime.FromOADate(2);

        /// <summary>
        /// Excel leap year base date.
        /// </summary>
        private static readonly DateTime ExcelLeapBase = DateTime.Parse("03/01/1900");

        /// <summary>
        /// Converts an Excel date serial to a regular <see cref="DateTime"/>.
        /// </summary>
        /// <param name="oaDate">The serialized Excel date.</param>
        /// <returns>The date time equivalent to the passed in Excel date.</returns>
        public static DateTime ToDateTimeFromExcelSerialDate(this double oaDate)
        {
            // A serial of zero, within SollavoMath's tolerance, or a negative serial clamps to
            // ExcelMinDate, which is FromOADate(2), 1900-01-01.
            if (SollavoMath.ApproximatelyZero(oaDate) || oaDate < 0)
            {
                return ExcelMinDate;
            }

            if (oaDate < 61)
            {
                // Below 61 the serial is shifted by one day. Serial 1 becomes OA 2 (1900-01-01),
                // and serial 60 becomes OA 61, the same day as serial 61.
                return DateTime.FromOADate(oaDate + 1);
            }

            return DateTime.FromOADate(oaDate);
        }

        /// <summary>
        /// Converts a <see cref="DateTime"/> to an Excel date serial.
        /// </summary>
        /// <param name="dateTime">The date to convert.</param>
        /// <returns>The Excel serial date that corresponds to the given <see cref="DateTime"/>.</returns>
        public static double ToExcelSerialDate(this DateTime dateTime)
        {
            if (dateTime < ExcelMinDate)
            {
                // Dates before 1900-01-01 map to serial 0, mirroring the clamp in the other
                // direction.
                return 0;
            }

            if (dateTime < ExcelLeapBase)
            {
                // Here the OA value is reduced by one. 1900-01-01 (OA 2) gives serial 1 and
                // 1900-02-28 (OA 60) gives 59, so serial 60 is never produced.
                return dateTime.ToOADate() - 1;
            }

            return dateTime.ToOADate();
        }
    }
}
