/*
 * Runtime object for a form-level name whose value is another reference. It keeps its own copy of
 * the target, duplicated by the formset's ReferenceCreator against the owning form's id. During
 * calculation, Update marks the node changed for any cell and dirties its dependents, while
 * RebuildPrecedents links the node to the one node its target resolves to. Disposing takes the
 * node out of the calculation list before base disposal.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using Sollavo.Core.Matrix;
    using Sollavo.Runtime.Calculation;
    using Sollavo.Runtime.Calculation.Reference;
    using Sollavo.Runtime.Structure.Common;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// A name in SOLLAVO.
    /// </summary>
    public class FormNamedReference : OwnedReferencedObject<FormNamedReferenceRef, FormNamedReference, string, Form>, IFormNamedReference, IUpdatableElement
    {
        private IReference _activeReference;

        public FormNamedReference(Form owner, FormNamedReferenceRef reference, CalculationNodeList nodeList, IReference iref)
            : base(owner, reference)
        {
            // A null iref leaves IndirectReference null; RebuildPrecedents then links nothing.
            if (iref != null)
            {
                this._activeReference = owner.Formset.ReferenceCreator.DuplicateReference(owner.UniformId, iref);
            }

            if (reference.Node != null)
            {
                // The reference may already carry a node created before this object existed. Its
                // dirty flag and its need-to-rebuild-precedents flag are cleared here.
                reference.Node.SetDirty(false);
                reference.Node.SetNeedToRebuildPrecedents(nodeList, false);
            }
        }

        protected override void OnReferenceChanged(FormNamedReferenceRef priorReference)
        {
            // Do nothing, cell references don't change (although they can become invalid).
        }

        public string Name => ReferenceId;

        public IReference IndirectReference => _activeReference;

        public void SetIndirectReference(IReference reference)
        {
            // Only replaces the stored copy; the node is linked to the new target only when
            // RebuildPrecedents runs next.
            this._activeReference = this.Formset.ReferenceCreator.DuplicateReference(this.UniformId, reference);
        }

        public IForm Parent => Owner;

        public void Update(IHasFormulaEvaluator coreContext, CalculationNode currentNode, INavigableByUniformId elementContext)
        {
            // MatrixPos.AnyCell flags the whole name as changed, because it has no single cell of
            // its own.
            currentNode.SetChanged(true, MatrixPos.AnyCell);
            currentNode.MarkDependentsDirty();
        }

        public void RebuildPrecedents(IHasNodeList coreContext, CalculationNode currentNode)
        {
            // Cleared first, so a name pointed at a new target keeps no link to its old one.
            currentNode.ClearPrecedents(coreContext.NodeList);

            // We only have one known precedent (the indirect), so just link that without requiring anything else to rebuild.
            if (IndirectReference != null && coreContext.ReferenceResolver.TryResolveToNode(IndirectReference, out var precedent))
            {
                coreContext.NodeList.Link(precedent, currentNode);
            }
        }

        public IFormset Formset => Parent.Formset;

        public void ClearCache()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Reference and its Node are both checked, since either may be absent at disposal.
            if (Reference != null && Reference.Node != null)
            {
                Reference.Node.RemoveFromCalcList();
            }

            base.Dispose(disposing);
        }
    }
}
