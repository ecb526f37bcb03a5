/*
 * Identifies a visibility binding by axis, row or column index, and binding path. Equality, the
 * hash and the ordering all use the same three fields.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    public class RowColVisibilityBinding : IEquatable<RowColVisibilityBinding>, IComparable<RowColVisibilityBinding>
    {
        public MatrixAxis Axis { get; private set; }
        public int Index { get; private set; }
        public IUniformId BindingPath { get; private set; }

        public RowColVisibilityBinding(MatrixAxis axis, int index, IUniformId bindingPath)
        {
            Axis = axis;
            Index = index;
            BindingPath = bindingPath;
        }

        public bool Equals(RowColVisibilityBinding other)
        {
            if(other == null) 
                return false;

            if(ReferenceEquals(this, other))
                return true;

            // All three fields must match; the axis and path go through static Equals, so two null
            // paths count as equal.
            return Equals(other.Axis, Axis) 
                && other.Index == Index 
                && Equals(other.BindingPath, BindingPath);
        }

        public int CompareTo(RowColVisibilityBinding other)
        {
            // Orders by axis, then index, then binding path.
            var axis = Axis.CompareTo(other.Axis);

            if(axis != 0)
                return axis;

            var index = Index.CompareTo(other.Index);

            if(index == 0)
                return BindingPath.CompareTo(other.BindingPath);

            return index;
        }

        public override bool Equals(object obj)
        {
            if(obj == null) 
                return false;

            if(ReferenceEquals(this, obj)) 
                return true;

            // Requires the exact type, so an instance of a derived class never equals one through
            // this overload.
            if(obj.GetType() != typeof(RowColVisibilityBinding)) 
                return false;

            return Equals((RowColVisibilityBinding)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 between the XORs mixes the fields; unchecked lets the product
                // wrap instead of throwing.
                return (((Axis.GetHashCode() * 397) ^ Index) * 397) ^ BindingPath.GetHashCode();
            }
        }
    }
}
