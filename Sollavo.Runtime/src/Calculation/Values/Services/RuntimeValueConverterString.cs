/*
 * Renders a runtime Variant as text by visitor dispatch through the context's Accept. Errors and
 * references use their own ToString, and arrays and lambdas become fixed markers. Array references
 * render the value they point to. App-defined values show a marker for each known kind and a
 * generic form for the rest.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values.Services;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeValueConverterString : ValueConverterString<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, string>
    {

        /// <summary>
        /// Unlike the value-type converters, the result is returned even when it is null, with
        /// gotError set alongside.
        /// </summary>
        public override string ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res == null)
                gotError = true;
            return res;
        }

        public string Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return value.ToString();
        }

        public string Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return value.ToString();
        }

        public string Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            // Only a marker is produced here; the array's contents are never rendered.
            return "#IntermediateArray";
        }

        public string Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return "#Array";
        }

        public string Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // The referenced value is rendered by this converter, so a reference prints as its
            // target does.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public string Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return "#Lambda";
        }

        public override string Visit(IRuntimeVariantTypeServices context, AppDefinedValue value)
        {
            switch (value.AppTypeNum)
            {
                //Object Based Values are shown as is:
                case RuntimeAppDefinedValue.Property: return "#Property";
                case RuntimeAppDefinedValue.FormatString: return "#Format";
                case RuntimeAppDefinedValue.MatchExpression: return "#MatchExpression";
                case RuntimeAppDefinedValue.RegularExpression: return "#Regex";
                case RuntimeAppDefinedValue.TypeCode: return "#TypeCode";
                case RuntimeAppDefinedValue.SliceRange: return "#Slice";
                default:
                    // Unknown kinds show their number and their inner value, rendered recursively
                    // by this converter: kind N holding x gives "#AppValue(N," followed by x's
                    // text and ")". If the inner value renders as null, concatenation leaves that
                    // slot empty.
                    return "#AppValue(" + value.AppTypeNum + "," + context.Accept(context, value.Value, this) + ")";
            }
        }
    }
}
