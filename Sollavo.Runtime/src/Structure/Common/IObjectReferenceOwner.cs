/*
 * Owns child references by id: it can change a child's id, get a child by id and create it when
 * asked, and move its children to a new parent of the same type.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Common
{
    public interface IObjectReferenceOwner<in TSelf, TOwnedObjectReference, in TReferenceId> : IHasUniformId
    {
        void ChangeOwnedReferenceId(TOwnedObjectReference reference, TReferenceId newId);
        TOwnedObjectReference GetChildReference(TReferenceId id, bool createIfNotFound);
        void MoveChildrenToReference(TSelf newParent);
    }
}
