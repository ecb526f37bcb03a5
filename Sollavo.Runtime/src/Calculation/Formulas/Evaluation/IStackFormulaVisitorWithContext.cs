/*
 * Callbacks that turn formula parts into stack items: constants and references each become an
 * item, and a function receives its FunctionArguments built from stack items. VisitControl gets a
 * condition item, and its ref parameter lets it replace the FlowControl.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Formulas.Evaluation
{
    public interface IStackFormulaVisitorWithContext<in TVisitorContext, TStackItem>
    {
        TStackItem ProcessValue( TVisitorContext context, Variant value );
        TStackItem ProcessReference( TVisitorContext context, IReference reference );

        TStackItem ProcessFunction( TVisitorContext context, int functionId, IRuntimeFunction function, FunctionArguments<TStackItem> arguments );

        TStackItem VisitControl( TVisitorContext context, TStackItem condition, ref FlowControl flow );
    }
}
