/*
 * A spreadsheet-style cell on a sheet. It is an active formset element and a calculated value
 * slot, and it is a navigable child of its sheet keyed by matrix position. It carries a data
 * binding name, a formula that can be read, set or unparsed, its position with row and column, and
 * separate entered, calculated and current values.
 */
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Structure.Forms
{
    public interface ICell : IActiveFormsetElement, ICellData, IRuntimeElement, ICalculatedValueSlot, INavigableChild<ISheet, string, MatrixPos>
    {
        IUniformId DataBindingName { get; }
        void UpdateDataBinding(IUniformId dataBindingName);

        string UnparseFormula();
        string Formula { get; set; }
        bool HasCustomFormula { get; }
        bool HasFormula { get; }
        Core.Matrix.MatrixPos Position { get; }
        int Row { get; }
        int Col { get; }
        ISheet Sheet { get; }

        RuntimeValue EnteredValue { get; }
        RuntimeValue CalculatedValue { set; get; }
        RuntimeValue Value { set; get; }

        /// <summary>
        /// The new modifier hides the inherited FormulaSlot so that this member returns the more
        /// specific IActiveFormulaSlot.
        /// </summary>
        new IActiveFormulaSlot FormulaSlot { get; }

        string GetCellName();
    }
}
