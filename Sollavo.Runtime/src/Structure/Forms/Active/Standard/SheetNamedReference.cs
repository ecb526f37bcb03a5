/*
 * The live object behind a sheet-level name. It holds a copy of the reference the name points to
 * and acts as the updatable element of its calculation node. Rebuilding precedents links that node
 * to whatever the indirect reference resolves to, and an update marks the name as changed and
 * dirties everything that depends on it.
 */
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class SheetNamedReference : OwnedReferencedObject<SheetNamedReferenceRef, SheetNamedReference, string, Sheet>, ISheetNamedReference, IUpdatableElement{
        public SheetNamedReference(Sheet owner, SheetNamedReferenceRef reference, CalculationNodeList nodeList, IReference iref) : base(owner, reference) {
            // A null iref leaves the name with no target.
            if (iref != null) {
                _activeReference =owner.ReferenceCreator.DuplicateReference(owner.UniformId, iref);
            }
            // If a node already exists for this name, it starts clean: neither dirty nor needing
            // its precedents rebuilt.
            if (reference.Node != null)
            {
                reference.Node.SetDirty(false);
                reference.Node.SetNeedToRebuildPrecedents(nodeList,false);
            }
        }

        public string Name => ReferenceId;

        IReference _activeReference;
        public IReference IndirectReference => _activeReference;

        public void SetIndirectReference(IReference reference) {
            // The reference is stored as a duplicate made in the owner's id context, as in the
            // constructor.
            _activeReference = Owner.Formset.ReferenceCreator.DuplicateReference(Owner.UniformId, reference);
        }

        public ISheet Parent => Owner;

        public void Update(IHasFormulaEvaluator coreContext, CalculationNode currentNode, INavigableByUniformId elementContext) {
            // A name has no cells of its own, so the change is recorded against MatrixPos.AnyCell
            // before the dependents are marked dirty for recalculation.
            currentNode.SetChanged(true,MatrixPos.AnyCell);
            currentNode.MarkDependentsDirty();
        }

        public void RebuildPrecedents(IHasNodeList coreContext, CalculationNode currentNode) {
            // The old precedents are cleared first. If there is no target, or the target does not
            // resolve to a node, the name is left with no precedents.
            currentNode.ClearPrecedents(coreContext.NodeList);
            if (IndirectReference != null && coreContext.ReferenceResolver.TryResolveToNode(IndirectReference, out var dependsOn))
            {
                coreContext.NodeList.Link(dependsOn, currentNode);
            }
        }

        public IFormset Formset => Parent.Formset;

        protected override void OnReferenceChanged(SheetNamedReferenceRef priorReference) {
        }

        public void ClearCache() {
        }
    }
}
