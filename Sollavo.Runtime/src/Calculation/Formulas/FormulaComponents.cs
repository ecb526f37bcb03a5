/*
 * Defines the components a compiled formula is built from: constants, references and function
 * calls, the calls either by id alone or with the function already resolved. Each component's
 * Accept calls the matching visitor method and returns its FlowControl. Formula.Walk uses that
 * FlowControl to decide how many following components to skip, and the components hold no logic
 * beyond this dispatch.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Formulas
{
    /// <summary>
    /// A constant value pushed by the formula.
    /// </summary>
    public class ConstantFormulaComponent : IFormulaComponent
    {
        public ConstantFormulaComponent(Variant value)
        {
            Value = value;
        }

        public Variant Value { get; private set; }

        /// <summary>
        /// A non-null result from the visitor would make Formula.Walk act on it, so visitors that
        /// only copy or push values return null, as CalcContextFormulaBuilder does.
        /// </summary>
        public FlowControl Accept<TContext, TVisitor>(TContext context, TVisitor visitor) where TVisitor : IFormulaVisitor<TContext>
        {
            return visitor.VisitValue(context, Value);
        }

        public override string ToString()
        {
            return "Value(" + Value + ")";
        }
    }

    /// <summary>
    /// A reference pushed by the formula.
    /// </summary>
    public class ReferenceFormulaComponent : IFormulaComponent
    {
        public ReferenceFormulaComponent(IReference reference)
        {
            // The reference is stored as given; rebinding it to another context is done by
            // visitors such as CalcContextFormulaBuilder, not here.
            Reference = reference;
        }

        public IReference Reference { get; private set; }

        public FlowControl Accept<TContext, TVisitor>(TContext context, TVisitor visitor) where TVisitor : IFormulaVisitor<TContext>
        {
            return visitor.VisitReference(context, Reference);
        }

        public override string ToString()
        {
            return "Ref(" + Reference + ")";
        }
    }

    /// <summary>
    /// A function call whose function is looked up by the visitor.
    /// </summary>
    public class FunctionFormulaComponent : IFormulaComponent
    {
        public FunctionFormulaComponent(int functionId, int numberOfArguments)
        {
            FunctionId = functionId;
            NumberOfArguments = numberOfArguments;
        }

        public int FunctionId { get; private set; }
        public int NumberOfArguments { get; private set; }

        public FlowControl Accept<TContext, TVisitor>(TContext context, TVisitor visitor) where TVisitor : IFormulaVisitor<TContext>
        {
            // Only the id and the argument count reach the visitor; any function lookup is left to
            // the visitor.
            return visitor.VisitFunction(context, FunctionId, NumberOfArguments);
        }

        public override string ToString()
        {
            return "Function(" + FunctionId + "," + NumberOfArguments + ")";
        }
    }

    /// <summary>
    /// A function call whose function was looked up when the formula was built.
    /// </summary>
    public class FunctionRuntimeFormulaComponent : IFormulaComponent
    {
        public FunctionRuntimeFormulaComponent(int functionId, IRuntimeFunction function, int numberOfArguments)
        {
            FunctionId = functionId;
            Function = function;
            NumberOfArguments = numberOfArguments;
        }

        /// <summary>
        /// The id is kept beside the resolved function, so a visitor can still rebuild the call
        /// from the id alone, as CalcContextFormulaBuilder does.
        /// </summary>
        public int FunctionId { get; private set; }
        public IRuntimeFunction Function { get; private set; }
        public int NumberOfArguments { get; private set; }

        public FlowControl Accept<TContext, TVisitor>(TContext context, TVisitor visitor) where TVisitor : IFormulaVisitor<TContext>
        {
            return visitor.VisitFunction(context, FunctionId, Function, NumberOfArguments);
        }

        public override string ToString()
        {
            // This prints the same text as FunctionFormulaComponent, so the two kinds read alike
            // in Formula.ToString.
            return "Function(" + FunctionId + "," + NumberOfArguments + ")";
        }
    }
}
