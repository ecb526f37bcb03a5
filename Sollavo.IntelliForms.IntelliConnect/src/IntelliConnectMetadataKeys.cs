using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.IntelliForms.IntelliConnect.Settings;
using Sollavo.IntelliForms.IntelliConnect.UI;
using Sollavo.Metadata;

// Registers the keys below by name, so that the stored login preference and client id can be read
// back.
[assembly: MetadataKeyProviderClass(typeof(Sollavo.IntelliForms.IntelliConnect.IntelliConnectMetadataKeys))]

namespace Sollavo.IntelliForms.IntelliConnect
{
    public static class IntelliConnectMetadataKeys
    {
        /// <summary>
        /// Stored encrypted. The default is an empty name and password with IP authentication off,
        /// and it is edited through the custom login editor.
        /// </summary>
        [Preference(Group = "Login and Firewall", SubGroup = "Tax Research", CustomEditorType = typeof(IntelliconnectLoginPreferencesEditor), Rank = 1.0)]
        public static readonly MetadataKey<IntelliconnectLoginSettings> IntelliConnectLoginSettingsKey = new MetadataKey<IntelliconnectLoginSettings>("IntelliConnectLoginSettings", new IntelliconnectLoginSettings())
        {
            ShouldEncrypt = true
        };

        /// <summary>
        /// This key has no default value.
        /// </summary>
        public static readonly MetadataKey<string> ClientId = new MetadataKey<string>("ClientId");
    }
}
