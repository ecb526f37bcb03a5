/*
 * Builds a formula one component at a time from constants, references, function ids with argument
 * counts and flow-control steps. Finish produces the IFormula, and Reserve takes a component count
 * ahead of time.
 */
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Formulas
{
    public interface IFormulaBuilder
    {
        void Reserve( int numComponents );
        void AddConstant( Variant value );
        /// <summary>
        /// Keeps both the resolved IReference and the AstReference it came from.
        /// </summary>
        void AddReference( IReference reference, AstReference originalReference );
        void AddFunction( int functionId, int numberOfArguments );
        void AddFlowControl( FlowControl flow );
        IFormula Finish();

        List<IFormulaComponent> Components { get; }
    }
}
