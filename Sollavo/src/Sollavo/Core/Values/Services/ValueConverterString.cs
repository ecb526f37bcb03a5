/*
 * Turns variants into text. Lists are rendered recursively with this same visitor inside brackets,
 * and app-defined values are wrapped with their type number. Empty-like special codes give an
 * empty string, while other special codes give their enum name. Source types without an override
 * here fall back to the base class, which returns null and so reports an error.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Values.Services
{
    public class ValueConverterString<TContext> : CoreValueConverterNullable<string, TContext>
    {
        public override string Visit(TContext context, bool value)
        {
            return value.ToString();
        }

        public override string Visit(TContext context, byte[] value)
        {
            return value.ToString();
        }

        public override string Visit(TContext context, System.DateTime value)
        {
            // "o" is the round-trip format, keeping full precision and the DateTimeKind offset
            // information.
            return value.ToString("o");
        }

        public override string Visit(TContext context, System.Guid value)
        {
            // "N" gives 32 hex digits with no hyphens or braces.
            return value.ToString("N");
        }

        public override string Visit(TContext context, decimal value)
        {
            return value.ToString();
        }

        public override string Visit(TContext context, double value)
        {
            // The format allows at most eight decimal places and drops trailing zeros: 2.5 gives
            // "2.5", 1.0 gives "1", and 1/3 gives "0.33333333".
            return value.ToString("0.########");
        }

        public override string Visit(TContext context, IEnumerable<Variant> valueList)
        {
            // Each element, nested lists included, is converted through this same visitor before
            // the results are joined.
            return valueList.Select(v => v.Accept(context, this)).JoinWithDelimiter("[", ",", "]");
        }

        public override string Visit(TContext context, int value)
        {
            return value.ToString();
        }

        public override string Visit(TContext context, string value)
        {
            return value;
        }

        public override string VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.StickyEmpty:
                case VariantTypeCode.Unset:
                case VariantTypeCode.Empty:
                    return string.Empty;

                default:
                    // For example, FailedMatch renders as its enum name "FailedMatch".
                    return specialType.ToString();
            }
        }

        public override string Visit(TContext context, AppDefinedValue value)
        {
            // For example, app type 3 wrapping the int 7 gives "#AppValue(3,7)".
            return "#AppValue(" + value.AppTypeNum + "," + value.Value.Accept(context, this) + ")";
        }
    }
}
