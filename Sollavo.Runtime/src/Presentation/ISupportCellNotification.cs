/*
 * Lets an implementer be told when a given cell's presentation has changed.
 */
namespace Sollavo.Runtime.Presentation
{
    public interface ISupportCellNotification
    {
        void NotifyCellChanged(ICellPresentation cellPresentation);
    }
}
