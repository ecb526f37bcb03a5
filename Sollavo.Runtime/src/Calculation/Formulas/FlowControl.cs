namespace Sollavo.Runtime.Calculation.Formulas
{
    /// <summary>
    /// A flow-control component of a formula. For a Condition, TrueSpan counts the components of
    /// the true branch plus the Jump that ends it, and FalseSpan the components of the false
    /// branch; for a Jump, TrueSpan is the number of components to skip.
    /// </summary>
    public class FlowControl : IFormulaComponent
    {
        public FlowControlOp Op { get; set; }
        public int TrueSpan { get; set; }
        public int FalseSpan { get; set; }

        public FlowControl Accept<TContext, TVisitor>(TContext context, TVisitor visitor) where TVisitor : IFormulaVisitor<TContext>
        {
            return visitor.VisitFlowControl(context, this);
        }

        public override string ToString()
        {
            return Op + "(" + TrueSpan + "," + FalseSpan + ")";
        }
    }
}
