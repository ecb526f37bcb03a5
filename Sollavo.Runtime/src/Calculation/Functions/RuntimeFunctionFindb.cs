using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    //NOTE: this implementation doesn't respect bytes!
    [FunctionMetadata(id:205)]
    public class RuntimeFunctionFindb : RuntimeFunctionFind, IRuntimeFunction
    {
    }
}
