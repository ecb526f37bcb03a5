/*
 * Listener that is notified asynchronously while the application is closing.
 */
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces.Processors
{
    public interface IApplicationClosingListener
    {
        Task OnApplicationClosing();
    }
}
