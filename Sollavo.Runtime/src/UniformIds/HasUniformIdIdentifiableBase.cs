/*
 * Makes the object's own Id, boxed, the value of its uniform id segment, while derived classes
 * still supply parent and axis.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System;

    public abstract class HasUniformIdIdentifiableBase<TId> : HasUniformIdBase, Sollavo.Core.IIdentifiable<TId>
        where TId : IComparable<TId>, IEquatable<TId>
    {
        public abstract TId Id { get; }

        protected override object GetUniformIdValue()
            => this.Id;
    }
}
