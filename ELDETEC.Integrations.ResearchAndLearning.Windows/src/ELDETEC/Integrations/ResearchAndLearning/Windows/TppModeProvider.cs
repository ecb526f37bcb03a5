/*
 * Works out a TPP mode string. A value pushed by the smart-feature monitor is preferred, and one
 * derived from the licensed products in the installed-programs preference is the fallback. Both
 * values are held as Lazy instances that are replaced when their source changes, so each is
 * computed on its first read after a change. Disposing ends the monitor subscription.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Sollavo.Core.Authorization;
using Sollavo.Core.Preferences;
using Sollavo.Infrastructure.Utilities;
using Sollavo.Brasaren.Updating.SmartFeatures;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public class TppModeProvider : IDisposable, ITppModeProvider
    {
        private readonly ProductCodeLookup _productCodeLookup;
        private readonly PreferenceRepository _preferenceRepository;
        private Lazy<TppMode> _regCodeTppMode;
        /// <summary>
        /// Starts as Default, so the registration-code mode is used until the monitor supplies a
        /// feature.
        /// </summary>
        private Lazy<TppMode> _smartFeatureTppMode = new Lazy<TppMode>(() => TppMode.Default);
        private readonly IDisposable _monitorSubscription;

        public TppModeProvider(PreferenceRepository preferenceRepository, ProductCodeLookup productCodeLookup, ISmartFeaturesMonitor smartFeaturesMonitor)
        {
            _regCodeTppMode = new Lazy<TppMode>(GetRegCodeTppMode);
            _preferenceRepository = preferenceRepository;
            _preferenceRepository.MetadataChanged.Where(p => p.Key == AuthorizationPreferences.InstalledPrograms && p.EventKind == Sollavo.Core.Metadata.MetadataChangeKind.Modify)
                .Subscribe(_ =>
                {
                    // Replacing the Lazy defers the product lookup until the next GetTppMode call
                    // after the installed-programs preference is modified.
                    _regCodeTppMode = new Lazy<TppMode> (GetRegCodeTppMode);
                });
                _productCodeLookup = productCodeLookup;
            _monitorSubscription = smartFeaturesMonitor.MonitorFeature("TPP").Subscribe(f => _smartFeatureTppMode = new Lazy<TppMode> (() => GetSmartFeatureTppMode(f)));
        }

        /// <summary>
        /// Returns Default when the feature has no Mode property, when Mode does not parse as a
        /// TppMode member, or when binding fails; for example, Mode "Full" yields Full.
        /// </summary>
        private static TppMode GetSmartFeatureTppMode(dynamic feature)
        {
            if (!Dynamics.HasProperty(feature, "Mode"))
            {
                return TppMode.Default;
            }

            try
            {
                TppMode mode;
                if (Enum.TryParse(feature.Mode as string, out mode))
                {
                    return mode;
                }
            }
            catch (RuntimeBinderException)
            {

            }

            return TppMode.Default;
        }

        private TppMode GetRegCodeTppMode()
        {
            // Gives Full if any licensed product reports IsTppFull, and Lite otherwise.
            return
                    _productCodeLookup.GetLicensedProducts(_preferenceRepository.Metadata[AuthorizationPreferences.InstalledPrograms])
                        .Any(p => p.IsTppFull()) ? TppMode.Full : TppMode.Lite;
        }

        public string GetTppMode()
        {
            // Default means the smart feature gave no usable mode, so licensing decides.
            if(_smartFeatureTppMode.Value == TppMode.Default)
            {
                return _regCodeTppMode.Value.ToString();
            }

            return _smartFeatureTppMode.ToString();

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _monitorSubscription.Dispose();
            }
        }

        private enum TppMode
        {
            /// <summary>
            /// Marks "no smart-feature value"; GetRegCodeTppMode never produces it.
            /// </summary>
            Default,
            Lite,
            Full,
        }
    }
}
