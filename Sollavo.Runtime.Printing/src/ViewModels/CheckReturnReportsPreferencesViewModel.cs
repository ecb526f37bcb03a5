/*
 * Keeps a set of check-return report options, stored in a preference item as an integer, in sync
 * with a row of checkbox properties. Assigning Preference reads the stored integer into the flag
 * field, and it re-reads it whenever the item raises ValueReset. Each checkbox setter sets or
 * clears one flag through SelectedReportTypes. That setter raises change notifications for every
 * checkbox and writes the whole flag set back to the preference. A null or empty stored value maps
 * to the default set, which is None.
 */
using Sollavo.Core.Model;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Printing.Models;
using System;

namespace Sollavo.Runtime.Printing.ViewModels
{
   public class CheckReturnReportsPreferencesViewModel : ViewModelBase
   {
      /// <summary>
      /// The preference item being edited; this view model subscribes to its ValueReset event only
      /// while the item is assigned.
      /// </summary>
      private PreferenceItem _preference;
      /// <summary>
      /// Holds the current flags; the checkbox getters read it directly, and the preference only
      /// gets it back through UpdatePreferenceValue.
      /// </summary>
      private ReturnReportsType _selectedReportsTypes;

      public PreferenceItem Preference
      {
         get
         {
            return _preference;
         }
         set
         {
            // Detaching from the old item first keeps a replaced item's resets from
            // re-initializing this view model. Reassigning the same item detaches and then
            // re-attaches, so the handler is never attached twice.
            if (_preference != null)
            {
               _preference.ValueReset -= PreferenceValueResetHandler;
            }

            _preference = value;
            // Loading runs before the new item is subscribed and is skipped when value is null, so
            // the current flags are kept in that case.
            InitializeValues();

            if (_preference != null)
            {
               _preference.ValueReset += PreferenceValueResetHandler;
            }
         }
      }

      public ReturnReportsType SelectedReportTypes
      {
         get
         {
            return _selectedReportsTypes;
         }
         set
         {
            // Assigning the current value is a no-op, so no notifications are raised and nothing
            // is written back.
            if (value != _selectedReportsTypes)
            {
               _selectedReportsTypes = value;
               OnPropertyChanged(nameof(SelectedReportTypes));
               OnPropertyChanged(nameof(IsSkipReportsIfNoErrorsChecked));
               OnPropertyChanged(nameof(IsReportErrorsChecked));
               OnPropertyChanged(nameof(IsReportWarningsChecked));
               OnPropertyChanged(nameof(IsReportInformationalChecked));
               OnPropertyChanged(nameof(IsReportEfileChecked));
               OnPropertyChanged(nameof(IsReportEstimatesChecked));
               OnPropertyChanged(nameof(IsReportOverridesChecked));
               OnPropertyChanged(nameof(IsReportFieldNotesChecked));
               // Any real change, including one made while loading, writes the full flag set back
               // as an int. For example, unchecking ReportErrors from ReportErrors |
               // ReportWarnings leaves ReportWarnings, and the int value of ReportWarnings is then
               // stored.
               UpdatePreferenceValue();
            }
         }
      }

      public bool IsSkipReportsIfNoErrorsChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.SkipReportsIfNoErrors);
         }
         set
         {
            // Setting true ORs the flag in, and setting false masks it out. Each later checkbox
            // property follows the same pattern with its own flag.
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.SkipReportsIfNoErrors
               : SelectedReportTypes & ~ReturnReportsType.SkipReportsIfNoErrors;
            // Raised here as well, since the SelectedReportTypes setter notifies only on a real change.
            OnPropertyChanged(nameof(IsSkipReportsIfNoErrorsChecked));
         }
      }

      public bool IsReportErrorsChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.ReportErrors);
         }
         set
         {
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.ReportErrors
               : SelectedReportTypes & ~ReturnReportsType.ReportErrors;
            OnPropertyChanged(nameof(IsReportErrorsChecked));
         }
      }

      public bool IsReportWarningsChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.ReportWarnings);
         }
         set
         {
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.ReportWarnings
               : SelectedReportTypes & ~ReturnReportsType.ReportWarnings;
            OnPropertyChanged(nameof(IsReportWarningsChecked));
         }
      }

      public bool IsReportInformationalChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.ReportInformational);
         }
         set
         {
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.ReportInformational
               : SelectedReportTypes & ~ReturnReportsType.ReportInformational;
            OnPropertyChanged(nameof(IsReportInformationalChecked));
         }
      }

      public bool IsReportEfileChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.ReportEFile);
         }
         set
         {
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.ReportEFile
               : SelectedReportTypes & ~ReturnReportsType.ReportEFile;
            OnPropertyChanged(nameof(IsReportEfileChecked));
         }
      }

      public bool IsReportEstimatesChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.ReportEstimates);
         }
         set
         {
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.ReportEstimates
               : SelectedReportTypes & ~ReturnReportsType.ReportEstimates;
            OnPropertyChanged(nameof(IsReportEstimatesChecked));
         }
      }

      public bool IsReportOverridesChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.ReportOverrides);
         }
         set
         {
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.ReportOverrides
               : SelectedReportTypes & ~ReturnReportsType.ReportOverrides;
            OnPropertyChanged(nameof(IsReportOverridesChecked));
         }
      }

      public bool IsReportFieldNotesChecked
      {
         get
         {
            return _selectedReportsTypes.HasFlag(ReturnReportsType.ReportFieldNotes);
         }
         set
         {
            SelectedReportTypes = value
               ? SelectedReportTypes | ReturnReportsType.ReportFieldNotes
               : SelectedReportTypes & ~ReturnReportsType.ReportFieldNotes;
            OnPropertyChanged(nameof(IsReportFieldNotesChecked));
         }
      }

      /// <summary>
      /// Kept as it was passed to the constructor; nothing in this class reads it.
      /// </summary>
      public CheckReturnReportsPreferencesViewController ViewController
      {
         get; set;
      }

      public CheckReturnReportsPreferencesViewModel(CheckReturnReportsPreferencesViewController viewController)
      {
         ViewController = viewController;
         // Because the start value equals the default, loading a null or empty preference finds no
         // change and writes nothing back.
         _selectedReportsTypes = ReturnReportsType.None;
      }

      /// <summary>
      /// Protected and virtual, so a derived view model can change how a reset is handled; by
      /// default it reloads from the item.
      /// </summary>
      protected virtual void PreferenceValueResetHandler(object sender, EventArgs args)
      {
         InitializeValues();
      }

      private void UpdatePreferenceValue()
      {
         // With no item assigned, checkbox changes stay local to this view model.
         if (Preference != null)
         {
            Preference.Value = Variant.Create((int)_selectedReportsTypes);
         }
      }

      private void InitializeValues()
      {
         if (_preference == null)
         {
            return;
         }

         // An item that holds nothing falls back to the default flags rather than reading AsInt32.
         if ((_preference.Value == null) || _preference.Value.IsEmpty)
         {
            SelectedReportTypes = GetDefaultReportTypes();
         }
         else
         {
            // The stored integer is cast to the enum as is; no bits are masked, so unknown bits
            // are kept.
            SelectedReportTypes = (ReturnReportsType)_preference.Value.AsInt32;
         }

         // The default is only filled in when the item has none, so an existing default is never
         // overwritten.
         if (_preference.DefaultValue == null)
         {
            _preference.DefaultValue = (int)GetDefaultReportTypes();
         }
      }

      /// <summary>
      /// Shared by the empty-value fallback and the DefaultValue initialization, so changing it
      /// changes both.
      /// </summary>
      private static ReturnReportsType GetDefaultReportTypes()
      {
         return ReturnReportsType.None;
      }
   }
}
