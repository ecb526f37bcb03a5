/*
 * Formats values through an IFormattingEngine by rule name. A ValueFormat is first turned into a
 * rule name and then passed to the engine.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Formatting
{
    public class ValueFormattingServices : IValueFormattingServices
    {
        private readonly IFormattingEngine _formattingEngine;

        public ValueFormattingServices(IFormattingEngine formattingEngine)
        {
            _formattingEngine = formattingEngine;
        }

        public FormattedValue FormatValue(string formatRule, Variant value)
        {
            return _formattingEngine.FormatValue(formatRule, value);
        }

        public FormattedValue FormatValue(ValueFormat format, Variant value)
        {
            string formatRuleName = GetValueFormatRuleName(format);
            return FormatValue(formatRuleName, value);
        }

        #region Private

        private string GetValueFormatRuleName(ValueFormat format)
        {
            // A null format or an empty Format gives "Default". Excel-typed formats go through
            // ExcelFormatType, which also returns "Default". Any other type uses its Format string
            // as the rule name, so a None-typed "Currency" format uses the rule name "Currency".
            return format != null && !string.IsNullOrEmpty(format.Format)
                ? (format.ValueFormatType == ValueFormatType.Excel ? ExcelFormatType(format.Format) : format.Format)
                : DefaultName;
        }

        private string ExcelFormatType(string format)
        {
            return DefaultName;
        }

        public const string DefaultName = "Default";
        #endregion
    }
}
