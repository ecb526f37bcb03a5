/*
 * Immutable reference to one matrix cell. It wraps a MatrixCellRef, which supplies the uniform id
 * and position, and two flags that say whether the row and the column are absolute.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using Sollavo.Core.Matrix;
    using Sollavo.Runtime.Calculation.Reference;
    using Sollavo.Runtime.UniformIds;

    public class CellReference : IMatrixCellReference
    {
        private readonly MatrixCellRef _cell;
        private readonly bool _rowIsAbsolute;
        private readonly bool _colIsAbsolute;

        public CellReference(MatrixCellRef cell, bool rowIsAbsolute, bool colIsAbsolute)
        {
            this._cell = cell;
            this._rowIsAbsolute = rowIsAbsolute;
            this._colIsAbsolute = colIsAbsolute;
        }

        internal MatrixCellRef CellRef => this._cell;

        public IUniformId ReferenceUniformId => this._cell.UniformId;

        public ReferenceType ReferenceType => ReferenceType.MatrixCell;

        public MatrixPos Position => this._cell.ReferenceId;

        public bool RowIsAbsolute => this._rowIsAbsolute;

        public bool ColumnIsAbsolute => this._colIsAbsolute;

        public override string ToString()
        {
            // The absolute flags matter only for formatting here; the position itself is the same
            // either way.
            return $"CellReference: Sheet = {this._cell.Owner.Id} Pos = {this.Position.ToString(this.RowIsAbsolute, this.ColumnIsAbsolute)}";
        }
    }
}
