using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// Function to return the value of the first subfunction that 
    /// resolves relatively cleanly (no errors or emptys).
    /// The errora or empty on the second argument is returned if the
    /// first one fails.
    /// This simple version allows array as outputs - it does not unwrap.
    /// If you want it to unwrap, then just pre-wrap the calculations in { }.
    /// </summary>
    /// <remarks>
    /// This intentionally does not do vectorization, because that would force
    /// the evaluation of the second paramter.
    /// You need to do this in a VBA evaluator instead.
    /// The version in VBA has 2 args as called from spreadsheet land: a normal 
    /// value (as expected when the function is called), and then the value of
    /// the entire primitive containing the evaluator.  The latter argument is
    /// a fun hack, allowing for VBA propagate empty strings as-is for the 
    /// multi-element ranges call interface.
    /// </remarks>
    public class SimpleVerVisitor : VerifyingVisitorBase<Tuple<Variant, Variant>>
    {
        /// <returns>The value to be returned if the verification succeeds.</returns>
        protected override Variant VerifiedResult(IRuntimeFunctionContext context, Tuple<Variant, Variant> state)
        {
            return UnwrapAndResolve(context, state.Item1);
        }
        /// <returns>The value to be returned if the verification fails.</returns>
        protected override Variant FailedResult(IRuntimeFunctionContext context, Tuple<Variant, Variant> state)
        {
            // The fallback is only evaluated here, after verification has failed. That is why
            // vectorising would defeat the purpose: it would force this argument to be evaluated.
            return UnwrapAndResolve(context, state.Item2);
        }

        private static Variant UnwrapAndResolve(IRuntimeFunctionContext context, Variant value)
        {
            // The value is unwrapped element by element. Any array reference still left is then
            // resolved deeply, so that the caller gets values rather than references.
            var ret = value.Accept(context, value, ElementwiseArrayValueUnwrapper.Singleton);
            if (ret.IsArrayRef())
            {
                ret = DeepResolveToValueVisitor.Resolve(context, ret);
            }
            return ret;
        }
    }
}
