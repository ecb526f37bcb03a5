/*
 * Defines AVSUMG2D, a function that takes exactly six arguments but returns only the result of
 * RuntimeValueProxy.HandleNotImplemented.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // ============================================================================
    // Function : AVSUMG2D
    // Category : Array
    // Comment  : Sums each element of a vector in a two dimensional table according to horisontal and vertical headers.
    // ID       : 502
    // Code     : C12
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(502)]
    public class RuntimeFunctionAvsumg2d : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Any argument count other than six records an error event and returns an invalid
            // value.
            if (arguments.NumArguments != 6)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSUMG2D");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1, arguments.Arg2,
                arguments.Arg3, arguments.Arg4, arguments.Arg5);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Array, Variant Groups, Variant Column, Variant Group1, Variant Group2, Variant Colnames)
        {
            // None of the six arguments is read. Every call returns whatever HandleNotImplemented
            // gives for this message.
            return RuntimeValueProxy.HandleNotImplemented(@"AVSUMG2D not implemented");
        }
    }
}
