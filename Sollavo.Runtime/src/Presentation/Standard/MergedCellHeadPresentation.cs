/*
 * Marks the cell that carries a merged range's content: it sits at the range's Cell1 through the
 * base constructor, reports both IsMerged and IsMergedHead as true, and keeps the whole range so
 * callers can reach the cells it covers.
 */
using Sollavo.Core.Matrix;
using System.Diagnostics;

namespace Sollavo.Runtime.Presentation.Standard
{
    [DebuggerDisplay("MergedCellHead: {CellPosition} of {MergedRange} ")]
    internal class MergedCellHeadPresentation : MatrixCellPresentation
    {
        private readonly MatrixRange _mergedRange;

        internal MergedCellHeadPresentation(SheetPresentation sheet, MatrixRange range) : 
        base(sheet, range.Cell1)
        {
            _mergedRange = range;
        }

        public override bool IsMerged
        {
            get { return true; }
        }

        public override bool IsMergedHead
        {
            get { return true; }
        }

        public override MatrixRange MergedRange
        {
            get { return _mergedRange; }
        }
    }
}
