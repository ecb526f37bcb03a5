/*
 * Declares read-only and writable contracts for a metadata store whose values are looked up by
 * MetadataKey or by name. The writable form adds setting, deleting, clearing, an observable of
 * changed keys, and a disposable scope that suspends change notifications.
 */
namespace Sollavo.Metadata;

using System;
using System.Reactive.Subjects;
using System.Collections.Generic;

public interface IMetadataReadonly : IEnumerable<KeyValuePair<MetadataKey, object>>
{
    object this[MetadataKey key] { get; }

    object this[string key] { get; }

    T GetValue<T>(MetadataKey<T> key);

    T GetValue<T>(MetadataKey key);

    T GetValue<T>(string key);

    bool HasValue(MetadataKey key);
}

public interface IMetadata : IMetadataReadonly
{
    new object this[MetadataKey key] { get; set; }

    new object this[string key] { get; set; }

    void Clear();

    void SetValue<T>(MetadataKey<T> key, T value);

    void SetValue<T>(MetadataKey key, T value);

    void SetValue<T>(string key, T value);

    void DeleteValue(MetadataKey key);

    IObservable<MetadataKey> OnChanged { get; }

    bool NotificationsSuspended { get; }

    IDisposable SuspendNotifications();
}
