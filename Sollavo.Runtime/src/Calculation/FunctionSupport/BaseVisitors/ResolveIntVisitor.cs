/*
 * Resolves a value to a nullable int, returning an int unchanged and null for an error value.
 * Unlike the double resolver it has no shared static instance or Resolve helper.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    public class ResolveIntVisitor : RuntimeValueVisitorResolvedInt<IRuntimeValueContext, int?>
    {
        public override int? Visit(IRuntimeValueContext context, CalcValueError value)
        {
            return null;
        }

        public override int? Visit(IRuntimeValueContext context, int value)
        {
            return value;
        }
    }
}
