using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Sollavo.Infrastructure.Taxes;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Profiles.Interfaces;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Windows;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.UI.Wpf.UserInput;

namespace Sollavo.IntelliForms.Profiles
{
    /// <summary>
    /// IProfileApplier
    /// </summary>

    [Export(typeof(IProfileApplier))]
    public class ProfileApplier : IProfileApplier
    {
        private readonly IProfileFormLoader _profileFormLoader;
        private readonly IProfileFormApplier _formProfileApplier;
        private readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;
        private readonly IMultiYearFormMasterRepository _multiYearFormMasterRepository;

        /// <summary>
        /// Replaceable so batch or scripting hosts can supply the selection without opening a WPF
        /// dialog; it defaults to OnGetSelectedForms.
        /// </summary>
        public Func<ProfileTypes, SelectFormDialogViewModel, IEnumerable<SelectableForm<IForm>>> GetSelectedForms { get; set; }

        /// <summary>
        /// Constructor for scripting construction
        /// </summary>
        [ImportingConstructor]
        public ProfileApplier(
            IPreferenceRepository preferences, 
            IProfileFormLoader profileFormLoader, 
            IProfileFormApplier profileFormApplier,
            IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver,
            IMultiYearFormMasterRepository multiYearFormMasterRepository)
        {
            _profileFormLoader = profileFormLoader;
            _formProfileApplier = profileFormApplier;
            _formPropertyResolver = formPropertyResolver;
            _multiYearFormMasterRepository = multiYearFormMasterRepository;
            GetSelectedForms = OnGetSelectedForms;
        }

        /// <summary>
        /// Applies profile to the form(s).  Prompt with a dialog if more than one form is available.
        /// </summary>
        public async Task<bool> ApplyProfileAsync(IFormDescriptor profile, IEnumerable<Tuple<IForm, string>> openedForms)
        {
            // determine year of the opened forms. we assume all opened forms are the same year.
            // this is necessary when this feature is used in the batch/scripting environment
            var firstForm = openedForms.FirstOrDefault();
            // With no opened forms there is nothing to apply, and false is returned.
            if (firstForm == null) return false;
            // The first form sets the year for every form, so forms from other years are checked
            // for hiding against this year's master repository.
            var formYear = firstForm.Item1.MasterId.Year;

            // get repository with form details
            var formMasterRepository = _multiYearFormMasterRepository.GetRepository(formYear);

            //Don't include hidden forms
            var forms = openedForms.Where(f => !f.Item1.IsHidden(formMasterRepository )).ToList();

            // if no available forms, return --- business profile will apply on load of BusinessProfilePrompt form regardless. 
            if (!forms.Any()) return false;

            // Two or more visible forms always lead to the dialog.
            bool bShowDialog = true;

            // determine list of available forms 
            if (((IMetadata)profile).GetValue(ProfileDescriptor.ProfileTypeKey) == ProfileTypes.Business && forms.Count == 1)
            {
                // determine if selected forms allows a Business profile (if not, skip and leave the Business profile processing to occur on load)
                var form = forms.FirstOrDefault();
                // A lone form is applied directly when it can't take a Business profile, leaving
                // that work to the form's own load; the dialog still opens when the form allows
                // it.
                bShowDialog = form == null ? false : ProfileFormApplier.CanApplyBusinessProfileOnForm(form.Item1);
            }
            else if (forms.Count == 1)
            {
                bShowDialog = false;
            }

            // if only a single form or not allow to apply profile to selected forms 
            // then do not display dialog - just apply profile
            if (!bShowDialog)
            {
                // find the form and apply the profile
                var form = forms.FirstOrDefault();
                if (form == null) return false;

                // The wait cursor stays up until the awaited apply has finished, even if it
                // throws.
                using (new WaitCursor())
                {
                    // The single form is applied with AllForms and the profile type's dialog is
                    // never shown.
                    await EnterProfileOnSelectedForms(profile, new Tuple<IForm, ApplyProfileToOptions>[]
                    {
                        Tuple.Create(form.Item1, ApplyProfileToOptions.AllForms)
                    });
                }
                return true;
            }

            // Built lazily; the name, rank and Business flag are worked out only as the dialog
            // model reads the items.
            var selectableItems = forms.Select(f => new SelectableForm<IForm>(f.Item1)
            {
                Name = f.Item1.GetDisplayName(_formPropertyResolver),
                Type = "Form",
                ClientFolder = f.Item2,
                Rank = _formPropertyResolver.ResolveDisplayOrder(f.Item1.MasterId),
                CanApplyBusinessProfileOnForm = CanApplyBusinessProfileOnForm(f.Item1)
            });

            var vm = new SelectFormDialogViewModel(selectableItems);
            // A null result means the dialog was cancelled, so nothing is applied and false is
            // returned.
            IEnumerable<SelectableForm<IForm>> selectedForms = GetSelectedForms(((IMetadata)profile).GetValue(ProfileDescriptor.ProfileTypeKey), vm);
            if (selectedForms == null) return false;

            // find the form and apply the profile
            var formList = selectedForms.Select(f => new Tuple<IForm, ApplyProfileToOptions>(f.Item, f.ApplyProfileToOption));
            using (new WaitCursor())
            {
                await EnterProfileOnSelectedForms(profile, formList);
            }

            // True means the profile was applied, even when the user selected no forms in the
            // dialog.
            return true;
        }

        private async Task EnterProfileOnSelectedForms(IFormDescriptor profile, IEnumerable<Tuple<IForm, ApplyProfileToOptions>> forms)
        {
            // Each return set is applied separately, so forms from different sets never share one
            // ApplyProfileToForms call; the profile form is loaded again for every group.
            var groupedForms = forms.GroupBy(f => f.Item1.Formset).Select(g => g).ToList();
            foreach (var g in groupedForms)
            {
                var formList = g.Select(f => f);
                _formProfileApplier.ApplyProfileToForms(formList, await _profileFormLoader.GetProfileFormFromDescriptor(profile), ((IMetadata)profile)[ProfileDescriptor.ProfileTypeKey].ToString());
            }
        }

        private bool CanApplyBusinessProfileOnForm(IForm form)
        {
            var cell = form.GetCellByName("BusinessProfilePrompt");
            // A form counts as able to take a Business profile only when it has a
            // BusinessProfilePrompt cell whose value is true.
            return cell != null && cell.Value.AsBool;
        }

        /// <summary>
        /// Business profiles get their own dialog; every other type uses the plain form picker.
        /// Both are owned by the active window of the current application.
        /// </summary>
        private static IEnumerable<SelectableForm<IForm>> OnGetSelectedForms(ProfileTypes profileType, SelectFormDialogViewModel vm)
        {
            if (profileType == ProfileTypes.Business)
            {
                var businessProfileDialog = new ApplyBusinessProfileDialog(vm)
                {
                    Owner = WindowExtensions.GetCurrentActiveWindow(Application.Current)
                };

                return businessProfileDialog.ShowDialog();
            }

            var dialog = new SelectFormDialog(vm)
            {
                Owner = WindowExtensions.GetCurrentActiveWindow(Application.Current)
            };

            return dialog.ShowDialog();
        }
    }
}
