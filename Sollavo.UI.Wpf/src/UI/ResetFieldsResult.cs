/*
 * Holds one of two outcomes, Reset or Cancel.
 */
namespace Sollavo.UI.Wpf.UI
{
    public enum ResetFieldsResult
    {
        Reset,

        Cancel
    }
}
