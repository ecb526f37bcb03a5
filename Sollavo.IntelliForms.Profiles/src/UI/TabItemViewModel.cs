using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// One tab of the profiles lists: the profiles of one type, as the loader proxy fills them,
    /// narrowed by the filter text, with the selected and the marked profiles and the tab's sort
    /// kept in the preferences.
    /// </summary>
    public class TabItemViewModel : BaseModel
    {
        /// <summary>
        /// Keys kept on each profile descriptor, not in the preferences.
        /// </summary>
        public static readonly MetadataKey<bool> IsMarkedKey = new MetadataKey<bool>("Profile_IsMarked", false, false);
        public static readonly MetadataKey<bool> IsLockedKey = new MetadataKey<bool>("Profile_IsLocked", false, false);
        public static readonly MetadataKey<CompositeDisposable> MetadataChangedSubscriptionKey = new MetadataKey<CompositeDisposable>("Profile_MetadataChangedSubscription", null, false);

        private readonly IPreferenceRepository _preferences;
        private readonly ProfileLoaderProxy _loaderProxy;
        private readonly ObservableCollection<IFormDescriptor> _items;
        private readonly Subject<IFormDescriptor> _itemDoubleClicked = new Subject<IFormDescriptor>();
        private IFormDescriptor _selectedItem;
        private string _filterText;
        private bool _showMarkColumn;

        public TabItemViewModel(ProfileTypes profileType, IPreferenceRepository preferences, ProfileLoaderProxy loaderProxy, ObservableCollection<IFormDescriptor> items)
        {
            ProfileType = profileType;
            _preferences = preferences;
            _loaderProxy = loaderProxy;
            _items = items;
            // This is the collection the loader proxy fills. Every change to it refreshes Items
            // and may drop the selection.
            _items.CollectionChanged += OnItemsCollectionChanged;
        }

        public ProfileTypes ProfileType { get; private set; }

        public string Header
        {
            get { return ProfileType.ToString(); }
        }

        public bool ShowMarkColumn
        {
            get { return _showMarkColumn; }
            set
            {
                _showMarkColumn = value;
                OnPropertyChanged("ShowMarkColumn");
            }
        }

        /// <summary>
        /// Every profile of the tab, whatever the filter.
        /// </summary>
        public ObservableCollection<IFormDescriptor> AllItems
        {
            get { return _items; }
        }

        /// <summary>
        /// The profiles the filter text lets through: those with a search field of their type
        /// that holds the text, in any case. No filter text lets all through.
        /// </summary>
        public IEnumerable<IFormDescriptor> Items
        {
            // A fresh snapshot is built on each read. Bindings reread it when "Items" is raised.
            get { return _items.Where(MatchesFilter).ToList(); }
        }

        public IEnumerable<IFormDescriptor> MarkedItems
        {
            get { return _items.Where(item => item.GetValue(IsMarkedKey)).ToList(); }
        }

        public IFormDescriptor SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value)
                    return;

                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                // The proxy hears every selection change, including a change to null. A tab built
                // without a proxy skips this.
                _loaderProxy?.OnSelectedProfileChanged();
            }
        }

        public string FilterText
        {
            get { return _filterText; }
        }

        public IObservable<IFormDescriptor> OnItemDoubleClicked
        {
            get { return _itemDoubleClicked; }
        }

        /// <summary>
        /// The tab's sort, under its type's key in the preferences.
        /// </summary>
        public List<DataGridSortSettings> SortSettings
        {
            get { return _preferences.GetValue(SortSettingsKey); }
            set
            {
                _preferences.SetValue(SortSettingsKey, value);
                OnPropertyChanged("SortSettings");
            }
        }

        private MetadataKey<List<DataGridSortSettings>> SortSettingsKey
        {
            get
            {
                // Any type other than Business or Preparer, ProfileTypes.All included, shares the
                // individual sort.
                switch (ProfileType)
                {
                    case ProfileTypes.Business:
                        return ProfilesManagerMetadataKeys.BusinessProfilesSortDescriptionKey;
                    case ProfileTypes.Preparer:
                        return ProfilesManagerMetadataKeys.PreparerProfilesSortDescriptionKey;
                    default:
                        return ProfilesManagerMetadataKeys.IndividualProfilesSortDescriptionKey;
                }
            }
        }

        public void OnFilterTextChanged(string filterText)
        {
            _filterText = filterText;
            OnPropertyChanged("FilterText");
            OnPropertyChanged("Items");

            // A selected profile the filter hides is no longer selected.
            if (_selectedItem != null && !MatchesFilter(_selectedItem))
                SelectedItem = null;
        }

        public void ItemDoubleClicked(IFormDescriptor item)
        {
            // A null item is ignored, so no subscriber receives null.
            if (item != null)
                _itemDoubleClicked.OnNext(item);
        }

        private bool MatchesFilter(IFormDescriptor item)
        {
            if (string.IsNullOrEmpty(_filterText))
                return true;

            // A profile without SearchKeys matches no non-empty filter. Only string values are
            // searched, so the filter "smi" matches a search field holding "Smith".
            var searchKeys = new HashSet<string>(item.GetValue(ProfileDescriptor.SearchKeys) ?? Enumerable.Empty<string>());
            return item.Where(pair => searchKeys.Contains(pair.Key.Name))
                       .Select(pair => pair.Value as string)
                       .Any(value => value != null && value.IndexOf(_filterText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Items");

            // A removal or reset that takes the selected profile clears the selection, and the
            // proxy is told of the change.
            if (_selectedItem != null && !_items.Contains(_selectedItem))
                SelectedItem = null;
        }
    }
}
