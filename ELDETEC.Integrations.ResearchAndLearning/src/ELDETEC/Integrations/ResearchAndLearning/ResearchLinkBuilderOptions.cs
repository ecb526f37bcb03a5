/*
 * Holds the four absolute base URIs and three identifier strings used to build research links.
 * FromSettings reads each value from the application settings, checks it with a local helper and
 * passes it to the constructor, which assigns it unchanged. The setters also perform no checks, so
 * values changed after construction are not re-validated.
 */
using System;
using ELDETEC.Integrations.ResearchAndLearning.Properties;

namespace ELDETEC.Integrations.ResearchAndLearning
{
    /// <summary>
    /// The constructor stores values without checking them; ResearchLinkBuilder validates them.
    /// </summary>
    public class ResearchLinkBuilderOptions
    {        
        /// <summary>
        /// Reads application settings and throws InvalidOperationException naming the bad setting,
        /// before any options object or builder exists.
        /// </summary>
        public static ResearchLinkBuilderOptions FromSettings()
        {
            // Null and "" are rejected; whitespace passes.
            string EnsureNotNullOrEmpty(string settingsValue, string settingsName)
            {
                if (string.IsNullOrEmpty(settingsValue))
                {
                    // The message carries the options property name, e.g. "CarbonProductId is null
                    // or empty".
                    throw new InvalidOperationException(string.Format("{0} is null or empty", settingsName));
                }

                // Returning the value lets each check sit inline as a constructor argument.
                return settingsValue;
            }
            // Same absolute-URI rule the builder enforces, so values that pass here also pass its
            // checks.
            Uri EnsureAbsolute(Uri url, string settingsName)
            {
                // Null is tested first because reading IsAbsoluteUri on a null reference would
                // throw NullReferenceException instead of naming the setting.
                if (url == null)
                {
                    throw new InvalidOperationException(string.Format("{0} is null", settingsName));
                }

                // A relative Uri such as "tools/" fails here with "BaseToolsUrl must be an
                // absolute uri".
                if (!url.IsAbsoluteUri)
                {
                    throw new InvalidOperationException(string.Format("{0} must be an absolute uri", settingsName));
                }
                
                return url;
            }

            // Arguments are evaluated left to right, so when several settings are bad, only the
            // first one in argument order is reported; BaseUrl is checked before
            // CustomerFocusUnit.
            var settings = Settings.Default;

            // nameof yields the options property names, which are the same names as the settings
            // read here.
            return new ResearchLinkBuilderOptions(
                baseUrl: EnsureAbsolute(settings.BaseUrl, nameof(BaseUrl)),
                baseToolsUrl: EnsureAbsolute(settings.BaseToolsUrl, nameof(BaseToolsUrl)),
                baseCalculatorsUrl: EnsureAbsolute(settings.BaseCalculatorsUrl, nameof(BaseCalculatorsUrl)),
                baseSmartChartsUrl: EnsureAbsolute(settings.BaseSmartChartsUrl, nameof(BaseSmartChartsUrl)),
                carbonProductId: EnsureNotNullOrEmpty(settings.CarbonProductId, nameof(CarbonProductId)),
                applicationContext: EnsureNotNullOrEmpty(settings.ApplicationContext, nameof(ApplicationContext)),
                customerFocusUnit: EnsureNotNullOrEmpty(settings.CustomerFocusUnit, nameof(CustomerFocusUnit)));
        }

        /// <summary>
        /// Four parameters share the type Uri and three share the type string, so swapped
        /// positional arguments still compile; FromSettings passes named arguments to avoid that.
        /// </summary>
        public ResearchLinkBuilderOptions(
            Uri baseUrl,
            Uri baseToolsUrl,
            Uri baseCalculatorsUrl,
            Uri baseSmartChartsUrl,
            string carbonProductId,
            string applicationContext,
            string customerFocusUnit)
        {
            // Null or relative values are stored as given.
            this.CustomerFocusUnit = customerFocusUnit;
            this.ApplicationContext = applicationContext;
            this.CarbonProductId = carbonProductId;
            this.BaseUrl = baseUrl;
            this.BaseToolsUrl = baseToolsUrl;
            this.BaseCalculatorsUrl = baseCalculatorsUrl;
            this.BaseSmartChartsUrl = baseSmartChartsUrl;
        }

        /// <summary>
        /// Absoluteness is checked only when FromSettings creates the object; the setter accepts
        /// any Uri, including null.
        /// </summary>
        public Uri BaseUrl
        {
            get;
            set;
        }

        public Uri BaseToolsUrl
        {
            get;
            set;
        }

        public Uri BaseCalculatorsUrl
        {
            get;
            set;
        }

        public Uri BaseSmartChartsUrl
        {
            get;
            set;
        }

        /// <summary>
        /// The string setters accept null and "" even though FromSettings rejects both.
        /// </summary>
        public string CarbonProductId
        {
            get;
            set;
        }

        public string ApplicationContext
        {
            get;
            set;
        }

        public string CustomerFocusUnit
        {
            get;
            set;
        }
    }
}
