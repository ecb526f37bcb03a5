/*
 * Holds one measured run of text in a single format; EndsWithCarriageReturn marks a run that was
 * closed by a newline.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Standard;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
  public class TextWithMetrics
  {
    public string Text { get; set; }
    public TextFormat Format { get; set; }
    public Dimension Width { get; set; }
    public Dimension Height { get; set; }
    public Dimension Descent { get; set; }
    public bool EndsWithCarriageReturn { get; set; }
  }
}
