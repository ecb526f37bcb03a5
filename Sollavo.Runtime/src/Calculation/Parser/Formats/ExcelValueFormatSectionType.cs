/*
 * Kinds of section in an Excel-style value format, by the values each covers.
 */
namespace Sollavo.Runtime.Calculation.Parser.Formats
{
    public enum ExcelValueFormatSectionType
    {
        Numeric,
        Positive,
        Zero,
        NonNegative,
        Negative,
        Text
    }
}
