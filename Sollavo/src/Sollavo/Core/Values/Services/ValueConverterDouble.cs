/*
 * Converts variants to double. Numeric types widen or cast, bools become 1.0 or 0.0, dates become
 * OLE Automation serial numbers, strings are parsed, and empty-like special codes give 0.0.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public class ValueConverterDouble<TContext> : CoreValueConverter<double, TContext>
    {
        public override double? Visit(TContext context, double value)
        {
            return value;
        }

        public override double? Visit(TContext context, int value)
        {
            return value;
        }

        public override double? Visit(TContext context, string value)
        {
            // Parsing uses the current culture; a failed parse returns null, so ConvertValue flags
            // an error.
            return double.TryParse(value, out var result) ? result : default(double?);
        }

        public override double? Visit(TContext context, bool value)
        {
            return value ? 1.0 : 0.0;
        }

        public override double? Visit(TContext context, DateTime value)
        {
            // Whole days go into the integer part and the time of day into the fraction, so noon
            // adds 0.5.
            return value.ToOADate();
        }

        public override double? Visit(TContext context, decimal value)
        {
            // The cast may round, since double holds fewer significant digits than decimal.
            return (double)value;
        }

        public override double? VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.StickyEmpty:
                case VariantTypeCode.Unset:
                case VariantTypeCode.Empty:
                    return 0.0;
            }

            return null;
        }
    }
}
