/*
 * Keeps three tabs of profiles, one per type, that a ProfileLoaderProxy fills from whichever
 * profile repository the resolver publishes, and hands the selected tab's selected profile to the
 * applyProfile callback. The chosen tab is read from and written back to the preferences. The
 * Apply command's enabled state is refreshed whenever the tab or the proxy's selected item
 * changes. Dispose ends both subscriptions and the proxy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// Apply Profile: the profiles of the profile repository in a tab per type, kept current as
    /// the repository changes; Apply hands the selected profile of the selected tab on. The tab
    /// last chosen is kept in the preferences.
    /// </summary>
    public class ApplyProfileDialogViewModel : StandardDialogViewModel, IDisposable
    {
        private readonly IPreferenceRepository _preferences;
        private readonly Action<IFormDescriptor> _applyProfile;
        private readonly ProfileLoaderProxy _loaderProxy;
        private readonly List<TabItemViewModel> _profileTabs;
        private readonly IDisposable _repositorySubscription;
        private readonly IDisposable _selectionSubscription;
        private TabItemViewModel _selectedProfileTab;

        public ApplyProfileDialogViewModel(IRepositoryResolver repositoryResolver, IRepositoryLoader repositoryLoader, IPreferenceRepository preferences, Action<IFormDescriptor> applyProfile)
        {
            _preferences = preferences;
            _applyProfile = applyProfile;

            var individualProfiles = new ObservableCollection<IFormDescriptor>();
            var businessProfiles = new ObservableCollection<IFormDescriptor>();
            var preparerProfiles = new ObservableCollection<IFormDescriptor>();
            // The lists are indexed by profile type, as the loader proxy files the profiles.
            _loaderProxy = new ProfileLoaderProxy(repositoryLoader, new[] { individualProfiles, businessProfiles, preparerProfiles });

            _profileTabs = new List<TabItemViewModel>
            {
                new TabItemViewModel(ProfileTypes.Individual, preferences, _loaderProxy, individualProfiles),
                new TabItemViewModel(ProfileTypes.Business, preferences, _loaderProxy, businessProfiles),
                new TabItemViewModel(ProfileTypes.Preparer, preferences, _loaderProxy, preparerProfiles)
            };

            var savedTab = preferences.GetValue(ProfilesManagerMetadataKeys.ApplyProfileTabSelectedKey);
            // A saved type that matches none of the three tabs falls back to the Individual tab.
            _selectedProfileTab = _profileTabs.FirstOrDefault(tab => tab.ProfileType == savedTab) ?? _profileTabs[0];

            ApplyCommand = new DelegateCommand(Apply, CanApply);
            // CanApply reads the selected tab's SelectedItem, so a change of selection inside the
            // proxy must re-query it or the Apply button keeps its old state.
            _selectionSubscription = _loaderProxy.SelectedItemChanged.Subscribe(_ => ApplyCommand.RaiseCanExecuteChanged());
            _repositorySubscription = repositoryResolver.ProfileRepository.Subscribe(async repository => await _loaderProxy.ChangeRepository(repository));
        }

        public string Title
        {
            get { return "Apply Profile"; }
        }

        public IEnumerable<TabItemViewModel> ProfileTabs
        {
            get { return _profileTabs; }
        }

        public TabItemViewModel SelectedProfileTab
        {
            get { return _selectedProfileTab; }
            set
            {
                // Null and the current tab are ignored, so neither is saved to the preferences nor
                // raises a change.
                if (_selectedProfileTab == value || value == null)
                    return;

                _selectedProfileTab = value;
                // The chosen type is stored at once, so the next dialog opens on this tab.
                _preferences.SetValue(ProfilesManagerMetadataKeys.ApplyProfileTabSelectedKey, value.ProfileType);
                OnPropertyChanged("SelectedProfileTab");
                // The new tab's selection decides CanApply, so the command re-queries it.
                ApplyCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand ApplyCommand { get; private set; }

        private bool CanApply()
        {
            return _selectedProfileTab?.SelectedItem != null;
        }

        private void Apply()
        {
            // The null check covers an Execute that bypasses CanApply; with nothing selected,
            // nothing is applied.
            var selectedProfile = _selectedProfileTab?.SelectedItem;
            if (selectedProfile != null)
                _applyProfile(selectedProfile);
        }

        public void Dispose()
        {
            // The subscriptions end before the proxy is disposed, so no selection or repository
            // notification reaches a disposed proxy.
            _repositorySubscription.Dispose();
            _selectionSubscription.Dispose();
            _loaderProxy.Dispose();
        }
    }
}
