/*
 * Order in which tabbing visits items: left to right, top to bottom, or explicit.
 */
namespace Sollavo.Runtime.Presentation
{
    public enum TabOrder
    {
        LeftToRight = 0,
        TopToBottom = 1,
        Explicit = 2
    }
}
