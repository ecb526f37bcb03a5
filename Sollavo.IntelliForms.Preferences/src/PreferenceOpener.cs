/*
 * Opens the modal preferences dialog for a PreferenceItem request. OpenAsync takes the first
 * PreferenceItem, and ShowPreferences records a menu-usage metric, builds the dialog view model
 * from the injected editor factory, repository and item resolver, selects the requested tab, and
 * shows the dialog while the shared opened flag is set.
 */
using System;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Sollavo.Core;
using Sollavo.IntelliForms.Infrastructure.Preferences;
using Sollavo.IntelliForms.Preferences.UI;
using Sollavo.Runtime.Windows;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Sollavo.IntelliForms.Infrastructure;
using System.Linq;

namespace Sollavo.IntelliForms.Preferences
{
    [Export(typeof (IItemOpener))]
    public class PreferenceOpener : IItemOpener
    {
        readonly ICustomPreferenceEditorFactory _customPreferenceEditorFactory;
        private readonly IPreferenceRepository _preferenceRepository;
        readonly Lazy<PreferenceItemsResolver> _preferenceItemsResolver;
        private readonly IPreferenceOpenedVerifier _preferenceOpenedVerifier;

        [ImportingConstructor]
        public PreferenceOpener(ICustomPreferenceEditorFactory customPreferenceEditorFactory,
            IPreferenceRepository preferenceRepository,
            Lazy<PreferenceItemsResolver> preferenceItemsResolver,
            IPreferenceOpenedVerifier preferenceOpenedVerifier)
        {
            _customPreferenceEditorFactory = customPreferenceEditorFactory;
            _preferenceRepository = preferenceRepository;
            _preferenceItemsResolver = preferenceItemsResolver;
            _preferenceOpenedVerifier = preferenceOpenedVerifier;
        }
        
        #region Implementation of IItemOpener

        /// <summary>
        /// The answer depends only on the static element type T and not on the items, so an empty
        /// sequence of PreferenceItem still returns true.
        /// </summary>
        public bool CanOpen<T>(IEnumerable<T> items)
        {
            return typeof(PreferenceItem).IsAssignableFrom(typeof(T));
        }

        public async Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, CancellationToken cancellationToken, 
            params object[] parameters) where TResult : class
        {
            // Only the first PreferenceItem is used; further items and other types are ignored,
            // and with none the call does nothing.
            var item = items.OfType<PreferenceItem>().FirstOrDefault();
            if (item is not null)
            {
                ShowPreferences(item.Source, item.SelectedTabName);
            }
            
            // The method has no await, so it runs to completion, including the blocking
            // ShowDialog, before it returns its always-empty result.
            return [];
        }
  

        #endregion

        void ShowPreferences(string source, string tabToOpen)
        {
            string[] data = source.Split('.');

            // Source is expected as "Contract.Placement": "TaxManager.Menu" gives data[0]
            // "TaxManager" and data[1] "Menu", so the metric is named "Menu - Show Preferences"; a
            // source without a dot has no data[1] and throws here.
            using (new MenuUsageMetric("{0} - Show Preferences".FormatWith(data[1]), data[0]))
            {
                using (var vm = new PreferencesDialogViewModel(_customPreferenceEditorFactory, _preferenceRepository,
                        _preferenceItemsResolver))
                {
                    _preferenceOpenedVerifier.IsPreferenceDialogOpened = true;
                    // Null when no group key equals tabToOpen.
                    vm.SelectedGroup = vm.Groups.FirstOrDefault(g => g.Key == tabToOpen);
                    new PreferencesDialog(vm)
                    {
                        Owner = Application.Current.GetCurrentActiveWindow(),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    }.ShowDialog();
                    _preferenceOpenedVerifier.IsPreferenceDialogOpened = false;
                }
            }
        }
    }
}
