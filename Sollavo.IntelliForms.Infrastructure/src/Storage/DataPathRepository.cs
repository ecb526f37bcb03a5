/*
 * Keeps a most-recently-used list of saved-forms folders and a default folder, both persisted as
 * one FormsSavedFormsPathSettings record under a single preference key. The constructor loads both
 * from preferences and subscribes to changes of that key, reloading both and raising
 * PropertyChanged for Items. Store and Remove edit the in-memory list, write the whole record
 * back, and then raise the same notification.
 */
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Linq;

namespace Sollavo.IntelliForms.Infrastructure.Storage;

[Export(typeof(IDataPathRepository))]
public class DataPathRepository : IDataPathRepository, INotifyPropertyChanged
{
    private readonly IPreferenceRepository _preferences;
    private string _defaultDataPath;
    private List<string> _storedPaths;
    private readonly int _maxAllowed;

    private const int DefaultMaxAllowed = 4;

    public event PropertyChangedEventHandler PropertyChanged;

    public IEnumerable<string> Items => _storedPaths.AsEnumerable().WhereNotNull();

    public string DefaultPath => _defaultDataPath;

    [ImportingConstructor]
    public DataPathRepository(IPreferenceRepository preferences)
        : this(preferences, DefaultMaxAllowed) // fallback to default max value
    {

    }

    public DataPathRepository(IPreferenceRepository preferences, int maxAllowed)
    {
        _preferences = preferences;
        // A zero or negative limit falls back to 4.
        _maxAllowed = ((maxAllowed <= 0) ? DefaultMaxAllowed : maxAllowed);

        _defaultDataPath = GetDefaultPath();
        _storedPaths = GetStoredItems().ToList();

        // Only changes to the saved-forms key trigger a reload, and each reload replaces the list
        // instance.
        _preferences
            .OnChanged
            .Where(key => key == InfrastructureMetadataKeys.SavedFormsPathKey)
            .Subscribe(m =>
            {
                _defaultDataPath = GetDefaultPath();
                _storedPaths = GetStoredItems().ToList();
                OnPropertyChanged(nameof(Items));
            });
    }

    public void Store(string item)
    {
        List<string> storedItems = _storedPaths;

        string existingPath = storedItems.FirstOrDefault((string i) => i.Equals(item));
        if (existingPath != null)
        {
            // An existing entry is moved to the front instead of duplicated, e.g. [A,B,C] storing
            // C gives [C,A,B].
            storedItems.RemoveAt(storedItems.IndexOf(existingPath));
            storedItems.Insert(0, existingPath);
        }
        else
        {
            // The last entry, the least recently stored, is dropped only when the count equals the
            // limit exactly; with a limit of 4, [A,B,C,D] storing E gives [E,A,B,C].
            if (storedItems.Count == _maxAllowed)
            {
                string oldestItem = _storedPaths.Last();
                storedItems.Remove(oldestItem);
            }
            storedItems.Insert(0, item);
        }
        SaveStoredItems();
        OnPropertyChanged(nameof(Items));
    }

    public void Remove(string item)
    {
        List<string> storedItems = _storedPaths;
        if (storedItems.Remove(item))
        {
            // If the removed entry was the default, the default becomes the new first entry, or
            // null once the list is empty.
            if (_defaultDataPath == item)
                _defaultDataPath = storedItems.FirstOrDefault();
        }
        // The record is saved and the notification raised even when the item was not found.
        SaveStoredItems();
        OnPropertyChanged(nameof(Items));
    }

    private string GetDefaultPath()
    {
        // Yields an empty string when no record has been saved yet.
        return _preferences.HasValue(InfrastructureMetadataKeys.SavedFormsPathKey)
            ? _preferences
                .GetValue<FormsSavedFormsPathSettings>(InfrastructureMetadataKeys.SavedFormsPathKey)
                .DefaultPath
            : string.Empty;
    }

    private IEnumerable<string> GetStoredItems()
    {
        return _preferences.HasValue(InfrastructureMetadataKeys.SavedFormsPathKey)
            ? _preferences
                .GetValue<FormsSavedFormsPathSettings>(InfrastructureMetadataKeys.SavedFormsPathKey)
                .Paths
            : new List<string>();
    }

    private void SaveStoredItems()
    {
        // The list and the default are always written together as one record.
        FormsSavedFormsPathSettings savedRecord = new(_storedPaths, _defaultDataPath);
        _preferences.SetValue(InfrastructureMetadataKeys.SavedFormsPathKey, savedRecord);
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
