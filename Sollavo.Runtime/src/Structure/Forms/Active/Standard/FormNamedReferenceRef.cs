/*
 * Reference handle for a form-level global name, keyed by a string under a FormRef and placed on
 * the GlobalName axis. It creates the name's calculation node on demand and then keeps it. As a
 * calculation element it defers to the referenced object: it is updatable only when that object
 * exists, and value changes are reported to the owning formset.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using Sollavo.Runtime.Calculation;
    using Sollavo.Runtime.Calculation.Reference;
    using Sollavo.Runtime.Structure.Common;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Reference to a living form level global name.
    /// </summary>
    public class FormNamedReferenceRef : OwnedObjectReference<FormNamedReference, FormNamedReferenceRef, string, FormRef>,
                                         IReference, ICalculationElement, IHasCalculationNode
    {
        public FormNamedReferenceRef(FormRef owner, string id)
            : base(owner, id)
        {
        }

        public CalculationNode Node { get; private set; }

        public CalculationNode MakeCalculationNode(CalculationNodeList calculationNodeList)
        {
            // The first call creates the node and stores it; later calls return the same node,
            // whatever list they pass.
            return this.Node ?? (this.Node = calculationNodeList.CreateNode(this));
        }

        public ReferenceType ReferenceType => ReferenceType.Indirect;

        public IUniformId ReferenceUniformId => this.UniformId;

        /// <summary>
        /// False while no FormNamedReference is attached, so Object is not used for updates.
        /// </summary>
        bool ICalculationElement.IsUpdatable => this.HasObject;

        IUpdatableElement ICalculationElement.UpdatableElement => Object;

        INavigableByUniformId ICalculationElement.FunctionContext => Object;

        void ICalculationElement.OnValueChanged()
        {
            ((Formset)Owner.Object.Formset).OnNamedReferenceChanged(Object);
        }

        void ICalculationElement.OnFormulaChanged()
        {
        }

        /// <summary>
        /// Yields null while the name has no live object, instead of failing.
        /// </summary>
        public IReference IndirectReference => !HasObject ? null : Object.IndirectReference;

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.GlobalName;
        }

        public override string ToString()
        {
            // Shows <NULL> when the name is unresolved or has no target.
            return $"GlobalName: {Id} -> {IndirectReference?.ToString() ?? "<NULL>"}";
        }
    }
}
