/*
 * Selection state of a graphic element: none, selected or multi-selected.
 */
namespace Sollavo.Runtime.Presentation.Layout
{
    public enum SelectionState
    {
        None = 0,
        Selected = 1,
        MultiSelected = 2
    }
}
