/*
 * Maps a seed number to a group name through a fixed table, and recognises the single demo client
 * ID, either as a raw string or as the client ID stored in preferences. The activation view model
 * uses the group for two things: choosing the payroll notice and rejecting codes of one group. It
 * uses the demo check to decide how that client's codes mix with other codes.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Authorization;
using Sollavo.Core.Preferences;

namespace Sollavo.Taxes.UI
{
    public static class ActivationCodeHelper
    {
        /// <summary>
        /// A list of pairs, so a seed may appear twice without error, and lookups take the first
        /// match. For example, "430214" is listed under UserScenario1 and again under
        /// UserScenario2, and it always resolves to UserScenario1.
        /// </summary>
        private static readonly List<KeyValuePair<string, string>> SeedPair = new List<KeyValuePair<string, string>> {
            new KeyValuePair<string, string>("430200", "UserScenario1"),
            new KeyValuePair<string, string>("430202", "UserScenario1"),
            new KeyValuePair<string, string>("430210", "UserScenario1"),
            new KeyValuePair<string, string>("430214", "UserScenario1"),
            new KeyValuePair<string, string>("430270", "UserScenario1"),
            new KeyValuePair<string, string>("430204", "UserScenario1"),
            new KeyValuePair<string, string>("430062", "UserScenario2"),
            new KeyValuePair<string, string>("430066", "UserScenario2"),
            new KeyValuePair<string, string>("430176", "UserScenario2"),
            new KeyValuePair<string, string>("430214", "UserScenario2"),
            new KeyValuePair<string, string>("430068", "UserScenario2"),
            new KeyValuePair<string, string>("430206", "UserScenario3"),
            new KeyValuePair<string, string>("430216", "UserScenario3"),
            new KeyValuePair<string, string>("430218", "UserScenario3"),
            new KeyValuePair<string, string>("430232", "UserScenario3"),
            new KeyValuePair<string, string>("430234", "UserScenario3")
        };

        /// <summary>
        /// Compared with ordinary string equality, so only this exact nine-character string counts
        /// and its leading zeros must be kept.
        /// </summary>
        public const string DemoClientId = "009990000";

        /// <summary>
        ///     Returns the activation group of the seed number, or an empty string if it has none
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        public static string GetActivationGroup(string seed)
        {
            // FirstOrDefault gives a default pair when no key matches. Only a non-empty Value is
            // returned, and anything else falls through to the empty string.
            var defaultGroup = SeedPair.FirstOrDefault(kvp => kvp.Key == seed);
            if (!defaultGroup.Value.IsNullOrEmpty())
                return defaultGroup.Value;

            return "";
        }

        public static bool IsDemoClient(string clientId)
        {
            return clientId == DemoClientId;
        }

        public static bool IsDemoClient(this PreferenceRepository preferences)
        {
            // Extension form of the check above, applied to the client ID stored in preferences
            // rather than to one passed in.
            return preferences.Metadata[AuthorizationPreferences.ClientId].AsString == DemoClientId;
        }
    }
}
