/*
 * Turns a value into a string: text passes through unchanged and an error value yields null.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    public class ResolveTextVisitor : RuntimeValueVisitorResolvedText<IRuntimeValueContext, string>
    {
        public override string Visit(IRuntimeValueContext context, CalcValueError value)
        {
            // Null, not an error code, is how an error reaches the caller.
            return null;
        }

        public override string Visit(IRuntimeValueContext context, string value)
        {
            return value;
        }
    }
}
