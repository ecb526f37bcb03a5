/*
 * Runs a stored formula through an engine and, when the result is executable, applies it to the
 * given source values. The formula is evaluated again on each Execute rather than kept as a value.
 * Changes to the engine's pools between calls are therefore seen. A result that is not executable
 * is returned after deep resolution, and the source values are ignored.
 */
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Transformation
{
    public class TransformExpression : ITransformExpression
    {
        private readonly string _formula;
        private readonly EvaluationEngine _engine;

        public TransformExpression(string formula, EvaluationEngine engine)
        {
            _formula = formula;
            _engine = engine;
        }
        public RuntimeValue Execute(params RuntimeValue[] sourceValues)
        {
            var rtv = _engine.EvaluateFormula(_formula);
            // References inside the result are replaced by their values through the engine before
            // it is tested for being executable.
            rtv = RuntimeValue.FromVariant(DeepResolveToValueVisitor.Resolve(_engine, rtv.Variant));
            if (!LambdaHelper.IsExecutableExpression(rtv.Variant, out var isFillable))
            {
                return rtv;
            }

            var context = new FormulaEvaluator(null, _engine.ReferenceResolver, null);
            var svArray = sourceValues.Select(sv => sv.Variant).ToArray();
            // The source values become the lambda's arguments in their given order, and the call's
            // result is deep-resolved again.
            var newValue = LambdaHelper.CallLambda(context, rtv.Variant, svArray);
            return RuntimeValue.FromVariant(DeepResolveToValueVisitor.Resolve(_engine, newValue));
        }
    }
}
