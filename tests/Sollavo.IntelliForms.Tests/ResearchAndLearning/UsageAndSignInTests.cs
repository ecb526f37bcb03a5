/*
 * Tests the usage log, the ScionResearchLinkAuthorizer sign-in and subscription refusals, and the
 * OneIdResearchLinkAuthorizer password grant, each against a local HTTP server. Each test points
 * one address setting (ResearchUsageTrackerUrl, ScionServiceUrl or OneIdBaseUrl) at its server
 * through ResearchSettings.Set before it builds a client that reads that setting back. The tests
 * share the research settings collection because that setting is shared state. Assertions check
 * the ResearchStatus carried by ResearchLinkException, that ExtraData gets no cached token or
 * units, and the exact requests recorded by the server.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.OneId;
using ELDETEC.Integrations.ResearchAndLearning.Registration;
using ELDETEC.Integrations.ResearchAndLearning.Scion;
using Proview.Scion;
using Xunit;

namespace Sollavo.IntelliForms.Tests.ResearchAndLearning
{
    /// <summary>
    /// The usage log, and sign-in and subscriptions against stand-ins that refuse.
    /// </summary>
    [Collection(ResearchSettingsCollection.Name)]
    public class UsageAndSignInTests
    {
        /// <summary>
        /// XML namespace of the usage log's LogEvent operation, used to build the answer and read
        /// ClientID and OptionalString.
        /// </summary>
        private static readonly XNamespace Register = "http://register.example/research_register";

        /// <summary>
        /// XML namespace of the sign-in and subscription operations.
        /// </summary>
        private static readonly XNamespace Auth = "https://signin.example/authservice/";

        /// <summary>
        /// Interaction provider with a settable ClientId, so one tracker can log under two ids in
        /// turn; ShowSettingsDialog does nothing.
        /// </summary>
        private sealed class InteractionProvider : IResearchAndLearningInteractionProvider
        {
            public IResearchAndLearningSettings Settings => null;

            public bool RequiresTppSubscription => true;

            public string Brand => "Sollavo";

            public string ClientId { get; set; }

            public void ShowSettingsDialog()
            {
            }
        }

        /// <summary>
        /// Scion: sign-in is refused (error 12, credentials) and so is every subscription query
        /// (error 4, the WBID is not known). The answer repeats the operation's name.
        /// </summary>
        private static HttpStandIn RefusingScion()
        {
            // The answer is built from the request's operation name. Any operation whose name
            // starts with "QuerySubscription" gets error 4; every other operation gets 12.
            return HttpStandIn.SoapService(request =>
            {
                var operation = request.Name.LocalName;
                var errorCode = operation.StartsWith("QuerySubscription") ? 4 : 12;
                // A LoginToken request gets LoginTokenResponse / LoginTokenResult / LoginToken /
                // ErrorCode 12; QuerySubscriptionInSAAS gets the same shape with its own names and
                // 4.
                return new XElement(Auth + (operation + "Response"),
                    new XElement(Auth + (operation + "Result"), new XElement(operation, new XElement("ErrorCode", errorCode))));
            });
        }

        /// <summary>
        /// Reads ScionServiceUrl when called, so it must run after the test has pointed that
        /// setting at its server.
        /// </summary>
        private static ScionResearchLinkAuthorizer ScionFromSettings(IResearchLinkSettingsProvider settingsProvider)
        {
            var client = new ScionSoapClient(new BasicHttpBinding(), new EndpointAddress(ResearchSettings.Get<Uri>("ScionServiceUrl")));
            return new ScionResearchLinkAuthorizer(client, ResearchSettings.Get<string>("ApplicationId"), settingsProvider);
        }

        /// <summary>
        /// Two TrackUsageAsync calls must produce two LogEvent requests, with ClientID "42" and
        /// then "1", each carrying the feature name as OptionalString. Every request must carry the
        /// quoted SOAPAction header of LogEvent.
        /// </summary>
        [Fact]
        public async Task TheUsageTrackerLogsTheFeatureUnderTheClientsId()
        {
            using (var usageLog = HttpStandIn.SoapService(request => new XElement(Register + "LogEventResponse")))
            {
                // Set before the client is built, because the client's endpoint is read back from
                // this same setting.
                ResearchSettings.Set("ResearchUsageTrackerUrl", usageLog.Url);
                var interaction = new InteractionProvider { ClientId = "42" };
                var client = new Research_RegisterSoapClient(new BasicHttpBinding(), new EndpointAddress(ResearchSettings.Get<Uri>("ResearchUsageTrackerUrl")));
                IResearchUsageTracker tracker = new ResearchUsageTracker(client, interaction);

                await tracker.TrackUsageAsync("TaxResearch");
                // A client id that is not a number is logged as client 1.
                interaction.ClientId = "n/a";
                await tracker.TrackUsageAsync("Calculators");

                // Pairs ClientID with OptionalString for each recorded request, in arrival order.
                var events = usageLog.SoapRequests.Select(e => (e.Element(Register + "ClientID").Value, e.Element(Register + "OptionalString").Value)).ToArray();
                Assert.Equal(new[] { ("42", "TaxResearch"), ("1", "Calculators") }, events);
                Assert.All(usageLog.Requests, r => Assert.Equal("\"http://register.example/research_register/LogEvent\"", r.Headers["SOAPAction"]));
            }
        }

        /// <summary>
        /// A refused login must throw CredentialsError and leave ExtraData empty, so no token is
        /// cached. The one request sent must be LoginToken, carrying the application id, user id
        /// and password.
        /// </summary>
        [Fact]
        public async Task ScionRefusesTheSignInAndNothingIsCached()
        {
            using (var scion = RefusingScion())
            {
                ResearchSettings.Set("ScionServiceUrl", scion.Url);
                var settings = new InMemoryResearchLinkSettingsProvider { UserName = "ann", Password = "secret" };

                var ex = await Assert.ThrowsAsync<ResearchLinkException>(() => ScionFromSettings(settings).PreAuthorizeAccessToPubIdAsync(12, 45));

                Assert.Equal(ResearchStatus.CredentialsError, ex.ResearchStatus);
                Assert.Empty(settings.ExtraData);
                var login = scion.SoapRequests.Single();
                Assert.Equal(Auth + "LoginToken", login.Name);
                Assert.Equal(new[] { "Sollavo", "ann", "secret" }, new[] { "applicationID", "userID", "password" }.Select(n => login.Element(Auth + n).Value));
            }
        }

        /// <summary>
        /// With a ScionLoginToken already in ExtraData, no LoginToken is sent. The one request is
        /// QuerySubscriptionInSAAS, carrying the cached WBID, the session id 7 and irnEngine "h12"
        /// for pub id 12. Its error 4 becomes InvalidWbid, and no ScionPermissibleUnits are stored.
        /// </summary>
        [Fact]
        public async Task ScionRefusesTheSubscriptionOfACachedSessionAndUnsetSettingsSendNothing()
        {
            using (var scion = RefusingScion())
            {
                ResearchSettings.Set("ScionServiceUrl", scion.Url);
                var settings = new InMemoryResearchLinkSettingsProvider { UserName = "ann", Password = "secret" };
                settings.ExtraData["ScionLoginToken"] = new ScionLoginToken { WBID = "W1", SessionID = 7, AtlasAuthenticationToken = "T" };

                var ex = await Assert.ThrowsAsync<ResearchLinkException>(() => ScionFromSettings(settings).PreAuthorizeAccessToPubIdAsync(12));

                Assert.Equal(ResearchStatus.InvalidWbid, ex.ResearchStatus);
                Assert.False(settings.ExtraData.ContainsKey("ScionPermissibleUnits"));
                var query = scion.SoapRequests.Single();
                Assert.Equal(Auth + "QuerySubscriptionInSAAS", query.Name);
                Assert.Equal(new[] { "W1", "7", "h12" }, new[] { "wbid", "sessionID", "irnEngine" }.Select(n => query.Element(Auth + n).Value));

                // Without a password, and with no IP sign-in, nothing is sent.
                var unset = new InMemoryResearchLinkSettingsProvider { UserName = "ann", IsIpAddressAllowed = false };
                // This call uses the unset settings, which have a user name but no password and IP
                // sign-in turned off.
                ex = await Assert.ThrowsAsync<ResearchLinkException>(() => ScionFromSettings(unset).DecorateUrlAsync(new Uri("https://127.0.0.1/research/")));
                Assert.Equal(ResearchStatus.NotConfigured, ex.ResearchStatus);
                // Requests still holds only the earlier subscription query, so the unset settings
                // sent nothing.
                Assert.Single(scion.Requests);
            }
        }

        /// <summary>
        /// The server answers every request with HTTP 400 and an invalid_grant body. The authorizer
        /// must report CredentialsError and store nothing. It must have sent exactly one form POST
        /// to /as/token.oauth2 with the password grant fields.
        /// </summary>
        [Fact]
        public async Task OneIdRefusesThePasswordGrantAsACredentialsErrorAndNoTokenIsKept()
        {
            using (var oneId = new HttpStandIn((request, body) =>
                (400, "application/json;charset=UTF-8", "{\"error\":\"invalid_grant\",\"error_description\":\"fail to process username & password combination\"}")))
            {
                ResearchSettings.Set("OneIdBaseUrl", oneId.Url);
                var settings = new InMemoryResearchLinkSettingsProvider { UserName = "ann", Password = "secret" };

                var ex = await Assert.ThrowsAsync<ResearchLinkException>(() => OneIdResearchLinkAuthorizer.FromSettings(settings).DecorateUrlAsync(new Uri("https://127.0.0.1/research/")));

                Assert.Equal(ResearchStatus.CredentialsError, ex.ResearchStatus);
                Assert.Empty(settings.ExtraData);
                var (method, path, _, form) = oneId.Requests.Single();
                Assert.Equal(("POST", "/as/token.oauth2"), (method, path));
                // The token request body is URL-encoded form data, so ParseQueryString reads its
                // fields by name.
                var grant = HttpUtility.ParseQueryString(form);
                Assert.Equal(new[] { "password", "ann", "secret", "openid profile email", "Sollavo" },
                    new[] { "grant_type", "username", "password", "scope", "client_id" }.Select(n => grant[n]));
            }
        }
    }
}
