/*
 * Adapts a matrix cell to the formula slot interface. The formula is read from the cell on every
 * access and deletion is passed to the cell, while the builder given at construction is returned
 * unchanged.
 */
using Sollavo.Runtime.Calculation.Formulas;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class MatrixCellFormulaSlot : IActiveFormulaSlot
    {
        public MatrixCellFormulaSlot(MatrixCell cell, IFormulaBuilder builder)
        {
            _cell = cell;
            _builder = builder;
        }

        public IFormula Formula
        {
            get { return _cell.GetFormula(); }
        }

        public IFormulaBuilder GetFormulaBuilder()
        {
            return _builder;
        }

        public void DeleteFormula()
        {
            _cell.DeleteFormula();
        }

        private readonly IFormulaBuilder _builder;
        private readonly MatrixCell _cell;
    }
}
