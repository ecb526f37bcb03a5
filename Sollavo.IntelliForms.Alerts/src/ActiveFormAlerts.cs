/*
 * Shows a form's alert the first time each form master becomes the active view in an open formset,
 * while the ShowFormMessage preference is on. ProcessAsync runs when forms open. It subscribes
 * once per formset to active-view changes, stores that subscription with an empty set of handled
 * master ids, and then handles the current view. OnActiveFormViewChanged shows an alert only for a
 * master id new to that set. OnFormsetClosed removes the entry and disposes the subscription.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Metadata;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IFormsOpenedProcessor))]
    [ExportMetadata("order", 100)]
    [Export(typeof(IFormsetClosedProcessor))]
    public class ActiveFormAlerts : IFormsOpenedProcessor, IFormsetClosedProcessor
    {
        private readonly IMessagePresenter<IFormAlertMessage> _formMessagePresenter;
        private readonly IPreferenceRepository _preferenceRepository;
        /// <summary>
        /// Per formset: Item1 is the active-view subscription, and Item2 holds the master ids whose
        /// alert has already been tried.
        /// </summary>
        private readonly ConcurrentDictionary<IIfFormsetViewModel, Tuple<IDisposable, System.Collections.Generic.HashSet<Runtime.Structure.Forms.Masters.FormMasterId>>> _formsets;
        private readonly IFormAlertResolver _alertResolver;

        [ImportingConstructor]
        public ActiveFormAlerts(IFormAlertResolver alertResolver, IMessagePresenter<IFormAlertMessage> formMessagePresenter, IPreferenceRepository preferenceRepository)
        {
            _alertResolver = alertResolver;
            _formMessagePresenter = formMessagePresenter;
            _preferenceRepository = preferenceRepository;
            _formsets = new ConcurrentDictionary<IIfFormsetViewModel, Tuple<IDisposable, System.Collections.Generic.HashSet<Runtime.Structure.Forms.Masters.FormMasterId>>>();
        }

        public Task ProcessAsync(IIfFormsetViewModel formsetViewModel, Runtime.Structure.Forms.IForm[] forms)
        {
            if (_preferenceRepository.GetValue(AlertsMetadataKeys.ShowFormMessage) == true)
            {
                if (_formsets.ContainsKey(formsetViewModel) == false)
                {
                    var activeFormViewChangedSubscription = formsetViewModel.ActiveFormViewChanged.Subscribe(OnActiveFormViewChanged);
                    _formsets.GetOrAdd(formsetViewModel, new Tuple<IDisposable, System.Collections.Generic.HashSet<Runtime.Structure.Forms.Masters.FormMasterId>>(activeFormViewChangedSubscription, new System.Collections.Generic.HashSet<Runtime.Structure.Forms.Masters.FormMasterId>()));
                }

                // Handles the view that is active now, without waiting for a change; the master-id
                // set keeps it from being shown twice if the subscription reports the same view.
                OnActiveFormViewChanged(formsetViewModel.ActiveFormView);
            }

            // Completes at once; the alert is shown by the async void handler and is not awaited
            // here.
            return Task.FromResult(0);
        }

        private async void OnActiveFormViewChanged(IIfFormViewModel formViewModel)
        {
            if (formViewModel == null)
                return;

            // The preference is read again on every change, so turning it off stops alerts even in
            // formsets already subscribed.
            if (_preferenceRepository.GetValue(AlertsMetadataKeys.ShowFormMessage) == false)
                return;

            if (_formsets.TryGetValue(formViewModel.FormsetView, out var activeFormViewChangedValue) == false)
                return;

            // HashSet.Add returns false for an id already present, so returning to a form does
            // nothing. The id is recorded before resolving, so each master is tried once even when
            // it has no alert.
            if (activeFormViewChangedValue.Item2.Add(formViewModel.Form.MasterId) == true)
            {
                await formViewModel.TryResolveAndShowAlert(_alertResolver, _formMessagePresenter);
            }
        }

        public void OnFormsetClosed(IIfFormsetViewModel formsetViewModel)
        {
            if (_formsets.TryRemove(formsetViewModel, out var activeFormViewChangedValue))
            {
                activeFormViewChangedValue.Item1.Dispose();
            }
        }
    }
}
