/*
 * Holds the application's preferences as a metadata collection backed by an IPreferencesStorage.
 * Each change reported through OnChanged marks the repository dirty and publishes it on
 * PreferencesUpdated. Load replaces the contents with the stored persistent values, and Save
 * writes only when the repository is dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Diagnostics;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Preferences
{
    public class PreferencesRepository
        : MetadataCollection, IPreferenceRepository
    {
        private readonly IPreferencesStorage _preferencesStorage;
        private readonly Subject<IPreferenceRepository> _onPreferencesUpdated;
        private bool _hasChanges;

        private bool _firstLoad = true;

        public PreferencesRepository(IPreferencesStorage preferencesStorage, IEnumerable<IPreferenceUpdater> preferenceUpdaters)
        {
            _preferencesStorage = preferencesStorage;
            _onPreferencesUpdated = new Subject<IPreferenceRepository>();

            // Updaters receive the repository before the change subscription is made and before
            // the first Load runs.
            preferenceUpdaters.ForEach(u => u.Init(this));

            OnChanged.Subscribe(key =>
            {
                _hasChanges = true;
                _onPreferencesUpdated.OnNext(this);
            });
            Load();
        }

        public IObservable<IPreferenceRepository> PreferencesUpdated
        {
            get { return _onPreferencesUpdated; }
        }

        public void Load()
        {
            // After the first call, Load runs only while unsaved changes exist, and it then
            // replaces them with stored values when storage has any.
            if (!_firstLoad && !_hasChanges)
                return;

            _firstLoad = false;

            var storedData = _preferencesStorage.Load();

            // An empty result, which the JSON storage also returns on any read failure, leaves the
            // current values untouched.
            if (storedData.Any())
            {
                using (SuspendNotifications())
                {
                    // Remove all existing preferences
                    Clear();
                    // Load values from the storage
                    storedData.Where(p => p.Key.IsPersistent)
                        .ForEach(p => this[p.Key] = p.Value);
                }
            }

            // Subscribers are notified after every load that passes the guard, even when storage
            // returned nothing.
            _onPreferencesUpdated.OnNext(this);
        }

        public void Save()
        {
            if (!_hasChanges)
                return;

            _hasChanges = false;
            _preferencesStorage.Save(this);
        }
        
        public override void Dispose()
        {
            _onPreferencesUpdated.Dispose();
            base.Dispose();
        }
    }
}
