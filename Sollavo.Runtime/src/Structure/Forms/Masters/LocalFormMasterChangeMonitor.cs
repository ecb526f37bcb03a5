/*
 * An in-process change feed. The Notify methods push ids into two Rx subjects, which subscribers
 * observe through FormMasterUpdated and FormMasterDeleted, and Subject delivers each OnNext
 * synchronously on the notifying thread. After Dispose, notifications are dropped without error.
 */
using System;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    public class LocalFormMasterChangeMonitor : IFormMasterChangeMonitor, IDisposable
    {
        private readonly Subject<FormMasterId> _formMasterUpdated;
        private readonly Subject<FormMasterId> _formMasterDeleted;
		private bool _disposed;

        public LocalFormMasterChangeMonitor()
        {
			_disposed = false;
			_formMasterUpdated = new Subject<FormMasterId>();
			_formMasterDeleted = new Subject<FormMasterId>();
        }

        public IObservable<FormMasterId> FormMasterUpdated
        {
            get { return _formMasterUpdated; }
        }

        public void NotifyFormMasterUpdated(FormMasterId formMasterId)
        {
            if (_disposed) return;
            _formMasterUpdated.OnNext(formMasterId);
        }

        public IObservable<FormMasterId> FormMasterDeleted
        {
            get { return _formMasterDeleted; }
        }

        public void NotifyFormMasterDeleted(FormMasterId formMasterId)
        {
            if (_disposed) return;
            _formMasterDeleted.OnNext(formMasterId);
        }

        public void Dispose()
        {
            // Repeat calls do nothing. Both streams are completed before their subjects are
            // disposed, so subscribers see OnCompleted rather than a silent stop.
            if (_disposed) return;
			_disposed = true;
			
			_formMasterUpdated.OnCompleted();
			_formMasterUpdated.Dispose();
			_formMasterDeleted.OnCompleted();
			_formMasterDeleted.Dispose();
        }
    }

}
