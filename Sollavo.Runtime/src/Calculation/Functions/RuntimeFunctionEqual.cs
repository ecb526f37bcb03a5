/*
 * Decides whether two values are equal by letting the left value dispatch against the right one
 * through a fuzzy comparison visitor. That visitor maps the greater, less and equal outcomes to
 * booleans, so only an equal outcome yields true.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(1009)]
    public class RuntimeFunctionEqual : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function Equal");
                return Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Left, Variant Right)
        {
            // The left value calls back into the shared comparer with the right value, so the
            // outcome depends on the kinds of both values.
            return Left.Accept(context, Right, _comparer);
        }

        public class FuzzyEqualityComparer : FuzzyComparisonDispatcher
        {
            /// <summary>
            /// Arrays are compared element by element, and arrays of different sizes are passed to
            /// the base class as allowed.
            /// </summary>
            public FuzzyEqualityComparer()
                : base(elementwiseArray: true, allowMismatchedArrays: true)
            {
            }

            protected override Variant GreaterResult()
            {
                return Variant.False;
            }

            protected override Variant LessResult()
            {
                return Variant.False;
            }

            protected override Variant EqualResult()
            {
                return Variant.True;
            }

            /// <summary>
            /// Only a boolean true counts as equal. NotEqualResult is its exact complement, so a
            /// result that is a number, text or error counts as not equal.
            /// </summary>
            protected override bool IsEqualResult(Variant result)
            {
                return result.IsBool && result.ActualValue<bool>();
            }

            protected override bool NotEqualResult(Variant result)
            {
                return !result.IsBool || !result.ActualValue<bool>();
            }
        }

        /// <summary>
        /// One instance is shared by every RuntimeFunctionEqual.
        /// </summary>
        private static FuzzyEqualityComparer _comparer = new FuzzyEqualityComparer();
    }
}
