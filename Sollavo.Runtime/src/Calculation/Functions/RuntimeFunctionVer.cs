/*
 * Evaluates VER with one to four arguments. It chooses one of two visitors and a pair of variants
 * that the visited first argument receives as state. With two arguments the second one selects the
 * visitor and mode; with three or four it supplies the first pair value and the third supplies the
 * second. A fourth argument, when given, must resolve to zero.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(353)]
    public class RuntimeFunctionVer : IRuntimeFunction
    {
        /// <summary>
        /// Each instance holds its own two visitors, created once and reused on every call.
        /// </summary>
        private readonly SimpleVerVisitor _visitor = new SimpleVerVisitor();
        private readonly SimpleVerVisitorZeroTrue _visitorZeroTrue = new SimpleVerVisitorZeroTrue();
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function VER");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            switch (arguments.NumArguments)
            {
                case 1:
                    return arguments.Arg0.Accept(context, new Tuple<Variant, Variant>(Variant.True, Variant.False), _visitor);
                case 2:
                {
                    // The second argument must resolve to an integer. A null result, or any value
                    // other than 0 or 1, gives the invalid-value error.
                    var x = ValueResolver.ResolveInt(context, arguments.Arg1);

                    if (x == null)
                    {
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    }

                    switch (x.Value)
                    {
                        case 0:
                            return arguments.Arg0.Accept(context,
                                new Tuple<Variant, Variant>(Variant.True, Variant.False), _visitorZeroTrue);
                        case 1:
                            // In mode 1 the first argument is resolved first. The resolved value
                            // is both the visited value and the first item of the pair, with
                            // integer zero as the second item.
                            var v = ResolveValueVisitor.Resolve(context, arguments.Arg0, false);
                            return v.Accept(context, new Tuple<Variant, Variant>(v, Variant.ZeroInt32), _visitor);
                        default:
                            return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    }
                }
                case 3:
                {
                    // The second and third arguments are resolved before the first argument is
                    // visited, and they become the pair it receives.
                    var v = ResolveValueVisitor.Resolve(context, arguments.Arg1, false);
                    var th = ResolveValueVisitor.Resolve(context, arguments.Arg2, false);
                    return arguments.Arg0.Accept(context, new Tuple<Variant, Variant>(v, th), _visitor);
                }
                case 4:
                {
                    var v = ResolveValueVisitor.Resolve(context, arguments.Arg1, false);
                    var th = ResolveValueVisitor.Resolve(context, arguments.Arg2, false);
                    var visibilitySetting = ValueResolver.ResolveInt(context, arguments.Arg3);

                    // Only a fourth argument that resolves to 0 is accepted; a null or nonzero
                    // result gives the invalid-value error.
                    if (visibilitySetting == null || visibilitySetting != 0)
                    {
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    }

                    return arguments.Arg0.Accept(context, new Tuple<Variant, Variant>(v, th), _visitorZeroTrue);
                }
                // Call limits the count to one through four, but Implementation is public and does
                // not repeat that check, so another count passed in directly lands here.
                default:
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
        }
    }
}
