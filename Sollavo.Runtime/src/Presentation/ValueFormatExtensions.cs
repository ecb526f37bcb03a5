/*
 * Converts between ValueFormat and its delta form, and merges a delta onto an existing format.
 */
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;

namespace Sollavo.Runtime.Presentation
{
    public static class ValueFormatExtensions
    {
        public static ValueFormatDelta ToDelta(this ValueFormat format)
        {
            return new ValueFormatDelta
            {
                Format = Optional.Create(format.Format),
                ValueFormatType = Optional.Create(format.ValueFormatType)
            };
        }

        public static ValueFormat ToValueFormat(this ValueFormatDelta delta)
        {
            // Missing values fall back to an empty format string and ValueFormatType.General.
            return new ValueFormat(delta.Format.HasValue ? delta.Format.Value : string.Empty,
                delta.ValueFormatType.HasValue ? delta.ValueFormatType.Value : ValueFormatType.General);
        }

        public static ValueFormat Apply(this ValueFormat fmt, ValueFormatDelta delta)
        {
            // Values absent from delta keep those of fmt, so an empty delta gives a copy with the
            // same values.
            return new ValueFormat(delta.Format.HasValue ? delta.Format.Value : fmt.Format,
                delta.ValueFormatType.HasValue ? delta.ValueFormatType.Value : fmt.ValueFormatType);
        }
    }
}
