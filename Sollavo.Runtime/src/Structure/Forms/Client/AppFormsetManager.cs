/*
 * Keeps the open formsets keyed by id, filling its map from the factory's Created stream rather
 * than from a create call of its own. Each registered formset gets the injectable metadata it
 * lacks, plus a subscription to its own FormsetClosing so that a formset that closes itself drops
 * out of the map. Close goes through a cancellable Closing notification, removes the entry, closes
 * the formset and then raises Closed. A formset the factory does not publish on Created is never
 * registered here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    /// <summary>
    /// Standard <see cref="IFormsetManager"/> to manage <see cref="IFormset"/>.
    /// </summary>
    public class AppFormsetManager : IFormsetManager
    {
        private readonly ISubject<FormsetId> _closed = new Subject<FormsetId>();
        private readonly ISubject<CancelEventArgs<IFormset>> _closing = new Subject<CancelEventArgs<IFormset>>();
        /// <summary>
        /// _formsets and _formsetsSubscriptions share the same keys; OnFormsetCreated adds an entry
        /// to both, and both removal paths take it out of both.
        /// </summary>
        private readonly IDictionary<FormsetId, IFormset> _formsets = new Dictionary<FormsetId, IFormset>();
        private readonly IDictionary<FormsetId, IDisposable> _formsetsSubscriptions = new Dictionary<FormsetId, IDisposable>();
        private readonly IFormsetFactory _factory;

        /// <summary>
        /// The collection of metadata that ought to be injected into new formsets.
        /// </summary>
        public IDictionary<MetadataKey, Variant> InjectableMetadata { get; private set; }

        /// <summary>
        /// Subscribing here means only formsets created after this manager exists are registered.
        /// Each manager built on the same factory registers every created formset.
        /// </summary>
        public AppFormsetManager(IFormsetFactory factory)
        {
            // Entries added to InjectableMetadata later apply only to formsets created afterwards.
            InjectableMetadata = new Dictionary<MetadataKey, Variant>();
            _factory = factory;
            _factory.Created.Subscribe(OnFormsetCreated);
        }

        /// <summary>
        /// Convenience constructor for <see cref="AppFormsetManager"/>
        /// using an <see cref="AppFormsetFactory"/>.
        /// </summary>
        public AppFormsetManager(Masters.IFormMasterRepository masterRepository)
            : this(new AppFormsetFactory(masterRepository)) {}

        public IFormsetFactory FormsetFactory
        {
            get { return _factory; }
        }

        public int Count
        {
            get { return _formsets.Count; }
        }

        public IEnumerable<IFormset> Formsets
        {
            get { return _formsets.Values; }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public IFormset GetFormset(FormsetId id)
        {
            IFormset result;
            _formsets.TryGetValue(id, out result);
            return result;
        }

        public CloseResult Close(FormsetId id)
        {
            IFormset formset = GetFormset(id);
            if (formset == null) return CloseResult.NotFound;
            var cancelArgs = new CancelEventArgs<IFormset> {Item = formset};
            // Every Closing handler receives the same args object, so any one of them can cancel
            // by setting Cancel.
            _closing.OnNext(cancelArgs);
            if (cancelArgs.Cancel) return CloseResult.Canceled;
            // The formset is removed before Close is called, so the closing callback from the
            // formset finds it gone; the subscription is released here instead.
            if (_formsets.Remove(id))
            {
                formset.Close();
                IDisposable disp;
                if (_formsetsSubscriptions.TryGetValue(id, out disp))
                {
                    disp.Dispose();
                    _formsetsSubscriptions.Remove(id);
                }
                // Closed is raised only after the formset has been closed and its subscription
                // released.
                _closed.OnNext(id);
                return CloseResult.Closed;
            }
            // Reached when the entry disappeared while the Closing handlers ran.
            return CloseResult.NotFound;
        }

        public bool Contains(FormsetId id)
        {
            return _formsets.ContainsKey(id);
        }

        public IObservable<Core.Model.CancelEventArgs<IFormset>> Closing
        {
            get { return _closing; }
        }

        public IObservable<FormsetId> Closed
        {
            get { return _closed; }
        }

        private void OnFormsetCreated(IFormset formset)
        {
            // An id that is already present has its entry replaced.
            _formsets[formset.Id] = formset;
            _formsetsSubscriptions[formset.Id] = formset.FormsetClosing.Subscribe(FormsetClosing);
            using(formset.CreateNonModificationScope("AppFormsetManager is populating InjectableMetadata"))
            {
                foreach (var md in InjectableMetadata)
                {
                    // Values the formset already holds take precedence over injected ones.
                    if(!formset.Metadata.HasValue(md.Key))
                        formset.Metadata[md.Key] = md.Value;
                }
            }
        }

        /// <summary>
        /// Handles a formset closing on its own. The entry and subscription are removed without
        /// raising Closing or Closed.
        /// </summary>
        private void FormsetClosing(FormsetId id)
        {
            if (!Contains(id)) return;
            _formsets.Remove(id);
            IDisposable disp;
            if(!_formsetsSubscriptions.TryGetValue(id, out disp)) return;
            disp.Dispose();
            _formsetsSubscriptions.Remove(id);
        }

        /// <summary>
        /// Internal test only.
        /// </summary>
        internal bool IsSubscribed(FormsetId id)
        {
            return _formsetsSubscriptions.ContainsKey(id);
        }

        /// <summary>
        /// Factory method to create the default implementation of <see cref="IFormsetManager"/>.
        /// </summary>
        public static IFormsetManager CreateDefault()
        {
            // Every call uses the same fixed subdirectory under the temp path for the file-based
            // master repository.
            return new AppFormsetManager(new AppFormsetFactory(
                new Masters.Storage.FileBasedFormMasterRepository(
                    System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SOLLAVO.Tmp.MasterRepo"))));
        }
    }
}
