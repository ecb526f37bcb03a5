/*
 * Form-level named variable whose Value is read and written directly on an INamedCellData item. In
 * calculation it has no precedents; Update marks its node changed for any cell and dirties its
 * dependents. ClearCache resets cached data inside the current value.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation;
    using Sollavo.Runtime.Calculation.Values.Arrays;
    using Sollavo.Runtime.Structure.Common;
    using Sollavo.Runtime.Structure.Forms.Data;
    using Sollavo.Runtime.UniformIds;

    public class FormNamedVariable : OwnedReferencedObject<FormNamedVariableRef, FormNamedVariable, string, Form>, INamedValue<Variant>
    {
        private readonly INamedCellData _namedItem;

        public FormNamedVariable(Form owner, FormNamedVariableRef reference, 
            INamedCellData namedItem)
            : base(owner, reference)
        {
            _namedItem = namedItem;
        }

        protected override void OnReferenceChanged(FormNamedVariableRef priorReference)
        {
            throw new System.NotImplementedException();
        }

        public Variant Value
        {
            get { return _namedItem.Value; }
            // Writes only to the data item and notifies no calculation node, unlike
            // FormsetNamedVariable.
            set { _namedItem.Value = value; }
        }

        public string Name => ReferenceId;

        public void Update(IHasFormulaEvaluator coreContext, CalculationNode currentNode, INavigableByUniformId elementContext)
        {
            currentNode.SetChanged(true, MatrixPos.AnyCell);
            currentNode.MarkDependentsDirty();
        }

        public void RebuildPrecedents(IHasNodeList coreContext, CalculationNode currentNode)
        {
            // Nothing is linked back after clearing, since the value is set directly and not
            // computed.
            currentNode.ClearPrecedents(coreContext.NodeList);
        }

        public void ClearCache()
        {
            // Reads Value, so the reset applies to whatever the data item holds at this moment.
            ValueCacheResetVisitor.Reset(this.Value);
        }
    }
}
