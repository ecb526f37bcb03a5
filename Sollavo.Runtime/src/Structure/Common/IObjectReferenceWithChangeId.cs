/*
 * An object reference whose reference id can be changed after it is created.
 */
using System;

namespace Sollavo.Runtime.Structure.Common
{
    public interface IObjectReferenceWithChangeId<TReferencedObject, TReferenceId> : IObjectReference<TReferencedObject, TReferenceId>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
    {
        void ChangeReferenceId(TReferenceId newId);
    }
}
