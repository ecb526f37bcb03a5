/*
 * A null-object form master repository. Queries return empty sequences, empty item providers or
 * null descriptors, the update and refresh calls do nothing, and both obliterate calls report
 * success. Masters hands out one shared adapter over the empty item provider, so it can also
 * answer GetItemAllowUpdates. Callers that reach for Default get repository behaviour with no
 * storage behind it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Forms.Patch;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    public class EmptyFormMasterRepository : IFormMasterRepository, IFormMasterAnnotationProvider
    {
        /// <summary>
        /// One instance serves all callers because the class has no instance fields.
        /// </summary>
        public static readonly IFormMasterRepository Default = new EmptyFormMasterRepository();
        /// <summary>
        /// Built once and returned by every read of Masters.
        /// </summary>
        private static readonly IFormMasterItemProvider MasterProvider = new EmptyMasterProvider(EmptyItemProvider<FormMasterId, IStoredFormMaster>.Default);

        /// <summary>
        /// Forwards each IItemProvider member to _inner unchanged and adds the allow-updates lookup
        /// that IFormMasterItemProvider requires.
        /// </summary>
        private class EmptyMasterProvider : IFormMasterItemProvider
        {
            private readonly IItemProvider<FormMasterId, IStoredFormMaster> _inner;

            public EmptyMasterProvider(IItemProvider<FormMasterId, IStoredFormMaster> inner)
            {
                _inner = inner;
            }

            /// <summary>
            /// The allowUpdates flag has no effect here, because the result is whatever GetItem
            /// returns from the inner provider.
            /// </summary>
            public IStoredFormMaster GetItemAllowUpdates(FormMasterId key, bool allowUpdates)
            {
                return GetItem(key);
            }

            public bool ChangeKey(FormMasterId oldKey, FormMasterId newKey)
            {
                return _inner.ChangeKey(oldKey, newKey);
            }

            public int Count
            {
                get { return _inner.Count; }
            }

            public bool Delete(FormMasterId key)
            {
                return _inner.Delete(key);
            }

            public IStoredFormMaster GetItem(FormMasterId key)
            {
                return _inner.GetItem(key);
            }

            public IStoredFormMaster GetOrCreateItem(FormMasterId key, out bool created)
            {
                return _inner.GetOrCreateItem(key, out created);
            }

            public bool IsReadOnly
            {
                get { return _inner.IsReadOnly; }
            }

            public IEnumerable<IStoredFormMaster> Items
            {
                get { return _inner.Items; }
            }

            public IEnumerable<IStoredFormMaster> SortedItems
            {
                get { return _inner.SortedItems; }
            }
        }

        public IFormMasterItemProvider Masters
        {
            get { return MasterProvider; }
        }

        public IItemProvider<FormMasterId, IStoredFormMaster> OriginalMasters
        {
            get { return EmptyItemProvider<FormMasterId, IStoredFormMaster>.Default; }
        }

        public IItemProvider<PatchMasterId, IPatchMaster> Patches
        {
            get { return EmptyItemProvider<PatchMasterId, IPatchMaster>.Default; }
        }

        public IQueryable<IFormMasterDescriptor> Descriptors
        {
            // The empty enumerable is wrapped so callers can compose LINQ queries and simply get
            // no rows back.
            get { return (Enumerable.Empty<IFormMasterDescriptor>()).AsQueryable(); }
        }

        public void UpdateDescriptor(IFormMasterDescriptor descriptor)
        {
        }

        public void Refresh()
        {
        }

        public IFormMasterDescriptor GetDescriptorById(FormMasterId id)
        {
            // Returns null rather than throwing, so callers have to null-check the result.
            return null;
        }

        public IFormMasterDescriptor GetDescriptorByName(string name)
        {
            return null;
        }

        public IObservable<FormMasterId> RepositoryUpdated
        {
            get
            {
                // Each get creates a new Subject that nothing here ever signals. Subscribers
                // therefore receive no notifications, and two reads return two separate subjects.
                return new System.Reactive.Subjects.Subject<FormMasterId>();
            }
        }

        public IEnumerable<FormMasterId> MasterIds => Enumerable.Empty<FormMasterId>();

        public IEnumerable<FormMasterAnnotation> GetAnnotationsByName(string name)
        {
            return Enumerable.Empty<FormMasterAnnotation>();
        }

        public bool ObliterateMaster(string masterName)
        {
            // Reports success even though there is nothing to remove.
            return true;
        }

        public bool BatchObliterate(IEnumerable<string> masterNames)
        {
            return true;
        }
    }
}
