/*
 * Builds research-link settings from the stored login preference and keeps a per-instance store of
 * named extra data. The store is created on first use and cleared whenever the login preference
 * changes, so nothing kept under the old login survives a change. Disposing ends the preference
 * subscription.
 */
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.IntelliConnect.Settings;
using Sollavo.Metadata;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class ResearchLinkSettingsProvider : IResearchLinkSettingsProvider, IDisposable
    {
        private readonly IPreferenceRepository _preferences;

        private IDisposable subscribe;

        private Dictionary<string, object> extraDataByName;

        public ResearchLinkSettingsProvider(IPreferenceRepository preferences)
        {
            _preferences = preferences;
            // Only changes to the login settings key pass the filter. The ?. covers a change that
            // arrives before any extra data has been stored.
            subscribe = _preferences.OnChanged.Where(key => key == IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey).Subscribe(key =>
            {
                extraDataByName?.Clear();
            });
        }

        private static string CheckOverrideAuthIp()
        {
            // When the OverrideAuthIP app setting is present, its value is used. Otherwise the
            // empty string means no override applies.
            return ConfigurationManager.AppSettings.AllKeys.Contains("OverrideAuthIP")
                ? ConfigurationManager.AppSettings.Get("OverrideAuthIP")
                : "";
        }

        public async Task<IResearchAndLearningSettings> GetSettingsAsync()
        {
            // The preference is read on every call, so a changed login takes effect on the next
            // request.
            IntelliconnectLoginSettings ic =  _preferences.GetValue(IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey);
            IResearchAndLearningSettings settings = new ResearchLinkSettings
            {
                UserName = ic.UserName,
                Password = ic.Password,
                IsIpAddressAllowed = ic.IpAuthentication
            };
            
            var overrideIp = CheckOverrideAuthIp();
            if (!overrideIp.IsNullOrEmpty())
            {
                settings.IpAddress = overrideIp;
            }

            return settings;
        }

        public Task<T> GetExtraDataAsync<T>(string key)
        {
            // A missing key and a stored value of another type both give default(T), for example
            // null for a string or 0 for an int.
            if (GetExtraDataDictionary().TryGetValue(key, out object data) && data is T t)
                return Task.FromResult(t);

            return Task.FromResult<T>(default);
        }

        public Task SetExtraDataAsync<T>(string key, T data)
        {
            GetExtraDataDictionary()[key] = data;
            return Task.CompletedTask;
        }

        private Dictionary<string, object> GetExtraDataDictionary()
        {
            if (extraDataByName == null)
            {
                extraDataByName = new Dictionary<string, object>();
            }

            return extraDataByName;
        }

        public void Dispose()
        {
            subscribe.Dispose();
        }
    }
}
