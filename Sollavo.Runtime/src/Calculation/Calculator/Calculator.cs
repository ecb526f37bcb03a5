/*
 * Provides a standalone formula evaluator with its own store of named values. The constructor
 * wires together the default function library, the portable reference creator, and a parsing host
 * that resolves names against the same CalculatorData. DefineName evaluates a formula and stores
 * the result under a name. EvaluateFormula evaluates a formula and converts the result to a
 * RuntimeValue.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active.Standard;

namespace Sollavo.Runtime.Calculation.Calculator
{
    public class Calculator
    {
        private readonly FunctionSupport.IFunctionLibrary _functionLibrary;
        private readonly CalculatorData _dataValues = new CalculatorData();
        private readonly IParsingHost _parsingHost;
        private readonly Reference.IReferenceCreator _referenceCreator;

        public Calculator()
        {
            _functionLibrary = FunctionLibrary.Default;
            _referenceCreator = PortableReferenceCreator.Creator;
            _parsingHost = new CalculatorParsingHost(
                _dataValues, _functionLibrary, new Parser.FormulaParser(), _referenceCreator);
        }

        public void DefineName(string name, string formula)
        {
            // The formula text is not kept. Only the evaluated Variant is stored under the name,
            // and it replaces any earlier value held for that name.
            Variant formulaValue = Formula.ParseAndEvaluate(
                formula, _parsingHost, _functionLibrary, _referenceCreator, _dataValues, _dataValues);
            _dataValues.SetValue(name, formulaValue);
        }

        public RuntimeValue EvaluateFormula(string formula)
        {
            Variant formulaValue = Formula.ParseAndEvaluate(
                formula, _parsingHost, _functionLibrary, _referenceCreator, _dataValues, _dataValues);
            return RuntimeValue.FromVariant(formulaValue);
        }
    }
}
