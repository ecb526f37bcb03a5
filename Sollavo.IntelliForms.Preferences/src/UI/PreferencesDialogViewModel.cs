/*
 * Builds the view models for a preferences dialog and drives its Apply, OK, Cancel and Reset
 * commands against a preference repository. The constructor resolves the preference items once,
 * filters them, nests them into groups and subgroups, and wires every top-level entry's
 * PropertyChanged so that Apply re-checks whether it can run. OK and Apply first validate every
 * leaf item, including those inside subgroups. They then log and commit the changed entries and
 * save the repository. OK and Cancel push this instance through CloseRequested, and reset and
 * commit also emit usage metrics chosen by each item's data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Preferences.UI;

public class PreferencesDialogViewModel : BaseModel, IDisposable
{
    private readonly ICustomPreferenceEditorFactory _customPreferenceEditorFactory;

    private readonly Lazy<PreferenceItemsResolver>
        _preferenceItemsResolver;

    private readonly Subject<PreferencesDialogViewModel> _closeRequested;
    private IGrouping<string, BasePreferenceViewModel> _selectedGroup;

    public DelegateCommand<object> ApplyButtonCommand { get; private set; }

    public DelegateCommand<object> OkButtonCommand { get; private set; }

    public DelegateCommand<object> CancelButtonCommand { get; private set; }

    public DelegateCommand<object> ResetDefaultsCommand { get; private set; }

    public IEnumerable<IGrouping<string, BasePreferenceViewModel>> Groups { get; private set; }

    public IGrouping<string, BasePreferenceViewModel> SelectedGroup
    {
        get => _selectedGroup;
        set
        {
            _selectedGroup = value;
            OnPropertyChanged(nameof(SelectedGroup));
            // HelpKeyword is derived from the selected group, so bindings to it must be told to
            // refresh whenever the selection changes.
            OnPropertyChanged(nameof(HelpKeyword));
        }
    }

    public IPreferenceRepository Preferences { get; private set; }

    public IObservable<PreferencesDialogViewModel> CloseRequested => _closeRequested;

    public string HelpKeyword => _selectedGroup is not null ? PreferencesHelper.GetHelpKeyword(_selectedGroup.Key) : string.Empty;

    public PreferencesDialogViewModel(ICustomPreferenceEditorFactory customPreferenceEditorFactory,
        IPreferenceRepository preferencesRepository, Lazy<PreferenceItemsResolver> preferenceItemsResolver)
    {
        _closeRequested = new Subject<PreferencesDialogViewModel>();
        _customPreferenceEditorFactory = customPreferenceEditorFactory;
        _preferenceItemsResolver = preferenceItemsResolver;

        Preferences = preferencesRepository;

        // The groups are materialized once so that the handlers, commands and bindings all see the
        // same view model instances. The lambda reads ApplyButtonCommand only when an event fires,
        // after the constructor has assigned it.
        Groups = GetPreferencesByGroup().ToList();
        Groups.SelectMany(g => g)
            .ForEach(p =>
                p.PropertyChanged += (s, e) => ApplyButtonCommand.RaiseCanExecuteChanged());
        OkButtonCommand = new DelegateCommand<object>(HandleOkButtonCommand);
        ApplyButtonCommand = new DelegateCommand<object>(HandleApplyButtonCommand, ApplyCanExecute);
        CancelButtonCommand = new DelegateCommand<object>(HandleCancelButtonCommand);
        ResetDefaultsCommand = new DelegateCommand<object>(HandleResetDefaultsCommand);
    }

    public IEnumerable<IGrouping<string, BasePreferenceViewModel>> GetPreferencesByGroup()
    {
        // Dev-mode preferences appear only when the repository's dev-mode flag is true. Items
        // flagged as hidable dialogs are excluded in every case.
        var devModeEnabled = Preferences.GetValue<bool>(InfrastructureMetadataKeys.DevModeEnabledKey);
        var allPreferences = _preferenceItemsResolver.Value.PreferenceItems
            .Where(p => (devModeEnabled || !p.Metadata.IsDevModePreference) && !p.Metadata.IsHidableDialog)
            .Select(p => new PreferenceItemViewModel(_customPreferenceEditorFactory, p.Metadata, p.Value, Preferences))
            .OfType<BasePreferenceViewModel>().ToList();

        var subgroups = new List<PreferenceSubGroupViewModel>();
        // Items are grouped by Group first and by SubGroup within it. Two groups "A" and "B" that
        // each have a subgroup "X" therefore yield two separate subgroup view models. Items with a
        // blank SubGroup key remain loose entries.
        foreach (var gg in allPreferences
            .GroupBy(g => g.Group)
            .Select(g => g.GroupBy(gg => gg.SubGroup)))
        {
            subgroups.AddRange(gg
                .Where(subGroup => !string.IsNullOrWhiteSpace(subGroup.Key))
                .Select(subGroup => subGroup.OfType<PreferenceItemViewModel>().ToArray())
                .Where(items => items.Any())
                .Select(items => new PreferenceSubGroupViewModel(items, Preferences)));
        }

        // Items that were moved into a subgroup are removed from the flat list so each appears
        // only once. Their subgroup then takes their place as a single entry.
        subgroups.SelectMany(g => g.Items).ToList().ForEach(r => allPreferences.Remove(r));
        allPreferences.AddRange(subgroups);
        // GroupBy keeps the source order within each group, so sorting by Group and then Rank
        // first leaves each group's entries in rank order. The final group order comes from
        // SortPreferenceGroups.
        var groups = allPreferences.OrderBy(i => i.Group)
            .ThenBy(i => i.Rank)
            .GroupBy(g => g.Group)
            .Select(g => g);
        return PreferencesHelper.SortPreferenceGroups(groups);
    }

    private void HandleResetDefaultsCommand(object obj)
    {
        Groups.SelectMany(g => g)
            .ForEach(p =>
            {
                // With onlyIfHasChanges false, a subgroup logs every child item, not just the
                // changed ones.
                LogPreferenceItem(p, false);
                p.Reset();
            });
    }

    private void HandleOkButtonCommand(object obj)
    {
        // The dialog closes only when validation passed and the save ran. On invalid input it
        // stays open.
        if (CommitChangesAndSave()) _closeRequested.OnNext(this);
    }

    private void HandleApplyButtonCommand(object obj)
    {
        CommitChangesAndSave();
    }

    private bool ApplyCanExecute(object obj)
    {
        // Apply is enabled while any top-level entry, item or subgroup, reports a change.
        return Groups.SelectMany(g => g).Any(p => p.HasChanged);
    }

    private void HandleCancelButtonCommand(object obj)
    {
        Groups.SelectMany(g => g).ForEach(p => p.Rollback());
        _closeRequested.OnNext(this);
    }

    /// <summary>
    /// Flattens the entries into leaf items, recursing into subgroups at any depth. Entries that
    /// are neither items nor subgroups yield nothing.
    /// </summary>
    private IEnumerable<PreferenceItemViewModel> GetAll(IEnumerable<BasePreferenceViewModel> items)
    {
        foreach (var item in items)
        {
            if (item is PreferenceItemViewModel oneItem)
                yield return oneItem;

            if (item is not PreferenceSubGroupViewModel subGroup)
                continue;

            var subItems = GetAll(subGroup.Items);
            foreach (var subItem in subItems)
            {
                yield return subItem;
            }
        }
    }

    private bool CommitChangesAndSave()
    {
        // If any single leaf item is invalid, the method returns before anything is committed, and
        // Save is not called.
        if (Groups.SelectMany(GetAll).Any(p => !p.IsValid()))
            return false;

        Groups.SelectMany(g => g)
            .Where(p => p.HasChanged)
            .ForEach(p =>
            {
                // Each changed entry is logged before Commit is called on it, while OriginalValue
                // is still what the composite-type logging compares against.
                LogPreferenceItem(p, true);
                p.Commit();
            });
        Preferences.Save();
        return true;
    }

    /// <summary>
    /// The onlyIfHasChanges filter applies only to a subgroup's children. A plain item is always
    /// logged.
    /// </summary>
    private static void LogPreferenceItem(BasePreferenceViewModel p, bool onlyIfHasChanges)
    {
        if (p is PreferenceItemViewModel item)
            LogPreferenceItem(item);
        if (p is PreferenceSubGroupViewModel subgroup)
            subgroup.Items.Where(pp => !onlyIfHasChanges || pp.HasChanged)
                .ForEach(LogPreferenceItem);
    }

    private static void ConvertEnumToString(Type type, int value, string name)
    {
        // Enum.ToObject maps the integer to its member name. A value with no matching member
        // prints as its number instead.
        var s = Enum.ToObject(type, value).ToString();
        // Creating and disposing the metric object is the whole recording step, which is why the
        // using block is empty.
        using (new PreferencesUsageMetric(name, s))
        {
        }
    }

    /// <summary>
    /// Logs a reference-type value property by property. Only readable and writable properties
    /// count, and a null new value is skipped. When an old value exists, properties whose values
    /// are equal to it are skipped.
    /// </summary>
    private static void LogCompositeTypes<T>(Type type, T newValue, T oldValue)
    {
        if (newValue is null)
            return;

        var props = type.GetProperties();
        foreach (var prop in props)
        {
            if (prop.CanRead is false || prop.CanWrite is false)
            {
                continue;
            }

            var newPropVal = prop.GetValue(newValue, null);
            if (newPropVal is null)
            {
                continue;
            }

            object oldPropVal = null;
            if (oldValue is not null)
            {
                oldPropVal = prop.GetValue(oldValue, null);
                if (newPropVal.Equals(oldPropVal))
                {
                    continue;
                }
            }

            if (prop.PropertyType.IsEnum)
            {
                ConvertEnumToString(prop.PropertyType, Convert.ToInt32(newPropVal), prop.Name);
                continue;
            }

            if (newPropVal is System.Collections.IList list)
            {
                if (oldPropVal is not System.Collections.IList altList)
                    return;

                // Elements are joined with a separator before comparing; a list of 1 and 2 becomes
                // " | 1 | 2". Two lists with the same element strings in the same order compare
                // equal.
                var newElementsSerialized =
                    list.Cast<object>().Aggregate(string.Empty, (current, item) => current + " | " + item);
                var oldElementsSerialized =
                    altList.Cast<object>().Aggregate(string.Empty, (current, item) => current + " | " + item);
                if (newElementsSerialized.Equals(oldElementsSerialized)) return;
                using (new PreferencesUsageMetric(prop.Name, newElementsSerialized))
                {
                }

                continue;
            }

            using (new PreferencesUsageMetric(prop.Name, newPropVal.ToString()))
            {
            }
        }
    }

    private static void LogPreferenceItem(PreferenceItemViewModel p)
    {
        // A descriptor with no data type produces no metric.
        var type = p.Descriptor.DataType;
        if (type is null) return;

        if (type.IsEnum)
        {
            ConvertEnumToString(type, (int)p.Value, p.Descriptor.Name);
        }
        else if (type.IsClass || p.Value is byte[])
        {
            LogCompositeTypes(type, p.Value, p.OriginalValue);
        }
        else
        {
            using (new PreferencesUsageMetric(p.Descriptor.Name, p.Value.ToString()))
            {
            }
        }
    }

    public void Dispose()
    {
        // After disposal the subject no longer accepts OnNext, so OK and Cancel must not run once
        // the dialog has been disposed.
        _closeRequested.Dispose();
    }
}
