/*
 * Listener that is notified asynchronously when the application starts up.
 */
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces.Processors
{
    public interface IApplicationStartupListener
    {
        Task OnApplicationStartup();
    }
}
