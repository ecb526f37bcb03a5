/*
 * The object side of the reference pairing: a disposable, navigable object that knows its
 * reference and reference id. The TSelf constraint makes the reference type refer to this same
 * object type, and PrivateChangeReference replaces the reference it holds.
 */
using System;
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Common
{
    public interface IReferencedObject<TObjectReference, TSelf, out TReferenceId> : IDisposable, INavigable<TReferenceId>
        where TObjectReference : IObjectReference<TSelf, TReferenceId>
        where TSelf : IReferencedObject<TObjectReference, TSelf, TReferenceId>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
    {
        TObjectReference Reference { get; }
        TReferenceId ReferenceId { get; }
        void PrivateChangeReference(TObjectReference newRef);
    }
}
