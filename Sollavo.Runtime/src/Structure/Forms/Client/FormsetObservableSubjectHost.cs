/*
 * Gives a formset one hub of Rx subjects for its lifecycle events. Producers push through the
 * OnNext methods, and consumers subscribe through IObservable properties that expose the same
 * subjects. The subjects are hot: a subscriber receives only events raised after it subscribes,
 * delivered synchronously on the caller's thread. Dispose completes every stream, so subscribers
 * receive OnCompleted, and later OnNext calls on a completed Subject are ignored.
 */
using System;
using System.Reactive.Subjects;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class FormsetObservableSubjectHost : IDisposable
    {
        private readonly Subject<IForm> _formPreLoaded = new Subject<IForm>();
        private readonly Subject<IForm> _formLoaded = new Subject<IForm>();
        private readonly Subject<FormKey> _formRemoved = new Subject<FormKey>();
        private readonly Subject<FormMasterId> _formLoadFailed = new Subject<FormMasterId>();
        private readonly Subject<TransplantEventArgs> _formTransplant = new Subject<TransplantEventArgs>();
        /// <summary>
        /// Declared through the ISubject interface and created in the constructor, while the other
        /// subjects are created inline.
        /// </summary>
        private readonly ISubject<GenEventData> _runtimeEvents;
        private readonly Subject<FormsetId> _formsetClosing = new Subject<FormsetId>();

        public FormsetObservableSubjectHost()
        {
            _runtimeEvents = new Subject<GenEventData>();
        }

        public void OnNextFormPreLoaded(IForm form)
        {
            _formPreLoaded.OnNext(form);
        }

        public void OnNextFormLoaded(IForm form)
        {
            _formLoaded.OnNext(form);
        }

        public void OnNextFormRemoved(FormKey key)
        {
            _formRemoved.OnNext(key);
        }

        /// <summary>
        /// FormsNotLoadedTracker listens to this stream through FormLoadFailed to record masters
        /// that could not load.
        /// </summary>
        public void OnNextFormLoadFailed(FormMasterId masterId)
        {
            _formLoadFailed.OnNext(masterId);
        }

        public void OnNextFormTransplant(TransplantEventArgs transplantEventArgs)
        {
            _formTransplant.OnNext(transplantEventArgs);
        }

        public void OnNextRuntimeEvent(GenEventData runtimeEvent)
        {
            _runtimeEvents.OnNext(runtimeEvent);
        }

        public IObservable<IForm> FormPreLoaded
        {
            get { return _formPreLoaded; }
        }

        public IObservable<IForm> FormLoaded
        {
            get { return _formLoaded; }
        }

        public IObservable<FormKey> FormRemoved
        {
            get { return _formRemoved; }
        }

        /// <summary>
        /// Exposes the subject itself, typed as IObservable, so subscribers are attached directly
        /// to it.
        /// </summary>
        public IObservable<FormMasterId> FormLoadFailed
        {
            get { return _formLoadFailed; }
        }

        public IObservable<TransplantEventArgs> FormTransplant
        {
            get { return _formTransplant; }
        }

        public IObservable<GenEventData> RuntimeEvents
        {
            get { return _runtimeEvents; }
        }

        public IObservable<FormsetId> FormsetClosing
        {
            get { return _formsetClosing; }
        }

        /// <summary>
        /// Completes the subjects but does not dispose them, so subscribers can still attach and
        /// will receive OnCompleted at once.
        /// </summary>
        public void Dispose()
        {
            _formPreLoaded.OnCompleted();
            _formLoaded.OnCompleted();
            _formRemoved.OnCompleted();
            _formLoadFailed.OnCompleted();
            _formTransplant.OnCompleted();
            _runtimeEvents.OnCompleted();
            _formsetClosing.OnCompleted();
        }
    }
}
