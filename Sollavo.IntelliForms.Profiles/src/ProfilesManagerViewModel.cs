/*
 * View model for a profiles manager with three tabs: individual, business and preparer. Each tab
 * shares one observable collection with a single ProfileLoaderProxy, which fills it from the
 * current profile repository. At startup it subscribes to the resolver's profile repository stream
 * and switches the proxy to each repository that arrives. Filter settings are passed on to every
 * tab, and tab selection notifies the proxy and then any subscribers. It can also make sure a
 * given profile form master and the "_PROFILE" master are both present for the product year,
 * requesting an update when they are not.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using Sollavo.Core.Extensions;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.IntelliForms.Profiles.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms.Masters;
using Unity;
using System.ComponentModel.Composition;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.IntelliForms.Profiles
{
    /// <summary>
    /// Metadata keys, each pairing a name with a default value. Each sort key defaults to a single
    /// ascending column that suits its tab's profile type.
    /// </summary>
    public static class ProfilesManagerMetadataKeys
    {
        public static readonly MetadataKey<List<DataGridSortSettings>> IndividualProfilesSortDescriptionKey =
            new MetadataKey<List<DataGridSortSettings>>("IndividualProfilesSortDescription",
                new List<DataGridSortSettings>
                {
                    new DataGridSortSettings
                    {
                        SortMemberPath = "Profile_IndividualLastName",
                        SortDirection = ListSortDirection.Ascending
                    }
                });

        public static readonly MetadataKey<List<DataGridSortSettings>> BusinessProfilesSortDescriptionKey =
            new MetadataKey<List<DataGridSortSettings>>("BusinessProfilesSortDescription",
                new List<DataGridSortSettings>
                {
                    new DataGridSortSettings
                    {
                        SortMemberPath = "Profile_BusinessName",
                        SortDirection = ListSortDirection.Ascending
                    }
                });

        public static readonly MetadataKey<List<DataGridSortSettings>> PreparerProfilesSortDescriptionKey =
            new MetadataKey<List<DataGridSortSettings>>("PreparerProfilesSortDescription",
                new List<DataGridSortSettings>
                {
                    new DataGridSortSettings
                    {
                        SortMemberPath = "Profile_PreparerLastName",
                        SortDirection = ListSortDirection.Ascending
                    }
                });

        /// <summary>
        /// Defaults to the Individual tab when no stored value exists.
        /// </summary>
        public static readonly MetadataKey<ProfileTypes> ApplyProfileTabSelectedKey =
            new MetadataKey<ProfileTypes>("ApplyProfileTabSelected", ProfileTypes.Individual);
    }

    [Export]
    [Export(typeof(IApplicationStartupListener))]
    [ExportMetadata("order", -101)]
    public class ProfilesManagerViewModel : BaseManagerViewModel, IApplicationStartupListener, IProfilesManagerViewModel, IPluginHost, IDisposable
    {
        #region Fields

        public const string ProfilesManagerPluginContract = "ProfilesManager";
        /// <summary>
        /// Name of the base profile form master. TryUpdateProfileFormsAsync succeeds only when this
        /// master and the requested form are both present.
        /// </summary>
        private const string ProfileForm = "_PROFILE";

        /// <summary>
        /// Keyed by ProfileType through ToDictionary, so two tabs with the same type would throw
        /// during construction.
        /// </summary>
        private readonly Dictionary<ProfileTypes, TabItemViewModel> _profileTabs;
        private TabItemViewModel _selectedTab;
        private readonly IRepositoryResolver _repositoryResolver;

        private readonly IUpdater _updater;
        private readonly IFileBasedMultiYearFormMasterRepository _multiYearFormMasterRepository;
        private readonly IFormAvailableVerifier _formAvailableVerifier;
        private readonly IFormMasterRepository _formMasterRepository;
        private string _filterText;
        private bool _filterEnabled;
        private readonly IPreferenceRepository _preferences;

        /// <summary>
        /// Created as the last step of the constructor, so nothing may call the SelectedProfileTab
        /// setter before that point.
        /// </summary>
        private readonly Subject<ProfilesManagerViewModel> _onSelectedProfileTabChanged;
        private readonly ProfileLoaderProxy _loaderProxy;
        #endregion

        #region Properties

        public override string Title
        {
            get { return "Profiles"; }
            // The empty setter keeps the title fixed at "Profiles" whatever a caller assigns.
            protected set { }
        }

        public override string HelpKeyword
        {
            get { return "Profiles Manager"; }
        }

        public override bool CanClose
        {
            // Together with the null CloseCommand, this leaves the manager with no close action.
            get { return false; }
        }

        public override ICommand CloseCommand
        {
            get { return null; }
        }

        public override bool IsMenuVisible
        {
            get { return true; }
        }

        public override bool IsToolbarVisible
        {
            get { return true; }
        }

        public override string ContractName
        {
            get { return ProfilesManagerPluginContract; }
        }

        public override string AutomationId
        {
            get { return ProfilesManagerPluginContract; }
        }

        public ProfileLoaderProxy ProfileLoaderProxy
        {
            get { return _loaderProxy; }
        }

        public IPreferenceRepository Preferences
        {
            get { return _preferences; }
        }

        public IEnumerable<TabItemViewModel> ProfileTabs
        {
            get { return _profileTabs.Values; }
        }

        public TabItemViewModel SelectedProfileTab
        {
            get { return _selectedTab; }
            // The order is: property notification first, then the proxy refreshes its selected and
            // marked items for the new tab, then subscribers of OnProfileTabChanged receive this
            // view model. Assigning the same tab again does nothing.
            set
            {
                if (_selectedTab == value)
                    return;

                _selectedTab = value;
                OnPropertyChanged("SelectedProfileTab");
                _loaderProxy.OnSelectedProfileChanged();
                _loaderProxy.OnMarkedProfilesChanged();
                _onSelectedProfileTabChanged.OnNext(this);
            }
        }

        /// <summary>
        /// Stays null until the first repository arrives through LoadProfileRepository.
        /// CloseUpdates depends on it being set.
        /// </summary>
        public IFormRepository ProfileRepository { get; private set; }

        [ImportMany(ProfilesManagerPluginContract, typeof(IPlugin))]
        protected ObservableCollection<IPlugin> Plugins { get; private set; }

        public bool FilterEnabled
        {
            get { return _filterEnabled; }
            // Turning the filter off sends null to every tab but keeps _filterText, so turning it
            // back on restores the same text.
            set
            {
                if (_filterEnabled == value)
                    return;

                _filterEnabled = value;
                _profileTabs.Values.ForEach(model => model.OnFilterTextChanged(_filterEnabled ? _filterText : null));
                OnPropertyChanged("FilterEnabled");
            }
        }

        public string FilterText
        {
            get { return _filterText; }
            // Example: changing "" to "Smith" enables filtering, which already pushes "Smith" to
            // the tabs, and the next step pushes it again. Changing "Smith" to "" disables
            // filtering, so the tabs first receive null and then "".
            set
            {
                if (_filterText == value)
                    return;

                _filterText = value;
                FilterEnabled = value != string.Empty;
                _profileTabs.Values.ForEach(model => model.OnFilterTextChanged(_filterText));
                OnPropertyChanged("FilterText");
            }
        }

        /// <summary>
        /// Mark and selection changes come straight from the shared proxy, not from the individual
        /// tabs.
        /// </summary>
        public IObservable<TabItemViewModel> MarkedProfilesChanged { get; private set; }

        public IObservable<TabItemViewModel> SelectedProfileChanged { get; private set; }

        /// <summary>
        /// Built by merging every tab's double-click stream, so one subscription covers all three
        /// tabs.
        /// </summary>
        public IObservable<IFormDescriptor> ProfileDoubleClicked { get; private set; }

        public IObservable<ProfilesManagerViewModel> OnProfileTabChanged
        {
            get { return _onSelectedProfileTabChanged; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The three collections are created here and handed to both the proxy and their tabs, in
        /// the order individual, business, preparer. The proxy therefore fills exactly what each
        /// tab displays. _selectedTab is set directly on the field, so construction raises no
        /// selection notifications.
        /// </summary>
        [ImportingConstructor]
        public ProfilesManagerViewModel(IPreferenceRepository preferences, IUnityContainer container, IRepositoryResolver repositoryResolver,
            IUpdater updater, IFileBasedMultiYearFormMasterRepository multiYearFormMasterRepository, IProfileFormResolver profileFormResolver,
            IMultiYearFormMasterRepository formMasterRepository, IRepositoryLoader repositoryLoader, IFormAvailableVerifier formAvailableVerifier)
            : base(container)
        {
            _preferences = preferences;

            var individualProfiles = new ObservableCollection<IFormDescriptor>();
            var businessProfiles = new ObservableCollection<IFormDescriptor>();
            var preparerProfiles = new ObservableCollection<IFormDescriptor>();
            _loaderProxy = new ProfileLoaderProxy(repositoryLoader, new[] { individualProfiles, businessProfiles, preparerProfiles });

            _profileTabs = new[]
            {
                new TabItemViewModel(ProfileTypes.Individual, preferences, _loaderProxy, individualProfiles) { ShowMarkColumn = true },
                new TabItemViewModel(ProfileTypes.Business, preferences, _loaderProxy, businessProfiles) { ShowMarkColumn = true },
                new TabItemViewModel(ProfileTypes.Preparer, preferences, _loaderProxy, preparerProfiles) { ShowMarkColumn = true }
            }.ToDictionary(model => model.ProfileType, model => model);
            _selectedTab = _profileTabs.Values.FirstOrDefault();

            _repositoryResolver = repositoryResolver;
            _updater = updater;
            _multiYearFormMasterRepository = multiYearFormMasterRepository;
            _formAvailableVerifier = formAvailableVerifier;
            // Form master lookups are tied to the current product year for the life of this
            // instance.
            _formMasterRepository = formMasterRepository.GetRepository(ApplicationConstants.ProductYear);

            Plugins = new ObservableCollection<IPlugin>();
            // Plugins are registered under this host before the menus and toolbars are added.
            InitializePlugins(this, Plugins);

            // The numeric weights 1 to 4 order the top menu entries.
            AddMenuItem(new PluginCommand { Caption = "_Profiles" }, 1d, "TopMenu", "_Profiles");
            AddMenuItem(new PluginCommand { Caption = "_Options" }, 2d, "TopMenu", "_Options");
            AddMenuItem(new PluginCommand { Caption = "_Tools" }, 3d, "TopMenu", "_Tools");
            AddMenuItem(new PluginCommand { Caption = "_Support" }, 4d, "TopMenu", "_Support");
            AddToolbarItem(null, 1d, "default", "profile");
            AddToolbarItem(null, 2d, "default", "app");

            // These are assigned after the proxy and tabs exist because they read streams from
            // them.
            MarkedProfilesChanged = _loaderProxy.MarkedItemsChanged;
            SelectedProfileChanged = _loaderProxy.SelectedItemChanged;
            ProfileDoubleClicked = _profileTabs.Values.Select(t => t.OnItemDoubleClicked).Merge();

            _onSelectedProfileTabChanged = new Subject<ProfilesManagerViewModel>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Repository events are switched off before the proxy closes, so no change notifications
        /// reach it while it shuts down.
        /// </summary>
        public async Task CloseUpdates()
        {
            this.ProfileRepository.EnableRaisingEvents = false;
            await _loaderProxy.CloseUpdates();
        }

        /// <summary>
        /// The property is set before the proxy switches. Events are enabled only after the proxy
        /// has finished changing to the new repository, so none are raised against the old one.
        /// </summary>
        private async Task ChangeProfileRepository(IFormRepository newProfileRepository)
        {
            ProfileRepository = newProfileRepository;
            await _loaderProxy.ChangeRepository(newProfileRepository);

            ProfileRepository.EnableRaisingEvents = true;
        }

        /// <summary>
        /// The fast path returns true when both names already appear among the local master ids.
        /// Otherwise the manifest server's metadata is searched for descriptors matching either
        /// name.
        /// </summary>
        public async virtual Task<bool> TryUpdateProfileFormsAsync(string newProfileFormName)
        {
            using (var currentProfileMasters = _formMasterRepository.MasterIds.Memoize())
            {
                if (currentProfileMasters.Any(masterId => masterId.Name == newProfileFormName) && currentProfileMasters.Any(masterId => masterId.Name == ProfileForm))
                    return true;
            }

            var formMasterRepository = _multiYearFormMasterRepository.GetManifestServer(ApplicationConstants.ProductYear).FormMasterMetadataRepository();

            // Without a metadata repository from the manifest server, no update can be attempted.
            if (formMasterRepository is null)
                return false;

            // This query is deferred, so it is evaluated again by Count, by the projection below
            // and by each consumer of neededVersions.
            var formsInRepo = formMasterRepository.Descriptors
                .Where(d => d.Id.ToString() == newProfileFormName ||
                            d.Id.ToString() == ProfileForm);

            // Example: if only "_PROFILE" is found, the count is 1 and the method returns false.
            // If both names are found, the count is 2 and the update goes ahead.
            if (formsInRepo.Count() < 2)
                return false;

            // Each FormMasterId is built from the descriptor's year, master name, period and form
            // version metadata.
            var neededVersions = formsInRepo
                .Select(form => FormMasterId.Create(
                    form.Metadata.GetValue(FormMasterMetadata.Year).AsInt32,
                    form.Metadata.GetValue(FormMasterMetadata.MasterName).AsString,
                    form.Metadata.GetValue(FormMasterMetadata.Period).AsInt32,
                    form.Metadata.GetValue(FormMasterMetadata.FormVer).AsInt32));

            // The update runs silently: no dialog when nothing is needed, and it closes once done.
            // The result comes from the verifier, not from this call.
            await _updater.UpdateFormMastersAsync(neededVersions, showDialogIfNoUpdateNeeded: false, closeIfCompletedSuccessfully: true);
            // True only when the verifier reports exactly two of the needed versions as available.
            return _formAvailableVerifier.FilterAvailableForms(neededVersions).Count() == 2;
        }
        #endregion

        /// <summary>
        /// Returns a completed task at once. ChangeProfileRepository runs for every repository the
        /// resolver emits, and its task is not awaited here.
        /// </summary>
        public Task LoadProfileRepository()
        {
            _repositoryResolver.ProfileRepository.Subscribe(repo => ChangeProfileRepository(repo));

            return Task.FromResult(0);
        }

        #region IApplicationStartupListener implementation

        /// <summary>
        /// Startup hook that begins listening for the profile repository.
        /// </summary>
        public Task OnApplicationStartup()
        {
            return LoadProfileRepository();
        }

        #endregion
    }
}
