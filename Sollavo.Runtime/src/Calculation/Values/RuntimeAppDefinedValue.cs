/*
 * Holds 17 integer codes, running from -100 down to -116 with no gaps, that name kinds of
 * app-defined value. No two constants share a value, and the struct has no members besides these
 * constants.
 */
using System;

namespace Sollavo.Runtime.Calculation.Values
{
    public struct RuntimeAppDefinedValue
    {
        public const int ErrorCode = -100;
        public const int FormatString = -101;
        public const int TypeCode = -102;
        public const int MatchExpression = -103;
        public const int RegularExpression = -104;
        public const int SliceRange = -105;
        public const int Property = -106;
        public const int PackedReference = -107;
        public const int PackedFunctionCall = -108;
        public const int IgnoredMacro = -109;
        public const int Image = -110;
        /// <summary>
        /// Inside this struct the name FlowControl means this constant rather than the formula
        /// FlowControl type.
        /// </summary>
        public const int FlowControl = -111;
        public const int WatermarkResult = -112;
        public const int GraphicResult = -113;
        public const int ButtonResult = -114;
        public const int MacroControl = -115;
        public const int BarcodeResult = -116;
    }
}
