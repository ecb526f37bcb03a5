/*
 * Asynchronously resolves an IP address, paired with the time of resolution.
 */
using System.Net;
using System.Reactive;
using System.Threading.Tasks;

namespace Sollavo.Infrastructure.Identification
{
    public interface IIpResolver
    {
        Task<Timestamped<IPAddress>> GetTimestampedIpAddressAsync();
    }
}
