/*
 * Adds Apply Profile and Delete Profile commands to the Tax Manager's top menu, toolbar and
 * context menu, with each entry passing its own source label into a usage metric. Applying goes
 * through a dialog. The chosen profile is applied to every form in the current formset for the
 * current client, once the profile forms are available, and may then propose a new client name.
 * Deleting works on the active record of a row-based sheet: it clears overrides on the CalcSheet
 * cells listed for that record in the form's ProfileCells variable, recalculates, and removes the
 * record. The delete command's enabled state is checked again when the record number changes or a
 * profile is applied or deleted.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Prism.Commands;
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.IO;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.IntelliForms.TaxManager;
using Sollavo.Metadata;
using Sollavo.Runtime;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.Windows;
using static System.FormattableString;
using IForm = Sollavo.Runtime.Structure.Forms.IForm;

namespace Sollavo.IntelliForms.Profiles
{
    [Export("TaxManager", typeof(IPlugin))]
    public class TaxManagerPlugin : IPlugin
    {
        private readonly IPreferenceRepository _preferences;
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly IProfileApplier _profileApplier;
        private readonly IProfileFormResolver _profileFormResolver;
        private readonly ProfilesManagerViewModel _profilesManagerViewModel;
        private readonly IMessagePresenter _messagePresenter;
        private readonly IRepositoryLoader _repositoryLoader;
        private readonly ISafePathExecuter _safePathExecuter;
        /// <summary>
        /// Assigned only in Initialize, and ApplyProfileOnForms and DeleteProfile raise
        /// CanExecuteChanged on it, so those methods depend on Initialize having run first.
        /// </summary>
        public DelegateCommand<string> DeleteProfileCommand { get; private set; }

        [ImportingConstructor]
        public TaxManagerPlugin(IPreferenceRepository preferences, IRepositoryResolver repositoryResolver, IProfileApplier profileApplier, IProfileFormResolver profileFormResolver, ProfilesManagerViewModel profilesManagerViewModel,
            IMessagePresenter messagePresenter, IRepositoryLoader repositoryLoader, ISafePathExecuter safePathExecuter)
        {
            _preferences = preferences;
            _repositoryResolver = repositoryResolver;
            _profileApplier = profileApplier;
            _profileFormResolver = profileFormResolver;
            _profilesManagerViewModel = profilesManagerViewModel;
            _messagePresenter = messagePresenter;
            _repositoryLoader = repositoryLoader;
            _safePathExecuter = safePathExecuter;

        }

        public IDisposable Initialize(IPluginHost host)
        {
            var tm = host.Resolve<TaxManagerViewModel>();
            // One dialog view model is built per Initialize and reused each time the dialog opens;
            // its callback applies the chosen profile against this same tm.
            var applyProfileDialogViewModel = new ApplyProfileDialogViewModel(_repositoryResolver, _repositoryLoader, _preferences, selectedProfile => ApplyProfile(tm, selectedProfile));

            // The CommandParameter of each menu or toolbar entry ("Menu", "Toolbar",
            // "Contextmenu") arrives here as source and becomes part of the metric name.
            DelegateCommand<string> applyProfile = new DelegateCommand<string>(source => ShowApplyProfileDialog(tm, source, applyProfileDialogViewModel));
            DeleteProfileCommand = new DelegateCommand<string>(source => DeleteProfile(tm, source), s => CanDeleteProfile(tm, s));
            host.AddMenuItem(new PluginCommand { Caption = "Apply _Profile...", Command = applyProfile, CommandParameter = "Menu" }, 3, "TopMenu", "_Tools", "Profiles", "Apply _Profile...");
            host.AddMenuItem(new PluginCommand { Caption = "_Delete Profile...", Command = DeleteProfileCommand, CommandParameter = "Menu" }, 3.5, "TopMenu", "_Tools", "Profiles", "_Delete Profile...");
            host.AddToolbarItem(new PluginCommand { Caption = "Apply Profile", ToolTip = "Apply Profile", Command = applyProfile, CommandParameter = "Toolbar" }.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/client_account_template.png"), 3, "default", "operations", "Apply Profile");
            host.AddToolbarItem(new PluginCommand { Caption = "Delete Profile", ToolTip = "Delete Profile", Command = DeleteProfileCommand, CommandParameter = "Toolbar" }.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Profile_delete_32.png"), 3.5, "default", "operations", "Delete Profile");

            // A command with no caption or action is registered at the Profile path, and the next
            // two context menu items are registered beneath that path.
            host.AddMenuItem(new PluginCommand(), 4, "TaxManagerContextMenu", "Profile");
            host.AddMenuItem(new PluginCommand { Caption = "Apply Profile", Command = applyProfile, CommandParameter = "Contextmenu" }, 1, "TaxManagerContextMenu", "Profile", "Apply Profile");
            host.AddMenuItem(new PluginCommand { Caption = "Delete Profile", Command = DeleteProfileCommand, CommandParameter = "Contextmenu" }, 2, "TaxManagerContextMenu", "Profile", "Delete Profile");
            
            // CanDeleteProfile depends on the active record, so a record change must re-evaluate
            // the delete command.
            tm.RecordNumberChanged.Subscribe(model => DeleteProfileCommand.RaiseCanExecuteChanged());
            // The empty disposable means disposing the result unregisters none of the items or the
            // subscription above.
            return System.Reactive.Disposables.Disposable.Empty;
        }

        /// <summary>
        /// Entry point for the dialog callback; the work runs inside _safePathExecuter.DoAsync, and
        /// the context it supplies is not used.
        /// </summary>
        public async void ApplyProfile(TaxManagerViewModel taxManagerViewModel, IFormDescriptor selectedProfile)
        {
            await _safePathExecuter.DoAsync(context => ApplyProfileOnForms(taxManagerViewModel, selectedProfile), false);
        }
         
        public void ShowApplyProfileDialog(TaxManagerViewModel taxManagerVm, string source, ApplyProfileDialogViewModel applyProfileDialogViewModel)
        {
            // Source "Toolbar" gives the metric name "Toolbar - Apply Profile", and a null source
            // gives "Unspecified - Apply Profile"; the metric object is disposed only after the
            // modal dialog closes.
            using (new MenuUsageMetric(Invariant($"{source ?? UsageMetricResources.Unspecified} - Apply Profile"), "TaxManager"))
            {
                ApplyProfileDialog applyProfileDialog = new ApplyProfileDialog(applyProfileDialogViewModel){ Owner = Application.Current.GetCurrentActiveWindow()};
                applyProfileDialog.ShowDialog(); 
            }
        }

        public async Task ApplyProfileOnForms(TaxManagerViewModel taxManagerVm, IFormDescriptor selectedProfile)
        {
            string selectedClient = taxManagerVm.ClientName;
            // Every form is paired with the same client name; the pairs are only enumerated later
            // by the profile applier.
            var selectedClientForms = taxManagerVm.Formset.Forms.Select(f => new Tuple<IForm, string>(f, selectedClient));
            
            // A missing profile or a blank client name ends the call before any profile form is
            // loaded.
            if (selectedProfile == null || selectedClient.IsNullOrWhiteSpace()) return;

            // The profile's type string is mapped to a profile form name, and that form must be
            // brought up to date before the profile can be applied.
            var profileName = _profileFormResolver.GetProfileFormName(selectedProfile.GetValue<string>(ProfileDescriptor.ProfileTypeKey.Name));
            var isProfileFormAvailable = await _profilesManagerViewModel.TryUpdateProfileFormsAsync(profileName);

            if (!isProfileFormAvailable)
            {
                _messagePresenter.ShowMessageBox("Profile forms are currently not available.", "Apply Profile");
                return;
            }

            var wasProfileAppliedOnForms = await _profileApplier.ApplyProfileAsync(selectedProfile, selectedClientForms);
            // The client name, detail items and active edit control are refreshed only when the
            // applier reports success.
            if(!wasProfileAppliedOnForms) return;

            await UpdateClientName(selectedProfile, taxManagerVm);
            taxManagerVm.RefreshDetailItems();
            taxManagerVm.FormsetViewModel.ActiveSheetView.ActiveEditControl.RefreshValue();
            // Applying can change the active record's profile cells, which CanDeleteProfile reads.
            DeleteProfileCommand.RaiseCanExecuteChanged();
        }

        private async Task UpdateClientName(IFormDescriptor selectedProfile, TaxManagerViewModel taxManagerVm)
        {
            var profileType = selectedProfile.GetValue(ProfileDescriptor.ProfileTypeKey);
            
            // Only Individual and Corporation profiles propose a pending client name; Preparer and
            // any other types leave it unchanged.
            if (profileType != ProfileTypes.Individual && profileType != ProfileTypes.Corporation)
            {
                return;
            }
            var profileName = GetSuggestedName(selectedProfile);
            taxManagerVm.TrySetPendingClientName(profileName);
        }
        
        /// <summary>
        /// For a Preparer with first name "Ann" and last name "Lee" the result is "Ann Lee"; types
        /// with no case return an empty string.
        /// </summary>
        private static string GetSuggestedName(IFormDescriptor profileDescriptor)
        {
            switch (profileDescriptor.GetValue<ProfileTypes>(ProfileDescriptor.ProfileTypeKey))
            {
                case ProfileTypes.Individual:
                    return GetSuggestedIndividualName(profileDescriptor);

                case ProfileTypes.Corporation:
                    return profileDescriptor.GetValue<string>(ProfileDescriptor.BusinessNameKey);

                case ProfileTypes.Preparer:
                    return Invariant($"{profileDescriptor.GetValue<string>(ProfileDescriptor.PreparerFirstNameKey)} {profileDescriptor.GetValue<string>(ProfileDescriptor.PreparerLastNameKey)}");
            }

            return string.Empty;
        }

        private static string GetSuggestedIndividualName(IFormDescriptor profileDescriptor)
        {
            string fName = profileDescriptor.GetValue<string>(ProfileDescriptor.IndividualFirstNameKey);
            string lName = profileDescriptor.GetValue<string>(ProfileDescriptor.IndividualLastNameKey);
            string sFName = profileDescriptor.GetValue<string>(ProfileDescriptor.IndividualSpouseFirstNameKey);
            string sLName = profileDescriptor.GetValue<string>(ProfileDescriptor.IndividualSpouseLastNameKey);

            string name;

            // string.Equals compares the last names, either of which may be null.
            if ((string.Equals(lName, sLName) || sLName.IsNullOrWhiteSpace()) && !sFName.IsNullOrWhiteSpace())
            {
                // First "John", last "Smith", spouse "Mary" with last name "Smith" or blank gives
                // "John and Mary Smith".
                name = $"{fName} and {sFName} {lName}";
            }
            else if (string.Equals(lName, sLName) || sLName.IsNullOrWhiteSpace())
            {
                // Reached when the spouse first name is blank and the spouse last name matches or
                // is blank, so "John Smith" is the result.
                name = $"{fName} {lName}";
            }
            else
            {
                // Last names differ: "John Smith and Mary Jones"; with a blank spouse first name
                // this becomes "John Smith and  Jones", which the space collapse turns into "John
                // Smith and Jones".
                name = $"{fName} {lName} and {sFName} {sLName}";
            }

            // return name trimmed to a single space between words
            return Regex.Replace(name, @"\s+", " ", RegexOptions.None, Constants.RegexTimeout);
        }

        private void DeleteProfile(TaxManagerViewModel taxManagerVm, string source)
        {
            using (new MenuUsageMetric(Invariant($"{source ?? UsageMetricResources.Unspecified} - Delete Profile"), "TaxManager"))
            {
                var avm = taxManagerVm.FormsetViewModel.ActiveFormView;
                var profCellsVar = avm.Form.VarSet.GetVariable("ProfileCells");
                var profCellsTracker = new ProfileCellsMultiRecordTracker(profCellsVar);
                // RecordNumber is treated as one-based, so record 3 gives index 2; a sheet that is
                // not row-based yields -1, giving -2, which fails the guard below.
                int activeRecord = CurrentDetailRecord(taxManagerVm.FormsetViewModel.ActiveSheetView) - 1;
                if(activeRecord > -1 && activeRecord < profCellsTracker.NumRecords())
                {
                    var names = profCellsTracker.NamesAt(activeRecord);
                    // Overrides are cleared while the names can still be read at this index,
                    // before RemoveAt drops the record.
                    RestoreFields(avm.Form, names);
                    profCellsTracker.RemoveAt(activeRecord);
                    // The tracker works on a copy of the data, so the changes take effect only
                    // once it is written back into ProfileCells.
                    avm.Form.VarSet.SetVariable("ProfileCells", profCellsTracker.ToRuntimeValue());
                    var applyRecNumVar = avm.Form.VarSet.GetVariable("RcpApplyRecordNum");
                    // When RcpApplyRecordNum holds a positive value, it is overwritten with the
                    // zero-based index of the removed record.
                    if(applyRecNumVar.IsSet && applyRecNumVar.AsInt32 > 0)
                    {
                        avm.Form.VarSet.SetVariable("RcpApplyRecordNum", (RuntimeValue)activeRecord);
                    }

                    taxManagerVm.RefreshDetailItems();
                    DeleteProfileCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// True only when a row-based record is active, its zero-based index is below the
        /// ProfileNum count, and the tracker lists at least one cell name for it. With ProfileNum
        /// empty, only the first record (index 0) qualifies.
        /// </summary>
        private bool CanDeleteProfile(TaxManagerViewModel taxManagerVm, string source)
        {
            int activeRecord = CurrentDetailRecord(taxManagerVm?.FormsetViewModel?.ActiveSheetView) - 1;
            var profSupported = ProfilesSupported(taxManagerVm);
            var avm = taxManagerVm?.FormsetViewModel?.ActiveFormView;
            var profCellsVar = avm?.Form?.VarSet?.GetVariable("ProfileCells");
            // Without an active form or a ProfileCells variable the command stays disabled; the
            // null-conditional chain also covers a null view model.
            if(profCellsVar == null) return false;
            var profCellsTracker = new ProfileCellsMultiRecordTracker(profCellsVar);
            var names = profCellsTracker.NamesAt(activeRecord);
            if(activeRecord >= 0 && activeRecord < profSupported && names.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the sheet's record number only for a SheetViewModel with row-based records; a
        /// null or other sheet gives -1.
        /// </summary>
        private int CurrentDetailRecord(IIfSheetViewModel isvm)
        {
            // This should return the current client index
            // if this is a row-based sheet
            int index = -1;
            var svm = isvm as SheetViewModel;
            if(svm != null && svm.HasRowBasedRecords)
            {
                index = isvm.RecordNumber;
            }
            return index;
        }

        /// <summary>
        /// Reads the ProfileNum cell as the number of supported profile records, defaulting to 1
        /// when the cell is missing or empty.
        /// </summary>
        private int ProfilesSupported(TaxManagerViewModel taxManagerVm)
        {
            var avm = taxManagerVm?.FormsetViewModel?.ActiveFormView;
            var profNumCell = avm?.Form?.GetCellByName("ProfileNum");
            int profNum = 1;
            if(profNumCell != null && !profNumCell.Value.IsEmpty)
            {
                profNum = profNumCell.Value.AsInt32;
            }
            return profNum;
        }

        /// <summary>
        /// Only cells on a sheet named CalcSheet, matched without regard to case, have their
        /// override cleared, and names with no matching cell are skipped. The formset is
        /// recalculated once at the end, even when no cell changed.
        /// </summary>
        private void RestoreFields(IForm form, System.Collections.Generic.IEnumerable<string> names)
        {
            foreach(var nm in names)
            {
                var cell = form.GetCellByName(nm);
                if (cell != null && "CalcSheet".EqualsIgnoreCase(cell.Sheet.Name))
                {
                    cell.ClearOverride();
                }
            }
            form.Formset.Recalculate(false);
        }
   }
}
