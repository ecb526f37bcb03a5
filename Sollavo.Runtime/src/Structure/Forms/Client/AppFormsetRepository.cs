/*
 * Loads, saves and deletes formsets through a stored-formset repository, builds live formsets with
 * a factory, and publishes load progress on an observable. Save bumps the formset's SaveCount
 * variable and recalculates before it hands the persistable data to the store. Load by id fetches
 * the stored formset and reads its data, then passes it to the data-based Load. That Load emits a
 * start event and, while the factory creates the formset, relays each form-loaded event as a
 * per-form progress event. Descriptor calls pass straight through to the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Serialization;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class AppFormsetRepository : IAppFormsetRepository
    {
        private readonly IFormsetFactory _factory;
        private readonly IStoredFormsetRepository _repository;
        /// <summary>
        /// Shared progress stream exposed as FormsetLoadProgress; each load pushes one start event,
        /// followed by one event for each form the created formset reports as loaded.
        /// </summary>
        readonly Subject<FormsetLoadProgressEventArgs> _formsetLoadProgress = new Subject<FormsetLoadProgressEventArgs>();

        public AppFormsetRepository(IFormsetFactory factory, IStoredFormsetRepository repository)
        {
            _factory = factory;
            _repository = repository;
        }

        private static void IncrementSaveCount(IFormset formset)
        {
            // A formset without the variable starts from 0, so its first save stores 1; a formset
            // with SaveCount 4 stores 5.
            RuntimeValue saveCount = formset.VarSet.HasVariable("SaveCount") ? formset.VarSet.GetVariable("SaveCount") : 0;

            saveCount = saveCount.AsInt32 + 1;
            formset.VarSet.SetVariable("SaveCount", saveCount);

            formset.Update(false); //required to get the calculation to recalc
        }

        public void Save(IFormset item)
        {
            // Runs before the persistable data is taken, so the stored copy holds the new count.
            IncrementSaveCount(item);

            // save the formset passed in;  public IFormsetFactory.Save() saves the "app".Formset
            _repository.Save(item.GetPeristableData());
        }

        public bool Delete(FormsetId id)
        {
            return _repository.StoredFormsets.Delete(id);
        }

        /// <summary>
        /// Loads a formset from the specified data.  The formset is associated with the passed in FormsetId, regardless of the 
        /// id value in the passed in formsetData.  This is by design, to support the create new index behavior.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="formsetData"></param>
        /// <returns></returns>
        public IFormset Load(FormsetId id, IFormsetData formsetData)
        {
            if (formsetData == null)
                throw new System.Collections.Generic.KeyNotFoundException("Formset store found, but it does not contain a formsetdata");

            // Start event: no form or master is set yet, and TotalForms is the number of forms in
            // the data; the per-form events sent later carry 0 instead.
            _formsetLoadProgress.OnNext(new FormsetLoadProgressEventArgs(Client.FormsetLoadProgress.LoadingReturnData,FormKey.Null, FormMasterId.Default, formsetData.Forms.Count));

            // observer progress on form loading
            using (_factory.PreCalculate.Subscribe(args => AttachToFormsAboutToLoadEvent(args, formsetData)))
            {
                // The PreCalculate subscription is disposed when Create returns, so progress is
                // relayed only for formsets the factory pre-calculates during this call.
                return _factory.Create(id, formsetData, FormsetFactoryCreateFlags.None);
            }
        }

        public IFormset Load(FormsetId id)
        {
            IStoredFormset storedFormset = _repository.StoredFormsets.GetItem(id);
            if (storedFormset == null)
                throw new System.Collections.Generic.KeyNotFoundException();
            
            IFormsetData formsetData = storedFormset.LoadSecure();

            return Load(id, formsetData);
        }

        private void AttachToFormsAboutToLoadEvent(FormsetPreCalculateArgs args, IFormsetData formsetData)
        {
            // PreCalculate may fire for other formsets' data; only the formset whose data id
            // matches the data being loaded is followed.
            if (args.FormsetData.Id != formsetData.Id)
                return;

            args.Formset.FormLoaded.Subscribe(e => NextForm(e.FormKey, e.MasterId));
        }

        private void NextForm(FormKey form, FormMasterId master)
        {
            _formsetLoadProgress.OnNext(new FormsetLoadProgressEventArgs(Client.FormsetLoadProgress.LoadingMaster, form, master, 0));
        }

        public IQueryable<IFormsetDescriptor> Descriptors => _repository.FormsetDescriptors;

        public void UpdateDescriptor(IFormsetDescriptor descriptor)
        {
            _repository.UpdateFormsetDescriptor(descriptor);
        }

        public IFormsetDescriptor GetDescriptor(FormsetId id)
        {
            return _repository.GetDescriptorById(id);
        }

        public IObservable<FormsetLoadProgressEventArgs> FormsetLoadProgress => _formsetLoadProgress;

        public IEnumerable<IFormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids)
        {
            return _repository.GetDescriptorsById(ids);
        }
    }
}
