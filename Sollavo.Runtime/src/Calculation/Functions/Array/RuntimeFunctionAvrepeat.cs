/*
 * Builds a repeating array whose shape comes from the first two arguments. Each argument is either
 * an array, whose row count (first) or column count (second) is taken, or a plain integer. Any
 * further arguments are resolved to values and passed in as the contents to repeat; if there are
 * none, a single empty value is used. The shape, the values and the first array, when the first
 * argument was one, go into an AvRepeatArray.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(490)]
    public class RuntimeFunctionAvrepeat : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVRepeat");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments)
        {
            int numRows;
            // The array form is tried first, and the integer form only if that fails. When the row
            // count came from an integer, firstArg stays null and AvRepeatArray receives null.
            var firstArg = ResolveArrayVisitor.Resolve(context, arguments.Arg0);
            if (firstArg == null)
            {
                var firstInt = ValueResolver.ResolveInt(context, arguments.Arg0);
                if (!firstInt.HasValue)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                numRows = firstInt.Value;
            }
            else
            {
                numRows = firstArg.NumRows;
            }

            // The first argument is popped only after both resolutions, so both read the same
            // Arg0.
            arguments.PopArg();

            var secondArg = ResolveArrayVisitor.Resolve(context, arguments.Arg0);
            int numCols;
            if (secondArg == null)
            {
                var secondInt = ValueResolver.ResolveInt(context, arguments.Arg0);
                if (!secondInt.HasValue)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                numCols = secondInt.Value;
            }
            else
            {
                numCols = secondArg.NumCols;
            }

            // Sizes are limited to 0..100000 rows and 0..1000 columns. Zero is accepted in either
            // dimension.
            if (numRows < 0 || numRows > 100000 || numCols < 0 || numCols > 1000)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            arguments.PopArg();

            Variant[] values;
            if (arguments.HasArgsRemaining)
            {
                // NumArguments is read after the two pops, so this array holds exactly the
                // remaining value arguments, in their original order.
                values = new Variant[arguments.NumArguments];
                int index = 0;
                while (arguments.HasArgsRemaining)
                {
                    Variant value = ResolveValueVisitor.Resolve(context, arguments.PopArg(), false);
                    values[index++] = value;
                }
            }
            else
            {
                // With no values given, the array repeats a single empty value.
                values = new[]
                {
                    Variant.Empty
                };
            }

            var result = new AvRepeatArray(firstArg, numRows, numCols, values);

            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
    }
}
