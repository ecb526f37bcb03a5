/*
 * A calculation node that stands for a rectangular range. SheetRef.MakeRangeNode links the nodes
 * of the range's cells into it, and when it updates, it only marks its own dependents dirty. It
 * keeps no value, cache or precedents of its own.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.UniformIds;
namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class RangeNode : IUpdatableElement, ICalculationElement {
        public RangeNode(CalculationNodeList nodeList) {
            // The node is created here, so each RangeNode owns exactly one node in the given list.
            Node = nodeList.CreateNode(this);
        }

        public CalculationNode Node { get; private set; }
        public MatrixRange Position { get; set; }
        public bool IsUpdatable => true;
        public IUpdatableElement UpdatableElement => this;
        public void OnValueChanged() { }

        public void OnFormulaChanged() { }

        INavigableByUniformId ICalculationElement.FunctionContext => null;

        public void Update(IHasFormulaEvaluator coreContext, CalculationNode currentNode, INavigableByUniformId elementContext) {
            currentNode.MarkDependentsDirty();
        }

        /// <summary>
        /// Left empty because SheetRef makes the links to the cells when it creates the node.
        /// </summary>
        public void RebuildPrecedents(IHasNodeList coreContext, CalculationNode currentNode) {
        }

        public void ClearCache() {
        }
    }
}
