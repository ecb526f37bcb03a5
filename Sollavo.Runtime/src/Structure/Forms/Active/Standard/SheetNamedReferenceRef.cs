/*
 * The stable handle for a name on a sheet, identified by its string id on the LocalName axis.
 * Other code can hold it whether or not the named object exists yet. It acts both as an indirect
 * reference and as the calculation element, handing updates to the attached SheetNamedReference
 * object when there is one and reporting value changes to the formset.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class SheetNamedReferenceRef : OwnedObjectReference<SheetNamedReference, SheetNamedReferenceRef, string, SheetRef>, IReference, ICalculationElement{
        public SheetNamedReferenceRef(SheetRef owner, string id) : base(owner, id) {
        }

        public CalculationNode Node { get; private set; }

        public CalculationNode MakeCalculationNode(CalculationNodeList calculationNodeList) {
            // Created on the first call and reused afterwards, even if a later call passes a
            // different node list.
            return Node ?? (Node = calculationNodeList.CreateNode(this));
        }

        public ReferenceType ReferenceType => ReferenceType.Indirect;

        public IUniformId ReferenceUniformId => UniformId;

        /// <summary>
        /// A handle with no attached object is not updated during calculation.
        /// </summary>
        bool ICalculationElement.IsUpdatable => HasObject;

        IUpdatableElement ICalculationElement.UpdatableElement => Object;

        INavigableByUniformId ICalculationElement.FunctionContext => Object;

        /// <summary>
        /// Passes the attached object to the owning formset. This reads Owner.Object and casts its
        /// Formset to Formset, so both must hold whenever a value change is reported.
        /// </summary>
        void ICalculationElement.OnValueChanged() {
            ((Formset)Owner.Object.Formset).OnNamedReferenceChanged(Object);
        }

        void ICalculationElement.OnFormulaChanged() { }

        public IReference IndirectReference {
            get {
                // Null when no object is attached, and also when the object has no target.
                if (!HasObject)
                    return null;
                return Object.IndirectReference;
            }
        }

        protected override UniformIdAxis GetUniformIdAxis() {
            return FormsetUniformIdAxis.LocalName;
        }
        
        public override string ToString() {
            return "LocalName: " + Id + " -> " + (IndirectReference!=null? IndirectReference.ToString():"<NULL>");
        }
    }
}
