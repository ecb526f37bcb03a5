/*
 * Carries layout results for a text graphic: device and model text rectangles with alternates, a
 * horizontal center, alignment, merge and wrapping flags, and measured text metrics.
 */
using Sollavo.Core.Layout;
using System.Windows;

namespace Sollavo.Runtime.Presentation.Layout
{
	public class LayoutOutGraphicText : LayedOutGraphic, ILayedOutText
  {
    private readonly ITextGraphic _textGraphic;

    /// <summary>
    /// The same graphic goes to the base and is also kept typed as ITextGraphic, so FormattedText
    /// can return it without a cast.
    /// </summary>
    public LayoutOutGraphicText(ITextGraphic textGraphic) : base(textGraphic)
    {
      _textGraphic = textGraphic;
    }

    public bool IsMerged { get; set; }
    public bool WordWrap { get; set; }
	  public bool OcrAlignment { get; set; }
		public RectInt TextRect { get; set; }
    public RectInt AltTextRect { get; set; }
    public RectDimension ModelDimensions { get; set; }
    public RectDimension ModelTextRect { get; set; }
    public RectDimension AltModelTextRect { get; set; }
    public int TextHorizontalCenter { get; set; }
    public Dimension ModelTextHorizontalCenter { get; set; }
    public HorizontalAlignment HorizontalAlignment { get; set; }
    public VerticalAlignment VerticalAlignment { get; set; }
		/// <summary>
		/// Returns the graphic given to the constructor itself, not a separately stored text value.
		/// </summary>
		public IFormattedText FormattedText { get { return _textGraphic; } }
    public Text.TextBlockWithMetrics BlockWithMetrics { get; set; }
	}
}
