using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// App-defined value tags that criteria and conversions recognise.
    /// </summary>
    public static class ConversionFunctions
    {
        public const int AppDefinedFormatString = RuntimeAppDefinedValue.FormatString;

        /// <summary>A type-code text that the tested value's type must match.</summary>
        public const int AppDefinedText = RuntimeAppDefinedValue.TypeCode;

        /// <summary>A match case (criteria and action) made by MatchExpression.</summary>
        public const int AppDefinedCase = RuntimeAppDefinedValue.MatchExpression;

        public const int AppDefinedRegularExpression = RuntimeAppDefinedValue.RegularExpression;
    }
}
