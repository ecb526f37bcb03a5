/*
 * Formset-level named variable whose value lives in an INamedCellData item and whose calculation
 * node lives on its reference. Writing Value marks the node changed for any cell and dirties its
 * dependents. If no node exists yet, the write is remembered, and the changed flag is set when
 * MakeCalculationNode later runs through this object.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation;
    using Sollavo.Runtime.Structure.Common;
    using Sollavo.Runtime.Structure.Forms.Data;

    public class FormsetNamedVariable : OwnedReferencedObject<FormsetNamedVariableRef, FormsetNamedVariable, string, Formset>,
      INamedValue<Variant>, IHasCalculationNode
    {
        private readonly INamedCellData _namedItem;
        /// <summary>
        /// True when Value was written while the reference had no node; reset once a node is
        /// flagged for it.
        /// </summary>
        private bool _valueUpdatedPriorToCalcNodeCreation;

        public FormsetNamedVariable(Formset owner, FormsetNamedVariableRef reference,
            INamedCellData namedItem)
            : base(owner, reference)
        {
            _namedItem = namedItem;
            // A node that existed before this object was built is marked clean here.
            if (reference.Node != null)
            {
                reference.Node.SetDirty(false);
            }
        }

        protected override void OnReferenceChanged(FormsetNamedVariableRef priorReference)
        {
            throw new System.NotImplementedException();
        }

        public Variant Value
        {
            get { return _namedItem.Value; }
            set
            {
                _namedItem.Value = value;
                var calculationNode = Reference.Node;
                if (calculationNode == null)
                {
                    // Example: Value is set before any node exists, so the flag becomes true. A
                    // later MakeCalculationNode gets the node, calls SetChanged(true, AnyCell) and
                    // resets the flag. Dependents are not marked dirty at that point.
                    _valueUpdatedPriorToCalcNodeCreation = true;
                    return;
                }

                calculationNode.SetChanged(true, MatrixPos.AnyCell);
                calculationNode.MarkDependentsDirty();
            }
        }

        public string Name => ReferenceId;

        public CalculationNode Node => Reference.Node;

        public CalculationNode MakeCalculationNode(CalculationNodeList calculationNodeList)
        {
            // The node comes from the reference, so it is shared with anything that reaches the
            // variable through that reference.
            var calculationNode = Reference.MakeCalculationNode(calculationNodeList);
            if (_valueUpdatedPriorToCalcNodeCreation)
            {
                calculationNode.SetChanged(true, MatrixPos.AnyCell);
                // Reset so that only the first node request after a pending write gets flagged.
                _valueUpdatedPriorToCalcNodeCreation = false;
            }

            return calculationNode;
        }
    }
}
