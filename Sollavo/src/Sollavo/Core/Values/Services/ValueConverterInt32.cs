/*
 * Converts variants to int. Empty-like special codes give 0, bools map to 1 and 0, and DateTime is
 * rejected.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public class ValueConverterInt32<TContext> : CoreValueConverter<int, TContext>
    {
        public override int? Visit(TContext context, double value)
        {
            // The cast truncates toward zero, so 2.7 gives 2 and -2.7 gives -2.
            return (int)value;
        }

        public override int? Visit(TContext context, int value)
        {
            return value;
        }

        public override int? Visit(TContext context, string value)
        {
            // Strings must hold an integer: "2.5" fails to parse instead of truncating the way a
            // double source does.
            return Int32.TryParse(value, out var result) ? result : default(int?);
        }

        public override int? Visit(TContext context, bool value)
        {
            return value ? 1 : 0;
        }

        public override int? Visit(TContext context, DateTime value)
        {
            return default(int?);
        }

        public override int? Visit(TContext context, decimal value)
        {
            // The decimal cast also truncates toward zero; for example, 3.9m gives 3.
            return (int)value;
        }

        public override int? VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.StickyEmpty:
                case VariantTypeCode.Unset:
                case VariantTypeCode.Empty:
                    return 0;
            }

            return null;
        }
    }
}
