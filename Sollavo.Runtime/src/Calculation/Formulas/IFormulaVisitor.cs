using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Formulas
{
    public interface IFormulaVisitor<in TContext>
    {
        void VisitFormula( TContext context, int numComponents );
        FlowControl VisitValue( TContext context, Variant value );
        FlowControl VisitReference( TContext context, IReference reference );

        // use this overload when the function has yet to be looked up
        FlowControl VisitFunction( TContext context, int functionId, int numArguments );
        
        // use this overload when the function has been or must be looked up
        FlowControl VisitFunction( TContext context, int functionId, IRuntimeFunction function, int numArguments );

        FlowControl VisitFlowControl( TContext context, FlowControl flow );
    }

}
