using Sollavo.Metadata;

// Registers the keys below by name, so that the stored alert preferences can be read back.
[assembly: MetadataKeyProviderClass(typeof(Sollavo.Intelliforms.Alerts.AlertsMetadataKeys))]

namespace Sollavo.Intelliforms.Alerts
{
    public class AlertsMetadataKeys
    {
        /// <summary>
        /// Both flags default to true, so alerts show until the user opts out.
        /// </summary>
        public static readonly MetadataKey<bool> ShowApplicationMessage = new MetadataKey<bool>("ShowApplicationMessage", true, true);
        /// <summary>
        /// The default empty string means no version has been recorded yet.
        /// </summary>
        public static readonly MetadataKey<string> ApplicationMessageVersion = new MetadataKey<string>("ApplicationMessageVersion", "", true);
        public static readonly MetadataKey<bool> ShowFormMessage = new MetadataKey<bool>("ShowFormMessage", true, true);
    }
}
