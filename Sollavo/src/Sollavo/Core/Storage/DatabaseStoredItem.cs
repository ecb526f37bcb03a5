/*
 * Wraps one already-loaded item together with its key and the database it came from, so callers
 * can read it, describe it, save a replacement or delete it. Load hands back the in-memory
 * instance without touching the database, while Save and Delete each open and dispose their own
 * session.
 */
using Sollavo.Core.Values;
using System;
using Sollavo.Core.Data;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Storage
{
    public class DatabaseStoredItem<T> : IStoredItem<T>, IIdentifiable<Variant>
        where T : Metadata.IMetadataItemProvider, IIdentifiable<Variant>
    {
        private readonly T _item;
        private readonly IDatabase _database;
        public DatabaseStoredItem(Variant id, T item, IDatabase database)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id), "id is null.");
            }
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item), "item is null.");
            }
            if (database == null)
            {
                throw new ArgumentNullException(nameof(database), "database is null.");
            }

            Id = id;
            _database = database;
            _item = item;
        }

        public IStoredItemDescriptor GetDescriptor()
        {
            return new StoredItemDescriptor(Id, _item.AsMetadata());
        }

        public T Load()
        {
            return _item;
        }

        public void Save(T data)
        {
            using (IDatabaseSession session = _database.OpenSession())
            {
                // The object passed in is stored, not the wrapped one, and the wrapped item and Id
                // are left as they were.
                session.Store(data);
                session.SaveChanges();
            }
        }

        public bool Delete()
        {
            using (IDatabaseSession session = _database.OpenSession())
            {
                // The item is looked up again by the string form of Id; if nothing is found, false
                // is returned and nothing is saved.
                T source = session.Load<T>(Id.AsString);
                if (source == null)
                {
                    return false;
                }
                session.Delete(source);
                session.SaveChanges();
                return true;
            }
        }

        public Variant Id { get; set; }
    }
}
