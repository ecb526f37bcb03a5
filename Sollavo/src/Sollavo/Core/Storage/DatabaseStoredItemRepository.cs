/*
 * Exposes each stored T in the database as an IStoredItem wrapper keyed by Variant, routing the
 * item provider's operations to protected methods that each open a short-lived session, load or
 * query, and dispose it. The wrappers returned are DatabaseStoredItem instances that keep the
 * loaded object and the same database, so later saves and deletes go through their own sessions.
 * Descriptors are produced from those wrappers, and UpdateDescriptor writes metadata back onto a
 * loaded object. The change observables are empty unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Data;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    public class DatabaseStoredItemRepository<T> : IStoredItemRepository<T>, IContainerObservableChanges<Variant>, IDisposable
        where T : IMetadataItemProvider, IIdentifiable<Variant>
    {
        private IDatabase _database;
        public DatabaseStoredItemRepository(IDatabase database)
        {
            _database = database;
            // The provider holds no data itself; each call is forwarded to the methods below, and
            // GetOrCreateItem goes to GetItem with creation enabled.
            Items =
                new DelegateItemProvider<Variant, IStoredItem<T>> {CountDelegate = GetCount, DeleteDelegate = DeleteItem, GetItemDelegate = GetItem, IsCreatedDelegate = key => GetItem(key) == null, GetOrCreateItemDelegate = key => GetItem(key, true), ItemsDelegate = GetItems, SortedItemsDelegate = GetItems };
        }

        protected virtual int GetCount()
        {
            using (IDatabaseSession session = _database.OpenSession())
            {
                return session.Query<T>().Count();
            }
        }

        protected virtual bool DeleteItem(Variant arg)
        {
            if (String.IsNullOrEmpty(arg.AsString))
            {
                return false;
            }
            using (IDatabaseSession session = _database.OpenSession())
            {
                T source = session.Load<T>(arg.AsString);
                // Comparing against default(T) through Equals covers both reference types, where a
                // missing item is null, and value types.
                if (Equals(source, default(T)))
                {
                    return false;
                }
                session.Delete(source);
                session.SaveChanges();
                return true;
            }
        }

        protected virtual IStoredItem<T> GetItem(Variant arg)
        {
            return GetItem(arg, false);
        }

        protected virtual IStoredItem<T> GetItem(Variant arg, bool createIfNotFound)
        {
            if (String.IsNullOrEmpty(arg.AsString))
            {
                return null;
            }

            using (IDatabaseSession session = _database.OpenSession())
            {
                T source = session.Load<T>(arg.AsString);
                if (Equals(source, default(T)))
                {
                    if (createIfNotFound)
                    {
                        // A missing item is created with a constructor of T that takes the key; a
                        // T without such a constructor makes Activator throw. The new instance is
                        // not written to the database here.
                        source = (T) Activator.CreateInstance(typeof(T), new object[] {arg});
                    }
                    else
                    {
                        return null;
                    }
                }
                return new DatabaseStoredItem<T>(arg, source, _database);
            }
        }

        protected virtual IEnumerable<IStoredItem<T>> GetItems()
        {
            using (IDatabaseSession session = _database.OpenSession())
                return
                    session.QueryAll<T>()
                        .Select(t => new DatabaseStoredItem<T>(t.Id, t, _database))
                        .ToEnumerable();
        }

        /// <summary>
        /// All items are loaded and turned into descriptors in memory; AsQueryable then wraps that
        /// sequence, so query operators run locally rather than in the database.
        /// </summary>
        public IQueryable<IStoredItemDescriptor> Descriptors => GetItems().Select(item => item.GetDescriptor()).AsQueryable();

        public IItemProvider<Variant, IStoredItem<T>> Items { get; private set; }

        public void UpdateDescriptor(IStoredItemDescriptor descriptor)
        {
            if (String.IsNullOrEmpty(descriptor.Id.AsString))
            {
                return;
            }
            using (IDatabaseSession session = _database.OpenSession())
            {
                T source = session.Load<T>(descriptor.Id.AsString);
                if (Equals(source, default(T)))
                {
                    return;
                }

                // No Store call follows: the loaded instance is changed in place and then
                // SaveChanges is called on the same session.
                source.AsMetadata()
                    .CopyFrom(descriptor.Metadata);

                session.SaveChanges();
            }
        }

        public IStoredItemDescriptor GetDescriptorById(Variant id)
        {
            IStoredItem<T> item = GetItem(id);
            if (item == null)
            {
                return null;
            }

            return item.GetDescriptor();
        }

        public virtual IObservable<Variant> ItemsAdded
        {
            // Returns an empty sequence, so subscribers receive no notifications unless a subclass
            // overrides this.
            get { return Observable.Empty<Variant>(); }
        }

        public virtual IObservable<Variant> ItemsDeleted
        {
            get { return Observable.Empty<Variant>(); }
        }

        public void Dispose()
        {
        }
    }
}
