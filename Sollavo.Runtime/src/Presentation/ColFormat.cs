/*
 * Width and hidden flag for a sheet column, with a delta form for partial updates. The width and
 * hidden flag are fixed at construction, while IsCurrentlyHidden can be toggled afterwards to
 * collapse the column. DisplayWidth reads IsCurrentlyHidden, but equality, hashing and comparison
 * use only Width and Hidden. A new ColFormat built from ToDelta through Apply keeps width and
 * hidden state, and its IsCurrentlyHidden starts equal to Hidden.
 */
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Core;
using Sollavo.Core.Layout;
using System;

namespace Sollavo.Runtime.Presentation
{
    public class ColFormat : IEquatable<ColFormat>, IComparable<ColFormat>
    {
        /// <summary>
        /// This field is public and static but not readonly, so assigning it changes the width used
        /// by every later Default and by Apply when a delta has no width.
        /// </summary>
        public static Dimension DefaultWidth = Dimension.FromInches(1.0);

        private readonly Dimension _width;
        private readonly bool _hidden;


        public ColFormat(Dimension width, bool hidden = false)
        {
            _width = width;
            _hidden = hidden;
            IsCurrentlyHidden = hidden;
        }

        public Dimension Width
        {
            get
            {
                return _width;
            }
        }

        public Dimension DisplayWidth
        {
            get
            {
                return IsCurrentlyHidden ? Dimension.Zero : _width;
            }
        }

        public bool Hidden
        {
            get
            {
                return _hidden;
            }
        }

        public bool IsCurrentlyHidden { get; set; }

        public static ColFormat Default
        {
            get
            {
                return new ColFormat(DefaultWidth, false);
            }
        }

        #region IComparable Members

        /// <summary>
        /// This is not an ordering: unequal formats give -1 whichever way round they are compared,
        /// so the result only tells equal from unequal.
        /// </summary>
        public int CompareTo(ColFormat other)
        {
            if (!Equals(other))
            {
                return -1;
            }

            return 0;
        }

        #endregion

        #region IEquatable Members

        public bool Equals(ColFormat other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other.Width.Equals(Width))
            {
                return other.Hidden.Equals(Hidden);
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(ColFormat))
            {
                return false;
            }

            return Equals((ColFormat)obj);
        }

        public override int GetHashCode()
        {
            return (Width.GetHashCode() * 397) ^ Hidden.GetHashCode();
        }

        #endregion

        public ColFormat Apply(ColFormatDelta delta)
        {
            // Fields of this instance are not used: a missing width falls back to DefaultWidth and
            // a missing hidden flag falls back to false.
            return new ColFormat(delta.Width.HasValue ? delta.Width.Value : DefaultWidth, delta.Hidden.HasValue ? delta.Hidden.Value : false);
        }

        public ColFormatDelta ToDelta()
        {
            return new ColFormatDelta
            {
                Width = Optional.Create(this.Width),
                Hidden = Optional.Create(this.Hidden)
            };
        }
    }
}
