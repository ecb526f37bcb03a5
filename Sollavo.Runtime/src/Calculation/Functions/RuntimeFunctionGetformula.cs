/*
 * Returns the formula text of a single referenced cell. A present cell gives its unparsed formula,
 * or empty text when unparsing returns null. An absent cell gives empty text, and a cell range
 * leads to the invalid-value result.
 */
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(id:429)]
    public class RuntimeFunctionGetformula : CurryingVisitorResolvedBase<string>, IRuntimeFunction
    {
        protected override CurryState<string> VisitCellRange(IRuntimeFunctionContext context, string state, ISheet sheet, MatrixRange range)
        {
            // A range rather than one cell is rejected: the state is cleared and the next visitor
            // produces the invalid value.
            return new CurryState<string> { State = string.Empty, NextVisitor = CurryVisitor<string>.InvalidValue };
        }

        protected override CurryState<string> VisitMatrixCell(IRuntimeFunctionContext context, string state, ICell matrixCell)
        {
            return new CurryState<string> { State = matrixCell.UnparseFormula() ?? string.Empty, NextVisitor = CurryVisitor<string>.SimpleReturn };
        }

        protected override CurryState<string> VisitMissingMatrixCell(IRuntimeFunctionContext context, string state, ISheet sheet, MatrixPos pos)
        {
            return new CurryState<string> { State = string.Empty, NextVisitor = CurryVisitor<string>.SimpleReturn };
        }
    }
}
