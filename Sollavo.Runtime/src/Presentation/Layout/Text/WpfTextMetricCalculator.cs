using System.Windows.Media;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
	/// <summary>
	/// Measures text with WPF: the text is formatted at the format's corrected WPF em size and its
	/// width, height and descent (height below the baseline) are given back as dimensions.
	/// </summary>
	public class WpfTextMetricCalculator : ITextMetricCalculator
	{
		public WpfTextMetricCalculator()
		{
			FormattingMode = TextFormattingMode.Ideal;
		}

		public TextFormattingMode FormattingMode { get; set; }

		public TextDimension ComputeMetrics(IViewportMapping viewportMapping, string text, TextFormat format)
		{
			var emSize = format.ResolveFontIssuesAndGetCorrectedSize();
			var formattedText = format.CreateFormattedText(text ?? string.Empty, emSize, Brushes.Black, FormattingMode, true);

			// WidthIncludingTrailingWhitespace keeps trailing spaces, which take room when chunks
			// are placed one after another.
			return TextDimension.Create(
				Dimension.FromWpf(formattedText.Height),
				Dimension.FromWpf(formattedText.WidthIncludingTrailingWhitespace),
				Dimension.FromWpf(formattedText.Height - formattedText.Baseline));
		}
	}
}
