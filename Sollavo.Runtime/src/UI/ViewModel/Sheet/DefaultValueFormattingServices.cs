/*
 * Formats nothing: both overloads ignore the rule or format and return the value's string form
 * with null as the second argument.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Returns an unformatted version of the requested value.
    /// </summary>
    public class DefaultValueFormattingServices : IValueFormattingServices
    {
        public FormattedValue FormatValue(string formatRule, Variant value)
        {
            return new FormattedValue(value.AsString, null);
        }

        public FormattedValue FormatValue(ValueFormat format, Variant value)
        {
            return new FormattedValue(value.AsString, null);
        }
    }
}
