/*
 * Reference to the matrix cell at one position on a sheet, serving as that cell's element in the
 * calculation graph. It caches its calculation node until it is detached. It counts as updatable
 * only while its cell exists and has a formula, and it passes value changes to the owning sheet.
 */
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class MatrixCellRef : OwnedObjectReference<MatrixCell, MatrixCellRef, MatrixPos, SheetRef>, ICalculationElement
    {
        public CalculationNode Node { get; private set; }

        public CalculationNode MakeCalculationNode(CalculationNodeList calculationNodeList)
        {
            return Node ?? (Node = calculationNodeList.CreateNode(this));
        }

        public MatrixCellRef(SheetRef owner, MatrixPos position) : base(owner, position)
        {
        }

        protected override void OnDetach()
        {
            // Clearing the node before the base detach means a later MakeCalculationNode builds a
            // fresh node instead of reusing the old one.
            Node = null;
            base.OnDetach();
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.MatrixCell;
        }

        INavigableByUniformId ICalculationElement.FunctionContext
        {
            get { return Object; }
        }

        bool ICalculationElement.IsUpdatable
        {
            get { return HasObject && Object.HasFormula; }
        }

        IUpdatableElement ICalculationElement.UpdatableElement
        {
            // Reads the cell directly, so it only has meaning while HasObject is true, which
            // IsUpdatable checks.
            get { return Object.CalculationElement; }
        }

        void ICalculationElement.OnValueChanged()
        {
            Owner.Object.OnMatrixCellValueChanged(Object);
        }

        void ICalculationElement.OnFormulaChanged()
        {
            // do nothing
        }
    }
}
