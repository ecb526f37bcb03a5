using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Sollavo.Runtime.Presentation
{
    /// <summary>
    /// ARGB color held in one unsigned 32-bit value; equality, ordering and hashing all use that
    /// value.
    /// </summary>
    [DataContract]
    public struct Color : IComparable<Color>, IEquatable<Color>
    {
        /// <summary>
        /// Mutable static fields; assigning them changes these colors for every user.
        /// </summary>
        public static Color Black = new Color(0, 0, 0);
        public static Color White = new Color(255, 255, 255);

        /// <summary>
        /// The raw data for the color.
        /// </summary>
        public readonly uint Argb;

        /// <summary>
        /// Create a new color from the specified integer components.
        /// </summary>
        /// <param name="r">Red intensity.</param>
        /// <param name="g">Green intensity.</param>
        /// <param name="b">Blue intensity.</param>
        /// <param name="alpha">Alpha (transparency) intentisty.</param>
        public Color(int r, int g, int b, int alpha = 255)
        {
            // Components are not clamped: a value above 255 spills into the next byte, so each
            // argument must lie in 0 to 255. Example: r=255, g=0, b=0, alpha=255 gives 0xFFFF0000.
            Argb = (uint)((alpha << 24) | (r << 16) | (g << 8) | b);
        }


        public byte Alpha
        {
            get
            {
                return (byte)((Argb >> 24) & 0xff);
            }
        }

        public byte Red
        {
            get
            {
                return (byte)((Argb >> 16) & 0xff);
            }
        }

        public byte Green
        {
            get
            {
                return (byte)((Argb >> 8) & 0xff);
            }
        }

        public byte Blue
        {
            get
            {
                return (byte)((Argb >> 0) & 0xff);
            }
        }

        /// <summary>
        /// This is the RGB encoding of the color without the transparency component.
        /// </summary>
        public uint Rgb
        {
            get
            {
                // Drops the alpha byte. Example: 0x80123456 gives 0x00123456.
                return Argb & 0x00FFFFFF;
            }
        }

        /// <summary>
        /// This is the "BGR" encoding of the color which is used for VB color codes.
        /// </summary>
        public uint Bgr
        {
            get
            {
                // Swaps red and blue. Example: Argb 0xFF123456 gives 0x563412.
                return (((uint)Blue) << 16) | (((uint)Green) << 8) | (((uint)Red) << 0);
            }
        }

        /// <summary>
        /// The "ABGR" encoding of the color.
        /// </summary>
        public uint Abgr
        {
            get
            {
                return (((uint)Alpha) << 24) | (((uint)Blue) << 16) | (((uint)Green) << 8) | (((uint)Red) << 0);
            }
        }

        /// <summary>
        /// RGBA encoding of the color.
        /// </summary>
        public uint Rgba
        {
            get
            {
                // Moves alpha to the low byte. Example: 0x80123456 gives 0x12345680.
                return (((uint)Red << 24) | ((uint)Green << 16) | ((uint)Blue << 8) | Alpha);
            }
        }

        public string Html
        {
            get
            {
                // Always six hex digits and never the alpha byte, so Black gives "#000000".
                return "#" + Rgb.ToString("X6");
            }
        }

        /// <summary>
        /// This is the "BGR" encoding of the color which is used for VB color codes.
        /// </summary>
        public uint OleColor
        {
            get
            {
                return Bgr;
            }
        }

        /// <summary>
        /// This is the "ABGR" encoding of the color which is used for VB color codes.
        /// </summary>
        public uint OleColorWithAlpha
        {
            get
            {
                return Abgr;
            }
        }

        #region IComparable<Color> Members

        /// <summary>
        /// Orders by the raw value, so alpha decides first, then red, then green, then blue.
        /// </summary>
        public int CompareTo(Color other)
        {
            return Argb.CompareTo(other.Argb);
        }

        #endregion

        #region IEquatable<Color> Members

        public bool Equals(Color other)
        {
            return Argb == other.Argb;
        }

        #endregion

        public override string ToString()
        {
            // Gives eight digits with alpha, the form Parse reads back; Black gives "#FF000000".
            return "#" + Argb.ToString("X8");
        }

        #region Factories

        /// <summary>
        /// Create a color from an integer ARGB value.
        /// </summary>
        /// <param name="argb">This integer is in the form AARRGGBB.  Use hex notation for readability.</param>
        /// <returns></returns>
        public static Color FromArgb(uint argb)
        {
            // AARRGGBB
            return new Color((int)(argb >> 16) & 0xFF, (int)(argb >> 8) & 0xFF, (int)(argb >> 0) & 0xFF, (int)(argb >> 24) & 0xFF);
        }

        /// <summary>
        /// The result is always opaque. Example: 0x0000FF gives red, Argb 0xFFFF0000.
        /// </summary>
        public static Color FromOlecolor(uint bgr)
        {
            // &HBBGGRR
            return new Color((int)(bgr >> 0) & 0xFF, (int)(bgr >> 8) & 0xFF, (int)(bgr >> 16) & 0xFF, 255);
        }

        /// <summary>
        /// Create a color from a string formated as "#AARRGGBB".
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static Color Parse(string text)
        {
            // Skips the first character without checking it. The remaining text is read as hex:
            // six digits give zero alpha, so "#RRGGBB" comes out fully transparent.
            return FromArgb(uint.Parse(text.Substring(1), NumberStyles.HexNumber));
        }

        #endregion

        #region Operators

        public static bool operator ==(Color c1, Color c2)
        {
            return c1.Argb == c2.Argb;
        }

        public static bool operator !=(Color c1, Color c2)
        {
            return c1.Argb != c2.Argb;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType() != typeof(Color))
            {
                return false;
            }

            return this.Argb == ((Color)obj).Argb;
        }

        public override int GetHashCode()
        {
            return Argb.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Create a color from an integer RGB value.
        /// </summary>
        /// <param name="rgb">This integer is in the form RRGGBB. Use hex notation for readability.</param>
        /// <returns></returns>
        public static Color FromRgb(uint rgb)
        {
            // RRGGBB
            return new Color((int)(rgb >> 16 & 0xFF), (int)(rgb >> 8 & 0xFF), (int)(rgb >> 0 & 0xFF), 255);
        }
    }
}
