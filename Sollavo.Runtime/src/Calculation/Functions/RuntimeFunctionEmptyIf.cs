/*
 * Returns Empty when the condition argument is true and the second argument otherwise. Call checks
 * the argument count, Implementation pops the condition and then the value, and a shared
 * field-less visitor dispatches on the condition with the value as its state. An array condition
 * is paired with the resolved value in a DoubleDispatchScalarArray that is given this visitor. An
 * error condition becomes the result.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implementation of the runtime (non-bytecode) EMPTYIF function.
    /// </summary>
    [FunctionMetadata(FunctionNameID.EMPTYIF)]
    public class RuntimeFunctionEmptyIf : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Exactly two arguments are accepted. Any other count records an error event and
            // returns an invalid-value error.
            if (arguments.NumArguments < 2 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function EMPTYIF");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Arguments are popped in order, condition first and then the value, which becomes the
            // visitor state.
            var conditionValue = arguments.PopArg();
            var value = arguments.PopArg();

            return conditionValue.Accept(context, value, _visitor);
        }

        private class EmptyIfVisitor : RuntimeValueVisitorWithStateResolvedBool<IRuntimeFunctionContext, Variant, Variant>
        {
            public override Variant Visit(IRuntimeFunctionContext context, Variant state, IValueArray value)
            {
                // The value is resolved once here and paired with the condition array, with this
                // visitor handed over for the per-element decisions.
                var doubleDispatch = new DoubleDispatchScalarArray<Variant>(
                    ResolveValueVisitor.Resolve(context, state, false),
                    value,
                    context,
                    this
                );

                return RuntimeValueProxy.Proxy.CreateValue(doubleDispatch);
            }

            public override Variant Visit(IRuntimeFunctionContext context, Variant state, bool value)
            {
                if (context.InElementwiseArrayEvaluation)
                {
                    // Cannot just return state because it might be an array
                    Variant returnValue = value ? Variant.Empty : state;
                    return returnValue.Accept(context, returnValue, ElementwiseArrayValueUnwrapper.Singleton);
                }

                // Outside elementwise evaluation, a false condition returns the value unchanged
                // and a true one returns Empty.
                if (!value) return state;
                return Variant.Empty;
            }

            /// <summary>
            /// An error condition is propagated as the result, and the value argument is ignored.
            /// </summary>
            public override Variant Visit(IRuntimeFunctionContext context, Variant state, CalcValueError value)
            {
                return RuntimeValueProxy.Proxy.CreateValue(value);
            }
        }

        private static readonly EmptyIfVisitor _visitor = new EmptyIfVisitor();
    }
}
