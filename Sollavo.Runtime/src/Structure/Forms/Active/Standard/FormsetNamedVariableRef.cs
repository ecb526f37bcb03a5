/*
 * Reference to a formset's named variable, keyed by name under a FormsetRef and placed on the
 * NamedCell uniform id axis. In calculation it is a node that never updates itself: it ignores
 * value and formula change notifications. Functions evaluate in the context of the referenced
 * object.
 */
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class FormsetNamedVariableRef : OwnedObjectReference<FormsetNamedVariable, FormsetNamedVariableRef, string, FormsetRef>, ICalculationElement, IHasCalculationNode
    {
        public FormsetNamedVariableRef(FormsetRef owner, string id) : base(owner, id)
        {
        }

        public CalculationNode Node { get; private set; }

        public CalculationNode MakeCalculationNode(CalculationNodeList calculationNodeList)
        {
            // The node is created on the first call and cached. Later calls return that same node
            // even if a different list is passed.
            return Node ?? (Node = calculationNodeList.CreateNode(this));
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.NamedCell;
        }

        bool ICalculationElement.IsUpdatable
        {
            get { return false; }
        }

        IUpdatableElement ICalculationElement.UpdatableElement
        {
            get { return null; }
        }

        void ICalculationElement.OnValueChanged()
        {
            // do nothing          
        }

        void ICalculationElement.OnFormulaChanged()
        {
            // do nothing
        }

        INavigableByUniformId ICalculationElement.FunctionContext
        {
            get { return Object; }
        }
    }
}
