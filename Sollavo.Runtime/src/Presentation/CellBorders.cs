/*
 * Shared border instances plus a factory that reuses them. Create returns one of the predefined
 * black instances when the color is opaque black, and builds a new CellBorder for any other color.
 * Callers therefore get the same object for common borders, while equality still works by value
 * for the rest.
 */
namespace Sollavo.Runtime.Presentation
{
    public static class CellBorders
    {
        public static readonly ICellBorder None = CellBorder.RawCreate(CellBorderStyle.None, Color.Black);
        /// <summary>
        /// Default is the same instance as None, so the two are equal by reference as well as by
        /// value.
        /// </summary>
        public static readonly ICellBorder Default = None;

        public static readonly ICellBorder ThinSolidBlack = CellBorder.RawCreate(CellBorderStyle.ThinSolid, Color.Black);
        public static readonly ICellBorder MediumSolidBlack = CellBorder.RawCreate(CellBorderStyle.MediumSolid, Color.Black);
        public static readonly ICellBorder ThickSolidBlack = CellBorder.RawCreate(CellBorderStyle.ThickSolid, Color.Black);
        public static readonly ICellBorder DoubleBlack = CellBorder.RawCreate(CellBorderStyle.Double, Color.Black);
        public static readonly ICellBorder HairBlack = CellBorder.RawCreate(CellBorderStyle.Hair, Color.Black);
        public static readonly ICellBorder ThinDashBlack = CellBorder.RawCreate(CellBorderStyle.ThinDash, Color.Black);
        public static readonly ICellBorder MediumDashBlack = CellBorder.RawCreate(CellBorderStyle.MediumDash, Color.Black);
        public static readonly ICellBorder ThinDotBlack = CellBorder.RawCreate(CellBorderStyle.ThinDot, Color.Black);

        public static readonly Color DefaultColor = Color.Black;
        public static readonly CellBorderStyle DefaultStyle = CellBorderStyle.None;

        public static ICellBorder Create(CellBorderStyle style, Color color)
        {
            // Only an ARGB of exactly 0xFF000000 takes the shared path; black with any other
            // alpha, such as 0x80000000, gets a new instance. A style with no shared entry throws
            // here, while for other colors it reaches RawCreate.
            if (color.Argb == 0xFF000000)
            {
                switch (style)
                {
                    case CellBorderStyle.None: return None;
                    case CellBorderStyle.ThinSolid: return ThinSolidBlack;
                    case CellBorderStyle.MediumSolid: return MediumSolidBlack;
                    case CellBorderStyle.ThickSolid: return ThickSolidBlack;
                    case CellBorderStyle.Double: return DoubleBlack;
                    case CellBorderStyle.Hair: return HairBlack;
                    case CellBorderStyle.ThinDash: return ThinDashBlack;
                    case CellBorderStyle.MediumDash: return MediumDashBlack;
                    case CellBorderStyle.ThinDot: return ThinDotBlack;
                    default: throw new System.ArgumentOutOfRangeException("style");
                }
            }

            return CellBorder.RawCreate(style, color);
        }
    }
}
