/*
 * Shows the dialogs for an unavailable data location and for an invalid one.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IDataLocationDialogPresenter
    {
        void ShowUnavailableDialog();
        void ShowInvalidDialog();
    }
}
