/*
 * Holds the mailing slip layout as one flag value that joins an orientation with an alignment, and
 * exposes each flag as a bool property for binding. Setting Preference unhooks the reset event of
 * the old item, loads the layout from the new item's value or the Portrait|Left default, and hooks
 * the new item's reset event so that a reset reloads the layout. Each real change made through
 * SelectedMailingSlipsLayout writes the int form back to the preference and then raises change
 * notices for the four flag properties.
 */
using System;
using Sollavo.Core.Model;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Printing.Preferences;

namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// Implements the View Model used to edit the mailing slips layout preference
    /// (orientation and alignment).
    /// </summary>
    public class MailingSlipsPreferencesViewModel : ViewModelBase
    {
        private PreferenceItem _preference;
        /// <summary>
        /// Starts as Portrait|Left, so the flag properties have a value before any preference is
        /// attached.
        /// </summary>
        private MailingSlipsLayoutTypes _selectedMailingSlipsLayout;

        public MailingSlipsPreferencesViewModel()
        {
            _selectedMailingSlipsLayout = MailingSlipsLayoutTypes.Portrait | MailingSlipsLayoutTypes.Left;
        }

        /// <summary>
        /// Gets or sets the preference.
        /// </summary>
        /// <value>The preference.</value>
        public PreferenceItem Preference
        {
            get { return _preference; }
            set
            {
                if (_preference != null)
                {
                    // Unhooking keeps a preference that has been replaced from reloading this view
                    // model when it is later reset.
                    _preference.ValueReset -= PreferenceValueResetHandler;
                }

                _preference = value;
                // Values are loaded through the SelectedMailingSlipsLayout setter, so a layout
                // that differs from the current one is also written straight back to the new
                // preference.
                InitializeValues();

                if (_preference != null)
                {
                    _preference.ValueReset += PreferenceValueResetHandler;
                }

            }
        }

        public MailingSlipsLayoutTypes SelectedMailingSlipsLayout
        {
            get { return _selectedMailingSlipsLayout; }
            set
            {
                // The equality check skips notices and preference writes when nothing changes, for
                // example when the loaded value equals the current one.
                if (value != _selectedMailingSlipsLayout)
                {
                    _selectedMailingSlipsLayout = value;
                    OnPropertyChanged(nameof(SelectedMailingSlipsLayout));
                    // The preference is updated before the flag notices are raised, so handlers of
                    // those notices see the stored value already changed.
                    UpdatePreferenceValue();
                    OnPropertyChanged(nameof(IsPortraitOrientationChecked));
                    OnPropertyChanged(nameof(IsLandscapeOrientationChecked));
                    OnPropertyChanged(nameof(IsLeftAligned));
                    OnPropertyChanged(nameof(IsCenterAligned));
                }
            }
        }

        public bool IsPortraitOrientationChecked
        {
            get { return _selectedMailingSlipsLayout.HasFlag(MailingSlipsLayoutTypes.Portrait); }
            set
            {
                // Unchecking is ignored; orientation changes only when the other option is
                // checked.
                if (!value)
                    return;

                // Assigning Portrait alone clears Landscape and both alignment bits, and the test
                // on the next line reads that cleared value, so Left is added; for example,
                // Landscape|Center becomes Portrait and then Portrait|Left, with two writes to the
                // preference.
                SelectedMailingSlipsLayout = MailingSlipsLayoutTypes.Portrait;
                SelectedMailingSlipsLayout |= (IsLeftAligned || !IsCenterAligned) ? MailingSlipsLayoutTypes.Left : MailingSlipsLayoutTypes.Center;
            }
        }

        public bool IsLandscapeOrientationChecked
        {
            get
            {
                return _selectedMailingSlipsLayout.HasFlag(MailingSlipsLayoutTypes.Landscape);
            }
            set
            {
                if (!value)
                    return;

                // Replaces the whole value, so any alignment bit is dropped; for example,
                // Portrait|Center becomes Landscape.
                SelectedMailingSlipsLayout = MailingSlipsLayoutTypes.Landscape;
            }
        }

        public bool IsLeftAligned
        {
            get
            {
                return _selectedMailingSlipsLayout.HasFlag(MailingSlipsLayoutTypes.Left);
            }
            set
            {
                // Sets or clears only the Left bit and leaves the orientation and Center
                // untouched; for example, setting true on Portrait|Center gives
                // Portrait|Left|Center.
                SelectedMailingSlipsLayout = value ? (SelectedMailingSlipsLayout | MailingSlipsLayoutTypes.Left) : (SelectedMailingSlipsLayout & ~MailingSlipsLayoutTypes.Left);
            }
        }

        public bool IsCenterAligned
        {
            get
            {
                return _selectedMailingSlipsLayout.HasFlag(MailingSlipsLayoutTypes.Center);
            }
            set
            {
                SelectedMailingSlipsLayout = value ? (SelectedMailingSlipsLayout | MailingSlipsLayoutTypes.Center) : (SelectedMailingSlipsLayout & ~MailingSlipsLayoutTypes.Center);
            }
        }

        protected virtual void PreferenceValueResetHandler(object sender, EventArgs args)
        {
            // Reloads from the preference's reset value, falling back to the default when that
            // value is empty.
            InitializeValues();
        }

        private void UpdatePreferenceValue()
        {
            if (Preference != null)
            {
                // Stored as the enum's int value, the same form InitializeValues reads back
                // through AsInt32.
                Preference.Value = Variant.Create((int)_selectedMailingSlipsLayout);
            }
        }

        private void InitializeValues()
        {
            if (_preference == null)
                return;

            if (_preference.Value == null || _preference.Value.IsEmpty)
                SelectedMailingSlipsLayout = GetDefaultMailingSlipsLayout();
            else
                SelectedMailingSlipsLayout = (MailingSlipsLayoutTypes)_preference.Value.AsInt32;

            // A default is recorded only when the preference has none, and it is stored as an int
            // to match how Value is stored.
            if (_preference.DefaultValue == null)
                _preference.DefaultValue = (int)GetDefaultMailingSlipsLayout();
        }

        private static MailingSlipsLayoutTypes GetDefaultMailingSlipsLayout()
        {
            return MailingSlipsLayoutTypes.Portrait | MailingSlipsLayoutTypes.Left;
        }
    }

}
