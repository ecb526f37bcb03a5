/*
 * Joins text arguments from left to right into one string through the text currying base class,
 * and stops with an error when an argument is an error value.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(1004)]
    public class RuntimeFunctionConcatop : CurryText<string>
    {
        public RuntimeFunctionConcatop()
            : base(
                ProcessArgument,
                CurryResult.Return,
                CurryVisitor<string>.Repeat
            )
        {
        }

        /// <summary>
        /// Appends the next argument to the text gathered so far, so "ab" followed by "c" gives
        /// "abc".
        /// </summary>
        private static string ProcessArgument(IRuntimeFunctionContext context, string state, string value)
        {
            return state + value;
        }

        public override CurryState<string> Visit(IRuntimeFunctionContext context, string state, CalcValueError value)
        {
            // An error argument produces an error state that carries both the text gathered so far
            // and the error.
            return CurryState.ReturnError(state, value);
        }
    }
}
