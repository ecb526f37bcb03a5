/*
 * An immutable pair of a format string and a ValueFormatType, with value equality, hashing and
 * ordering. Null, empty and whitespace-only format strings are normalised to empty at
 * construction, so Format is never null.
 */
using System;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Formatting
{
    public class ValueFormat : IComparable<ValueFormat>, IEquatable<ValueFormat>
    {
        public static readonly string DefaultFormat = string.Empty;
        public static readonly ValueFormatType DefaultFormatType = ValueFormatType.None;
        public static readonly ValueFormat Default = new ValueFormat(DefaultFormat, DefaultFormatType);

        private readonly string _format;
        private readonly ValueFormatType _valueFormatType;

        public ValueFormat(string format, ValueFormatType valueFormatType)
        {
            // For example, "  " and null both become empty, so new ValueFormat("  ", t) equals new
            // ValueFormat(null, t).
            _format = String.IsNullOrWhiteSpace(format) ? string.Empty : format;
            _valueFormatType = valueFormatType;
        }

        public ValueFormatType ValueFormatType
        {
            get { return _valueFormatType; }
        }

        public string Format
        {
            get { return _format; }
        }

        public int CompareTo(ValueFormat other)
        {
            // Returning -1 places this instance before a null other.
            if (other is null)
            {
                return -1;
            }

            if (ReferenceEquals(this, other))
            {
                return 0;
            }

            // Ordering uses the format type first and then the format string, compared with the
            // culture-sensitive string.CompareTo.
            int comparison = _valueFormatType.CompareTo(other._valueFormatType);
            return comparison != 0 ? comparison : _format.CompareTo(other._format);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
            	return false;
            }
            if (ReferenceEquals(this, obj))
            {
            	return true;
            }
            // Because of this exact type check, a subclass instance never equals a ValueFormat
            // through this overload.
            if (obj.GetType() != typeof (ValueFormat))
            {
            	return false;
            }
            return Equals((ValueFormat) obj);
        }

        public override int GetHashCode()
        {
            // Equal instances share both parts, so they combine to the same hash.
            return (this.ValueFormatType.GetHashCode()*397) ^ (Format != null ? Format.GetHashCode() : 0);
        }

        public bool Equals(ValueFormat other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Equals(other.ValueFormatType, ValueFormatType) && Equals(other.Format, Format);
        }
    }
}
