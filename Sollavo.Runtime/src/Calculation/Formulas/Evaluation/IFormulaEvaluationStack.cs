/*
 * A stack of TStackItem values for evaluation: besides single Push and Pop, it can peek at or pop
 * several items by count, or present count items as FunctionArguments.
 */
using System.Collections.Generic;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Formulas.Evaluation
{
    public interface IFormulaEvaluationStack<TStackItem>
    {
        bool Empty { get; }
        TStackItem Pop();
        void Push( TStackItem v );
        void PopMultiple( int count );
        IList<TStackItem> Peek( int count );
        FunctionArguments<TStackItem> AsArguments( int count );
    }
}
