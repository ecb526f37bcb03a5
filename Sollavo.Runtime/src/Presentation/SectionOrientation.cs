/*
 * Orientation of a sheet section: horizontal (0) or vertical (1).
 */
namespace Sollavo.Runtime.Presentation
{
    public enum SectionOrientation
    {
        Horizontal = 0,
        Vertical = 1
    }
}
