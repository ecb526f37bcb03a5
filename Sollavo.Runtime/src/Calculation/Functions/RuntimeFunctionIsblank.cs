/*
 * Gives true only for Empty and Unset arguments. Any other special type code returns the base's
 * default result, and ordinary values are left to the CurryTrueFalseTest base.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Isblank)]
    public class RuntimeFunctionIsblank : CurryTrueFalseTest, IRuntimeFunction
    {
        public override CurryState<bool> VisitSpecial(IRuntimeFunctionContext context, bool state,
            VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Empty:
                case VariantTypeCode.Unset:
                    return TrueValue;

                default:
                    return _defaultValue;
            }
        }
    }
}
