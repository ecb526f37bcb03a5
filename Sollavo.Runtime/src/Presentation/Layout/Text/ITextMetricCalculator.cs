/*
 * Measures text in a given format under a viewport mapping and returns its dimensions.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
    public interface ITextMetricCalculator
    {
        TextDimension ComputeMetrics(IViewportMapping viewportMapping, string text, TextFormat format);
    }
}
