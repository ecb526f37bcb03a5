using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// Callable formula with named parameters. Formula holds the built source; BuildRuntimeFormula
    /// must run before any Call, because evaluation uses RuntimeFormula, which is otherwise null.
    /// </summary>
    public class RuntimeLambda : IRuntimeFunction
    {
        readonly BasicFormula _formula = new BasicFormula();

        public RuntimeLambda(params string[] arguments)
        {
            Arguments = arguments;
        }

        public string[] Arguments { get; private set; }

        public bool  IsMatchLambda { get; set; }

        public IFormula Formula => _formula;

        private IFormula RuntimeFormula { get; set; }

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Put the actual variants into the call context as named arguments.
            int num = arguments.NumArguments;
            // Arguments are paired with names by position. Passing more arguments than declared
            // names throws IndexOutOfRangeException; passing fewer leaves the extra names unbound.
            KeyValuePair<string, Variant>[] args = new KeyValuePair<string, Variant>[num];
            for (int i = 0; i < num; i++)
            {
                args[i] = new KeyValuePair<string, Variant>(Arguments[i], arguments.Arg(i));
            }

            return Call(context, args);
        }

        public Variant Call(IRuntimeFunctionContext context, params Variant[] arguments)
        {
            // Put the actual variants into the call context as named arguments.
            int num = (arguments.Length);
            KeyValuePair<string, Variant>[] args = new KeyValuePair<string, Variant>[num];
            for (int i = 0; i < num; i++)
            {
                args[i] = new KeyValuePair<string, Variant>(Arguments[i], arguments[i]);
            }

            return Call(context, args);
        }

        Variant Call(IRuntimeFunctionContext context, params KeyValuePair<string, Variant>[] args)
        {
            // Create a setup that will append the named function arguments as references that resolve to their actual argument. 
            // This has to be done because evaluation of the lambda will be evaluated on its own element context. We can't just
            // put the variants into the element context that the lambda is belonging to.
            RuntimeLambdaCallContext lambdaCallContext = new RuntimeLambdaCallContext(
                context,
                args
                );

            // Use the default formula evaluator to evaluate the lambda formula without further result inspection.
            var evaluator = new FormulaEvaluator(null, lambdaCallContext, null);
            Variant actualResult;
            evaluator.Evaluate(
                lambdaCallContext,
                RuntimeFormula,
                Variant.Empty,
                null,
                out actualResult
                );

            // Perform reference resolving in the result of the calculation to remove any references that point
            // to a member of the lambda id in the calling element's call context and replace it with its actual reference. 
            var visitor = new ResolveLambdaArgumentsVisitor();
            actualResult = RuntimeValueProxy.Accept(
                Tuple.Create(((ICanResolveReferences)lambdaCallContext), actualResult),
                actualResult,
                visitor
                );

            return actualResult;
        }

        public IFormulaBuilder GetFormulaBuilder()
        {
            return _formula;
        }

        public void BuildRuntimeFormula(IReferenceCreator refCreator, IUniformId context, IFunctionLibrary functionLibrary)
        {
            CalcContextFormulaBuilder sink =
                new CalcContextFormulaBuilder(refCreator, context, functionLibrary);
            // Compiles the source formula against the given reference creator, context and
            // library. Rebuilding replaces the previous runtime formula.
            Formula.Accept(default(UnusedType), sink);
            RuntimeFormula = sink.Finish();
        }
    }
}
