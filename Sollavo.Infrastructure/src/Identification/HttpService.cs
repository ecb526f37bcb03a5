/*
 * Issues GET requests that ask for JSON and reports each outcome as an HttpResult instead of
 * throwing.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Sollavo.Infrastructure.Identification
{
	public class HttpService : IHttpService
	{
		static readonly HttpClient Client = new HttpClient();

		public async Task<HttpResult> RequestJsonAsync(string url)
		{
			try
			{
				// Accept is cleared first so the shared client sends a single JSON entry instead
				// of one more per call.
				Client.DefaultRequestHeaders.Accept.Clear();
				Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

				var response = await Client.GetAsync(url).ConfigureAwait(false);
				var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				return new HttpResult(response.StatusCode, content, response.IsSuccessStatusCode);
			}
			catch (Exception e)
			{
				return new HttpResult(e);
			}
		}
	}
}
