/*
 * Base for single-segment root ids whose value is a typed id. The object is its own segment,
 * Parent is always null, and derived classes decide how children are built. Equality, ordering and
 * hashing go through the shared extension helpers, and Equals(object) accepts any IUniformId, not
 * just this type.
 */
namespace Sollavo.Runtime.UniformIds
{
    public abstract class UniformIdBase<TId> : IUniformId, IUniformIdSegment
    {
        private readonly UniformIdAxis _axis;
        private readonly TId _id;

        public abstract IUniformId CreateChildId(IUniformIdSegment segment);

        protected UniformIdBase(TId id, UniformIdAxis axis)
        {
            this._id = id;
            this._axis = axis;
        }

        public IUniformId Parent
        {
            get { return null; }
        }

        public IUniformIdSegment Segment
        {
            get { return this; }
        }

        public UniformIdAxis Axis
        {
            get { return this._axis; }
        }

        public object Value
        {
            get { return this._id; }
        }

        public T GetValue<T>()
        {
            // Boxes first so the generic cast compiles; T must be TId, a base of it or an
            // interface it implements.
            return (T)(object)this._id;
        }

        public override bool Equals(object obj)
        {
            var other = obj as IUniformId;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Uses UniformIdExtensions.GetHashCode, so an equal UniformId for the same value hashes the same.
        /// </summary>
        public override int GetHashCode()
            => UniformIdExtensions.GetHashCode(this);

        public bool Equals(IUniformId other) => this.IsEqualTo(other);

        public int CompareTo(IUniformId other) => UniformIdExtensions.CompareTo(this, other);
    }
}
