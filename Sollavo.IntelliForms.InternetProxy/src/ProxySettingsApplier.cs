/*
 * Applies the stored proxy preference to WebRequest.DefaultWebProxy at application startup and
 * again each time the AuthenticationPrefs key changes. On construction it keeps the default proxy
 * that was already in place, exports it as "SystemWebProxy", and points HttpClient.DefaultProxy at
 * a forwarder that always defers to the current WebRequest.DefaultWebProxy. ApplyProxySettings
 * then installs a WebProxy built from host, port and optional credentials. When host or port is
 * blank, it puts the kept proxy back instead.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.InternetProxy
{
    [Export(typeof(IApplicationStartupListener))]
    [ExportMetadata("order", -100)]
    internal class ProxySettingsApplier : IApplicationStartupListener
    {
        private readonly IPreferenceRepository _preferences;

        [Export("SystemWebProxy")]
        public IWebProxy SystemWebProxy { get; private set; }

        [ImportingConstructor]
        public ProxySettingsApplier(IPreferenceRepository preferences)
        {
            SystemWebProxy = WebRequest.DefaultWebProxy;
            // Only after the line above: WebRequest.DefaultWebProxy, read once, is then no longer
            // taken from HttpClient.DefaultProxy.
            HttpClient.DefaultProxy = new CurrentWebProxy();
            _preferences = preferences;

            _preferences.OnChanged.Where(key => Equals(key, MetadataKeys.AuthenticationPrefs)).Subscribe(key => ApplyProxySettings());
        }

        /// <summary>
        /// Set once a custom proxy has been installed, so a blank preference restores the kept
        /// system proxy only if it was actually replaced.
        /// </summary>
        private bool _needsClearing;
        private void ApplyProxySettings()
        {
            var prefs = _preferences.GetValue(MetadataKeys.AuthenticationPrefs);
            // A blank host or a blank port means no custom proxy at all.
            if (string.IsNullOrWhiteSpace(prefs.ProxyNameOrIp) || string.IsNullOrWhiteSpace(prefs.Port))
            {
                if(_needsClearing) WebRequest.DefaultWebProxy = SystemWebProxy;
                return;
            }
            // Credentials are attached only when both username and password are non-blank;
            // otherwise the proxy is used without credentials.
            ICredentials creds = null;
            if (!string.IsNullOrWhiteSpace(prefs.Username) && !string.IsNullOrWhiteSpace(prefs.Password))
                creds = new NetworkCredential(prefs.Username, prefs.Password);
            try
            {
                WebRequest.DefaultWebProxy = new WebProxy("http://{0}:{1}".FormatWith(prefs.ProxyNameOrIp, prefs.Port), true, new string[0], creds);
                _needsClearing = true;
            }
            catch (UriFormatException)
            {
                // A host and port that don't form a valid URI cause the stored preference to be
                // deleted, and the proxy already in place is kept.
                _preferences.DeleteValue(MetadataKeys.AuthenticationPrefs);
            }
        }

        /// <summary>
        /// HttpClient.DefaultProxy: HttpClient and WCF's HTTP transport read it in place of
        /// WebRequest.DefaultWebProxy, once per handler. Each request asks the default web proxy of
        /// the moment, so a changed preference reaches clients that have already sent requests.
        /// </summary>
        private sealed class CurrentWebProxy : IWebProxy
        {
            public ICredentials Credentials
            {
                get { return WebRequest.DefaultWebProxy?.Credentials; }
                // Assigned credentials are ignored; reads always come from the current default
                // proxy.
                set { }
            }

            public Uri GetProxy(Uri destination)
            {
                return WebRequest.DefaultWebProxy?.GetProxy(destination);
            }

            public bool IsBypassed(Uri host)
            {
                // With no default proxy set, every host counts as bypassed, so requests go direct.
                return WebRequest.DefaultWebProxy?.IsBypassed(host) ?? true;
            }
        }

        /// <summary>
        /// Applies the stored preference once; all the work is synchronous, so an already completed
        /// task is returned.
        /// </summary>
        public Task OnApplicationStartup()
        {
            ApplyProxySettings();
            return System.Threading.Tasks.Task.FromResult(0);
        }
    }
}
