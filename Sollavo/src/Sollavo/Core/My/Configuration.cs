/*
 * Reads appSettings keys, with a fallback when a key is absent: ApplicationName falls back to
 * PlatformName, which falls back to "SOLLAVO".
 */
using System.Configuration;

namespace SOLLAVO.Core.My
{
    /// <summary>The application's settings (appSettings): any key, and the platform's name,
    /// slogan and application name.</summary>
    public static class Configuration
    {
        public static string GetValue(string configurationKey)
        {
            // A key missing from appSettings gives null, which is what lets the properties below
            // apply their fallbacks.
            return ConfigurationManager.AppSettings[configurationKey];
        }

        public static string PlatformName
        {
            get { return GetValue("PlatformName") ?? "SOLLAVO"; }
        }

        public static string PlatformSlogan
        {
            get { return GetValue("PlatformSlogan") ?? string.Empty; }
        }

        public static string ApplicationName
        {
            get { return GetValue("ApplicationName") ?? PlatformName; }
        }
    }
}
