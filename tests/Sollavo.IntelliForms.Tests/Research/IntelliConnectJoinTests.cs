/*
 * Adds IntelliConnectExtension to a Unity container and checks two results. In the first test the
 * container's research view model signs in with a saved login, the HTTP service refuses it, and
 * the test expects an account error and a request to open the preferences on one tab. In the
 * second test the support menu entries are added to a test manager view model, and the test checks
 * where the research entry lands, its rank and whether its command can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.Windows;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Preferences;
using Sollavo.IntelliForms.IntelliConnect;
using Sollavo.IntelliForms.IntelliConnect.Settings;
using Sollavo.IntelliForms.Preferences;
using Sollavo.IntelliForms.Tests.Infrastructure;
using Sollavo.IntelliForms.Tests.ResearchAndLearning;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Research
{
    /// <summary>
    /// 016 joined to the program: its container extension, as the start adds it, and its Tax
    /// Research menu entry.
    /// </summary>
    [Collection(ResearchSettingsCollection.Name)]
    public class IntelliConnectJoinTests
    {
        [Fact]
        public async Task TheExtensionsResearchViewModelSignsInThroughOneIdAndARefusalOpensTheLoginPreferences()
        {
            // Every request gets a 400 with an invalid_grant body, so any sign-in attempt is
            // refused.
            using (var oneId = new HttpStandIn((request, body) =>
                (400, "application/json", "{\"error\":\"invalid_grant\"}")))
            using (var preferences = new PreferencesRepository(new JsonStreamBasedPreferencesStorage(() => null, () => null), Enumerable.Empty<IPreferenceUpdater>()))
            {
                // ResearchSettings is shared state; the collection attribute keeps tests that
                // change it from running in parallel.
                ResearchSettings.Set("OneIdBaseUrl", oneId.Url);
                // This saved login supplies the username and password that the request body check
                // below expects.
                preferences.SetValue(IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey, new IntelliconnectLoginSettings("ann", "secret", false));
                var opened = new List<PreferenceItem>();
                // Only OpenAsync is answered; a call to any other IItemHandler member would throw
                // NotSupportedException and fail the test.
                var itemHandler = Fake<IItemHandler>.With(("OpenAsync", a =>
                {
                    opened.Add((PreferenceItem)a[0]);
                    return Task.CompletedTask;
                }));
                var container = new UnityContainer();
                container.RegisterInstance<IPreferenceRepository>(preferences);
                container.RegisterInstance(itemHandler);
                container.AddExtension(new IntelliConnectExtension());

                // The link builder the extension registers is expected to be the authorizing one.
                Assert.IsType<AuthorizingResearchLinkBuilder>(container.Resolve<IResearchLinkBuilder>());
                var viewModel = container.Resolve<IResearchViewModelFactory>().Create();
                var errors = new List<ResearchStatus>();
                viewModel.AccountError += (sender, e) => errors.Add(e.Item);

                await viewModel.AccessResearchHome();

                // The saved login went to the OneId stand-in, which refused it: no link is opened,
                // the account error is raised and the preferences open on the login tab.
                var grant = HttpUtility.ParseQueryString(oneId.Requests.Single().Body);
                // The body is form-encoded, so it is parsed as a query string to read the grant
                // type and the credentials.
                Assert.Equal(new[] { "password", "ann", "secret" }, new[] { "grant_type", "username", "password" }.Select(n => grant[n]));
                // Exactly one account error is raised, with status Unknown.
                Assert.Equal(new[] { ResearchStatus.Unknown }, errors);
                Assert.Equal("Login and Firewall", opened.Single().SelectedTabName);
            }
        }

        [Fact]
        public void TheTaxResearchEntryGoesUnderTheSupportMenusWebSites()
        {
            var manager = new PluginTests.TestManagerViewModel(new UnityContainer());

            new IntelliConnectCommonUiHelper(null).AddSupportMenu(manager, "Blank Forms");

            // Menu items are addressed by their path of captions from TopMenu, with access-key
            // underscores as part of each name.
            var webSites = manager.MenuItemTree["TopMenu"]["_Support"]["Web"]["_Web Sites"];
            Assert.Equal(("_Web Sites", 9d), (webSites.Data.Caption, webSites.Rank));
            var taxResearch = webSites.Single();
            // The research entry ranks 9.1, just after its parent's 9, and passes Menu as its
            // command parameter.
            Assert.Equal(("_Tax Research", "Menu", 9.1), (taxResearch.Data.Caption, taxResearch.Data.CommandParameter, taxResearch.Rank));
            Assert.True(taxResearch.Data.Command.CanExecute("Menu"));
        }
    }
}
