/*
 * Gathers the chunks of one text line and updates its metrics as each chunk is added. Width is the
 * sum of the chunk widths, while height, descent and font size are the largest values seen.
 */
using System.Collections.Generic;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Standard;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
  public class TextLineWithMetrics
  {
    private readonly IList<TextWithMetrics> _chunks;

    public IEnumerable<TextWithMetrics> Chunks { get { return _chunks; } }

    public Dimension Width { get; private set; }

    public Dimension Height { get; private set; }

    public Dimension Descent { get; private set; }

    public Dimension Size { get; private set; }

    public TextLineWithMetrics()
    {
      _chunks = new List<TextWithMetrics>();
      Width = Dimension.Zero;
      Height = Dimension.Zero;
      Descent = Dimension.Zero;
      Size = Dimension.Zero;
    }

    /// <summary>
    /// Example: adding a chunk of width 30 and height 12, then one of width 20 and height 14, gives
    /// Width 50 and Height 14.
    /// </summary>
    public void Add(TextWithMetrics chunk)
    {
      _chunks.Add(chunk);
      Width += chunk.Width;
      Height = Height.Max(chunk.Height);
      Descent = Descent.Max(chunk.Descent);
      Size = Size.Max(chunk.Format.Size);
    }

    public int ChunkCount { get { return _chunks.Count; } }
  }
}
