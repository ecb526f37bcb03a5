/*
 * Downloads the body of a URI as a string through an awaited WebClient GET request.
 */
using System.Net;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class HttpTools
    {
        public static async Task<string> HttpGetAsync(System.Uri uri)
        {
            var client = new WebClient();

            var data = await client.DownloadStringTaskAsync(uri);
            return await Task.FromResult(data);
        }
    }
}
