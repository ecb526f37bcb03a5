/*
 * Gathers the variant services behind one object: creating a variant is handed to a factory, and
 * each conversion to a target type goes to its own converter, held in a protected property. The
 * constructor fills every one of these properties with a default. Most ConvertTo methods pass that
 * converter the current instance cast to TSelf as context, together with the input and a gotError
 * flag passed by ref. IsEqualTo compares the boxed values, with item-by-item handling for a few
 * array types. ToDebugString builds a "TypeName:value" string that recurses into lists, enhanced
 * values and app-defined values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Values.Services
{
    /// <summary>
    /// Shared variant services: one converter per target type, created at construction, with the
    /// base passing itself as TSelf for context.
    /// </summary>
    public abstract class VariantTypeServicesBase<TSelf> : IVariantTypeServices, IVariantFactory
        where TSelf : class, IVariantTypeServices
    {
        /// <summary>
        /// Subclasses may replace any converter through the protected setters after this
        /// constructor runs.
        /// </summary>
        protected VariantTypeServicesBase()
        {
            this.DoubleConverter = new ValueConverterDouble<TSelf>();
            this.BoolConverter = new ValueConverterBool<TSelf>();
            this.StringConverter = new ValueConverterString<TSelf>();
            this.GuidConverter = new ValueConverterGuid<TSelf>();
            this.DecimalConverter = new ValueConverterDecimal<TSelf>();
            // Byte arrays get a DummyValueConverter typed for byte[], while every other target
            // type here has its own converter class.
            this.ByteArrayConverter = new DummyValueConverter<TSelf, byte[]>();
            this.Int32Converter = new ValueConverterInt32<TSelf>();
            this.DateTimeConverter = new ValueConverterDateTime<TSelf>();
            this.ValueListConverter = new ValueConverterValueList<TSelf>();
            this.EnhancedValueConverter = new ValueConverterEnhancedValue<TSelf>();
            this.AppDefinedValueConverter = new ValueConverterAppDefinedValue<TSelf>();
            this.ActualValueGrabber = new ActualValueVisitor<TSelf>();
            this.PrefixStringConverter = new VariantToPrefixString();
            // Both prefix-string services are typed on UnusedType, so they take no services
            // context when called.
            this.PrefixStringParser = new PrefixStringToVariant();
            // Factory backs every CreateValue overload below, so a subclass that replaces it
            // changes all of them at once.
            this.Factory = new VariantFactory();
        }

        /// <summary>
        /// Properties
        /// </summary>
        protected IVariantFactory Factory { get; set; }
        /// <summary>
        /// Each conversion call reads its converter property at call time, so a converter replaced
        /// after construction is used from the next call onward.
        /// </summary>
        protected IValueConverter<TSelf, Variant, double> DoubleConverter { get; set; }
        protected IValueConverter<TSelf, Variant, bool> BoolConverter { get; set; }
        protected IValueConverter<TSelf, Variant, string> StringConverter { get; set; }
        protected IValueConverter<TSelf, Variant, Guid> GuidConverter { get; set; }
        protected IValueConverter<TSelf, Variant, decimal> DecimalConverter { get; set; }
        protected IValueConverter<TSelf, Variant, byte[]> ByteArrayConverter { get; set; }
        protected IValueConverter<TSelf, Variant, int> Int32Converter { get; set; }
        protected IValueConverter<TSelf, Variant, DateTime> DateTimeConverter { get; set; }
        protected IValueConverter<TSelf, Variant, IEnumerable<Variant>> ValueListConverter { get; set; }
        protected IValueConverter<TSelf, Variant, EnhancedValue> EnhancedValueConverter { get; set; }
        protected IValueConverter<TSelf, Variant, AppDefinedValue> AppDefinedValueConverter { get; set; }
        protected IValueConverter<TSelf, Variant, object> ActualValueGrabber { get; set; }
        protected IValueConverter<UnusedType, Variant, string> PrefixStringConverter { get; set; }
        protected IValueConverter<UnusedType, string, Variant> PrefixStringParser { get; set; }

        /// <summary>
        /// IVariantFactory implementation
        /// </summary>
        public Variant CreateValue(double value)
        {
            // Every CreateValue overload and CreateValueFromList forwards straight to Factory,
            // which the constructor sets to a VariantFactory.
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(int value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(bool value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(string value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(Guid value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(DateTime value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(Decimal value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(byte[] value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(EnhancedValue value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValue(AppDefinedValue value)
        {
            return Factory.CreateValue(value);
        }

        public Variant CreateValueFromList(IEnumerable<Variant> values)
        {
            return Factory.CreateValueFromList(values);
        }

        /// <summary>
        /// IVariantTypeServices implementation
        /// </summary>
        public Variant ConvertFromPrefixString(string input, ref bool gotError)
        {
            // gotError is passed by ref so the parser can set it, and the caller reads it after
            // the call returns.
            return PrefixStringParser.ConvertValue(UnusedType.UnusedValue, input, ref gotError);
        }

        public bool IsEqualTo(Variant value1, Variant value2)
        {
            // Comparison works on the boxed object, so values of different kinds, such as 1 and
            // 1.0, are never equal.
            var o1 = value1.AsObject;
            var o2 = value2.AsObject;

            // Arrays would compare by reference, so known element types are compared item by item.
            // Other array types, or mismatched ones, are unequal.
            if (o1 is Array)
            {
                // Variant arrays are compared element by element through IsEqualTo itself, so
                // nested lists are judged by the same rules as their items.
                if (o1 is Values.Variant[] && o2 is Values.Variant[])
                    return ((Values.Variant[])o1).SequenceEqual((Variant[])o2, IsEqualTo);

                // For key/value arrays, each pair needs keys equal under string ==, which is
                // ordinal and case-sensitive, and values equal under IsEqualTo.
                if (o1 is KeyValuePair<string, Values.Variant>[] && o2 is KeyValuePair<string, Values.Variant>[])
                    return ((KeyValuePair<string, Variant>[])o1).SequenceEqual((KeyValuePair<string, Variant>[]) o2, (a, b) => a.Key == b.Key && IsEqualTo(a.Value, b.Value));

                // Byte arrays are compared byte by byte instead of by reference.
                if (o1 is byte[] && o2 is byte[])
                    return ((byte[])o1).SequenceEqual((byte[])o2, (a, b) => a == b);

                // Reached when o1 is an array but the pair matches none of the cases above, for
                // example a byte[] against a Variant[], so the two values count as unequal.
                return false;
            }

            // o1 is dereferenced, so a variant whose AsObject is null cannot be the left side.
            return o1.Equals(o2);
        }

        public double ConvertToDouble(Variant input, ref bool gotError)
        {
            // If the runtime type does not derive from TSelf, the context passed is null.
            return DoubleConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public byte[] ConvertToByteArray(Variant input, ref bool gotError)
        {
            return ByteArrayConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public decimal ConvertToDecimal(Variant input, ref bool gotError)
        {
            return DecimalConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public string ConvertToPrefixString(Variant input, ref bool gotError)
        {
            // The prefix-string conversion uses no context, so it gets UnusedValue.
            return PrefixStringConverter.ConvertValue(UnusedType.UnusedValue, input, ref gotError);
        }

        public int ConvertToInt32(Variant input, ref bool gotError)
        {
            return Int32Converter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public bool ConvertToBool(Variant input, ref bool gotError)
        {
            return BoolConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public string ConvertToString(Variant input, ref bool gotError)
        {
            return StringConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public Guid ConvertToGuid(Variant input, ref bool gotError)
        {
            return GuidConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public DateTime ConvertToDateTime(Variant input, ref bool gotError)
        {
            return DateTimeConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public EnhancedValue ConvertToEnhancedValue(Variant input, ref bool gotError)
        {
            return EnhancedValueConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public AppDefinedValue ConvertToAppDefinedValue(Variant input, ref bool gotError)
        {
            return AppDefinedValueConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        public IEnumerable<Variant> ConvertToValueList(Variant input, ref bool gotError)
        {
            return ValueListConverter.ConvertValue(this as TSelf, input, ref gotError);
        }

        /// <summary>
        /// Virtual, so a subclass can change the format. The result always begins with the type
        /// name and then a colon. For example, a Guid variant gives "Guid:" followed by 32 hex
        /// digits with no hyphens.
        /// </summary>
        public virtual string ToDebugString(Variant value)
        {
            var state = new System.Text.StringBuilder();
            var valType = value.GetValueType();

            state.Append(valType.Name);
            // Switching on the int value lets VariantTypeInfo constants serve as case labels.
            switch((int)valType)
            {
                // These kinds carry no payload to show, so the output is just the name and a
                // colon, for example "Empty:".
                case VariantTypeInfo.Unusable:
                case VariantTypeInfo.Unset:
                case VariantTypeInfo.Empty:
                case VariantTypeInfo.StickyEmpty:
                case VariantTypeInfo.FailedMatch:
                    // nothing to output besides the name
                    state.Append(':');
                    break;

                case VariantTypeInfo.Guid:
                    state.Append(':');
                    // The "N" format writes the Guid as 32 digits without hyphens or braces.
                    state.Append(value.AsGuid.ToString("N"));
                    break;

                case VariantTypeInfo.DateTime:
                    state.Append(':');
                    // The "o" round-trip format writes an ISO 8601 timestamp, including fractional
                    // seconds and any kind or offset information.
                    state.Append(value.AsDateTime.ToString("o"));
                    break;

                case VariantTypeInfo.AppDefinedValue:
                {
                    state.Append(":");
                    var appDef = value.AsAppDefinedValue;

                    // Write the app type string to debug
                    state.Append(value.AsString);

                    state.Append("(");
                    // The wrapped value is rendered recursively and placed in parentheses after
                    // the type string, so the output reads "AppDefinedValue:" + AsString + "(" +
                    // inner + ")".
                    state.Append(appDef.Value.ToDebugString());
                    state.Append(")");
                }
                    break;

                case VariantTypeInfo.ValueList:
                {
                    // Lists have no separate ':' before them; the delimiter ":[" supplies it, as
                    // in "ValueList:[a,b]".
                    state.Append(value.AsValueList.Select(v => v.ToDebugString()).JoinWithDelimiter(":[", ",", "]"));
                }
                    break;

                case VariantTypeInfo.EnhancedValue:
                {
                    state.Append(":");
                    var discrim = value.AsEnhancedValue;
                    state.Append("(");
                    // Value and ExtraData are each rendered recursively, giving a shape like
                    // "EnhancedValue:(Value:(...), ExtraData:(...))".
                    state.Append("Value:(" + discrim.Value.ToDebugString() + "), ");
                    state.Append("ExtraData:(" + discrim.ExtraData.ToDebugString() + ")");
                    state.Append(")");
                }
                break;

                default:
                    state.Append(':');
                    // Kinds with no case of their own, such as Double, Int32, String, Boolean,
                    // Decimal and ByteArray, fall through to here and are rendered through
                    // AsString.
                    state.Append(value.AsString);
                    break;
            }

            return state.ToString();
        }
    }
}
