/*
 * A reference with a uniform id and its own comparable, equatable id, to which an object can be
 * attached and from which it can be detached. HasObject reports whether an object is attached.
 */
using System;
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Common
{
    public interface IObjectReference<TReferencedObject, out TReferenceId> : IHasUniformId, IIdentifiable<TReferenceId>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
    {
        TReferencedObject Object { get; }
        bool HasObject { get; }
        void Attach(TReferencedObject obj);
        void Detach();
        TReferenceId ReferenceId { get; }

    }
}
