/*
 * Tests ProxySettingsApplier through MEF: Applier composes a container from the applier's type,
 * exports the test's preferences repository into it and takes the single
 * IApplicationStartupListener. The process-wide WebRequest.DefaultWebProxy is captured when the
 * class is built and put back in Dispose. WebCollection runs these tests one at a time with the
 * other tests that use it. Each test sets AuthenticationPrefs, runs OnApplicationStartup and may
 * change the preference again, then checks which local server received the request heads of
 * WebRequest, the WCF client and the token client.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.ServiceModel;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.OneId;
using ELDETEC.Integrations.ResearchAndLearning.Scion;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.InternetProxy;
using Sollavo.IntelliForms.Preferences;
using Sollavo.IntelliForms.Tests.ResearchAndLearning;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// 017: ProxySettingsApplier installs the firewall proxy preference as the default web proxy,
    /// at start and on each change of the preference.
    /// </summary>
    [Collection(WebCollection.Name)]
    public class ProxySettingsTests : IDisposable
    {
        /// <summary>
        /// Captured before any applier runs, so tests can compare against it and Dispose can
        /// restore it.
        /// </summary>
        private readonly IWebProxy _systemProxy = WebRequest.DefaultWebProxy;
        /// <summary>
        /// One repository per test instance, disposed in Dispose; the applier reads it at start and
        /// follows its later changes.
        /// </summary>
        private readonly PreferencesRepository _preferences =
            new PreferencesRepository(new JsonStreamBasedPreferencesStorage(() => null, () => null), Enumerable.Empty<IPreferenceUpdater>());

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _systemProxy;
            _preferences.Dispose();
        }

        /// <summary>
        /// The start takes the startup listeners from MEF; the applier is internal, so its type is
        /// named.
        /// </summary>
        private IApplicationStartupListener Applier()
        {
            // The applier's type is looked up by full name in the assembly that holds
            // MetadataKeys.
            var type = typeof(MetadataKeys).Assembly.GetType("Sollavo.IntelliForms.InternetProxy.ProxySettingsApplier");
            var container = new CompositionContainer(new TypeCatalog(type));
            // Fills the applier's import with the test's repository, so SetValue calls in the
            // tests reach it.
            container.ComposeExportedValue<IPreferenceRepository>(_preferences);
            // Single throws unless exactly one startup listener is exported.
            return container.GetExportedValues<IApplicationStartupListener>().Single();
        }

        [Fact]
        public async Task AtStartTheProxyOfThePreferencesCarriesTheWebRequests()
        {
            using var proxy = new HttpServerStandIn(head => ("200 OK", "", Encoding.ASCII.GetBytes("through the proxy")));
            // Host and the server's port as text, with an empty user name and password.
            _preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("127.0.0.1", proxy.Port.ToString(), "", ""));

            await Applier().OnApplicationStartup();

            // The host in this address is never contacted; the request goes to the proxy, which
            // answers every head with the same body.
            using (var response = await WebRequest.Create("http://proxied.example/page").GetResponseAsync())
            using (var reader = new StreamReader(response.GetResponseStream()))
                Assert.Equal("through the proxy", reader.ReadToEnd());
            // A proxied request carries the absolute URL in its request line.
            Assert.StartsWith("GET http://proxied.example/page HTTP/1.1", proxy.Requests.Single());
        }

        /// <summary>
        /// The sign-in's requests go through the proxy of the preferences: Scion's (a WCF client,
        /// here one that has already sent a request through the proxy before the change) and
        /// OneId's token request (the DotNetOpenAuth stand-in).
        /// </summary>
        [Fact]
        public async Task TheSignInGoesThroughTheProxyOfThePreferencesAlsoAfterAChange()
        {
            // Both proxies answer 502, so every attempt fails after its head is recorded; only
            // which proxy saw it matters.
            using var before = new HttpServerStandIn(head => ("502 Bad Gateway", "", new byte[0]));
            using var after = new HttpServerStandIn(head => ("502 Bad Gateway", "", new byte[0]));
            _preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("127.0.0.1", before.Port.ToString(), "", ""));
            await Applier().OnApplicationStartup();
            var login = new InMemoryResearchLinkSettingsProvider { UserName = "ann", Password = "secret" };
            var research = new Uri("https://127.0.0.1/research/");
            // ScionResearchLinkAuthorizer talks to an https address, so through a proxy its first
            // request is a CONNECT.
            var scion = ScionResearchLinkAuthorizer.FromUri(new Uri("https://signin.example/scion.asmx"), "Sollavo", login);
            var baseUrl = new Uri("http://signin.example/");
            var oneId = OneIdResearchLinkAuthorizer.FromUri(DotNetOpenAuthResourceOwnerPasswordCredentialsClient.CreateClient(baseUrl, "Sollavo", null), login, baseUrl, "adapter");
            await Assert.ThrowsAnyAsync<CommunicationException>(() => scion.DecorateUrlAsync(research));

            // No second start: the change alone has to move the requests to the other proxy.
            _preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("127.0.0.1", after.Port.ToString(), "", ""));
            await Assert.ThrowsAnyAsync<CommunicationException>(() => scion.DecorateUrlAsync(research));
            // The OneId token request is plain HTTP, so the proxy sees its absolute POST line.
            await Assert.ThrowsAsync<ResearchLinkException>(() => oneId.DecorateUrlAsync(research));

            Assert.StartsWith("CONNECT signin.example:443 HTTP/1.1", before.Requests.Single());
            // Each head is cut at its first carriage return, so only request lines are compared.
            Assert.Equal(new[] { "CONNECT signin.example:443 HTTP/1.1", "POST http://signin.example/as/token.oauth2 HTTP/1.1" },
                after.Requests.Select(r => r.Split('\r')[0]));
        }

        [Fact]
        public async Task AChangedPreferenceReplacesTheProxyAndABlankHostRemovesIt()
        {
            var applier = Applier();
            await applier.OnApplicationStartup();
            // Nothing stored: the system's proxy stays.
            Assert.Same(_systemProxy, WebRequest.DefaultWebProxy);

            // The address is built from host and port.
            _preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("127.0.0.1", "3128", "user", ""));
            var proxy = Assert.IsType<WebProxy>(WebRequest.DefaultWebProxy);
            Assert.Equal(new Uri("http://127.0.0.1:3128/"), proxy.Address);
            // A user name without a password sends no credentials.
            Assert.Null(proxy.Credentials);

            // With both a user name and a password, Basic credentials are set.
            _preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("proxy.example", "8080", "user", "secret"));
            proxy = Assert.IsType<WebProxy>(WebRequest.DefaultWebProxy);
            Assert.Equal(new Uri("http://proxy.example:8080/"), proxy.Address);
            Assert.Equal("secret", proxy.Credentials.GetCredential(proxy.Address, "Basic").Password);

            _preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("", "8080", "", ""));
            // A blank host gives the system's proxy back.
            Assert.Same(_systemProxy, WebRequest.DefaultWebProxy);
        }

        [Fact]
        public async Task AHostThatMakesNoAddressDiscardsTheStoredSettings()
        {
            // A host with spaces gives no address: at start the stored settings are removed and
            // the system's proxy stays.
            _preferences.SetValue(MetadataKeys.AuthenticationPrefs, new AuthenticationSettings("no such host", "3128", "", ""));

            await Applier().OnApplicationStartup();

            Assert.False(_preferences.HasValue(MetadataKeys.AuthenticationPrefs));
            Assert.Same(_systemProxy, WebRequest.DefaultWebProxy);
        }
    }
}
