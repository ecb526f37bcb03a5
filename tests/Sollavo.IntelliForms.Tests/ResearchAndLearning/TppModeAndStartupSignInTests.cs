/*
 * Tests how TppModeProvider picks "Lite" or "Full", how ResearchAndLearningViewModel handles a
 * refused subscription, and how IntelliConnectAuthenticationProvider handles a failed sign-in at
 * start-up. TppModeProvider works from the installed-program seeds in preferences, a product table
 * and values pushed for the "TPP" feature. The view model's check should refuse before any
 * navigation when the authorizer reports a credentials error. The start-up sign-in is tried
 * against a local SOAP server that answers error 12 and against a port where nothing listens.
 * Provider() writes the login and an old client id into preferences before it builds the
 * authorizer and provider, and each test disposes its own preferences and server.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.Windows;
using Proview.Scion;
using Sollavo.Brasaren.Updating.SmartFeatures;
using Sollavo.Core.Authorization;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.IntelliConnect;
using Sollavo.IntelliForms.IntelliConnect.Settings;
using Sollavo.IntelliForms.Preferences;
using Xunit;

namespace Sollavo.IntelliForms.Tests.ResearchAndLearning
{
    /// <summary>
    /// 032's TPP mode from the licensed products and its view model's subscription check, and
    /// 016's IntelliConnect sign-in at start-up against a refusing Scion stand-in and against no
    /// server at all.
    /// </summary>
    [Collection(ResearchSettingsCollection.Name)]
    public class TppModeAndStartupSignInTests
    {
        /// <summary>
        /// XML namespace of the sign-in operations, so answers are built and requests checked by
        /// full XName rather than by local name alone.
        /// </summary>
        private static readonly XNamespace Auth = "https://signin.example/authservice/";

        /// <summary>
        /// ISmartFeaturesMonitor whose "TPP" feature is a Subject the test drives with OnNext; any
        /// other feature name gets Observable.Never, so it never emits.
        /// </summary>
        private sealed class SmartFeatures : ISmartFeaturesMonitor
        {
            public Subject<object> Tpp { get; } = new Subject<object>();

            public IObservable<object> FeaturesUpdated => Tpp;

            public IObservable<object> MonitorFeature(string featureName) => featureName == "TPP" ? Tpp : Observable.Never<object>();
        }

        /// <summary>
        /// Builds the shape stored under InstalledPrograms, a Variant list of string Variants;
        /// Seeds("100001", "100002") is a two-item list.
        /// </summary>
        private static Variant Seeds(params string[] seeds) => Variant.Create(seeds.Select(Variant.Create).ToList());

        /// <summary>
        /// A product table of the test's own: 500 is no TPP program, 798 is the full one, and the
        /// bundle 100003 holds 100002 as a component.
        /// </summary>
        private static ProductCodeLookup Table() => new ProductCodeLookup(new[]
        {
            new ProductTableEntry { Seed = "100001", ProgramCode = "500", ComponentSeeds = new string[0] },
            new ProductTableEntry { Seed = "100002", ProgramCode = "798", ComponentSeeds = new string[0] },
            new ProductTableEntry { Seed = "100003", ProgramCode = "500", ComponentSeeds = new[] { "100002" } },
        });

        /// <summary>
        /// With Table(), seed 100001 maps to program 500 and gives "Lite". Adding bundle 100003,
        /// whose own code is also 500, gives "Full" only through its component 100002, which maps
        /// to 798.
        /// </summary>
        [Fact]
        public void TppModeIsLiteUnlessALicensedProductOrItsComponentIsTheFullProgram()
        {
            using (var preferences = new PreferenceRepository(null))
            {
                preferences.Metadata[AuthorizationPreferences.InstalledPrograms] = Seeds("100001", "100002");
                // The shipped product table is empty: nothing is licensed.
                Assert.Equal("Lite", new TppModeProvider(preferences, new ProductCodeLookup(), new SmartFeatures()).GetTppMode());

                preferences.Metadata[AuthorizationPreferences.InstalledPrograms] = Seeds("100001");
                // From here the test's own table is used, so the result depends only on which
                // seeds are installed.
                using (var provider = new TppModeProvider(preferences, Table(), new SmartFeatures()))
                {
                    Assert.Equal("Lite", provider.GetTppMode());

                    // A change of the installed programs is read again.
                    preferences.Metadata[AuthorizationPreferences.InstalledPrograms] = Seeds("100001", "100003");
                    Assert.Equal("Full", provider.GetTppMode());
                }
            }
        }

        /// <summary>
        /// Seed 100002 alone gives "Full" from the table. A pushed Mode of "Lite" wins over that. A
        /// later push whose Mode is the number 3 is not taken, and the result falls back to the
        /// products ("Full") instead of keeping the earlier "Lite".
        /// </summary>
        [Fact]
        public void ThePushedTppFeatureOverridesTheProductsUnlessItsModeIsUnreadable()
        {
            using (var preferences = new PreferenceRepository(null))
            {
                preferences.Metadata[AuthorizationPreferences.InstalledPrograms] = Seeds("100002");
                var features = new SmartFeatures();
                using (var provider = new TppModeProvider(preferences, Table(), features))
                {
                    // ExpandoObject gives the pushed value a Mode member that exists only at run
                    // time, with no declared type.
                    dynamic lite = new ExpandoObject();
                    lite.Mode = "Lite";
                    features.Tpp.OnNext(lite);
                    Assert.Equal("Lite", provider.GetTppMode());

                    dynamic unreadable = new ExpandoObject();
                    unreadable.Mode = 3;
                    features.Tpp.OnNext(unreadable);
                    Assert.Equal("Full", provider.GetTppMode());
                }
            }
        }

        /// <summary>
        /// Counts ShowSettingsDialog calls so the test can see the view model ask the user to fix
        /// the account; Settings is null and a TPP subscription is always required.
        /// </summary>
        private sealed class InteractionProvider : IResearchAndLearningInteractionProvider
        {
            public int SettingsDialogs { get; private set; }

            public IResearchAndLearningSettings Settings => null;

            public bool RequiresTppSubscription => true;

            public string Brand => "Sollavo";

            public string ClientId => "42";

            public void ShowSettingsDialog() => SettingsDialogs++;
        }

        /// <summary>
        /// Every request is answered with a LoginToken carrying ErrorCode 12. TryAccessByPubId must
        /// return false and never run the navigation callback. AccountError must be raised exactly
        /// once, with CredentialsError, and the settings dialog opened exactly once.
        /// </summary>
        [Fact]
        public async Task AResearchLinkIsNotOpenedWhenTheSubscriptionServiceRefusesTheAccount()
        {
            // The answer ignores the request, so any operation the authorizer calls is refused the
            // same way.
            using (var scion = HttpStandIn.SoapService(request => new XElement(Auth + "LoginTokenResponse",
                       new XElement(Auth + "LoginTokenResult", new XElement("LoginToken", new XElement("ErrorCode", 12))))))
            {
                var settings = new InMemoryResearchLinkSettingsProvider { UserName = "ann", Password = "secret" };
                // BasicHttpBinding sends plain http, matching the local server's http address.
                var client = new ScionSoapClient(new BasicHttpBinding(), new EndpointAddress(scion.Url));
                // ApplicationId comes from the part's own assembly settings through
                // ResearchSettings.
                var authorizer = new ScionSubscriptionResearchLinkAuthorizer(client, ResearchSettings.Get<string>("ApplicationId"), settings);
                var interaction = new InteractionProvider();
                var viewModel = new ResearchAndLearningViewModel(null, null, authorizer, interaction, new Uri("https://127.0.0.1/upgrade/"));
                var errors = new List<ResearchStatus>();
                viewModel.AccountError += (sender, e) => errors.Add(e.Item);
                var navigated = false;

                // The callback only flips navigated, so the assertion below shows whether the view
                // model would have opened the link.
                Assert.False(await viewModel.TryAccessByPubId(12, vm => { navigated = true; return Task.CompletedTask; }));

                Assert.False(navigated);
                Assert.Equal(new[] { ResearchStatus.CredentialsError }, errors);
                Assert.Equal(1, interaction.SettingsDialogs);
            }
        }

        /// <summary>
        /// The provider as the program makes it, over the Scion authorizer at the given address
        /// (plain http here) and the saved login.
        /// </summary>
        private static IntelliConnectAuthenticationProvider Provider(IPreferenceRepository preferences, Uri scionUrl)
        {
            // The login is saved before the provider is made: a later change signs in again
            // through the wait cursor, which needs WPF.
            preferences.SetValue(IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey, new IntelliconnectLoginSettings("ann", "secret", false));
            // A non-empty client id is stored first so the tests can see the failed sign-in
            // replace it with an empty string.
            preferences.SetValue(IntelliConnectMetadataKeys.ClientId, "old");
            var client = new ScionSoapClient(new BasicHttpBinding(), new EndpointAddress(scionUrl));
            // ResearchLinkSettingsProvider reads the login from the same preferences, so the
            // authorizer signs in with the user name and password saved just above.
            var authorizer = new ScionSubscriptionResearchLinkAuthorizer(client, ResearchSettings.Get<string>("ApplicationId"), new ResearchLinkSettingsProvider(preferences));
            return new IntelliConnectAuthenticationProvider(preferences, authorizer);
        }

        /// <summary>
        /// A refused start-up sign-in must return false and leave IsAuthenticated false. It must
        /// also leave no products, a MaximumStatesToAuthorize of 0 and an empty client id. Exactly
        /// one LoginToken request must have been sent, with the saved user id and password.
        /// </summary>
        [Fact]
        public async Task AtStartUpTheRefusedSignInLeavesTheUserUnauthorizedWithNoProducts()
        {
            // Preferences over a storage whose stream factories return null and with no preference
            // updaters.
            using (var preferences = new PreferencesRepository(new JsonStreamBasedPreferencesStorage(() => null, () => null), Enumerable.Empty<IPreferenceUpdater>()))
            using (var scion = HttpStandIn.SoapService(request => new XElement(Auth + "LoginTokenResponse",
                       new XElement(Auth + "LoginTokenResult", new XElement("LoginToken", new XElement("ErrorCode", 12))))))
            {
                var authentication = Provider(preferences, scion.Url);

                Assert.False(await authentication.AuthenticateAsync());

                // The start-up listener reads IsAuthenticated and tells the user.
                Assert.False(authentication.IsAuthenticated);
                Assert.Empty(authentication.Products);
                Assert.Equal(0, authentication.MaximumStatesToAuthorize);
                Assert.Equal("", preferences.GetValue(IntelliConnectMetadataKeys.ClientId));
                // Single also shows the refusal was not followed by a retry or by any other
                // operation.
                var login = scion.SoapRequests.Single();
                Assert.Equal(Auth + "LoginToken", login.Name);
                Assert.Equal(new[] { "ann", "secret" }, new[] { "userID", "password" }.Select(n => login.Element(Auth + n).Value));
            }
        }

        /// <summary>
        /// A port is taken from the OS by binding a TcpListener to port 0, then released, so
        /// nothing listens there. The failed connection must come back as a false result rather
        /// than an exception, and AuthorizationInfoChanged must fire exactly once.
        /// </summary>
        [Fact]
        public async Task AtStartUpAnUnreachableServiceIsAFailedSignInNotACrash()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var nothing = new Uri($"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/");
            free.Stop();

            using (var preferences = new PreferencesRepository(new JsonStreamBasedPreferencesStorage(() => null, () => null), Enumerable.Empty<IPreferenceUpdater>()))
            {
                var authentication = Provider(preferences, nothing);
                var changes = 0;
                // Counts every AuthorizationInfoChanged emission from this point; the provider's
                // construction happens before the subscription and is not counted.
                authentication.AuthorizationInfoChanged.Subscribe(_ => changes++);

                Assert.False(await authentication.AuthenticateAsync());

                Assert.False(authentication.IsAuthenticated);
                Assert.Empty(authentication.Products);
                Assert.Equal("", preferences.GetValue(IntelliConnectMetadataKeys.ClientId));
                // One emission: the failed sign-in still announces the cleared authorization,
                // once.
                Assert.Equal(1, changes);
            }
        }
    }
}
