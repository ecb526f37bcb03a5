/*
 * Processed chunk variant that also carries a WPF FormattedText for drawing.
 */
using System.Windows.Media;

namespace Sollavo.Runtime.Presentation.Rendering
{
    public class ProcessedWpfTextChunk : ProcessedTextChunk
    {
        public FormattedText FormattedText { get; set; }
    }
}
