/*
 * Two page orientations for export, with Vertical as the zero default.
 */
namespace SOLLAVO.Core.Export
{
    public enum PageOrientation
    {
        Vertical = 0,
        Horizontal = 1,
    }
}
