/*
 * Remembers a grid's column layout and sort in the user preference repository and restores them.
 * OnInitialized resolves the database and preference services from the service locator and hooks
 * line changes and focus loss. OnLoaded applies stored or default column settings, then the stored
 * sort. After that, line changes and column reorders write the layout under SavePreference,
 * sorting writes field and direction under SortField and SortDirection, and a new items source
 * reapplies the stored sort. The layout and sort handlers return early until the control is
 * loaded, so nothing is written before stored settings are applied.
 */
using Sollavo.Core.Data;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.DataGrid
{
    public class SavingExtendedDataGridControl : ExtendedDataGridControl
    {
        private PreferenceRepository _preferences;
        /// <summary>
        /// True only during ResetColumnSettings, so line changes raised while the defaults are
        /// applied are not saved.
        /// </summary>
        private bool _resetting;
        private IDatabase _database;
        /// <summary>
        /// Null until ApplyColumnSettings runs in OnLoaded; SaveSettings does nothing while it is
        /// null.
        /// </summary>
        private ExtendedDataGridSettingsRepository _settingsRepo;

        /// <summary>
        /// Raised before the grid commits an edit when it loses focus. The args carry the original
        /// source of the focus loss, and a handler that sets Cancel keeps the edit open.
        /// </summary>
        public event EventHandler<CancelEventArgs<object>> LostFocusHandler;

        public SavingExtendedDataGridControl()
        {
        }

        public static readonly DependencyProperty ResourceKeyProperty = DependencyProperty.Register("ResourceKey", typeof(string),
            typeof(SavingExtendedDataGridControl), new UIPropertyMetadata(null));

        public static readonly DependencyProperty SettingsKeyProperty = DependencyProperty.Register("SettingsKey", typeof(string),
            typeof(SavingExtendedDataGridControl), new UIPropertyMetadata(null));

        /// <summary>
        /// The sort properties hold preference keys, not values. The sort field, and the direction
        /// stored as an int, are written to and read from the repository under these keys.
        /// </summary>
        public static readonly DependencyProperty SortFieldProperty = DependencyProperty.Register("SortField", typeof(MetadataKey),
            typeof(SavingExtendedDataGridControl), new UIPropertyMetadata(null));

        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.Register("SortDirection", typeof(MetadataKey),
            typeof(SavingExtendedDataGridControl), new UIPropertyMetadata(null));

        public static readonly DependencyProperty DefaultSortProperty = DependencyProperty.Register("DefaultSort", typeof(SortDescription),
            typeof(SavingExtendedDataGridControl), new UIPropertyMetadata(default(SortDescription)));

        public static readonly DependencyProperty SavePreferenceProperty = DependencyProperty.Register("SavePreference", typeof(MetadataKey),
            typeof(SavingExtendedDataGridControl), new UIPropertyMetadata(null));

        /// <summary>
        /// When true, each saved change is written out at once through Save; otherwise only the
        /// repository's metadata changes.
        /// </summary>
        public static readonly DependencyProperty AutoSaveProperty = DependencyProperty.Register("AutoSave", typeof(bool),
            typeof(SavingExtendedDataGridControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Sort is left out here; it is stored separately and applied with UserSettings.Sort alone.
        /// </summary>
        private const UserSettings DefaultUserSettings = UserSettings.ColumnPosition
            | UserSettings.ColumnVisibility
            | UserSettings.ColumnWidth
            | UserSettings.FixedColumnCount;

        public string ResourceKey
        {
            get { return (string)GetValue(ResourceKeyProperty); }
            set { this.SetValue(ResourceKeyProperty, value); }
        }

        public string SettingsKey
        {
            get { return (string)GetValue(SettingsKeyProperty); }
            set { this.SetValue(SettingsKeyProperty, value); }
        }

        public MetadataKey SortField
        {
            get { return (MetadataKey)GetValue(SortFieldProperty); }
            set { this.SetValue(SortFieldProperty, value); }
        }

        public MetadataKey SortDirection
        {
            get { return (MetadataKey)GetValue(SortDirectionProperty); }
            set { this.SetValue(SortDirectionProperty, value); }
        }

        public SortDescription DefaultSort
        {
            get { return (SortDescription)GetValue(DefaultSortProperty); }
            set { this.SetValue(DefaultSortProperty, value); }
        }

        public MetadataKey SavePreference
        {
            get { return (MetadataKey)GetValue(SavePreferenceProperty); }
            set { this.SetValue(SavePreferenceProperty, value); }
        }

        public bool AutoSave
        {
            get { return (bool)GetValue(AutoSaveProperty); }
            set { this.SetValue(AutoSaveProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            _database = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();
            _preferences = CommonServiceLocator.ServiceLocator.Current.GetInstance<PreferenceRepository>();

            this.LineChanged += OnLineChanged;

            // LostFocus bubbles, so a focus loss inside any cell also commits the pending edit
            // unless a LostFocusHandler cancels.
            this.LostFocus += (s, a) =>
            {
                if (LostFocusHandler != null)
                {
                    var args = new CancelEventArgs<object>(a.OriginalSource);
                    LostFocusHandler(this, args);
                    if (args.Cancel)
                    {
                        return;
                    }
                }
                this.CommitEdit();
            };
        }

        private void OnLineChanged(object sender, EventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }

            if (!_resetting)
            {
                SaveSettings();
            }
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            // base.OnSorting runs first, so any sort direction it sets on the columns is what gets
            // saved.
            base.OnSorting(eventArgs);

            if (!IsLoaded)
            {
                return;
            }

            SaveSortPreference();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            if (!IsLoaded)
            {
                return;
            }

            // Before loading, OnLoaded applies the sort anyway, so skipping here loses nothing.
            LoadSortPreference(false);
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            // Column layout comes before sort: ApplyColumnSettings fills _settingsRepo, and the
            // sort is then applied on its own.
            ApplyColumnSettings(false);
            LoadSortPreference(false);
        }

        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            base.OnColumnReordered(e);

            if (!IsLoaded)
            {
                return;
            }

            SaveSettings();
        }

        protected virtual void SaveSettings()
        {
            if (_settingsRepo == null)
            {
                return;
            }

            // The current layout is put into the repository for the layout flags and serialized.
            // The write is skipped when the stored bytes are equal, so repeated events with no
            // change cause no Save.
            PersistSettings(_settingsRepo, SavingExtendedDataGridControl.DefaultUserSettings);

            byte[] serializedSettings = ExtendedDataGridSettingsRepository.Serialize(_settingsRepo);

            //Only save this if we're saving preferences
            if (SavePreference == null)
            {
                return;
            }

            if (_preferences.Metadata.HasValue(SavePreference))
            {
                if (_preferences.Metadata[SavePreference].AsByteArray.SequenceEqual(serializedSettings))
                {
                    return;
                }
            }

            _preferences.Metadata.SetValue(SavePreference, serializedSettings);

            if (AutoSave)
            {
                _preferences.Save();
            }
        }

        /// <summary>
        /// Returns null when no SavePreference key is set, no value is stored, or the stored value
        /// is empty; the caller then falls back to SettingsKey.
        /// </summary>
        protected virtual ExtendedDataGridSettingsRepository FindSettings()
        {
            if (SavePreference == null)
            {
                return null;
            }

            var metadata = _preferences.Metadata;

            if (!metadata.HasValue(SavePreference))
            {
                return null;
            }

            var prefValue = _preferences.Metadata[SavePreference];
            if (prefValue.IsEmpty)
            {
                return null;
            }

            var values = prefValue.AsByteArray;
            return ExtendedDataGridSettingsRepository.Deserialize(values);
        }

        protected virtual void ApplyColumnSettings(bool forceReset = false)
        {
            DataGridColumnExtensions.SetDataGridSettingKey(this, this.ResourceKey);
            _settingsRepo = FindSettings();

            // Stored settings win unless a reset is forced; in that case the defaults come from
            // deserializing the SettingsKey string.
            if (_settingsRepo == null || forceReset)
            {
                _settingsRepo = ExtendedDataGridSettingsRepository.Deserialize(this.SettingsKey);
            }

            ApplySettings(_settingsRepo, DefaultUserSettings);

            this.ResetScrollToHome();
        }

        public void UpdateSortSettings(bool forceReset = false)
        {
            // Loading and then saving makes the stored sort equal to what was applied. With
            // forceReset, DefaultSort is applied and written back.
            LoadSortPreference(forceReset);
            SaveSortPreference();
        }

        public void ResetColumnSettings()
        {
            // The flag wraps the reset so the LineChanged events it causes do not save the
            // defaults over the stored layout. The reset itself does not save.
            _resetting = true;
            this.ApplyColumnSettings(true);
            _resetting = false;
        }

        protected virtual void SaveSortPreference()
        {
            SortDescription? sortDescription = null;

            // Only the first column with a direction, in Columns order, is saved, so a
            // multi-column sort keeps just its first key. Example: a column with key "Name" sorted
            // descending stores "Name" and 1, since ListSortDirection.Descending is 1.
            IEnumerable<DataGridColumn> sortedColumns = Columns.Where(c => c.SortDirection.HasValue);

            if (sortedColumns.Any())
            {
                DataGridColumn sortedColumn = sortedColumns.First();
                sortDescription = new SortDescription(sortedColumn.GetSettingKey(), sortedColumn.SortDirection.GetValueOrDefault());
            }

            if (sortDescription.HasValue)
            {
                _preferences.Metadata[SortField] = sortDescription.Value.PropertyName;
                _preferences.Metadata[SortDirection] = (int)sortDescription.Value.Direction;
            }
            else
            {
                // With no sorted column, the default sort is stored, so an unsorted grid reloads
                // with DefaultSort.
                _preferences.Metadata[SortField] = DefaultSort.PropertyName;
                _preferences.Metadata[SortDirection] = (int)DefaultSort.Direction;
            }

            if (AutoSave)
            {
                _preferences.Save();
            }
        }

        protected virtual SortDescription GetSortDescription(bool forceReset)
        {
            SortDescription sortDescription;

            string sortField = _preferences.Metadata.GetValue(SortField).AsString;
            // The direction is read even when it ends up unused. An empty or missing field, or
            // forceReset, selects DefaultSort.
            ListSortDirection sortDirection = (ListSortDirection)Enum.ToObject(typeof(ListSortDirection), _preferences.Metadata[SortDirection].AsInt32);

            if (forceReset || string.IsNullOrEmpty(sortField))
            {
                sortDescription = DefaultSort;
            }
            else
            {
                sortDescription = new SortDescription(sortField, sortDirection);
            }

            return sortDescription;
        }

        protected virtual void LoadSortPreference(bool forceReset = false)
        {
            SortDescription sortDescription = GetSortDescription(forceReset);

            // A throwaway repository carries only the sort, under this grid's setting key.
            // Applying it with UserSettings.Sort alone leaves the column layout untouched.
            var settingsRepo = new ExtendedDataGridSettingsRepository(this.ResourceKey);
            settingsRepo.Settings.Add(this.GetSettingKey(), new ExtendedDataGridSettings { Sort = sortDescription });
            ApplySettings(settingsRepo, UserSettings.Sort);
        }
    }
}
