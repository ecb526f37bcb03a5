/*
 * Pairs two viewport mappings for the same target: one for the paper and one for its printable
 * area.
 */
namespace Sollavo.Core.Layout
{
    public interface ILayoutTargetCoordinates
    {
        IViewportMapping PaperCoordinates { get; }
        IViewportMapping PrintableCoordinates { get; }
    }
}
