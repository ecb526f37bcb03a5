/*
 * Serializes a Variant to text in which every value is preceded by a prefix character, taken from
 * its ValueType.TypePrefix and carried as the state argument of the stateful Accept. Enhanced,
 * app-defined and list values are serialized recursively, each part with its own prefix, and any
 * '|' inside a part is escaped so the unescaped '|' separators stay distinct. ConvertValue wraps
 * the visit with error-flag reporting.
 */
namespace Sollavo.Core.Values.Services {
    using System;
    using System.Linq;

    public class VariantToPrefixString : VariantTypeConverterWithStateBase<UnusedType, char, string>, IValueConverter<UnusedType, Variant, string> {
        /// <summary>
        /// Special values carry no payload, so their text is the prefix character alone.
        /// </summary>
        public override string VisitSpecial(UnusedType context, char state, VariantTypeCode specialType) {
            return new string(state, 1);
        }

        public override string Visit(UnusedType context, char state, double value) {
            // The "R" format gives text that parses back to the same double.
            return state + value.ToString("R");
        }

        public override string Visit(UnusedType context, char state, int value) {
            return state + value.ToString();
        }

        public override string Visit(UnusedType context, char state, string value) {
            return state + value;
        }

        public override string Visit(UnusedType context, char state, bool value) {
            return state + (value ? "T" : "F");
        }

        public override string Visit(UnusedType context, char state, Guid value) {
            return state + value.ToString("N");
        }

        public override string Visit(UnusedType context, char state, DateTime value) {
            return state + value.ToString("o");
        }

        public override string Visit(UnusedType context, char state, EnhancedValue value) {
            var lhs = value.Value.Accept(context, value.Value.ValueType.TypePrefix, this);
            var rhs = value.ExtraData.Accept(context, value.ExtraData.ValueType.TypePrefix, this);
            // Each part carries its own prefix, and escaping turns every '|' within a part into
            // "\|", so only the separator between value and extra data stays unescaped.
            return state + EscapeIfRequired(lhs) + "|" + EscapeIfRequired(rhs);
        }

        public override string Visit(UnusedType context, char state, AppDefinedValue value) {
            var lhs = value.Value.Accept(context, value.Value.ValueType.TypePrefix, this);
            // The prefix character is written first, followed by the type number as text.
            return state + value.AppTypeNum.ToString() + "|" + EscapeIfRequired(lhs);
        }

        public override string Visit(UnusedType context, char state, System.Collections.Generic.IEnumerable<Variant> valueList) {
            // Why not just join with provided state as the delimiter?  Because we need to escape join of other special chars
            return valueList.Select(rv => EscapeIfRequired(rv.Accept(context, rv.ValueType.TypePrefix, this))).JoinWithDelimiter(state.ToString(), "|");
        }

        public override string Visit(UnusedType context, char state, byte[] value) {
            return state + Convert.ToBase64String(value);
        }

        public override string Visit(UnusedType context, char state, decimal value) {
            return state + value.ToString();
        }

        private static string EscapeIfRequired(string value) {
            return value.Replace("|", "\\|");
        }

        /// <summary>
        /// Overrides the base Visit, which would pass default(char) as the state, so the top-level
        /// value gets its real type prefix.
        /// </summary>
        public override string Visit(UnusedType context, Variant value) {
            return value.Accept(context, value.ValueType.TypePrefix, this);
        }

        public object GetFormat(Type formatType) {
            if (formatType == typeof(ICustomFormatter)) {
                return this;
            } else {
                return null;
            }
        }

        /// <summary>
        /// The format string and provider are ignored; any argument other than a Variant throws
        /// ArgumentException.
        /// </summary>
        public string Format(string format, object arg, IFormatProvider formatProvider) {
            if (arg is Variant v) {
                return Visit(UnusedType.UnusedValue, v);
            } else {
                throw new ArgumentException("Variant formatter requires a Variant argument.");
            }
        }

        public string ConvertValue(UnusedType context, Variant value, ref bool gotError) {
            // Once gotError is set, no conversion is tried and an empty string comes back, so a
            // chain of conversions stops at its first failure.
            if (gotError) {
                return string.Empty;
            }
            try {
                return Visit(context, value);
            } catch {
                gotError = true;
                return string.Empty;
            }
        }
    }
}
