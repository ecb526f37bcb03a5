/*
 * Contract for a custom preference editor that takes values with a write-back callback, validates
 * and takes focus.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface ICustomPreferenceEditor
    {
        void ValueChanged(object value, System.Action<object> updatevalue);
        bool IsValid();
        void GiveFocus();
    }
}
