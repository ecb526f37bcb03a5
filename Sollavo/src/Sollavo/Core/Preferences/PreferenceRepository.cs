using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Preferences
{
    /// <summary>
    /// The application's preferences: metadata loaded from and saved to a preferences storage.
    /// The repository made last is Current. PreferencesUpdated reports a repository after it
    /// loaded, saved or had a value changed; a storage that reports its own changes is read
    /// again when it does.
    /// </summary>
    public class PreferenceRepository : IDisposable
    {
        private static readonly Subject<PreferenceRepository> Updated = new Subject<PreferenceRepository>();

        private readonly IPreferencesStorage _storage;
        private readonly IMetadata _metadata;
        private readonly IObservable<MetadataChangedEventArgs> _metadataChanged;
        private readonly IDisposable _storageSubscription;

        public PreferenceRepository(IPreferencesStorage storage) : this(storage, new DictionaryMetadata())
        {
        }

        public PreferenceRepository(IPreferencesStorage storage, IMetadata metadata)
        {
            _storage = storage;
            _metadata = metadata;
            _metadataChanged = Observable.FromEventPattern<MetadataChangedEventArgs>(
                    h => _metadata.MetadataChanged += h, h => _metadata.MetadataChanged -= h)
                .Select(e => e.EventArgs);
            _metadata.MetadataChanged += OnMetadataChanged;

            var withChanges = storage as IPreferencesStorageWithChanges;
            if (withChanges != null)
                _storageSubscription = withChanges.StorageChanged.Subscribe(_ => Load());

            Current = this;
            Load();
        }

        /// <summary>
        /// The repository in use; null before one is made.
        /// </summary>
        public static PreferenceRepository Current { get; set; }

        public static IObservable<PreferenceRepository> PreferencesUpdated
        {
            get { return Updated; }
        }

        public IMetadata Metadata
        {
            get { return _metadata; }
        }

        public IObservable<MetadataChangedEventArgs> MetadataChanged
        {
            get { return _metadataChanged; }
        }

        /// <summary>
        /// Reads the stored preferences into the metadata; values the storage does not hold stay
        /// as they are.
        /// </summary>
        public void Load()
        {
            if (_storage != null)
                _storage.Load(_metadata);
            Updated.OnNext(this);
        }

        /// <summary>
        /// Writes the values whose keys persist; the others (e.g. dev mode switches) are kept for
        /// this run only.
        /// </summary>
        public void Save()
        {
            if (_storage != null)
                _storage.Save(_metadata.Where(value => value.Key.PersistValue).ToList());
            Updated.OnNext(this);
        }

        private void OnMetadataChanged(object sender, MetadataChangedEventArgs e)
        {
            Updated.OnNext(this);
        }

        public void Dispose()
        {
            _metadata.MetadataChanged -= OnMetadataChanged;
            if (_storageSubscription != null)
                _storageSubscription.Dispose();
            if (Current == this)
                Current = null;
        }
    }
}
