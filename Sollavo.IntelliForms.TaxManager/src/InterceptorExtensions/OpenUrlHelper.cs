/*
 * Opens a URL through ProcessHelper only when, after trimming, it parses as an absolute http or
 * https address; anything else, including null, is ignored.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.TaxManager.InterceptorExtensions
{
    public static class OpenUrlHelper
    {
        public static async Task Open(string url)
        {
            if (!IsWebUrl(url)) return;

            ProcessHelper.Start(url);
        }

        private static bool IsWebUrl(string url)
        {
            return Uri.TryCreate(url?.Trim(), UriKind.Absolute, out var uri) &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
