/*
 * Represents a formula as a list of components walked by a visitor. Each IFormulaComponent.Accept
 * returns a FlowControl, the same type the IFormulaVisitor Visit methods return.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Formulas
{
    public interface IFormula
    {
        void Accept<TContext, TVisitor>( TContext context, TVisitor visitor ) where TVisitor : IFormulaVisitor<TContext>;

        IList<IFormulaComponent> Components { get; }
        bool AggregatesArrayValues { get; set; }
    }
    public interface IFormulaComponent
    {
        FlowControl Accept<TContext, TVisitor>( TContext context, TVisitor visitor ) where TVisitor : IFormulaVisitor<TContext>;
    }
}
