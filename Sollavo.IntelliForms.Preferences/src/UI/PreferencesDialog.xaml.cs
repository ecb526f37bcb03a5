/*
 * Code-behind for a preferences dialog that closes itself when the view model's CloseRequested
 * sequence emits, and disposes both that subscription and the view model once closed. Checkboxes
 * for flag enums carry one enum member as DataContext and the owning preference item as Tag.
 * Checking sets that member's bits in the preference value, unchecking clears them, and each
 * checkbox's Loaded handler keeps IsChecked in step with later Value changes. All three share
 * _ignoreChanges to keep their updates from re-entering each other.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Preferences.UI
{
    public partial class PreferencesDialog : StandardDialog
    {
        private readonly IDisposable _toDispose;
        private readonly PreferencesDialogViewModel _viewModel;
        private bool _ignoreChanges;

        #region Constructor

        public PreferencesDialog(PreferencesDialogViewModel viewModel)
        {
            _viewModel = viewModel;

            // The emitted value is ignored; any emission closes the dialog.
            _toDispose = viewModel.CloseRequested.Subscribe(model => Close());

            // The dialog owns the view model, so both the subscription and the view model are
            // disposed when it closes.
            Closed += (sender, args) =>
            {
                _toDispose.Dispose();
                _viewModel.Dispose();
            };

            DataContext = viewModel;

            InitializeComponent();
        }

        #endregion

        #region Events

        private void FlagEnum_Checked(object sender, RoutedEventArgs e)
        {
            // Setting Value raises PropertyChanged, which updates sibling checkboxes and re-raises
            // Checked or Unchecked; this flag stops that loop.
            if (_ignoreChanges) return;
            _ignoreChanges = true;

            var checkbox = (CheckBox)sender;

            var enumInfo = checkbox.DataContext as EnumInfo;
            var pref = checkbox.Tag as PreferenceItemViewModel;
            if (pref != null && enumInfo != null)
                pref.Value = Enum.ToObject(pref.Descriptor.DataType, (int)pref.Value | (int)enumInfo.Value);

            _ignoreChanges = false;
        }

        private void FlagEnum_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_ignoreChanges) return;
            _ignoreChanges = true;

            var checkbox = (CheckBox)sender;

            var enumInfo = checkbox.DataContext as EnumInfo;
            var pref = checkbox.Tag as PreferenceItemViewModel;
            if (pref != null && enumInfo != null)
                pref.Value = Enum.ToObject(pref.Descriptor.DataType, (int)pref.Value & ~(int)enumInfo.Value);

            _ignoreChanges = false;
        }

        private void FlagEnum_Loaded(object sender, RoutedEventArgs e)
        {
            var checkbox = (CheckBox)sender;

            var enumInfo = checkbox.DataContext as EnumInfo;
            var pref = checkbox.Tag as PreferenceItemViewModel;
            if (pref == null || enumInfo == null) return;

            Action refreshCheckboxValue = () =>
            {
                if (_ignoreChanges) return;
                _ignoreChanges = true;

                var checkboxEnumValue = (int)enumInfo.Value;

                // A checkbox shows checked only when all of its flag's bits are set, e.g. Value 6
                // with flag 4 is checked but with flag 5 is not.
                checkbox.IsChecked = ((int)pref.Value & checkboxEnumValue) == checkboxEnumValue;

                _ignoreChanges = false;
            };

            // Re-syncs on every later Value change, such as a sibling checkbox editing the same
            // preference.
            pref.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName.Equals("Value"))
                    refreshCheckboxValue();
            };

            // Sets the initial checked state from the current value.
            refreshCheckboxValue();
        }

        private void PreferencesDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no selected group, nothing gets focus.
            if (_viewModel.SelectedGroup != null)
            {
                // An empty group yields null, so nothing is focused.
                var firstItem = _viewModel.SelectedGroup.FirstOrDefault();
                if (firstItem != null)
                    firstItem.GiveFocus();
            }
        }

        #endregion
    }
}
