/*
 * Declares an internal close and an index setter for view models.
 */
namespace Sollavo.Runtime.UI.ViewModel
{
    public interface IInternalViewModel
    {
        void InternalClose();
        void SetIndex(int idx);
    }
}
