/*
 * Plain data holders for a parsed value format: an array of sections, each with its format string
 * and its section and format kinds, plus fields for padding, rounding, length, letter case,
 * validation and other options read elsewhere.
 */
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.Parser.Formats
{
    public class ExcelValueFormatSection
    {
        public string Format;
        public ExcelValueFormatSectionType FormatSection;
        public ExcelValueFormatType FormatType;
    }

    public class ParsedExcelValueFormat
    {
        private ExcelValueFormatType _formatType;

        public ExcelValueFormatType FormatType
        {
            get { return _formatType;  }
            set
            {
                _formatType = value;
            }
        }

        /// <summary>
        /// PadTo and RoundTo start at int.MaxValue, while MaxLen starts at 0.
        /// </summary>
        public int PadTo = int.MaxValue;

        public int RoundTo = int.MaxValue;

        public int MaxLen;

        public char PadChar;

        public bool MakeUpper;

        public bool DisplayUpper;

        public ExcelValueFormatSection[] FormatSections;

        public string AutoFillRange;

        public bool HasEfileValidator;

        public string EfileValidationArgs;

        public bool EfileValidationIsRegex;

        public string ValidationExpression;

        public string PartialValidationExpression;

        public RuntimeValue ControlArguments;

        public string FilterChars;

        public string Url;

        public string ValueFormatExpression;
    } // ParsedExcelValueFormat
}
