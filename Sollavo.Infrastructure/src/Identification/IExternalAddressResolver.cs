/*
 * Asynchronously resolves external address information, stamped with the time it was obtained.
 */
using System.Reactive;
using System.Threading.Tasks;

namespace Sollavo.Infrastructure.Identification
{
    public interface IExternalAddressResolver
    {
        Task<Timestamped<ExternalAddressInfo>> GetTimestampedAddressInfoAsync();
    }
}
