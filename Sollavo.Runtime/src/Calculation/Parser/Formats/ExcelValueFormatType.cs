/*
 * Classifies a parsed Excel-style value format as text, numeric, percent or date, as control kinds
 * such as CheckBox and ComboBox, as one of several phone layouts, and more.
 */
namespace Sollavo.Runtime.Calculation.Parser.Formats
{
    public enum ExcelValueFormatType
    {
        Unknown,
        Text,
        Numeric,
        Percent,
        Date,
        CheckBox,
        ComboBox,
        Empty,
        Generic,
        Invalid,
        ForceText,
        Ein,
        Ssn,
        Phone,
        PhoneDashes,
        PhoneSpaces,
        PhoneNoSpace,
        PhoneNoParens
    }
}
