namespace Sollavo.Runtime.Printing.ViewModels
{
    using System;

    using Sollavo.Core.Model;
    using Sollavo.Core.Preferences;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Printing.Preferences;

    /// <summary>The view model for the Preferences general setting flags.</summary>
    public class GeneralSettingsPreferencesViewModel : ViewModelBase
    {
        private PreferenceItem _preference;

        private PrintGeneralSettingsTypes _selectedGeneralSettings;

        /// <summary>
        /// Gets or sets the preference.
        /// </summary>
        /// <value>The preference.</value>
        public PreferenceItem Preference
        {
            get
            {
                return this._preference;
            }

            set
            {
                // Detaches from the old preference before replacing it, so a reset on an item no
                // longer shown cannot overwrite these settings.
                if (this._preference != null)
                {
                    this._preference.ValueReset -= this.PreferenceValueResetHandler;
                }

                this._preference = value;
                // Values are read before the reset handler is attached. The setter chain writes
                // the value straight back to the new preference.
                this.InitializeValues();

                if (this._preference != null)
                {
                    this._preference.ValueReset += this.PreferenceValueResetHandler;
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected general settings.
        /// </summary>
        /// <value>The selected general settings.</value>
        public PrintGeneralSettingsTypes SelectedGeneralSettings
        {
            get
            {
                return this._selectedGeneralSettings;
            }

            set
            {
                // Only a real change is written back to the preference and raised, which keeps
                // writes and notifications from looping.
                if (value != this._selectedGeneralSettings)
                {
                    this._selectedGeneralSettings = value;
                    this.OnPropertyChanged("SelectedGeneralSettings");
                    // Each checkbox is one bit of this value, so any change can alter all of them
                    // and all are raised.
                    this.UpdatePreferenceValue();
                    this.OnPropertyChanged("IsPrintWithoutZeroChecked");
                    this.OnPropertyChanged("IsPrintWatermarkOnClientCopyChecked");
                    this.OnPropertyChanged("IsMaskSensitiveInformationOnClientCopyChecked");
                    this.OnPropertyChanged("IsSuppressSsnWhenPrintingOrganizerChecked");
                    this.OnPropertyChanged("IsPrintSeparatorChecked");
                    this.OnPropertyChanged("IsAutomaticallyClosePrintManagerChecked");
                    this.OnPropertyChanged("IsRememberPrintManagerSelectionsChecked");
                    this.OnPropertyChanged("IsAutoClosePrintProgressChecked");
                    this.OnPropertyChanged("AddPdfBookmarks");
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance [print without zero checked].</summary>
        public bool IsPrintWithoutZeroChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.PrintWithoutZeros);
            }

            set
            {
                // Sets or clears one flag and leaves the others as they are; the same pattern is
                // used by every checkbox property below.
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.PrintWithoutZeros : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.PrintWithoutZeros;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [print watermark on client copy checked].
        /// </summary>
        public bool IsPrintWatermarkOnClientCopyChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.PrintWatermarkOnClientCopy);
            }

            set
            {
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.PrintWatermarkOnClientCopy : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.PrintWatermarkOnClientCopy;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [mask sensitive information on client copy checked].
        /// </summary>
        public bool IsMaskSensitiveInformationOnClientCopyChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.MaskSensitiveInformationOnClientCopy);
            }

            set
            {
                this.SelectedGeneralSettings = value ?
                                                this.SelectedGeneralSettings |
                                                PrintGeneralSettingsTypes.MaskSensitiveInformationOnClientCopy :
                                                this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.MaskSensitiveInformationOnClientCopy;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [suppress SSN when printing organizer checked].
        /// </summary>
        public bool IsSuppressSsnWhenPrintingOrganizerChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.SuppressSsnWhenPrintingOrganizer);
            }

            set
            {
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.SuppressSsnWhenPrintingOrganizer : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.SuppressSsnWhenPrintingOrganizer;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [print separator checked].
        /// </summary>
        public bool IsPrintSeparatorChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.PrintSeparatorForCopies);
            }

            set
            {
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.PrintSeparatorForCopies : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.PrintSeparatorForCopies;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [automatically close print manager checked].
        /// </summary>
        public bool IsAutomaticallyClosePrintManagerChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.AutomaticallyClosePrintManager);
            }

            set
            {
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.AutomaticallyClosePrintManager : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.AutomaticallyClosePrintManager;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [remember print manager selections checked].
        /// </summary>
        public bool IsRememberPrintManagerSelectionsChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.RememberPrintManagerSelections);
            }

            set
            {
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.RememberPrintManagerSelections : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.RememberPrintManagerSelections;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [auto close print progress checked].
        /// </summary>
        public bool IsAutoClosePrintProgressChecked
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.AutoClosePrintProgress);
            }

            set
            {
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.AutoClosePrintProgress : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.AutoClosePrintProgress;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add PDF bookmarks when converting a printed report to PDF
        /// </summary>
        public bool AddPdfBookmarks
        {
            get
            {
                return this.SelectedGeneralSettings.HasFlag(PrintGeneralSettingsTypes.AddPdfBookmarks);
            }
            set
            {
                this.SelectedGeneralSettings = value ? this.SelectedGeneralSettings | PrintGeneralSettingsTypes.AddPdfBookmarks : this.SelectedGeneralSettings & ~PrintGeneralSettingsTypes.AddPdfBookmarks;
            }
        }

        /// <summary>
        /// Gets or sets the view controller.
        /// </summary>
        /// <value>The view controller.</value>
        public GeneralSettingsPreferencesViewController ViewController { get; set; }

        /// <summary>Initializes a new instance of the <see cref="GeneralSettingsPreferencesViewModel" /> class.</summary>
        /// <param name="viewController">The view controller.</param>
        public GeneralSettingsPreferencesViewModel(GeneralSettingsPreferencesViewController viewController)
        {
            this._selectedGeneralSettings = PrintGeneralSettingsTypes.None;
            this.ViewController = viewController;
        }

        /// <summary>
        /// Handler for preference reset events.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="args">Args of event.</param>
        protected virtual void PreferenceValueResetHandler(object sender, EventArgs args)
        {
            this.InitializeValues();
        }

        private void UpdatePreferenceValue()
        {
            if (this.Preference != null)
            {
                // Stored as the int value of the flag set, so a flag's numeric value must not
                // change once saved.
                this.Preference.Value = Variant.Create((int)this._selectedGeneralSettings);
            }
        }

        private void InitializeValues()
        {
            if (this._preference == null)
            {
                return;
            }

            // A null or empty stored value falls back to the default, which is no flags set.
            if (this._preference.Value == null || this._preference.Value.IsEmpty)
            {
                this.SelectedGeneralSettings = GetDefaulGeneralSettings();
            }
            else
            {
                this.SelectedGeneralSettings = (PrintGeneralSettingsTypes)this._preference.Value.AsInt32;
            }

            // A default is filled in only when none exists, so an existing default is never
            // overwritten.
            if (this._preference.DefaultValue == null)
            {
                this._preference.DefaultValue = (int)GetDefaulGeneralSettings();
            }
        }

        private static PrintGeneralSettingsTypes GetDefaulGeneralSettings()
        {
            return PrintGeneralSettingsTypes.None;
        }
    }
}
