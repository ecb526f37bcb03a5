/*
 * Pairs the item a watermark is bound to with the text format it is drawn in.
 */
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    public class WatermarkPresentation
    {
        public IUniformId BoundItem { get; set; }
        public TextFormat TextFormat { get; set; }
    }
}
