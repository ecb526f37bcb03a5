using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Checks the argument count for the spreadsheet function VDB and passes an acceptable call to
    /// Implementation; otherwise it records an error event and returns the invalid-value error.
    /// </summary>
    [FunctionMetadata(222)]
    public class RuntimeFunctionVdb : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Five to seven arguments pass, while four or eight fail here, so a call through Call
            // reaches Implementation only with five, six or seven arguments.
            if (arguments.NumArguments < 5 || arguments.NumArguments > 7)
            {
                context.RecordErrorEvent("wrong number of arguments to function VDB");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("VDB not implemented");
        }
    }
}
