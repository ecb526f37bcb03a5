/*
 * Change states of a trackable entity: unchanged, added, modified or deleted.
 */
namespace SOLLAVO.Core.Common.Entities
{
    public enum TrackingState
    {
        Unchanged,
        Added,
        Modified,
        Deleted
    }
}
