/*
 * Implements IF(condition, trueValue[, falseValue]). Call accepts two or three arguments,
 * Implementation pops them into a (true, false) tuple, and a shared IfVisitor dispatches on the
 * condition with that tuple as state. A boolean condition selects one branch. An array condition
 * is paired with both resolved branches in a DoubleDispatchScalarArray that is given this visitor,
 * and an error condition becomes the result.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Implementation of the runtime (non-bytecode) IF function.
    /// </summary>
    [FunctionMetadata(FunctionNameID.IF)]
    public class RuntimeFunctionIf : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Fewer than two or more than three arguments record an error event and return an
            // invalid-value error.
            if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function IF");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var conditionValue = arguments.PopArg();
            var trueValue = arguments.PopArg();
            // Without a third argument the false branch is Variant.False, so IF(FALSE, 1) returns
            // FALSE.
            var falseValue = arguments.HasArgsRemaining ? arguments.PopArg() : Variant.False;
            var state = new System.Tuple<Variant, Variant>(trueValue, falseValue);

            return conditionValue.Accept<IRuntimeFunctionContext, System.Tuple<Variant, Variant>, Variant>(context, state, _visitor);
        }

        /// <summary>
        /// Public nested visitor whose state tuple holds the true branch in Item1 and the false
        /// branch in Item2.
        /// </summary>
        public class IfVisitor : RuntimeValueVisitorWithStateResolvedBool<IRuntimeFunctionContext, System.Tuple<Variant, Variant>, Variant>
        {
            public override Variant Visit(IRuntimeFunctionContext context, System.Tuple<Variant, Variant> state, IValueArray value)
            {
                // Both branches are resolved before pairing with the array, since elements of the
                // condition may select either one.
                var trueState = ResolveValueVisitor.Resolve(context, state.Item1, false);
                var falseState = ResolveValueVisitor.Resolve(context, state.Item2, false);

                var doubleDispatch = new DoubleDispatchScalarArray<System.Tuple<Variant, Variant>>(
                    System.Tuple.Create(trueState, falseState),
                    value,
                    context,
                    this
                );

                return RuntimeValueProxy.Proxy.CreateValue(doubleDispatch);
            }

            public override Variant Visit(IRuntimeFunctionContext context, System.Tuple<Variant, Variant> state, bool value)
            {
                if (context.InElementwiseArrayEvaluation)
                {
                    // Cannot just return state.Item1 because it might be an array
                    Variant returnValue = value ? state.Item1 : state.Item2;
                    return returnValue.Accept(context, returnValue, ElementwiseArrayValueUnwrapper.Singleton);
                }

                // Outside elementwise evaluation the selected branch is returned unchanged: true
                // gives Item1 and false gives Item2.
                if (!value) return state.Item2;
                return state.Item1;
            }

            /// <summary>
            /// An error condition is propagated, and neither branch is returned.
            /// </summary>
            public override Variant Visit(IRuntimeFunctionContext context, System.Tuple<Variant, Variant> state, CalcValueError value)
            {
                return RuntimeValueProxy.Proxy.CreateValue(value);
            }
        }

        private static readonly IfVisitor _visitor = new IfVisitor();
    }
}
