/*
 * Supplies research-and-learning integration data built from the stored IntelliConnect login
 * preferences. It opens the preferences dialog on its login tab and returns fixed values for
 * brand, client id and licensed products.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Sollavo.Core.Authorization;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Preferences;
using Sollavo.IntelliForms.IntelliConnect.Settings;
using Sollavo.IntelliForms.Infrastructure.Utils;
using ELDETEC.Integrations.ResearchAndLearning;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class ResearchAndLearningInteractionProvider : IResearchAndLearningInteractionProvider
    {
        private readonly IPreferenceRepository _preferences;
        private readonly IItemHandler _opener;

        public ResearchAndLearningInteractionProvider(IPreferenceRepository preferences, IItemHandler opener)
        {
            _preferences = preferences;
            _opener = opener;
        }

        public void ShowIntelliConnectSettingsDialog()
        {
            // OpenAsync is not awaited, so this method returns before the dialog finishes opening.
            // Source records where the request came from.
            var pd = new PreferenceItem() {Source = "Menu.IntelliConnect Research Credentials Missing", SelectedTabName = "Login and Firewall"};
            _opener.OpenAsync(pd);
        }

        public IEnumerable<ProductTableEntry> GetLicensedProducts()
        {
            // Always returns an empty sequence.
            return Enumerable.Empty<ProductTableEntry>();
        }

        public bool RequiresTppSubscription => true;

        public string Brand => "MELRILIX®";

        public string ClientId => string.Empty;

        private static string CheckOverrideAuthIp()
        {
            // Returns an empty string when the appSettings key is absent.
            return !ConfigurationManager.AppSettings.AllKeys.Contains("OverrideAuthIP") ? ""
                : ConfigurationManager.AppSettings.Get("OverrideAuthIP");
        }

        public void ShowSettingsDialog()
        {
            ShowIntelliConnectSettingsDialog();
        }

        public IResearchAndLearningSettings Settings
        {
            get
            {
                // A new settings object is built on each get from the current stored login
                // settings.
                var ic =  _preferences.GetValue<IntelliconnectLoginSettings>(IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey);
                var icSettings = new ResearchLinkSettings()
                {
                    UserName = ic.UserName,
                    Password = ic.Password,
                    IsIpAddressAllowed = ic.IpAuthentication
                };

                var ip = CheckOverrideAuthIp();

                // The config override supplies the IP address only when non-empty; otherwise
                // IpAddress stays null.
                if (!ip.IsNullOrEmpty())
                {
                    icSettings.IpAddress = ip;
                }

                return icSettings;
            }
        }
    }
}
