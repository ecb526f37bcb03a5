/*
 * Reports the host and port of the proxy that the system proxy configuration would use for a plain
 * HTTP request, or null when there is none. The proxy it asks is the one imported under
 * "SystemWebProxy", which ProxySettingsApplier captures before it installs the user's proxy.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;

namespace Sollavo.IntelliForms.InternetProxy
{
    [Export(typeof (IProxyInfoProvider))]
    internal class DefaultProxyInfoProvider : IProxyInfoProvider
    {
        private class BasicProxyServer : IProxyServer
        {
            public BasicProxyServer(string host, int port)
            {
                Port = port;
                Host = host;
            }

            public string Host { get; private set; }
            public int Port { get; private set; }
        }

        [Import("SystemWebProxy")]
        public IWebProxy SystemProxy { get; set; }

        public IProxyServer ProxyServer
        {
            get
            {
                // A fixed plain-HTTP destination is probed, so only the proxy chosen for HTTP
                // traffic is reported.
                var testUri = new Uri(@"http://www.proxytest.example", UriKind.Absolute);
                var proxyUri = SystemProxy.GetProxy(testUri);
                // GetProxy returns null (on .NET Framework the destination itself) when traffic
                // bypasses the proxy; either means there is no proxy.
                return proxyUri == null || proxyUri == testUri ? null : new BasicProxyServer(proxyUri.Host, proxyUri.Port);
            }
        }
    }
}
