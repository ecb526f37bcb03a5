/*
 * Shows a combined letter-type flag set as nine checkboxes, three letter kinds for each of the
 * filing, client and preparer groups, and keeps it in step with a PreferenceItem. The constructor
 * seeds the flags from repository metadata. Assigning Preference then reloads them from the item's
 * value, or from the filing defaults when that value is null or empty. Every change to the flags
 * goes through LetterType, whether it comes from a checkbox or is set directly. LetterType writes
 * the integer form back to the preference and notifies every checkbox binding, and a ValueReset on
 * the preference reloads the flags.
 */
using System;
using System.ComponentModel.Composition;
using Sollavo.Core.Model;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.Preferences;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public class PrintLettersPreferencesViewModel : ViewModelBase
    {
        /// <summary>
        /// The nine checkbox properties are derived from this one flag set, so it is the only state
        /// they share.
        /// </summary>
        private LetterTypes _letterType;
        private PreferenceItem _preference;
        private readonly PreferenceRepository _preferenceRepository;

        [ImportingConstructor]
        public PrintLettersPreferencesViewModel(PreferenceRepository repository)
        {
            _preferenceRepository = repository;
            
            // No Preference is attached yet, so UpdatePreferenceValue skips the write and this
            // starting value is only held locally until Preference is assigned.
            LetterType =
                (LetterTypes)
                _preferenceRepository.Metadata[UserPrintingPreferences.PrintLettersOptions].AsInt32;
        }

        public PreferenceItem Preference
        {
            get { return _preference; }
            // The handler is detached from the previous item before the new one is attached, so a
            // reset on an item no longer in use cannot overwrite the flags. InitializeValues reads
            // the new item's Value and DefaultValue directly.
            set
            {
                if (_preference != null)
                    _preference.ValueReset -= PreferenceValueResetHandler;

                _preference = value;
                InitializeValues();

                if (_preference != null)
                    _preference.ValueReset += PreferenceValueResetHandler;
            }
        }

        public LetterTypes LetterType
        {
            get { return _letterType; }
            // Setting the flags also stores them into Preference.Value. Change notifications are
            // then raised for all nine checkboxes, since any of them may have flipped.
            set
            {
                _letterType = value;
                OnPropertyChanged("LetterType");
                UpdatePreferenceValue();

                OnPropertyChanged("IsFilingClientLetterChecked");
                OnPropertyChanged("IsFilingCoverSheetsChecked");
                OnPropertyChanged("IsFilingVoucherLetterChecked");

                OnPropertyChanged("IsClientClientLetterChecked");
                OnPropertyChanged("IsClientCoverSheetsChecked");
                OnPropertyChanged("IsClientVoucherLetterChecked");

                OnPropertyChanged("IsPreparerClientLetterChecked");
                OnPropertyChanged("IsPreparerCoverSheetsChecked");
                OnPropertyChanged("IsPreparerVoucherLetterChecked");
            }
        }

        public bool IsFilingClientLetterChecked
        {
            // Checked when every bit of FilingClientLetter is present in LetterType; the other
            // eight getters follow the same pattern with their own flag.
            get { return LetterType.HasFlag(LetterTypes.FilingClientLetter); }
            set
            {
                // Goes through UpdateLetterType, so the change lands in LetterType and therefore
                // in the preference, not in a separate field.
                UpdateLetterType(LetterTypes.FilingClientLetter, value);
                OnPropertyChanged("IsFilingClientLetterChecked");
            }
        }

        public bool IsFilingCoverSheetsChecked
        {
            get { return LetterType.HasFlag(LetterTypes.FilingCoverSheets); }
            set
            {
                UpdateLetterType(LetterTypes.FilingCoverSheets, value);
                OnPropertyChanged("IsFilingCoverSheetsChecked");
            }
        }

        public bool IsFilingVoucherLetterChecked
        {
            get { return LetterType.HasFlag(LetterTypes.FilingVoucherLetter); }
            set
            {
                UpdateLetterType(LetterTypes.FilingVoucherLetter, value);
                OnPropertyChanged("IsFilingVoucherLetterChecked");
            }
        }

        public bool IsClientClientLetterChecked
        {
            get { return LetterType.HasFlag(LetterTypes.ClientClientLetter); }
            set
            {
                UpdateLetterType(LetterTypes.ClientClientLetter, value);
                OnPropertyChanged("IsClientClientLetterChecked");
            }
        }

        public bool IsClientCoverSheetsChecked
        {
            get { return LetterType.HasFlag(LetterTypes.ClientCoverSheets); }
            set
            {
                UpdateLetterType(LetterTypes.ClientCoverSheets, value);
                OnPropertyChanged("IsClientCoverSheetsChecked");
            }
        }

        public bool IsClientVoucherLetterChecked
        {
            get { return LetterType.HasFlag(LetterTypes.ClientVoucherLetter); }
            set
            {
                UpdateLetterType(LetterTypes.ClientVoucherLetter, value);
                OnPropertyChanged("IsClientVoucherLetterChecked");
            }
        }

        public bool IsPreparerClientLetterChecked
        {
            get { return LetterType.HasFlag(LetterTypes.PreparerClientLetter); }
            set
            {
                UpdateLetterType(LetterTypes.PreparerClientLetter, value);
                OnPropertyChanged("IsPreparerClientLetterChecked");
            }
        }

        public bool IsPreparerCoverSheetsChecked
        {
            get { return LetterType.HasFlag(LetterTypes.PreparerCoverSheets); }
            set
            {
                UpdateLetterType(LetterTypes.PreparerCoverSheets, value);
                OnPropertyChanged("IsPreparerCoverSheetsChecked");
            }
        }

        public bool IsPreparerVoucherLetterChecked
        {
            get { return LetterType.HasFlag(LetterTypes.PreparerVoucherLetter); }
            set
            {
                UpdateLetterType(LetterTypes.PreparerVoucherLetter, value);
                OnPropertyChanged("IsPreparerVoucherLetterChecked");
            }
        }

        #region Event Handlers

        /// <summary>
        /// Virtual so a derived view model can change how a reset is handled; by default the flags
        /// are reloaded from the item's reset value.
        /// </summary>
        protected virtual void PreferenceValueResetHandler(object sender, EventArgs args)
        {
            InitializeValues();
        }

        #endregion

        #region Preference Methods

        /// <summary>
        /// The default selection holds the three filing-group letters and no client or preparer
        /// letters.
        /// </summary>
        public LetterTypes GetFilingDefaultLetters()
        {
            return LetterTypes.FilingClientLetter
                   | LetterTypes.FilingCoverSheets
                   | LetterTypes.FilingVoucherLetter;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The flags are stored as an Int32 Variant. The write is skipped while no Preference is
        /// attached, as during construction.
        /// </summary>
        private void UpdatePreferenceValue()
        {
            if (Preference != null)
                Preference.Value = Core.Values.Variant.Create((int)_letterType);
        }

        /// <summary>
        /// Uses the stored flags when the item has a non-empty value, otherwise the filing
        /// defaults. Because it assigns through LetterType, loading also writes the chosen value
        /// back, so an empty value becomes the defaults in the item. DefaultValue is filled with
        /// the filing defaults only when it is null; any existing default is left as it is.
        /// </summary>
        private void InitializeValues()
        {
            if (_preference.Value == null ||
                _preference.Value.IsEmpty)
                LetterType = GetFilingDefaultLetters();
            else
                LetterType = (LetterTypes)_preference.Value.AsInt32;

            // initialize default value
            if (_preference.DefaultValue == null)
                _preference.DefaultValue = (int) GetFilingDefaultLetters();
        }

        /// <summary>
        /// Adds or clears one flag without touching the others. With LetterType =
        /// FilingClientLetter | FilingCoverSheets, passing FilingCoverSheets and false leaves
        /// FilingClientLetter. Passing ClientCoverSheets and true gives all three.
        /// </summary>
        private void UpdateLetterType(LetterTypes letterType, bool add)
        {
            LetterType = add ?
                LetterType | letterType :
                LetterType & ~letterType;
        }

        #endregion
    }
}
