/*
 * Publishes cell edit lifecycle notifications for a sheet view model through six Rx subjects,
 * exposing each only as an IObservable so that subscribers cannot push values themselves. Each
 * OnNext method forwards to one subject; the beginning, committing and canceling notifications
 * carry no payload, while validation errors and edit confirmations pass their event arguments
 * through. Dispose completes every subject, ending all subscriptions.
 */
using System;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class SheetViewModelObservableSubjectHost: IDisposable {
        private readonly Subject<BeginEditConfirmationEventArgs> _beginEditConfirmation = new Subject<BeginEditConfirmationEventArgs>();
        private readonly Subject<object> _beginningEdit = new Subject<object>();
        private readonly Subject<object> _cancelingEdit = new Subject<object>();

        private readonly Subject<RuntimeValueValidationErrorEventArgs> _cellValidationError =
            new Subject<RuntimeValueValidationErrorEventArgs>();

        private readonly Subject<CommitEditConfirmationEventArgs> _commitEditConfirmation =
            new Subject<CommitEditConfirmationEventArgs>();
        private readonly Subject<object> _commitingEdit = new Subject<object>();

        /// <summary>
        /// These three streams deliver null on each notification; subscribers can only tell that
        /// the event happened.
        /// </summary>
        public IObservable<object> CellBeginningEdit => _beginningEdit;
        public IObservable<object> CellCommitingEdit => _commitingEdit;
        public IObservable<object> CellCancelingEdit => _cancelingEdit;

        public IObservable<RuntimeValueValidationErrorEventArgs> CellValidationError => _cellValidationError;
        public IObservable<CommitEditConfirmationEventArgs> CommitEditConfirmation => _commitEditConfirmation;

        public IObservable<BeginEditConfirmationEventArgs> BeginEditConfirmation => _beginEditConfirmation;

        /// <summary>
        /// Pushes synchronously to current subscribers; there is no replay, so a subscriber added
        /// later does not see this notification.
        /// </summary>
        public void OnNextCellBeginningEdit()
        {
            _beginningEdit.OnNext(null);
        }

        public void OnNextCellCommitingEdit()
        {
            _commitingEdit.OnNext(null);
        }

        public void OnNextCellCancelingEdit()
        {
            _cancelingEdit.OnNext(null);
        }

        public void OnNextCellValidationError(RuntimeValueValidationErrorEventArgs eventArgs)
        {
            _cellValidationError.OnNext(eventArgs);
        }

        public void OnNextCommitEditConfirmation(CommitEditConfirmationEventArgs eventArgs)
        {
            _commitEditConfirmation.OnNext(eventArgs);
        }

        public void OnNextBeginEditConfirmation(BeginEditConfirmationEventArgs eventArgs)
        {
            _beginEditConfirmation.OnNext(eventArgs);
        }

#region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;

        /// <summary>
        /// Completes each subject once; the _disposed flag prevents a second round of OnCompleted
        /// calls. Nothing is completed on the finalizer path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                _beginningEdit.OnCompleted();
                _cancelingEdit.OnCompleted();
                _commitingEdit.OnCompleted();
                _cellValidationError.OnCompleted();
                _commitEditConfirmation.OnCompleted();
                _beginEditConfirmation.OnCompleted();
            }
            _disposed = true;
        }

        #endregion
    }
}
