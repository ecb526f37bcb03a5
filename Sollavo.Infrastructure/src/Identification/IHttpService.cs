/*
 * Asynchronously requests JSON from a URL and returns the outcome as an HttpResult.
 */
using System.Threading.Tasks;

namespace Sollavo.Infrastructure.Identification
{
    public interface IHttpService
    {
        Task<HttpResult> RequestJsonAsync(string url);
    }
}
