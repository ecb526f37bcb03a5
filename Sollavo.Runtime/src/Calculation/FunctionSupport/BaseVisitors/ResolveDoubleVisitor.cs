/*
 * Resolves a value to a nullable double: a double comes back unchanged and an error value yields
 * null, so callers can tell an error apart from a result such as 0.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    public class ResolveDoubleVisitor : RuntimeValueVisitorResolvedDouble<IRuntimeValueContext, double?>
    {
        public static double? Resolve(IRuntimeValueContext context, Variant value)
        {
            return value.Accept(context, Visitor);
        }

        /// <summary>
        /// Holds no state, so one shared instance serves every Resolve call.
        /// </summary>
        public static IRuntimeValueVisitor<IRuntimeValueContext, double?> Visitor = new ResolveDoubleVisitor();

        public override double? Visit(IRuntimeValueContext context, Values.CalcValueError value)
        {
            return null;
        }

        public override double? Visit(IRuntimeValueContext context, double value)
        {
            return value;
        }
    }
}
