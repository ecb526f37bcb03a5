/*
 * Implements the exported IAuthentication service for IntelliConnect. It watches preference
 * changes to the login and proxy settings, collapses each burst of changes into one, and moves it
 * onto the dispatcher scheduler when one exists. It then re-authenticates through
 * DoAuthenticateAsync and raises AuthenticationChanged if the result is authenticated. It also
 * loads product codes through the subscription authorizer, which a config value can override, and
 * derives from them how many states may be authorized. Authorization-info changes are relayed to
 * subscribers through a subject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BlankForms.Authorization;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Preferences;
using Sollavo.IntelliForms.IntelliConnect.Settings;
using Sollavo.IntelliForms.InternetProxy;
using Sollavo.UI.Wpf.UserInput;

namespace Sollavo.IntelliForms.IntelliConnect
{
    [Export(typeof(IAuthentication))]
    public partial class IntelliConnectAuthenticationProvider : IAuthentication
    {
        private readonly IPreferenceRepository _preferences;
        private readonly Subject<object> _authorizationInfoChangedSubject;
        private readonly ISubscriptionResearchLinkAuthorizer _authorizer;
        /// <summary>
        /// PreferencesUpdated compares these two snapshots with the stored preferences and skips
        /// the update only when both are equal to them.
        /// </summary>
        readonly IntelliconnectLoginSettings _lastLoginSettings = new IntelliconnectLoginSettings("empty", "empty", false);
        readonly AuthenticationSettings _lastProxySettings = new AuthenticationSettings("empty", "empty", "empty", "empty");

        [ImportingConstructor]
        public IntelliConnectAuthenticationProvider(IPreferenceRepository preferences, ISubscriptionResearchLinkAuthorizer authorizer)
        {
            _authorizer = authorizer;

            IScheduler scheduler;

            // DispatcherScheduler.Current throws when the constructing thread has no dispatcher,
            // so construction falls back to running notifications inline.
            try
            {
                scheduler = DispatcherScheduler.Current;
            }
            catch (Exception)
            {
                scheduler = Scheduler.Immediate;
            }

            _preferences = preferences;

            // Only the two relevant keys pass the filter. Throttle waits for one quiet second, so
            // several saves in a row trigger a single re-authentication. ObserveOn runs the
            // handler on the chosen scheduler, which matters because it disables the active window
            // and changes the cursor.
            _preferences.OnChanged
                .Where(k => Equals(k, IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey) ||
                            Equals(k, MetadataKeys.AuthenticationPrefs))
                .Throttle(TimeSpan.FromSeconds(1))
                .Delay(TimeSpan.FromTicks(10))
                .ObserveOn(scheduler)
                .Subscribe(_ => PreferencesUpdated());

            // The subject is created after the subscription, but PreferencesUpdated never touches
            // it, so this order does not matter.
            _authorizationInfoChangedSubject = new Subject<object>();
            Products = new List<int>();
        }

        /// <summary>
        /// Returns early when no login settings are stored. The proxy settings are read without
        /// that check.
        /// </summary>
        private async void PreferencesUpdated()
        {
            if (!_preferences.HasValue(IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey))
                return;
            var ic = _preferences.GetValue<IntelliconnectLoginSettings>(IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey);
            var proxySettings = _preferences.GetValue<AuthenticationSettings>(MetadataKeys.AuthenticationPrefs);

            if (_lastLoginSettings.Equals(ic) && _lastProxySettings.Equals(proxySettings))
                return;

            // Both snapshots are set back to their placeholder values before authenticating, so
            // the next comparison runs against placeholders.
            _lastLoginSettings.UserName = "empty";
            _lastLoginSettings.Password = "empty";
            _lastLoginSettings.IpAuthentication = false;

            _lastProxySettings.ProxyNameOrIp = "empty";
            _lastProxySettings.Port = "empty";
            _lastProxySettings.Username = "empty";
            _lastProxySettings.Password = "empty";

            // The active window stays disabled and a wait cursor shows for the whole await. Both
            // are disposed in reverse order once authentication finishes or throws.
            using (new BaseModels.Utils.DisableActiveWindow())
            {
                using (new WaitCursor())
                {
                    await DoAuthenticateAsync(ic, true);
                }
            }

            // Only a successful outcome raises an event here; nothing is raised from this method
            // when authentication fails.
            if (IsAuthenticated)
            {
                FireAuthenticationChanged(new AuthenticationEventArgs() {Status = ELDETEC.Integrations.ResearchAndLearning.ResearchStatus.Ok});
            }
        }

        public event EventHandler<AuthenticationEventArgs> AuthenticationFailed;

        private void FireAuthenticationFailed(AuthenticationEventArgs args)
        {
            AuthenticationFailed?.Invoke(this, args);
        }

        public event EventHandler<AuthenticationEventArgs> AuthenticationChanged;

        private void FireAuthenticationChanged(AuthenticationEventArgs args)
        {
            AuthenticationChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Reads the stored login settings and passes false to DoAuthenticateAsync, whereas the
        /// preference-change path passes true.
        /// </summary>
        public async Task<bool> AuthenticateAsync()
        {
            var ic = _preferences.GetValue<IntelliconnectLoginSettings>(IntelliConnectMetadataKeys.IntelliConnectLoginSettingsKey);
            return await DoAuthenticateAsync(ic, false);
        }

        public bool IsAuthenticated { get; set; }

        public string IpAddress { get; private set; }

        public IList<int> Products { get; private set; }

        /// <summary>
        /// The setter saves the preferences at once, so each assignment is persisted.
        /// </summary>
        public IList<string> AuthorizedStates
        {
            get => _preferences.GetValue(AuthorizationMetadataKeys.InstalledStates);
            set
            {
                _preferences[AuthorizationMetadataKeys.InstalledStates] = value;
                _preferences.Save();
            }
        }

        public bool HasStatePubs => MaximumStatesToAuthorize != 0;

        /// <summary>
        /// Takes the largest per-product limit. For example, {8469, 8486} gives 5, {1234} gives 0,
        /// and an empty or null list gives 0. The empty check also keeps Max from throwing on an
        /// empty sequence.
        /// </summary>
        public int MaximumStatesToAuthorize => Products.IsNullOrEmpty()
            ? 0 : Products.Select(GetMaximumNumberOfStatesToActivate).Max();

        private int GetMaximumNumberOfStatesToActivate(int productCode)
        {
            switch (productCode)
            {
                case 8469:
                case 8477:
                    return 5;

                case 8486:
                case 10427:
                    return 1;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Stores the account number as ClientId before choosing the product list. An
        /// OverrideAuthOnline value such as "8469,8486" becomes [8469, 8486] instead of the
        /// subscriptions. A non-numeric entry makes int.Parse throw a FormatException, which is not
        /// caught here. A ResearchLinkException clears ClientId and is rethrown.
        /// </summary>
        private async Task<IList<int>> LoadProducts()
        {
            try
            {
                var userAttributesAndSubscriptions = await _authorizer.GetUserAttributesAndSubscriptionsAsync();

                _preferences.SetValue(IntelliConnectMetadataKeys.ClientId, userAttributesAndSubscriptions.UserAttributes.AccountNo);

                var overrideFromConfig = CheckOverrideAuthOnline();
                if (!overrideFromConfig.IsNullOrEmpty())
                {
                    var pubs = overrideFromConfig.Split(',');
                    var p = pubs.Select(int.Parse).ToList();
                    return p;
                }

                return userAttributesAndSubscriptions.Subscriptions;
            }
            catch (ELDETEC.Integrations.ResearchAndLearning.ResearchLinkException)
            {
                _preferences.SetValue(IntelliConnectMetadataKeys.ClientId, "");
                throw;
            }
        }

        /// <summary>
        /// Returns an empty string when the appSettings key is absent.
        /// </summary>
        private static string CheckOverrideAuthOnline()
        {
            return !ConfigurationManager.AppSettings.AllKeys.Contains("OverrideAuthOnline") ? ""
                : ConfigurationManager.AppSettings.Get("OverrideAuthOnline");
        }

        public void FireAuthorizationInfoChanged()
        {
            _authorizationInfoChangedSubject.OnNext(null);
        }

        public IObservable<object> AuthorizationInfoChanged => _authorizationInfoChangedSubject.AsObservable();
    }
}
