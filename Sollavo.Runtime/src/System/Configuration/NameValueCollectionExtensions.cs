using System.Collections.Specialized;
using System.Globalization;

namespace System.Configuration
{
    /// <summary>
    /// Typed reads of settings collections such as ConfigurationManager.AppSettings.
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// The setting read as an integer (invariant culture); the default when the setting is
        /// missing or is not an integer.
        /// </summary>
        public static int GetValueAsInt(this NameValueCollection settings, string name, int defaultValue)
        {
            var text = settings?[name];
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
