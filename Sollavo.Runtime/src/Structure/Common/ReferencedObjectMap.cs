/*
 * Keyed collection of owned referenced objects that wraps a DictionaryItemProvider and adds object
 * lifetime handling. The store creates missing items through the factory, and on ChangeKey it
 * moves the object onto a sibling reference for the new id. Delete and Dispose dispose objects
 * rather than removing their entries; this class deletes an entry only in OnOwnedObjectDisposed.
 * Change notifications exist only after Changes is first read.
 */
using Sollavo.Core.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Structure.Common
{
    public sealed class ReferencedObjectMap<TObjectReference, TObject, TReferenceId, TObjectOwner, TObjectReferenceOwner> : IDisposable, IItemProvider<TReferenceId, TObject>
        where TObjectReference : class, IOwnedObjectReference<TObject, TObjectReference, TReferenceId, TObjectReferenceOwner>, IObjectReference<TObject, TReferenceId>
        where TObject : IOwnedReferencedObject<TObjectReference, TObject, TReferenceId, TObjectOwner>
        where TReferenceId : IComparable<TReferenceId>, IEquatable<TReferenceId>
        where TObjectOwner : IObjectOwner<TObject>
        where TObjectReferenceOwner : IObjectReferenceOwner<TObjectReferenceOwner, TObjectReference, TReferenceId>
    {
        private bool _disposed;
        private IItemProvider<TReferenceId, TObject> _objects;
        private readonly Func<TReferenceId, TObject> _factory;
        private IItemProviderChanges<TReferenceId, TObject> _changes;

        /// <summary>
        /// The first read wraps the current store in an ItemProviderObservable and routes every
        /// later call through it, so changes made before that read are never reported.
        /// </summary>
        public IItemProviderChanges<TReferenceId, TObject> Changes
        {
            get
            {
                if (_changes is null)
                {
                    var observable = new ItemProviderObservable<TReferenceId, TObject>(_objects);
                    _objects = observable;
                    _changes = observable;
                }
                return _changes;
            }
        }

        public ReferencedObjectMap(IEqualityComparer<TReferenceId> comparer, Func<TReferenceId, TObject> factory)
        {
            _factory = factory;
            _objects = new DictionaryItemProvider<TReferenceId, TObject>(comparer, CreateItem, ChangeItemKey);
        }

        public ReferencedObjectMap(Func<TReferenceId, TObject> factory)
        {
            _factory = factory;
            _objects = new DictionaryItemProvider<TReferenceId, TObject>(CreateItem, ChangeItemKey);
        }

        /// <summary>
        /// Removes by the object's current ReferenceId, so an object whose key was changed is
        /// removed under its new key.
        /// </summary>
        public void OnOwnedObjectDisposed(IReferencedObject<TObjectReference, TObject, TReferenceId> obj)
        {
            _objects.Delete(obj.ReferenceId);
        }

        private TObject CreateItem(TReferenceId id)
        {
            return _factory(id);
        }

        private void ChangeItemKey(TObject obj, TReferenceId newId)
        {
            // After the swap the object's Id reports newId, matching the key it is moved to.
            var newRef = obj.Reference.GetSibling(newId, true);
            obj.PrivateChangeReference(newRef);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // The items are copied first because disposing an object can remove it from
                    // the store while the loop runs.
                    foreach (var obj in _objects.Items.ToList())
                    {
                        obj.Dispose();
                    }
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public TObject GetItem(TReferenceId id)
        {
            return _objects.GetItem(id);
        }

        public TObject GetOrCreateItem(TReferenceId id, out bool created)
        {
            return _objects.GetOrCreateItem(id, out created);
        }

        public bool ChangeKey(TReferenceId oldId, TReferenceId newId)
        {
            return _objects.ChangeKey(oldId, newId);
        }

        /// <summary>
        /// Always returns true, even when no item has this id; removal itself depends on the
        /// disposal reaching OnOwnedObjectDisposed.
        /// </summary>
        public bool Delete(TReferenceId id)
        {
            var removing = _objects.GetItem(id);
            if (removing != null)
            {
                removing.Dispose();
            }
            return true;
        }

        public int Count => _objects.Count;
        public IEnumerable<TObject> Items => _objects.Items;
        public IEnumerable<TObject> SortedItems => _objects.SortedItems;
        public bool IsReadOnly => false;

        public bool EnableChangeNotification
        {
            // Before Changes has been read there is nothing to enable, so the getter returns false
            // and the setter is ignored.
            get => _changes != null && _changes.Enabled;
            set
            {
                if (_changes != null)
                    _changes.Enabled = value;
            }
        }
    }
}
