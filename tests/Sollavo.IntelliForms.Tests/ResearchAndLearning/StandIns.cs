using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ELDETEC.Integrations.ResearchAndLearning;
using Xunit;

namespace Sollavo.IntelliForms.Tests.ResearchAndLearning
{
    /// <summary>
    /// The tests that read or point the research settings run one at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public class ResearchSettingsCollection
    {
        public const string Name = "Research settings";
    }

    /// <summary>
    /// The part's Properties.Settings (internal): the tests point its addresses at their stand-ins.
    /// </summary>
    internal static class ResearchSettings
    {
        private static ApplicationSettingsBase Default =>
            (ApplicationSettingsBase)typeof(ResearchLinkBuilder).Assembly
                .GetType("ELDETEC.Integrations.ResearchAndLearning.Properties.Settings")
                .GetProperty("Default").GetValue(null);

        public static T Get<T>(string name) => (T)Default[name];

        public static void Set(string name, object value) => Default[name] = value;
    }

    /// <summary>
    /// An HTTP server on 127.0.0.1 standing in for an outside service: each request (method,
    /// path and query, headers, body) goes to the answer function, which gives status, content
    /// type and body. Every request is kept in Requests.
    /// </summary>
    internal sealed class HttpStandIn : IDisposable
    {
        public static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly HttpListener listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string, (int Status, string ContentType, string Body)> answer;

        public HttpStandIn(Func<HttpListenerRequest, string, (int, string, string)> answer)
        {
            this.answer = answer;
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Url = new Uri($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add(Url.ToString());
            listener.Start();
            Task.Run(ServeAsync);
        }

        /// <summary>
        /// A SOAP 1.1 service: the answer function gets the request's body element and gives the
        /// element to send back in the envelope.
        /// </summary>
        public static HttpStandIn SoapService(Func<XElement, XElement> answer)
        {
            return new HttpStandIn((request, body) =>
            {
                var operation = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
                var envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body", answer(operation)));
                return (200, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
            });
        }

        public Uri Url { get; }

        public ConcurrentQueue<(string Method, string PathAndQuery, WebHeaderCollection Headers, string Body)> Requests { get; } =
            new ConcurrentQueue<(string, string, WebHeaderCollection, string)>();

        /// <summary>
        /// The body elements of the SOAP requests received.
        /// </summary>
        public IEnumerable<XElement> SoapRequests =>
            Requests.Select(r => XDocument.Parse(r.Body).Root.Element(Soap + "Body").Elements().First());

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                Requests.Enqueue((context.Request.HttpMethod, context.Request.Url.PathAndQuery, new WebHeaderCollection { context.Request.Headers }, body));
                var (status, contentType, content) = answer(context.Request, body);
                var bytes = Encoding.UTF8.GetBytes(content);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// The sign-in settings and the extra data the authorizers keep, in memory.
    /// </summary>
    internal sealed class InMemoryResearchLinkSettingsProvider : IResearchLinkSettingsProvider, IResearchAndLearningSettings
    {
        public Dictionary<string, object> ExtraData { get; } = new Dictionary<string, object>();

        public string UserName { get; set; }

        public string Password { get; set; }

        public string IpAddress { get; set; }

        public bool IsIpAddressAllowed { get; set; }

        public Task<IResearchAndLearningSettings> GetSettingsAsync() => Task.FromResult<IResearchAndLearningSettings>(this);

        public Task<T> GetExtraDataAsync<T>(string key) =>
            Task.FromResult(ExtraData.TryGetValue(key, out var data) && data is T t ? t : default(T));

        public Task SetExtraDataAsync<T>(string key, T data)
        {
            ExtraData[key] = data;
            return Task.CompletedTask;
        }
    }
}
