/*
 * Adapts a host object into a uniform id that is also its own last segment. Axis, value, parent
 * and child creation are all asked of the host on every access, and nothing is cached, so the id
 * reflects whatever the host reports at that moment.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System;

    public class DelegatedUniformId : IUniformId, IUniformIdSegment
    {
        private readonly ISupportDelegatedUniformId _host;

        public DelegatedUniformId(ISupportDelegatedUniformId host)
        {
            this._host = host;
        }

        UniformIdAxis IUniformIdSegment.Axis
            => this._host.GetUniformIdAxis();

        object IUniformIdSegment.Value
            => this._host.GetUniformIdValue();

        T IUniformIdSegment.GetValue<T>()
            => (T)this._host.GetUniformIdValue();

        public bool Equals(IUniformId other)
            => this.IsEqualTo(other);

        public int CompareTo(IUniformId other)
            => UniformIdExtensions.CompareTo(this, other);

        public IUniformId Parent
            => this._host.GetUniformIdParent();

        public IUniformIdSegment Segment
            => this;

        /// <summary>
        /// The host may return null to decline, and then a UniformId child is built with this id as
        /// its parent.
        /// </summary>
        public IUniformId CreateChildId(IUniformIdSegment segment)
            => this._host.CreateChildId(segment) ?? new UniformId(this, segment);

        public override string ToString() => this.ToCanonicalString();
    }
}
