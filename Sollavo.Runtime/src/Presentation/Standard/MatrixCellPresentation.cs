/*
 * Presents a single, unmerged matrix cell whose identity is its MatrixPos. Its row and column
 * formats are read from the sheet's span lists at that position. The merge members report not
 * merged, with a range of just this cell; they are virtual so that subclasses can report
 * otherwise.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// Implementation of a cell presentation that is for a singular matrix cell. 
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Cell: {CellPosition}")]
    public class MatrixCellPresentation  : CellPresentation<MatrixPos>, IMatrixCellPresentation
    {
        public MatrixCellPresentation(ISheetPresentation sheet, MatrixPos position)
            : base(sheet)
        {
            _position = position;
        }

        public ColFormat Column
        {
            // Looks up the column span covering this cell's column each time it is read; nothing
            // is stored in the cell.
            get { return Sheet.ColFormats.GetFormat(CellPosition.Column); }
        }

        public RowFormat Row
        {
            get { return Sheet.RowFormats.GetFormat(CellPosition.Row); }
        }

        public MatrixPos CellPosition{get { return _position;}} 

        public virtual bool IsMerged { get { return false; } }
//        xml comment missing 'IsMerged'

        public virtual bool IsMergedHead { get { return false; } }
//        xml comment missing 'IsMergedHead'

        public virtual MatrixRange MergedRange { get { return new MatrixRange(_position); } }
//        xml comment missing 'MergedRange'

        protected override UniformIdAxis GetUniformIdAxis() { return FormsetUniformIdAxis.MatrixCell; }

        /// <summary>
        /// The position doubles as the navigation id under the MatrixCell axis.
        /// </summary>
        public override MatrixPos Id { get { return _position; } }
        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            throw new System.NotImplementedException();
        }

        private readonly MatrixPos _position;
    }
}
