/*
 * Returns its first argument as an array, optionally with renamed columns. If the first argument
 * is not an array, its plain resolved value is returned and the remaining arguments are ignored.
 * Otherwise each further argument is resolved to text and collected in order as a name. One name
 * that does not resolve to text fails the whole call with the invalid-value error. With names, the
 * result is an ArrayRenameColumnView over the first array; with none, the array is wrapped
 * unchanged.
 */
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(431)]
    public class RuntimeFunctionXa : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function RuntimeFunctionXa");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var first = ResolveArrayVisitor.Resolve(context, arguments.Arg0);
            if (first == null)
            {
                return ResolveValueVisitor.Resolve(context, arguments.Arg0);
            }
            // Popping the array leaves only name arguments for the loop below.
            arguments.PopArg();
            IValueArray value = first;
            if (arguments.HasArgsRemaining)
            {
                var names = new List<string>();
                while (arguments.HasArgsRemaining)
                {
                    var name = ValueResolver.ResolveText(context, arguments.PopArg());
                    if (name == null)
                    {
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    }
                    names.Add(name);
                }
                // Since Call allows at most 30 arguments, up to 29 names can reach this view.
                value = new ArrayRenameColumnView(first, names);
            }
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }
    }
}
