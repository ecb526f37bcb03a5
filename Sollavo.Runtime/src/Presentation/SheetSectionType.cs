/*
 * Kind of sheet section, Input or Detail, numbered 0 and 1 by default.
 */
namespace Sollavo.Runtime.Presentation
{
    public enum SheetSectionType
    {
        Input,
        Detail,
    }
}
