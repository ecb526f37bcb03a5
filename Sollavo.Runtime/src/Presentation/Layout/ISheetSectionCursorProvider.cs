/*
 * Supplies a sheet section cursor for the named active record.
 */
namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ISheetSectionCursorProvider
    {
        SheetSectionCursor GetCursor(string activeRecordName);
    }
}
