/*
 * Writes the current machine information into each formset this processor has seen open. It does
 * this once when the client opens, and again for all still-open formsets whenever the provider's
 * Changed stream fires. Open formsets live in a dictionary keyed by formset id, each paired with
 * its FormsetClosing subscription, and the closing handler drops the entry so later changes skip
 * it. Dispose ends the provider subscription and every closing subscription still held.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sollavo.Infrastructure.Identification;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
    [Export(typeof(IClientOpenedProcessor))]
    public class AuditSaveProcessor : IClientOpenedProcessor, IDisposable
    {
        private readonly IMachineInfoProvider _machineInfoProvider;
        private readonly ISaveDataRetvarUpdater _saveDataRetvarUpdater;
        private readonly IDictionary<FormsetId, Tuple<IFormset, IDisposable>> _openFormsets = new Dictionary<FormsetId, Tuple<IFormset, IDisposable>>();
        private readonly System.Reactive.Disposables.CompositeDisposable _toDispose = new System.Reactive.Disposables.CompositeDisposable();

        [ImportingConstructor]
        public AuditSaveProcessor(IMachineInfoProvider machineInfoProvider,
                                  ISaveDataRetvarUpdater saveDataRetvarUpdater)
        {
            _machineInfoProvider = machineInfoProvider;
            _saveDataRetvarUpdater = saveDataRetvarUpdater;

            // Held in the composite so Dispose ends it; until then every machine change reaches
            // UpdateOpenClients.
            _toDispose.Add(_machineInfoProvider.Changed.Subscribe(UpdateOpenClients));
        }

        public Task<IDisposable> ProcessAsync(Sollavo.IntelliForms.BaseModels.Interfaces.Forms.IIfFormsetViewModel formsetViewModel)
        {
            var formset = formsetViewModel.Formset;

            // Written before registration, so a newly opened formset gets current info even if the
            // provider never changes.
            UpdateOpenClient(formset);
            var formsetClosingSub = formset.FormsetClosing.Subscribe(FormsetClosing);
            _toDispose.Add(formsetClosingSub);
            // Add throws if a formset with the same id is processed again before its closing event
            // has removed it.
            _openFormsets.Add(formset.Id, new Tuple<IFormset, IDisposable>(formset, formsetClosingSub));
            return Task.FromResult((IDisposable)new System.Reactive.Disposables.CompositeDisposable());
        }

        private void FormsetClosing(FormsetId formsetId)
        {
            Tuple<IFormset, IDisposable> toRemove;
            if (_openFormsets.TryGetValue(formsetId, out toRemove))
            {
                // Removing from a CompositeDisposable also disposes the item, which ends this
                // formset's closing subscription; an unknown id is ignored.
                _toDispose.Remove(toRemove.Item2);
                _openFormsets.Remove(formsetId);
            }
        }

        private void UpdateOpenClients(MachineInfo info)
        {          
            foreach (var openFormset in _openFormsets.Values)
            {
                UpdateOpenClient(openFormset.Item1);
            }
        }
        
        private void UpdateOpenClient(IFormset formset)
        {
            using (formset.CreateNonModificationScope("Update machine info"))
            {
                _saveDataRetvarUpdater.UpdateMachineInfo(formset, _machineInfoProvider.Current);
            }
        }

        public void Dispose()
        {
            _toDispose.Dispose();
        }
    }
}
