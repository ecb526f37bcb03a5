using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.IntelliForms.InternetProxy.UI;
using Sollavo.Metadata;

// Registers the key below by name, so that the stored proxy preference can be read back.
[assembly: MetadataKeyProviderClass(typeof(Sollavo.IntelliForms.InternetProxy.MetadataKeys))]

namespace Sollavo.IntelliForms.InternetProxy
{
    public static class MetadataKeys
    {
        /// <summary>
        /// Encrypted because the value carries the proxy password.
        /// </summary>
        [Preference(Group = "Login and Firewall", SubGroup = "Firewall Proxy/Server Authentication", Rank = 2, CustomEditorType = typeof (AuthenticationPreferencesEditor))]
        public static readonly MetadataKey<AuthenticationSettings> AuthenticationPrefs = new MetadataKey<AuthenticationSettings>("AuthenticationPrefs", new AuthenticationSettings()) { ShouldEncrypt = true };
    }
}
