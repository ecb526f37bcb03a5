using System;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implements function 113 - UPPER function.
    /// </summary>
    /// <remarks>
    /// Note that because the result should never be an error, the CurryResult.InvalidValue()
    /// method is sufficient to process the state when an error condition is found.
    /// </remarks>
    [FunctionMetadata(113)]
    public class RuntimeFunctionUpper : CurryText<string>, IRuntimeFunction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeFunctionUpper"/> class.
        /// </summary>
        public RuntimeFunctionUpper() : base(ProcessText, CurryResult.InvalidValue, CurryVisitor<string>.SimpleReturn)
        {
        }

        /// <summary>
        /// Process text to make all characters upper case
        /// </summary>
        /// <param name="context">Calculation context</param>
        /// <param name="state">Function state.</param>
        /// <param name="value">Value</param>
        /// <returns>Text result</returns>
        public static string ProcessText(IRuntimeFunctionContext context, string state, string value)
        {
            // The invariant culture is used, so the result does not change with the thread's
            // culture.
            return value.ToUpperInvariant();
        }
    }
}
