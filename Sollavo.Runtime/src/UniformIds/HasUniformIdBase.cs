/*
 * Base for objects that serve as their own uniform id. A derived class supplies parent, axis,
 * value and child creation through the abstract hooks, and the explicit interface members forward
 * to them, so the id surface is reachable only through the interfaces. Equality, ordering, hashing
 * and the canonical string all come from the shared extension helpers, which keeps them consistent
 * with the other id types.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System;

    using Sollavo.Core;

    public abstract class HasUniformIdBase : IHasUniformId, IUniformId, IUniformIdSegment
    {
        // Base identification
        protected abstract IUniformId GetUniformIdParent();
        protected abstract UniformIdAxis GetUniformIdAxis();
        protected abstract object GetUniformIdValue();

        public abstract IUniformId CreateChildId(IUniformIdSegment segment);

        #region IUniformId

        bool IEquatable<IUniformId>.Equals(IUniformId other)
        {
            return this.IsEqualTo(other);
        }

        int IComparable<IUniformId>.CompareTo(IUniformId other)
        {
            // This binds to the CompareTo extension rather than recursing, because an explicit
            // interface member cannot be called by name.
            return this.CompareTo(other);
        }

        #endregion

        #region IUniformId

        IUniformId IUniformId.Parent => this.GetUniformIdParent();
        IUniformIdSegment IUniformId.Segment => this;

        #endregion

        #region IUniformIdSegment

        UniformIdAxis IUniformIdSegment.Axis => this.GetUniformIdAxis();
        object IUniformIdSegment.Value => this.GetUniformIdValue();
        T IUniformIdSegment.GetValue<T>() => (T)this.GetUniformIdValue();

        #endregion

        #region IHasUniqueId        
        public IUniformId UniformId
            => this;
        #endregion

        public override string ToString()
            => this.ToCanonicalString();

        public override int GetHashCode()
            => UniformIdExtensions.GetHashCode(this);
    }
}
