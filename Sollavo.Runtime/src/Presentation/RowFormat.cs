/*
 * Holds one row's height and hidden flag as immutable values. A separate mutable
 * current-visibility flag starts equal to the hidden flag and drives the displayed height.
 * Equality, hashing and comparison use only height and hidden, and deltas carry just those two
 * fields.
 */
using System;
using System.Diagnostics;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Delta;
using Dimension = Sollavo.Core.Layout.Dimension;

namespace Sollavo.Runtime.Presentation
{
    [DebuggerDisplay("RowFormat(Height:{Height}, Hidden: {Hidden}, IsCurrentlyHidden: {IsCurrentlyHidden})")]
    public class RowFormat :
        IComparable<RowFormat>,
        IEquatable<RowFormat>
    {
        /// <summary>
        /// Public and writable, so changing it affects Default and every later Apply whose delta
        /// has no height.
        /// </summary>
        public static Dimension DefaultHeight = Dimension.FromInches(0.25);

        private readonly Dimension _height;
        private readonly bool _hidden;

        public RowFormat(Dimension height, bool hidden = false)
        {
            _height = height;
            _hidden = hidden;

            IsCurrentlyHidden = hidden;
        }

        public Dimension Height => _height;

        /// <summary>
        /// A currently hidden row takes no space, while Height keeps its value.
        /// </summary>
        public Dimension DisplayHeight => IsCurrentlyHidden ? Dimension.Zero : _height;

        public bool Hidden => _hidden;
        /// <summary>
        /// Not part of equality or hashing.
        /// </summary>
        public bool IsCurrentlyHidden { get; set; }

        /// <summary>
        /// Builds a new instance on every read, so callers can change IsCurrentlyHidden without
        /// affecting anyone else.
        /// </summary>
        public static RowFormat Default =>
            new RowFormat(DefaultHeight);
        
        public int CompareTo(RowFormat other)
        {
            // Returns 0 for equal formats and -1 otherwise, so it only tells equal from unequal.
            if(!Equals(other)) 
                return -1;

            return 0;
        }

        public bool Equals(RowFormat other)
        {
            if(other == null) 
                return false;

            if(ReferenceEquals(this, other)) 
                return true;

            if(other.Height.Equals(Height))
                return other.Hidden.Equals(Hidden);

            return false;
        }

        public override bool Equals(object obj)
        {
            if(obj == null) 
                return false;

            if(ReferenceEquals(this, obj)) 
                return true;

            if(obj.GetType() != typeof(RowFormat)) 
                return false;

            return Equals((RowFormat)obj);
        }

        public override int GetHashCode()
        {
            return (Height.GetHashCode()*397) ^ Hidden.GetHashCode();
        }
        
        public RowFormat Apply(RowFormatDelta delta)
        {
            // Built from the delta alone: a missing height becomes DefaultHeight and a missing
            // hidden flag becomes false.
            return new RowFormat(
                delta.Height.HasValue
                ? delta.Height.Value
                : DefaultHeight,
                delta.Hidden.HasValue
                ? delta.Hidden.Value
                : false);
        }

        public RowFormatDelta ToDelta()
        {
            // Both fields are always set, so applying this delta gives an equal format, with
            // IsCurrentlyHidden reset to Hidden.
            return new RowFormatDelta {
                Height = Optional.Create(Height),
                Hidden = Optional.Create(Hidden)
            };
        }
    }
}
