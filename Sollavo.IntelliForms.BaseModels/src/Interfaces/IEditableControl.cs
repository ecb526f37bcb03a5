/*
 * Declares a control's asynchronous begin and end of editing, its cancel call and its editing
 * state.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System.Threading.Tasks;

    public interface IEditableControl
    {
        Task<bool> BeginEdit();
        Task<bool> EndEdit();
        void CancelEdit();

        bool IsEditing { get; }
    }
}
