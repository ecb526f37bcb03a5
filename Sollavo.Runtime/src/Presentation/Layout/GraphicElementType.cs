/*
 * Enumerates graphic element kinds: lines, rectangles, text and three input-control kinds.
 */
namespace Sollavo.Runtime.Presentation.Layout
{
    public enum GraphicElementType
    {
        Line,
        Rectangle,
        Text,
        TextInput,
        BooleanInput,
        SelectionInput
    }
}
