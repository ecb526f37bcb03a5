/*
 * Base record handed to render targets: a laid-out chunk plus the draw position and the print
 * position that a target settled on for it.
 */
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;

namespace Sollavo.Runtime.Presentation.Rendering
{
    public abstract class ProcessedTextChunk
    {
        public LayedOutTextChunk TextChunk { get; set; }
        public PointDimension ProcessedDrawPos { get; set; }
        public Point ProcessedPrintPos { get; set; }
    }
}
