/*
 * Declares two presenter contracts, each exposing only a parameterless ShowDialog call.
 */
namespace Sollavo.IntelliForms.BlankForms.Interfaces
{
    public interface IUnableAccessBlankFormsDialogPresenter
    {
        void ShowDialog();
    }

    public interface IWelcomeDialogPresenter
    {
        void ShowDialog();
    }

}
