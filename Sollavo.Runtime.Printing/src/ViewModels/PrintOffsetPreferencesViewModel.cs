/*
 * Binds a print-with-offset switch and an offset amount to one string-valued PreferenceItem, using
 * PrintOffsetPreferenceAccessor to parse and format that string. Assigning Preference, or a
 * ValueReset on it, loads both fields; changing either property saves both back together.
 */
using System;
using Sollavo.Core.Model;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Printing.Services;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public class PrintOffsetPreferencesViewModel : ViewModelBase
    {
        private PreferenceItem _preference;
        private bool _printWithOffset;
        private double _offsetValue;

        public PreferenceItem Preference
        {
            get { return _preference; }
            // The new item is subscribed before loading, and its value is then read at once into
            // the two fields.
            set
            {
                if (_preference != null)
                    _preference.ValueReset -= PreferenceValueResetHandler;

                _preference = value;

                if (_preference != null)
                    _preference.ValueReset += PreferenceValueResetHandler;

                LoadPreferenceValue();
            }
        }

        public bool PrintWithOffset
        {
            get { return _printWithOffset; }
            set
            {
                _printWithOffset = value;
                OnPropertyChanged("PrintWithOffset");
                SavePreferenceValue();
            }
        }

        public double OffsetValue
        {
            get { return _offsetValue; }
            set
            {
                _offsetValue = value;
                OnPropertyChanged("OffsetValue");
                SavePreferenceValue();
            }
        }

        #region Event Handlers

        private void PreferenceValueResetHandler(object sender, EventArgs args)
        {
            LoadPreferenceValue();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes the backing fields rather than the properties, so loading does not trigger
        /// SavePreferenceValue and re-store the string it just read. If parsing fails, both fields
        /// keep their current values.
        /// </summary>
        private void LoadPreferenceValue()
        {
            bool printWithOffset;
            double offsetValue;

            if (!PrintOffsetPreferenceAccessor.Parse(_preference.Value.AsString, out printWithOffset, out offsetValue))
                return;

            _printWithOffset = printWithOffset;
            OnPropertyChanged("PrintWithOffset");

            _offsetValue = offsetValue;
            OnPropertyChanged("OffsetValue");
        }

        /// <summary>
        /// Formats both fields together, so each single property change stores the whole pair. A
        /// Preference must be attached before either property is set.
        /// </summary>
        private void SavePreferenceValue()
        {
            _preference.Value = (Variant)PrintOffsetPreferenceAccessor.Format(_printWithOffset, _offsetValue);
        }

        #endregion
    }
}
