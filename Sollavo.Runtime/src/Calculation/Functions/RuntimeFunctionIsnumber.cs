/*
 * Tests whether an argument is numeric using a true/false curried visitor. The overrides return
 * TrueValue for decimal, int, double and DateTime arguments, so dates count as numbers here. All
 * other value kinds are left to the CurryTrueFalseTest base.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(128)]
    public class RuntimeFunctionIsnumber : CurryTrueFalseTest
    {
        #region Visitor

        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, decimal value)
        {
            return TrueValue;
        }
        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, int value)
        {
            return TrueValue;
        }

        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, double value)
        {
            return TrueValue;
        }

        public override CurryState<bool> Visit(IRuntimeFunctionContext context, bool state, System.DateTime value)
        {
            return TrueValue;
        }


        #endregion
    }
}
