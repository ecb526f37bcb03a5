/*
 * A disposable metadata store for preferences that loads, saves and emits itself when updated.
 */
using System;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IPreferenceRepository : IMetadata, IDisposable
    {
        IObservable<IPreferenceRepository> PreferencesUpdated { get; }

        void Load();
        void Save();
    }
}
