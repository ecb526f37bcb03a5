/*
 * Immutable id node whose parent chain holds only PortableId instances. Each constructor copies
 * the segment into a new PortableIdSegment, so the stored axis and value stop tracking the source
 * segment, which matters when that source reads from a live host. Children created from it are
 * PortableIds too, and UniformId.FromCanonicalString builds its results from this type.
 */
namespace Sollavo.Runtime.UniformIds
{
    using Sollavo.Core;

    [SollavoImmutable]
    public class PortableId : IUniformId
    {
        private readonly PortableId _parent;
        private readonly IUniformIdSegment _segment;

        public PortableId(PortableId parent, UniformIdAxis axis, object obj)
        {
            this._parent = parent;
            this._segment = new PortableIdSegment(axis, obj);
        }

        public PortableId(PortableId parent, IUniformIdSegment segment)
        {
            this._parent = parent;
            this._segment = new PortableIdSegment(segment);
        }

        public IUniformId Parent
        {
            get { return this._parent; }
        }

        public IUniformIdSegment Segment
        {
            get { return this._segment; }
        }

        public IUniformId CreateChildId(IUniformIdSegment segment)
        {
            return new PortableId(this, segment);
        }

        public bool Equals(IUniformId other) => this.IsEqualTo(other);

        public int CompareTo(IUniformId other) => UniformIdExtensions.CompareTo(this, other);

        public override int GetHashCode() => UniformIdExtensions.GetHashCode(this);

        public override string ToString() => this.ToCanonicalString();
    }
}
