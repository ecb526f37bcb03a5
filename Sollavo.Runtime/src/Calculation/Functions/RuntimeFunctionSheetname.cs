/*
 * Implements SHEETNAME, which takes no arguments and returns the name of the sheet holding the
 * calling formula. It walks the caller's uniform id up to its sheet-level ancestor and returns
 * that id's segment as a string.
 */
using Sollavo.Core.Values;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(451)]
    public class RuntimeFunctionSheetname : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 0)
            {
                context.RecordErrorEvent("wrong number of arguments to function SHEETNAME");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else
            {
                return this.Implementation(context);
            }
        }

        public Variant Implementation(IRuntimeFunctionContext context)
        {
            // When the caller's id has no sheet-level parent, the invalid-value error is returned
            // instead of a name.
            IUniformId sheetId = context.FunctionContext.UniformId.GetParentId(FormsetUniformIdAxis.Sheet);
            if (sheetId == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else
            {
                return RuntimeValueProxy.Proxy.CreateValue(sheetId.Segment.GetValue<string>());
            }
        }
    }
}
