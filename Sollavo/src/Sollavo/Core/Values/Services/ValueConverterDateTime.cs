using System;

namespace Sollavo.Core.Values.Services
{
    public class ValueConverterDateTime<TContext> : CoreValueConverter<DateTime, TContext>
    {
        public override DateTime? Visit(TContext context, double value)
        {
            try
            {
                // Negative doubles are refused rather than passed to FromOADate. A value outside
                // the DateTime range throws and is caught below.
                return value < 0 ? default(DateTime?) : DateTime.FromOADate(value);
            }
            catch
            {
                // semi-expected:
                // OADate value greater than DateTime.MaxValue or less than DateTime.MinValue

                return default(DateTime?);
            }
        }

        public override DateTime? Visit(TContext context, int value)
        {
            try
            {
                // Negative serials are refused. Example: serial 1 becomes OADate 2, which is
                // 1900-01-01; serials 61 and above are used as they are.
                if (value < 0)
                    return null;

                // spreadsheet serial 60 is the non-existent 1900-02-29
                if (value == 60)
                    return default(DateTime?);

                // spreadsheet serials before 60 are one less than the matching OADate
                if (value < 60)
                    value++;

                return DateTime.FromOADate(value);
            }
            catch
            {
                // semi-expected:
                // OADate value greater than DateTime.MaxValue or less than DateTime.MinValue

                return default(DateTime?);
            }
        }

        public override DateTime? Visit(TContext context, DateTime value)
        {
            return value;
        }

        public override DateTime? Visit(TContext context, string value)
        {
            // Parsing uses the current culture's date formats.
            return DateTime.TryParse(value, out var dtResult) ? dtResult : default(DateTime?);
        }
    }
}
