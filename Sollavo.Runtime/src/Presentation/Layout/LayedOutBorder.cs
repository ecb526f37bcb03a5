/*
 * Describes one laid-out border line by its style, color, orientation, print rectangle and the
 * matrix range it covers.
 */
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// Represents a single border line
    /// </summary>
    public class LayedOutBorder
    {
        public CellBorderStyle Style { get; set; }
        public Color Color { get; set; }

        public RectInt ScreenLocation
        {
            // Recomputed from PrintLocation on every read, so only PrintLocation needs to be set.
            get { return PrintLocation.ToRectInt(); }
        }

        public bool IsHorizontal { get; set; }
        
        public System.Windows.Rect PrintLocation { get; set; }

        public MatrixRange MatrixRange { get; set; }
    }
}
