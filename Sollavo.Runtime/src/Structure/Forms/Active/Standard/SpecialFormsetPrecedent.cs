/*
 * Gives the formset one calculation node backed by a dummy element, created lazily and then
 * reused. The Node property creates it in the formset's own calculation node list, and once the
 * node exists, any node list passed to MakeCalculationNode is ignored.
 */
using Sollavo.Runtime.Calculation;
namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class SpecialFormsetPrecedent : IHasCalculationNode{
        private readonly Formset _formset;
        private CalculationNode _node;
        public SpecialFormsetPrecedent(Formset formset) {
            _formset = formset;
        }

        public CalculationNode Node => MakeCalculationNode(_formset.CalculationContext.NodeList);
        public CalculationNode MakeCalculationNode(CalculationNodeList calculationNodeList) {
            if (_node == null) {
                _node = calculationNodeList.CreateNode(new DummyCalculationElement());
            }
            return _node;
        }
    }
}
