using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// "Verify value or alternative".
    /// Function to zero-true - returning the value of the first subfunction that 
    /// resolves to 0 - that is the test True condition.
    /// The errora or empty on the second argument is returned if the
    /// first one fails.
    /// This zt version does not unwrap arrays - that's for the UUVirtualFunctionCaller to sort out.
    /// </summary>
    /// <remarks>
    /// This intentionally does not do vectorization, because that would force
    /// the evaluation of the second parameter.
    /// You need to do this in a VBA evaluator instead.
    /// </remarks>
    public class SimpleVerVisitorZeroTrue : VerifyingVisitorBaseZeroTrue<Tuple<Variant, Variant>>
    {
        /// <returns>The value to be returned if the verification succeeds.</returns>
        protected override Variant VerifiedResult(IRuntimeFunctionContext context, Tuple<Variant, Variant> state)
        {
            // Unlike SimpleVerVisitor, array references are not resolved deeply here.
            return state.Item1.Accept(context, state.Item1, ElementwiseArrayValueUnwrapper.Singleton);
        }
        /// <returns>The value to be returned if the verification fails.</returns>
        protected override Variant FailedResult(IRuntimeFunctionContext context, Tuple<Variant, Variant> state)
        {
            // The second argument is only evaluated when the first has failed the zero-true test.
            return state.Item2.Accept(context, state.Item2, ElementwiseArrayValueUnwrapper.Singleton);
        }
    }
}
