/*
 * Resolves a value to text as ResolveTextVisitor does, except that an error value is rendered as
 * its error text instead of taking the base handling.
 */
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Unparser;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    public class ResolveTextIncludingErrorsVisitor : ResolveTextVisitor
    {
        public static string Resolve(IRuntimeValueContext context, Variant value)
        {
            return value.Accept(context, Visitor);
        }
        public static IRuntimeValueVisitor<IRuntimeValueContext, string> Visitor = new ResolveTextIncludingErrorsVisitor();

        /// <summary>
        /// ValueUnparser.CalcValueErrorToString supplies the error's text, so an error result
        /// arrives as an ordinary string with nothing marking it as an error.
        /// </summary>
        public override string Visit(IRuntimeValueContext context, Values.CalcValueError value)
        {
            return ValueUnparser.CalcValueErrorToString(value);
        }
    }
}
