/*
 * A settable flag that records whether the preferences dialog is currently open.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IPreferenceOpenedVerifier
    {
        bool IsPreferenceDialogOpened { get; set; }
    }
}
