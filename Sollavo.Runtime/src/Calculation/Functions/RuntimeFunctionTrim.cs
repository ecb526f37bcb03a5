using System;
using System.Text;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements Function 118 - the TRIM function
    /// </summary>
    [FunctionMetadata(118)]
    public class RuntimeFunctionTrim : CurryText<string>, IRuntimeFunction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeFunctionTrim"/> class.
        /// </summary>
        public RuntimeFunctionTrim() : base(ExcelTrim, CurryResult.InvalidValue, CurryVisitor<string>.SimpleReturn)
        {
        }

        /// <summary>
        /// Remove spaces from text.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="state">State</param>
        /// <param name="value">The text.</param>
        /// <returns>Text without spaces.</returns>
        private static string ExcelTrim(IRuntimeValueContext context, string state, string value)
        {
            // Leading and trailing whitespace goes first, so the loop below only has to collapse
            // inner runs.
            string trim = value.Trim();

            // Input that is empty or only whitespace gives an empty string.
            if (trim.Length == 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            bool lastWhiteSpace = false;
            for (int i = 0; i < trim.Length; i++)
            {
                // Each run of whitespace keeps only its first character. For example, "a \t b"
                // becomes "a b", but "a\t b" keeps the tab and becomes "a\tb".
                if (Char.IsWhiteSpace(trim, i))
                {
                    if (!lastWhiteSpace)
                    {
                        sb.Append(trim[i]);
                        lastWhiteSpace = true;
                    }
                }
                else
                {
                    lastWhiteSpace = false;
                    sb.Append(trim[i]);
                }
            }
            return sb.ToString();
        }
    }
}
