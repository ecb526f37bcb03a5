/*
 * Collects the master ids of forms that fail to load for a single formset. The constructor
 * subscribes to the interceptor's PreCalculate stream. Each PreCalculate event whose formset id
 * matches the tracked one adds a subscription to that formset's FormLoadFailed stream. Every
 * reported failure is then appended to the list exposed by FormsNotLoaded. Dispose detaches from
 * PreCalculate and releases the interceptor.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    /// <summary>
    /// This is used for FormsetsClient to process missing forms when preloading a formset.
    /// </summary>
    public class FormsNotLoadedTracker : IDisposable
    {
        /// <summary>
        /// Ids are appended in the order failures arrive, and repeats are not filtered out.
        /// </summary>
        private readonly List<FormMasterId> _formsNotLoaded = new List<FormMasterId>();

        public IEnumerable<FormMasterId> FormsNotLoaded
        {
            // Returns the live list rather than a snapshot, so a caller that enumerates again sees
            // ids added later.
            get { return _formsNotLoaded; }
        }

        private IFormsetPreCalculateInterceptor _interceptor;
        private readonly FormsetId _formsetId;
        private IDisposable _subscription;

        public FormsNotLoadedTracker(FormsetId formsetId, IFormsetPreCalculateInterceptor interceptor)
        {
            _formsetId = formsetId;
            _interceptor = interceptor;
            // With a null interceptor nothing is subscribed, and FormsNotLoaded stays empty.
            if (_interceptor != null)
                _subscription = _interceptor.PreCalculate.Subscribe(AttachToFormsAboutToLoadEvent);
        }

        public void Dispose()
        {
            if (_subscription != null)
            {
                _subscription.Dispose();
                _subscription = null;
            }
            _interceptor = null;
        }

        private void AttachToFormsAboutToLoadEvent(FormsetPreCalculateArgs args)
        {
            // Each matching PreCalculate event adds its own FormLoadFailed subscription, so a
            // formset precalculated twice reports each failure twice.
            if (args.Formset.Id == _formsetId)
                args.Formset.FormLoadFailed.Subscribe(this.FormLoadFailed);
        }

        private void FormLoadFailed(FormMasterId masterId)
        {
            _formsNotLoaded.Add(masterId);
        }
    }
}
