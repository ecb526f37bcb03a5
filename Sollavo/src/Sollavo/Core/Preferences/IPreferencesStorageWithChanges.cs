/*
 * Adds an observable that emits the storage itself when it changes.
 */
using System;

namespace Sollavo.Core.Preferences
{
    public interface IPreferencesStorageWithChanges : IPreferencesStorage
    {
        IObservable<IPreferencesStorage> StorageChanged { get; }
    }
}
