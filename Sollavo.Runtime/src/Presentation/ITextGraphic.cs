/*
 * Combines the graphic, integer identity, sheet-unique id and formatted text contracts, and adds a
 * settable position rectangle.
 */
using Sollavo.Core;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation
{
    public interface ITextGraphic : IGraphic, IIdentifiable<int>, IHasSheetUniqueId, IFormattedText
    {
        RectDimension Position { get; set; }
    }
}
