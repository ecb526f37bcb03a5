/*
 * Fetches the current alert resource through AlertMessagesResourceProvider, returns its data
 * stream and records the resource's version.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Intelliforms.Alerts
{
    public class AlertsMessageUpdater : IAlertsMessageUpdater
    {
        private readonly string _resourceName;
        private readonly AlertMessagesResourceProvider _alertMessagesResourceProvider;

        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        public AlertsMessageUpdater(AlertMessagesResourceProvider alertMessagesResourceProvider, string resourceName)
        {
            _resourceName = resourceName;
            _alertMessagesResourceProvider = alertMessagesResourceProvider;
        }

        /// <summary>
        /// Returns null both when the provider yields no resource and when it throws; the exception
        /// is logged and not rethrown, so callers must test for null. Version is left unchanged on
        /// either of those paths.
        /// </summary>
        public async Task<Stream> GetAlertsAsync()
        {
            try
            {
                var resource = await _alertMessagesResourceProvider.GetAsync(_resourceName);
                if (resource != null)
                {
                    Version = resource.Version;
                    return resource.GetData();
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException("General Error", ex);
            }
            return null;
        }

        public string Message { get; set; }
        public string Version { get; set; }
    }
}
