/*
 * Checks that the proxy info provider reports the process-wide .NET default proxy: no server when
 * that proxy returns null for a URI, and the host and port of a WebProxy assigned to
 * WebRequest.DefaultWebProxy otherwise. Each test builds a fresh MEF container from two types
 * found by full name in the assembly that holds MetadataKeys. Dispose puts the saved default proxy
 * back, so a test that replaces it does not change the proxy seen by later tests.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.InternetProxy;
using Sollavo.IntelliForms.Preferences;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// 017's DefaultProxyInfoProvider, which the proxy editor's "Use System
    /// Proxy" asks, over the system proxy that ProxySettingsApplier keeps.
    /// </summary>
    [Collection(WebCollection.Name)]
    public class SystemProxyTests : IDisposable
    {
        /// <summary>
        /// Captured when the instance is built, and xUnit builds one instance per test, so this is
        /// the default proxy from before the current test ran.
        /// </summary>
        private readonly IWebProxy _systemProxy = WebRequest.DefaultWebProxy;

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _systemProxy;
        }

        private static IProxyInfoProvider Provider()
        {
            var types = new[] { "ProxySettingsApplier", "DefaultProxyInfoProvider" }
                .Select(name => typeof(MetadataKeys).Assembly.GetType("Sollavo.IntelliForms.InternetProxy." + name));
            var container = new CompositionContainer(new TypeCatalog(types));
            // The composed types need an IPreferenceRepository, so one is supplied whose two
            // storage stream factories both return null.
            container.ComposeExportedValue<IPreferenceRepository>(
                new PreferencesRepository(new JsonStreamBasedPreferencesStorage(() => null, () => null), Enumerable.Empty<IPreferenceUpdater>()));
            return container.GetExportedValue<IProxyInfoProvider>();
        }

        [Fact]
        public void WithoutASystemProxyThereIsNoProxyServer()
        {
            // This machine connects directly: .NET's system proxy answers null.
            Assert.Null(WebRequest.DefaultWebProxy.GetProxy(new Uri("http://www.proxytest.example")));

            // Depends on the machine having no system proxy, which the assertion above checks
            // first.
            Assert.Null(Provider().ProxyServer);
        }

        [Fact]
        public void TheSystemProxysHostAndPortAreGiven()
        {
            // Replaced only for this test; Dispose restores the original.
            WebRequest.DefaultWebProxy = new WebProxy("http://proxy.example:3128");

            var server = Provider().ProxyServer;

            Assert.Equal(("proxy.example", 3128), (server.Host, server.Port));
        }
    }
}
