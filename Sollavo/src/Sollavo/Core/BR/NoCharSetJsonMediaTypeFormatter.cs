/*
 * Posts JSON with the content type fixed to application/query+json and its charset parameter
 * cleared: the extension method passes this formatter to PostAsync, and the formatter overrides
 * the default headers.
 */
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System;
using System.Net.Http;

namespace SOLLAVO.Core.BR
{
    // How to omit the Charset in a HTTP POST request for ASP.NET Web API clients
    public class NoCharSetJsonMediaTypeFormatter : JsonMediaTypeFormatter
    {
        public override void SetDefaultContentHeaders(
            Type type, HttpContentHeaders headers, MediaTypeHeaderValue mediaType)
        {
            // The mediaType argument is ignored; the base formatter sets headers from the fixed
            // media type.
            base.SetDefaultContentHeaders(type, headers,new MediaTypeHeaderValue("application/query+json"));
            // An empty CharSet removes the charset parameter from Content-Type.
            headers.ContentType.CharSet = "";
        }
    }
    public static class HttpClientExtensions
    {
        public static HttpResponseMessage PostWithNoCharSetAsync<T>(
            this HttpClient client, Uri requestUri, T value)
        {
            // Reading Result blocks the caller until the response arrives.
            return client.PostAsync<T>(requestUri, value, new NoCharSetJsonMediaTypeFormatter()).Result;
        }
    }
}
