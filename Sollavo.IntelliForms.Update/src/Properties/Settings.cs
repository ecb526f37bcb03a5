namespace Sollavo.IntelliForms.Update.Properties
{
    /// <summary>
    /// The Update plugin's application settings; an application configuration file can override
    /// the default.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// How often the periodic checker looks for form and program updates.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int CheckForUpdateMinutesInterval
        {
            get
            {
                return ((int)(this["CheckForUpdateMinutesInterval"]));
            }
        }
    }
}
