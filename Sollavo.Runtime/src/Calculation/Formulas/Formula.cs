using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Formulas
{
    /// <summary>
    /// A compiled formula: its components in postfix order. Accept walks them and follows the
    /// flow control that the visitor returns, so only the chosen branch of an IF is visited.
    /// </summary>
    public class Formula : IFormula
    {
        private readonly List<IFormulaComponent> _components;

        public Formula(List<IFormulaComponent> components)
        {
            _components = components ?? new List<IFormulaComponent>();
        }

        public IList<IFormulaComponent> Components
        {
            get { return _components; }
        }

        public bool AggregatesArrayValues { get; set; }

        public void Accept<TContext, TVisitor>(TContext context, TVisitor visitor) where TVisitor : IFormulaVisitor<TContext>
        {
            visitor.VisitFormula(context, _components.Count);
            Walk(context, visitor, 0, _components.Count);
        }

        private void Walk<TContext, TVisitor>(TContext context, TVisitor visitor, int start, int end) where TVisitor : IFormulaVisitor<TContext>
        {
            int i = start;
            while (i < end)
            {
                FlowControl flow = _components[i].Accept(context, visitor);
                ++i;
                if (flow == null)
                {
                    continue;
                }

                switch (flow.Op)
                {
                    case FlowControlOp.Jump:
                        i += flow.TrueSpan;
                        break;

                    case FlowControlOp.GotFalse:
                        // Skips the true branch and the jump that ends it.
                        i += flow.TrueSpan;
                        break;

                    case FlowControlOp.GotError:
                        // The error stands for the whole IF; neither branch is visited.
                        i += flow.TrueSpan + flow.FalseSpan;
                        break;

                    case FlowControlOp.ArrayCondition:
                        // Both branches are evaluated (the jump between them is not visited) and
                        // combined element by element.
                        Walk(context, visitor, i, i + flow.TrueSpan - 1);
                        Walk(context, visitor, i + flow.TrueSpan, i + flow.TrueSpan + flow.FalseSpan);
                        i += flow.TrueSpan + flow.FalseSpan;
                        if (visitor is FormulaEvaluator evaluator)
                        {
                            evaluator.ProcessArrayIf();
                        }
                        break;
                }
            }
        }

        public override string ToString()
        {
            return "Formula[" + string.Join(",", _components) + "]";
        }

        /// <summary>
        /// Parses the formula text with the parsing host and evaluates it at once in the given
        /// context. A formula that does not parse gives the parse error value; a result that is a
        /// reference is resolved to the value it refers to.
        /// </summary>
        public static Variant ParseAndEvaluate(string formula, IParsingHost parsingHost, IFunctionLibrary functionLibrary,
            IReferenceCreator referenceCreator, IReferenceValueResolver referenceValueResolver, INavigableByUniformId context)
        {
            IFormula built = null;
            var builder = new BasicFormulaBuilder(functionLibrary, f => built = f);
            if (!parsingHost.Parse(context, builder, formula) || built == null)
            {
                return RuntimeValueProxy.RuntimeErrorParseError;
            }

            var evaluator = new FormulaEvaluator(null, referenceValueResolver, functionLibrary);
            evaluator.Evaluate(context, built, Variant.Unset, null, out Variant value);
            return DeepResolveToValueVisitor.Resolve(evaluator, value);
        }
    }
}
