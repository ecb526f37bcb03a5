/*
 * Saves modified forms of a formset to their stored files, updating each file's descriptor entries
 * alongside the form data. Uncompleted forms are all saved at once without asking. Completed forms
 * first go through a confirmation dialog: a single-form one when exactly one is modified, and a
 * selection dialog when there are more. Both dialogs are reached through settable delegate
 * properties that default to WPF dialogs, so they can be swapped. A cancel ends in
 * TaskCanceledException, while don't-save-and-close returns false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sollavo.Core.Values;
using Sollavo.Infrastructure.Taxes;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.Windows;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.TaxManager.Processors
{
    [Export(typeof(IFormsSavingProcessor))]
    public class FormsSavingProcessor : IFormsSavingProcessor
    {
        private readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;

        /// <summary>
        /// Set to OnShowSaveCompleteFormDialog by the constructor; TrySaveCompletedFormsAsync calls
        /// it only when a single form is modified.
        /// </summary>
        public Func<SaveCompleteFormViewModel, SaveCompleteFormResult> ShowSaveCompleteFormDialog { get; set; }
        public Func<IFormset, ICollection<KeyValuePair<FormKey, IAsyncStoredForm>>, Tuple<SaveCompleteFormResult, IEnumerable<SelectableForm>>> ShowSaveMultipleCompleteFormsDialog { get; set; }

        [ImportingConstructor]
        public FormsSavingProcessor(IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver)
        {
            _formPropertyResolver = formPropertyResolver;
            ShowSaveCompleteFormDialog = OnShowSaveCompleteFormDialog;
            ShowSaveMultipleCompleteFormsDialog = OnShowSaveMultipleCompleteFormsDialog;
        }

        public async Task SaveUncompletedFormsAsync(IFormset formset, IEnumerable<KeyValuePair<FormKey, IAsyncStoredForm>> uncompleteStoredFormsModified)
        {
            // Saves start together and WhenAll faults if any of them fails; passing false makes
            // each save reset CompleteWasSet.
            await Task.WhenAll(uncompleteStoredFormsModified.Select(async pair => { await SaveFormDataAsync(formset, pair.Key, pair.Value, false); }));
        }

        public async Task<bool> TrySaveCompletedFormsAsync(IFormset formset, ICollection<KeyValuePair<FormKey, IAsyncStoredForm>> completeStoredFormsModified)
        {
            // With exactly one form, a dialog value other than the three handled falls through;
            // the multi-form test then fails for one item, and the method returns true without
            // saving.
            if(completeStoredFormsModified.Count == 1)
            {
                var completedStoredForm = completeStoredFormsModified.FirstOrDefault();
                var formName = formset.Forms.FirstOrDefault(t => t.Id == completedStoredForm.Key).GetDisplayName(_formPropertyResolver);
                var saveCompleteVm = new SaveCompleteFormViewModel(formName);
                var dialogResult = ShowSaveCompleteFormDialog(saveCompleteVm);

                if(dialogResult == SaveCompleteFormResult.Save)
                {
                    await SaveFormDataAsync(formset, completedStoredForm.Key, completedStoredForm.Value, true);
                    return true;
                }
                if(dialogResult == SaveCompleteFormResult.DontSaveAndClose) return false;
                if(dialogResult == SaveCompleteFormResult.Cancel) throw new TaskCanceledException("Canceled saving client");
            }

            // True for two or more items; an empty collection skips both branches and returns
            // true.
            if(completeStoredFormsModified.Skip(1).Any())
            {
                var result = ShowSaveMultipleCompleteFormsDialog(formset, completeStoredFormsModified);

                if(result.Item1 == SaveCompleteFormResult.DontSaveAndClose) return false;

                // Memoized because the selection is read by Any and again for each stored form in
                // the filter below.
                var selectedForms = result.Item2.Memoize();
                // An empty selection counts as cancel, whatever option the dialog reported.
                if(!selectedForms.Any()) throw new TaskCanceledException("Canceled saving client");

                // Keeps stored forms whose Id matches a selected form's Id; for example, three
                // modified forms with two ticked gives two concurrent saves.
                await Task.WhenAll(completeStoredFormsModified.Where(s => selectedForms.Select(f => f.Id).ToList().Contains(s.Value.Id))
                                                             .Select(async pair =>
                                                                     {
                                                                         await SaveFormDataAsync(formset, pair.Key, pair.Value, true);
                                                                     }));
                return true;
            }
            return true;
        }

        /// <summary>
        /// Writes a new form's first file (its descriptor, with the form's master, and its data), as
        /// 021's ProfilesRepositoryHelper writes a new profile: the save below loads the descriptor.
        /// </summary>
        public static Task WriteNewFormAsync(IAsyncStoredForm storedForm, FormMasterId masterId, IFormData formData)
        {
            var descriptor = new FormDescriptor(storedForm.Id);
            descriptor.SetValue(FormDescriptor.CreatedKey, DateTime.Now);
            descriptor.SetValue(FormDescriptor.FormMasterKey, masterId);
            return storedForm.UpdateAsync(descriptor, formData);
        }

        private async Task SaveFormDataAsync(IFormset formset, FormKey key, IAsyncStoredForm storedForm, bool isCompleted)
        {
            // First throws if no form in the formset has this key.
            var form = formset.Forms.First(f => f.Id.Equals(key));
            bool created;
            // Every save writes the Complete metadata and the descriptor's IsComplete as false,
            // creating the metadata item if it is missing; isCompleted only decides whether
            // CompleteWasSet is reset.
            form.Data.MetadataValues.GetOrCreateItem(FormsetMetadata.Complete, out created).Value = false;
            // Copies the form's master id into its data so the descriptor below records the same
            // master.
            form.Data.MasterId = form.MasterId;

            // The descriptor comes from the store, so entries not set here keep their loaded
            // values, including CompleteWasSet when isCompleted is true.
            var descriptor = await storedForm.LoadDescriptorAsync();
            descriptor.SetValue(FormDescriptor.LastModifiedKey, DateTime.Now);
            descriptor.SetValue(FormDescriptor.IsCompleteKey, false);
            descriptor.SetValue(FormDescriptor.FormDisplayNameKey, form.GetDisplayName(_formPropertyResolver));
            descriptor.SetValue(FormDescriptor.FormMasterKey, form.Data.MasterId);
            if(!isCompleted) descriptor.SetValue(FormDescriptor.CompleteWasSetKey, false);

            await storedForm.UpdateAsync(descriptor, form.Data);
        }

        private static SaveCompleteFormResult OnShowSaveCompleteFormDialog(SaveCompleteFormViewModel saveCompleteVm)
        {
            // ShowDialog blocks until the window closes; the choice is read from the view model,
            // not from the dialog's return value.
            var dialog = new SaveCompleteFormDialog(saveCompleteVm);
            dialog.ShowDialog();
            return saveCompleteVm.SelectedOption;
        }

        private Tuple<SaveCompleteFormResult, IEnumerable<SelectableForm>> OnShowSaveMultipleCompleteFormsDialog(IFormset formset, ICollection<KeyValuePair<FormKey, IAsyncStoredForm>> completeStoredFormsModified)
        {
            // Deferred query, run by the OrderBy below. ClientFolder is the name of the folder
            // holding the file, so a path ending in Clients\A\f.dat gives A.
            var formRecords = from f in completeStoredFormsModified
                              select new SelectableForm(f.Value)
                                     {
                                         Id = f.Value.Id,
                                         Name = formset.Forms.FirstOrDefault(t => t.Id == f.Key).GetDisplayName(_formPropertyResolver),
                                         Type = "Form",
                                         ClientFolder = Path.GetFileName(Path.GetDirectoryName(f.Value.FilePath))
                                     };

            var saveMultipleCompleteFormsVm = new SaveMultipleCompleteFormsViewModel(formRecords.OrderBy(f => f.Name));
            var saveMultipleCompleteFormsDialog = new SaveMultipleCompleteFormsDialog(saveMultipleCompleteFormsVm)
                                                  {
                                                          Owner = WindowExtensions.GetCurrentActiveWindow(System.Windows.Application.Current)
                                                  };
            // This dialog's ShowDialog returns the selected forms, while the chosen option is read
            // from the view model.
            var selectedForms = saveMultipleCompleteFormsDialog.ShowDialog();

            return new Tuple<SaveCompleteFormResult, IEnumerable<SelectableForm>>(saveMultipleCompleteFormsVm.SelectedOption, selectedForms);
        }
    }
}
