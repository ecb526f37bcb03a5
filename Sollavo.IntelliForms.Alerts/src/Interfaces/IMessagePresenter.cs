/*
 * Asynchronous display of a message, used for both form alerts and application notices.
 */
using System.Threading.Tasks;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IMessagePresenter<T>
    {
        Task ShowMessageAsync(T alertMessage);
    }
}
