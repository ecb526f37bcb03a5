/*
 * Builds an array from one to thirty argument values, with one item per argument in argument
 * order. If the first argument already resolves to an array, the result is an empty 0x0 array
 * instead. A wrong argument count is recorded as an error event and returns an invalid-value
 * error.
 */
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array;

[FunctionMetadata(424)]
public class RuntimeFunctionAhconst
    : IRuntimeFunction
{
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
        if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
        {
            context.RecordErrorEvent("wrong number of arguments to function AHCONST");
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        return Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
        var numArgs = arguments.NumArguments;
        // `Arg0` is read without consuming it, so the loop below still pops every argument, the
        // first included.
        var first = context.DeepResolveToValue(arguments.Arg0);
        if (first.IsCellDataArray() || first.IsValueArray())
        {
            // An array first argument yields an empty array with no rows or columns rather than
            // nesting arrays.
            var empty = new CalcValueArray(0, 0, Enumerable.Empty<Variant>(), "");
            return RuntimeValueProxy.Proxy.CreateValue(empty);
        }

        var argsToUse = numArgs;
        var vars = new Variant[argsToUse];
        // Each pop takes the next argument in order, so `vars[0]` is the first argument. For
        // example, the arguments 1, "a" and 2 give a three-item array.
        for (var i = 0; i < argsToUse; i++)
        {
            vars[i] = ResolveValueVisitor.Resolve(context, arguments.PopArg());
        }

        var array = new CalcValueArray(vars, false);
        return RuntimeValueProxy.Proxy.CreateValue(array);
    }
}
