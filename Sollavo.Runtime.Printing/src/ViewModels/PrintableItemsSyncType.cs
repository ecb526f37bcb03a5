/*
 * Modes for syncing printable items; Default is 0.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    public enum PrintableItemsSyncType
    {
        Default,
        Merge,
        Update,
    }
}
