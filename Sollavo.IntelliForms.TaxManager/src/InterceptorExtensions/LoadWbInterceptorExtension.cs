/*
 * Handles the LOADWB runtime event by adding the named form to a formset. Initialize subscribes to
 * pre-calculate notifications; each notification attaches a filter to that formset's GenEvent
 * stream, and matching events run OnGenEventAsync. That method first tries a previously saved copy
 * of the form. When the event's context points at a source form whose forms-added list already
 * names the target, it asks the user to add a new form or pick a saved .ifform file. Finally it
 * adds the form and updates the hidden-form and forms-added metadata.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Prism.Events;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.IntelliForms.Infrastructure.UI;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Metadata;
using Sollavo.Runtime.UniformIds;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.InterceptorExtensions
{
    public partial class LoadWbInterceptorExtension : IntelliFormsContainerExtension, IDisposable
    {
        /// <summary>
        /// Pre-calculate subscription; null before Initialize and after DisposeSubscription.
        /// </summary>
        private IDisposable _interceptorSubscription;

        private readonly IFormsetPreCalculateInterceptor _interceptor;
        private readonly IMessagePresenter _msgPresenter;
        private readonly IMultiYearFormMasterRepository _formMasterRepository;
        private readonly SelectFirstFormProcessorContext _selectFirstFormProcessorContext;

        /// <summary>
        /// Matched in any casing: the stream filter upper-cases the event name, and OnGenEventAsync
        /// checks again with EqualsIgnoreCase.
        /// </summary>
        private const string LoadWbEventName = "LOADWB";

        [ImportingConstructor]
        public LoadWbInterceptorExtension(IFormsetPreCalculateInterceptor interceptor,
            IMessagePresenter msgPresenter, IMultiYearFormMasterRepository formMasterRepository,
            SelectFirstFormProcessorContext selectFirstFormProcessorContext)
        {
            _interceptor = interceptor;
            _msgPresenter = msgPresenter;
            _formMasterRepository = formMasterRepository;
            _selectFirstFormProcessorContext = selectFirstFormProcessorContext;
        }

        public void ExposeInitialize()
        {
            Initialize();
        }

        protected override void Initialize()
        {
            // Dropping an earlier subscription keeps repeated initialization from stacking
            // pre-calculate handlers.
            DisposeSubscription();

            if (_interceptor != null)
                _interceptorSubscription = _interceptor.PreCalculate.Subscribe(AttachToLoadWbEvent);

        }

        private void AttachToLoadWbEvent(FormsetPreCalculateArgs args)
        {
            var formset = args.Formset;
            // A new filtered subscription is made for every pre-calculate notification of a
            // formset, and only events named LOADWB in any casing pass it.
            formset.GenEvent.Where(evt => evt.Name.ToUpper() == LoadWbEventName)
                .Subscribe(d => OnGenEventAsync(d, formset));
        }

        private async Task OnGenEventAsync(GenEventData data, IFormset formset)
        {
            // Null data or another event name ends the handler with no changes.
            if (data == null) return;
            if (!data.Name.EqualsIgnoreCase(LoadWbEventName)) return;
            // Skip loading additional formsets if they were explicitly marked otherwise
            if (formset.Metadata.HasValue(FormsetMetadata.IgnoreLoadWb) &&
                formset.Metadata.GetValue(FormsetMetadata.IgnoreLoadWb).AsBool)
                return;

            // Arg1 carries a file name, and only its bare name is used to identify the form, e.g.
            // "forms/Sched.vts" gives "Sched".
            var vtsName = data.Arg1.AsString; // Name of form to add
            var formName = Path.GetFileNameWithoutExtension(vtsName);

            // If the form is not loaded yet, try to load a previously saved copy first.
            var isLoaded = formset.IsFormLoaded(formName);
            if (!isLoaded)
            {
                // Awaited so that the second IsFormLoaded check below sees any form this step
                // loaded.
                await CheckForSavedFormAsync(formset, formName);
            }

            //Check again if form was loaded from storage, if not then go ahead
            isLoaded = formset.IsFormLoaded(formName);

            IForm srcForm = null;
            IFormData formData = null;
            if (!isLoaded)
            {
                // Runs only while the form is still absent. srcForm is set whenever the event's
                // context resolves to a form in this formset. formData is set only when the user
                // picked a file that loaded.
                CheckIfClientFormMissing(data, formset, out srcForm, out formData);
            }

            if (!isLoaded)
            {
                // Add list of hidden forms first
                var loadWbHiddenForms = new List<string>();
                // When Arg3 is true the form is added as hidden. Its name is first appended to the
                // formset's LoadWbHiddenForms list, e.g. a prior list [A] becomes [A, Sched].
                var isHidden = data.Arg3.AsBool;
                if (isHidden)
                {
                    if (formset.Metadata.HasValue(FormsetMetadata.LoadWbHiddenForms))
                    {
                        var priorHiddenForms = formset.Metadata.GetValue(FormsetMetadata.LoadWbHiddenForms);
                        loadWbHiddenForms.AddRange(priorHiddenForms.AsValueList.Select(x => x.AsString));
                    }

                    loadWbHiddenForms.Add(formName);
                    var valueList = Variant.Create(loadWbHiddenForms.Select(Variant.Create));
                    formset.Metadata.SetValue(FormsetMetadata.LoadWbHiddenForms, valueList);
                }

                // Without a source form, the formset picks the master from the name alone. With
                // one, the master id uses the source form's year, and formData, which may still be
                // null, supplies the data.
                var form = srcForm == null ? formset.AddForm(formName) : formset.AddForm(FormMasterId.Create(srcForm.MasterId.Year, formName), formData);
                IFormMasterRepository? formRepository = null;
                if (form != null)
                {
                    // The repository for the new form's year is what IsHidden consults in the
                    // checks below.
                    formRepository = _formMasterRepository.GetRepository(form.MasterId.Year);
                }

                // Only a visible added form sets KeepModifiedOnOpen on the formset.
                if (form != null && !form.IsHidden(formRepository))
                {
                    // Add a formset metadata that skips reset on open
                    formset.Metadata[FormsetMetadata.KeepModifiedOnOpen] = true;
                }

                // For a visible form added on behalf of a source form, its name is appended once
                // to the source form's forms-added list. CheckIfClientFormMissing later reads that
                // list to decide whether to prompt.
                if (form != null && srcForm != null)
                {
                    if (!form.IsHidden(formRepository))
                    {
                        var forms = GetFormsAdded(srcForm).ToList();
                        if (!forms.Contains(formName))
                        {
                            forms.Add(formName);
                            srcForm.Metadata.SetValue(IfFormMetadata.FormsAddedKey, Variant.Create(forms));
                        }
                    }
                }

                if (isHidden && form != null)
                {
                    // Once the form exists, the hidden flag moves to its own metadata and the name
                    // is taken back out of the formset list. If that empties the list, the key is
                    // deleted instead of being stored empty: [A, Sched] returns to [A], while
                    // [Sched] removes the key.
                    form.Metadata.SetValue(FormMetadata.IsHidden, true);

                    loadWbHiddenForms.Remove(formName);
                    // Remove from list of hidden forms
                    if (loadWbHiddenForms.IsEmpty())
                    {
                        formset.Metadata.DeleteValue(FormsetMetadata.LoadWbHiddenForms);
                    }
                    else
                    {
                        var valueList = Variant.Create(loadWbHiddenForms.Select(Variant.Create));
                        formset.Metadata.SetValue(FormsetMetadata.LoadWbHiddenForms, valueList);
                    }
                }
            }
        }

        /// <summary>
        /// Prompts only when the source form's forms-added list already contains the target name.
        /// The loop ends when the user chooses Add New, leaving formData null, or picks a file that
        /// loads; a cancelled or unreadable file asks again.
        /// </summary>
        private void CheckIfClientFormMissing(GenEventData data, IFormset formset, out IForm? srcForm, out IFormData? formData)
        {
            formData = null;
            // Check if form needed is missing but not refused i.e. intended to be in the client folder
            srcForm = TryGetSrcForm(data.Context, formset);
            if (srcForm != null)
            {
                var vtsName = data.Arg1.AsString; // Name of form to add
                var formName = Path.GetFileNameWithoutExtension(vtsName);

                var formsAdded = GetFormsAdded(srcForm);
                if (formsAdded.Contains(formName))
                {
                    // Keep asking until it is added or refused
                    while (true)
                    {
                        if (ShowMissingClientFormMsg(srcForm, formName)) return;

                        formData = TryLocateFormData();
                        if (formData != null) break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the service locator cannot supply an IItemHandler.
        /// </summary>
        private static IItemHandler? GetItemHandler()
        {
            IItemHandler itemHandler;
            try
            {
                itemHandler = ServiceLocator.Current.GetInstance<IItemHandler>();
            }
            catch (Exception)
            {
                itemHandler = null;
            }

            return itemHandler;
        }

        /// <summary>
        /// Returns an empty sequence when the key is absent, so callers can call Contains or ToList
        /// without a check.
        /// </summary>
        private static IEnumerable<Variant> GetFormsAdded(IForm form)
        {
            return form.Metadata.HasValue(IfFormMetadata.FormsAddedKey)
                ? form.Metadata.GetValue(IfFormMetadata.FormsAddedKey).AsValueList
                : Enumerable.Empty<Variant>();
        }

        /// <summary>
        /// Gives the master's MenuName for display. It falls back to masterName when the year has
        /// no manifest server, no metadata repository or no descriptor, or when the descriptor has
        /// no MenuName.
        /// </summary>
        private string GetMasterFormFriendlyName(int year, string masterName)
        {
            var manifestServer = _formMasterRepository.GetManifestServer(year);
            if (manifestServer == null || manifestServer.FormMasterMetadataRepository() == null) return masterName;

            var repository = manifestServer.FormMasterMetadataRepository();
            var masterDescriptor = repository!.GetDescriptorById(masterName);
            if (masterDescriptor == null) return masterName;
            return masterDescriptor.Metadata.HasValue(FormMasterMetadata.MenuName)
                ? masterDescriptor.Metadata.GetValue(FormMasterMetadata.MenuName).AsString : masterName;
        }

        /// <summary>
        /// Null when the context yields no form key or no form in formset has that key.
        /// </summary>
        private static IForm? TryGetSrcForm(IUniformId context, IFormset formset)
        {
            var formKey = TryGetFormKey(context);
            if (formKey != FormKey.Null && formset != null)
            {
                return formset.FindForm(f => f.FormKey == formKey);
            }
            
            return null;
        }

        /// <summary>
        /// The form key is read from the context's grandparent segment; any missing link, or a
        /// value of another type, gives FormKey.Null.
        /// </summary>
        private static FormKey TryGetFormKey(IUniformId context)
        {
            if (context == null || context.Parent?.Parent?.Segment?.Value == null ||
                !(context.Parent.Parent.Segment.Value is FormKey))
            {
                return FormKey.Null;
            }
            
            return context.Parent.Parent.Segment.GetValue<FormKey>();
        }

        private bool ShowMissingClientFormMsg(IForm srcForm, string formName)
        {
            // With no presenter this reports Add New, so CheckIfClientFormMissing returns without
            // opening a file dialog.
            if (_msgPresenter == null) return true; // Assume ok? During unit test may be null

            // The cursor stays suspended until the method returns, which covers the message box.
            using var suspendCursor = new SuspendCurrentCursor();

            // The underscores mark access keys, and the return line compares against the second
            // caption exactly.
            var yesNo = new[] { "_Find Saved Form", "Add _New" };
            // All three names are looked up with the source form's year, including the name of the
            // missing target form.
            var msg = $"{GetMasterFormFriendlyName(srcForm.MasterId.Year, srcForm.MasterName)} requires data from {GetMasterFormFriendlyName(srcForm.MasterId.Year, formName)} which is not present in the current client folder. Would you like to open the previously saved {GetMasterFormFriendlyName(srcForm.MasterId.Year, formName)} or add a new form to the client folder?";
            // Ask if wants to add to client - Find Saved Form then prompts for saved file
            var answer = _msgPresenter.ShowMessageBox(msg, "Missing Client Form", SollavoDialogIcons.Question,
                yesNo);
            // True means Add New. Any other answer, including Find Saved Form, makes the caller
            // open the file dialog.
            return answer == "Add _New";
        }

        /// <summary>
        /// Returns null on cancel or when loading throws, which makes the caller's loop prompt
        /// again.
        /// </summary>
        private static IFormData? TryLocateFormData()
        {
            const string Extension = ".ifform";
            // Show dialog to get file to load
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                Title = "Select Form To Add To Client",
                DefaultExt = Extension,
                Filter = $"IFForm Files (*{Extension})|*{Extension}"
            };

            // Show open file dialog box
            var result = dlg.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.Cancel) return null;
            IFormData? formData = null;
            try
            {
                // The chosen file is read through a file-based stored form into a fresh
                // FormsetData. .Result blocks until the load finishes, and any failure surfaces as
                // an exception caught below.
                var file = new FileBasedAsyncStoredForm("TempIdAddForm", dlg.FileName,
                    new JsonMetadataSerializer(), 
                    (formId) => new FormDescriptor(formId));
                var data = new FormsetData();
                formData = file.LoadDataAsync(data).Result;
            }
            catch (Exception)
            {
            }

            return formData;
        }

        public void DisposeSubscription()
        {
            // Returns at once when not subscribed; clearing the field lets Initialize subscribe
            // again.
            if (_interceptorSubscription == null) return;

            _interceptorSubscription.Dispose();
            _interceptorSubscription = null;
        }

        public void Dispose()
        {
            DisposeSubscription();
        }
    }
}
