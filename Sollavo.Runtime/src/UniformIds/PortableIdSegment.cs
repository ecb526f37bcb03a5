/*
 * Holds a fixed axis and value, either given directly or copied once from another segment at
 * construction. Equality and hashing both go through UniformIdSegmentEqualityComparer.Default, so
 * two segments that compare equal also hash alike.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System;

    public class PortableIdSegment : IUniformIdSegment, IEquatable<IUniformIdSegment>
    {
        private readonly UniformIdAxis _axis;
        private readonly object _value;

        public PortableIdSegment(UniformIdAxis axis, object value)
        {
            this._axis = axis;
            this._value = value;
        }

        public PortableIdSegment(IUniformIdSegment segment)
        {
            this._axis = segment.Axis;
            this._value = segment.Value;
        }

        public UniformIdAxis Axis
        {
            get { return this._axis; }
        }

        public object Value
        {
            get { return this._value; }
        }

        public T GetValue<T>()
        {
            // The cast unboxes, so T must be the stored value's type, a base of it or an interface
            // it implements; otherwise an InvalidCastException is thrown.
            return (T)this._value;
        }

        public bool Equals(IUniformIdSegment other) => UniformIdSegmentEqualityComparer.Default.Equals(this, other);

        public override bool Equals(object obj) => this.Equals(obj as IUniformIdSegment);

        public override int GetHashCode() => UniformIdSegmentEqualityComparer.Default.GetHashCode(this);
    }
}
