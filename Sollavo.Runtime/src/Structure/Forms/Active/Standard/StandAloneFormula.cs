/*
 * Holds one formula that is not attached to a cell and evaluates it on request. A builder from
 * GetFormulaBuilder stores its finished formula through OnFinishFormula, so Formula is null until
 * a builder finishes and again after DeleteFormula clears it.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class StandAloneFormula : IStandAloneFormula, IActiveFormulaSlot {
        private readonly ICalculationContext _calculationContext;
        private readonly IUniformId _context;
        private readonly IFormset _formset;
        public StandAloneFormula(ICalculationContext calculationContext, IFormset formset, IUniformId context) {
            _calculationContext = calculationContext;
            _context = context;
            _formset = formset;
        }

        public IFormulaBuilder GetFormulaBuilder() {
            return new CalcContextFormulaBuilder(_formset.ReferenceCreator, _context,_formset.ParsingHost.FunctionLibrary, OnFinishFormula);
        }

        public void DeleteFormula() {
            Formula = null;
        }
        public IFormula Formula { get; private set; }
        public Variant Evaluate(INavigableByUniformId elementContext) {
            // Evaluates with Variant.Unset and a null argument and returns whatever the evaluator
            // writes to result. The evaluator's return value is ignored.
            _calculationContext.FormulaEvaluator.Evaluate(elementContext, Formula, Variant.Unset,null, out var result);
            return result;
        }

        private void OnFinishFormula(IFormula formula) {
            Formula = formula;
        }
    }
}
