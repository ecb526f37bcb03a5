/*
 * Converts variants to decimal, with empty-like special codes giving zero and bools mapping to 1
 * and 0. Doubles outside the decimal range, unparsable strings and DateTime values fail.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public class ValueConverterDecimal<TContext> : CoreValueConverter<Decimal, TContext>
    {
        public override Decimal? Visit(TContext context, double value)
        {
            // new Decimal(double) throws OverflowException for values beyond the decimal range,
            // such as 1e30 or infinity.
            try
            {
                return new Decimal(value);
            }
            catch (OverflowException) // thrown if value is beyond decimal range
            {
                return null;
            }
        }

        public override Decimal? Visit(TContext context, int value)
        {
            return new Decimal(value);
        }

        public override Decimal? Visit(TContext context, string value)
        {
            // No format provider is passed, so parsing follows the current culture's number
            // format.
            return Decimal.TryParse(value, out var result) ? result : default(Decimal?);
        }

        public override Decimal? Visit(TContext context, bool value)
        {
            return value ? 1 : 0;
        }

        public override Decimal? Visit(TContext context, DateTime value)
        {
            // DateTime is rejected explicitly rather than converted to a serial number.
            return default(Decimal?);
        }

        public override Decimal? Visit(TContext context, decimal value)
        {
            return value;
        }

        public override Decimal? VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.StickyEmpty:
                case VariantTypeCode.Unset:
                case VariantTypeCode.Empty:
                    // new Decimal() is zero.
                    return new Decimal();
            }

            return null;
        }
    }
}
