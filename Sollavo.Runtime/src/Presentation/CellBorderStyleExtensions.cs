/*
 * Maps each border style to its drawn thickness. None is 0; thin solid, hair, thin dash and thin
 * dot are 1; medium solid and medium dash are 2; thick solid and double are 3. Any other enum
 * value throws ArgumentOutOfRangeException.
 */
using System;

namespace Sollavo.Runtime.Presentation
{
    public static class CellBorderStyleExtensions
    {
        public static int Size(this CellBorderStyle style)
        {
            switch (style)
            {
                case CellBorderStyle.None:
                    return 0;
                case CellBorderStyle.ThinSolid:
                case CellBorderStyle.Hair:
                case CellBorderStyle.ThinDash:
                case CellBorderStyle.ThinDot:
                    return 1;
                case CellBorderStyle.MediumSolid:
                case CellBorderStyle.MediumDash:
                    return 2;
                case CellBorderStyle.ThickSolid:
                case CellBorderStyle.Double:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
