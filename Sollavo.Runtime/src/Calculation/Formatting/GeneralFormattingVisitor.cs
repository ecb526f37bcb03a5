/*
 * Turns each kind of runtime value into a plain-text FormattedValue and never uses the context.
 * Scalars use their own ToString, except that Guids use the 32-digit "N" form and dates use the
 * round-trip "o" form. Lists are visited item by item. Enhanced values are formatted from their
 * inner value and may gain format actions. Special, app-defined and array values become fixed
 * marker texts. Every method is virtual, so a subclass can replace a single case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Formatting
{
    public class GeneralFormattingVisitor<TContext> : IRuntimeValueVisitor<TContext, FormattedValue>
    {
        public virtual FormattedValue VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                // Unset and Error both render as empty text. Any other special code shows its enum
                // name.
                case VariantTypeCode.Unset:
                case VariantTypeCode.Error:
                    return new FormattedValue("");
                case VariantTypeCode.FailedMatch:
                    return new FormattedValue("#FailedMatch");
                default:
                    return new FormattedValue(specialType.ToString());
            }
        }

        /// <summary>
        /// Static fields exist once per closed generic type, so each TContext argument gets its own
        /// shared instance.
        /// </summary>
        public static GeneralFormattingVisitor<TContext> Visitor =
            new GeneralFormattingVisitor<TContext>();

        public virtual FormattedValue Visit(TContext context, double value)
        {
            // This uses the current culture, so for example 1.5 renders as "1,5" under a culture
            // whose decimal separator is a comma.
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, int value)
        {
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, string value)
        {
            return new FormattedValue(value);
        }

        public virtual FormattedValue Visit(TContext context, bool value)
        {
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, Guid value)
        {
            return new FormattedValue(value.ToString("N"));
        }

        public virtual FormattedValue Visit(TContext context, DateTime value)
        {
            return new FormattedValue(value.ToString("o"));
        }

        public virtual FormattedValue Visit(TContext context, EnhancedValue value)
        {
            // The inner value is visited first through this same visitor, so a subclass's
            // overrides also shape the base text.
            FormattedValue baseResult = value.Value.Accept(context, this);
            // When the formatting field is present, each item of its list is read as an enhanced
            // value. The item's extra data supplies the FormatAction's integer and its inner value
            // supplies the string. The base text is kept and the actions are attached to it.
            // Without the field, the base result is returned unchanged.
            Variant fieldVariant = GetEnhancedDataFieldVisitor.GetFieldFromEnhancedValue(
                FormattedValue.FormattingFieldName, value);
            if (fieldVariant != null)
            {
                List<FormatAction> actions = 
                    fieldVariant.AsValueList.Select(a => a.AsEnhancedValue)
                        .Select(a => new FormatAction(a.ExtraData.AsInt32, a.Value.AsString))
                        .ToList();
                baseResult = new FormattedValue(baseResult.Text, actions);
            }
            return baseResult;
        }

        public virtual FormattedValue Visit(TContext context, AppDefinedValue value)
        {
            switch (value.AppTypeNum)
            {
                case RuntimeAppDefinedValue.Property:
                    return new FormattedValue("#Property");
                case RuntimeAppDefinedValue.FormatString:
                    return new FormattedValue("#Format");
                case RuntimeAppDefinedValue.MatchExpression:
                    return new FormattedValue("#MatchExpression");
                case RuntimeAppDefinedValue.RegularExpression:
                    return new FormattedValue("#Regex");
                case RuntimeAppDefinedValue.TypeCode:
                    return new FormattedValue("#TypeCode");
                case RuntimeAppDefinedValue.SliceRange:
                    return new FormattedValue("#Slice");
            }
            // Any other app type number falls through to a generic marker. For example, type 42
            // gives "#AppValue(42," followed by the inner value's FormattedValue converted to text
            // by concatenation, then ")".
            return new FormattedValue("#AppValue(" + value.AppTypeNum + "," + 
                value.Value.Accept(context, this) + ")");
        }

        public virtual FormattedValue Visit(TContext context, IEnumerable<Variant> valueList)
        {
            // Each item is formatted through this visitor, so nested lists are formatted
            // recursively before being passed on with the bracket and comma delimiters.
            return new FormattedValue(valueList.Select(v => v.Accept(context, this)), "[", ",", "]");
        }

        public virtual FormattedValue Visit(TContext context, byte[] value)
        {
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, decimal value)
        {
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, CalcValueError value)
        {
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, Reference.IReference value)
        {
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, RuntimeLambda value)
        {
            return new FormattedValue(value.ToString());
        }

        public virtual FormattedValue Visit(TContext context, IValueArray value)
        {
            return new FormattedValue("#IntermediateArray");
        }

        public virtual FormattedValue Visit(TContext context, ICellDataArray value)
        {
            return new FormattedValue("#Array");
        }

        public virtual FormattedValue Visit(TContext context, IValueArrayRef value)
        {
            return new FormattedValue("#ArrayRef");
        }
    }
}
