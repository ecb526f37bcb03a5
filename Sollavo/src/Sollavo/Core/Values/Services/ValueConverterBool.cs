/*
 * Converts variants to bool. Numbers are true when nonzero, strings are judged by their first
 * character only, and the empty-like special codes count as false. Types without an override, such
 * as Guid or DateTime, fail through the base class.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public class ValueConverterBool<TContext> : CoreValueConverter<bool, TContext>
    {
        public override bool? Visit(TContext context, double value)
        {
            return value != 0.0;
        }

        public override bool? Visit(TContext context, int value)
        {
            return value != 0;
        }

        public override bool? Visit(TContext context, string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            // Only the first character matters, so "1", "true" and "Tom" give true, while "yes",
            // "0" and " true" give false.
            switch (value[0])
            {
                case '1':
                case 't':
                case 'T':
                    return true;
            }

            return false;
        }

        public override bool? Visit(TContext context, bool value)
        {
            return value;
        }

        public override bool? Visit(TContext context, decimal value)
        {
            return value != Decimal.Zero;
        }

        public override bool? VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.StickyEmpty:
                case VariantTypeCode.Unset:
                case VariantTypeCode.Empty:
                    return false;
            }

            // Other special codes, for example FailedMatch, are not converted and are reported as
            // an error.
            return null;
        }
    }
}
