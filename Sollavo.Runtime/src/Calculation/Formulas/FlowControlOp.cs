/*
 * Enumerates the operations a formula flow-control step may name.
 */
namespace Sollavo.Runtime.Calculation.Formulas
{
    public enum FlowControlOp
    {
        Condition,
        ArrayCondition,
        Jump,
        GotError,
        GotTrue,
        GotFalse,
        Ignore
    }
}
