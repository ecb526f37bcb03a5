/*
 * Keeps documents in memory in one dictionary keyed by id and exposes them through the IDatabase
 * session interfaces. Sessions write straight into the owning MemoryDatabase, so Store and Delete
 * take effect at once and SaveChanges has nothing to flush. Every write raises a document change
 * through MemoryDatabaseChanges, then re-runs all defined indexes and raises an index change for
 * each one whose result fingerprint moved. Caching switches, Url and Identifier do nothing, and
 * all notifications fire synchronously on the writing thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reflection;
using System.Threading.Tasks;
using Sollavo.Core.Data.Accessor;

namespace Sollavo.Core.Data
{
	public class MemoryDatabase : IDatabase
    {
        /// <summary>
        /// Entities are keyed by id with the default case-sensitive string comparison, while the
        /// change subjects below match ids ignoring case.
        /// </summary>
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();
        /// <summary>
        /// Each index is a function over the whole entity dictionary. It is re-run on every write
        /// and on every index query.
        /// </summary>
        private readonly Dictionary<string, Func<Dictionary<string, object>, System.Collections.IEnumerable>> _indices 
            = new Dictionary<string, Func<Dictionary<string, object>, System.Collections.IEnumerable>>();
        /// <summary>
        /// Holds the last XOR fingerprint per index. A missing entry reads as 0, so an index whose
        /// first results also hash to 0, such as an empty one, raises no change.
        /// </summary>
        private readonly Dictionary<string, int> _indexResults = new Dictionary<string, int>();
        /// <summary>
        /// Keyed by exact runtime type, so a convention for a base class is not used for a
        /// subclass. The typed delegate is wrapped with a cast so all conventions share one
        /// dictionary.
        /// </summary>
        private readonly Dictionary<Type, Func<object, string>> _namingConventions = new Dictionary<Type, Func<object, string>>();
        private readonly MemoryDatabaseChanges _changes = new MemoryDatabaseChanges();

        /// <summary>
        /// Replaces any index of the same name. Nothing is recomputed until the next write, though
        /// index queries call the indexer directly.
        /// </summary>
        public void DefineIndex(string indexName, Func<Dictionary<string, object>, System.Collections.IEnumerable> indexer)
        {
            _indices[indexName] = indexer;
        }

        public void DefineNamingConvention<T>(Func<T, string> convention)
        {
            _namingConventions[typeof (T)] = o => convention((T) o);
        }

        public IAsyncDatabaseSession OpenAsyncSession()
        {
            return new MemoryDatabaseSession(this);
        }

        public IDatabaseSession OpenSession()
        {
            return new MemoryDatabaseSession(this);
        }

        public IDisposable DisableAggressiveCaching()
        {
            return Disposable.Empty;
        }

        public IDisposable AggressivelyCacheFor(TimeSpan cacheDuration)
        {
            return Disposable.Empty;
        }

        public IDatabaseChanges Changes()
        {
            return _changes;
        }

        public string Url
        {
            get { return string.Empty; }
        }

        public string Identifier
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Only the entities are dropped; indexes, naming conventions and change subscriptions
        /// stay, and IsDisposed still reports false.
        /// </summary>
        public void Dispose()
        {
            _objects.Clear();
        }

        /// <summary>
        /// Overwrites any entity under the same id. Document subscribers are told before the
        /// indexes are re-run, so they see the change before any index change.
        /// </summary>
        private void Put(object entity, string id)
        {
            _objects[id] = entity;
            _changes.DocumentChanged(id, DocumentChangeTypes.Put);
            Reindex();
        }

        private void Delete(string id)
        {
            // A delete notification is raised only for an id that existed, but indexes are re-run
            // either way.
            if (_objects.Remove(id))
            {
                _changes.DocumentChanged(id, DocumentChangeTypes.Delete);
            }
            Reindex();
        }

        private void Reindex()
        {
            // ToList takes a snapshot, so an index-change handler reached through IndexChanged can
            // call DefineIndex without breaking this enumeration.
            foreach (var pair in _indices.ToList())
            {
                int currentHashCode;
                _indexResults.TryGetValue(pair.Key, out currentHashCode);
                var newHashCode = 0;
                // The XOR of item hash codes ignores order, and equal items cancel out. Results
                // hashing to 5 and 3 give 6; adding an item hashing to 6 gives 0, the same as an
                // empty index, so that change raises nothing.
                foreach (var item in pair.Value(_objects))
                {
                    newHashCode ^= (item == null ? 0 : item.GetHashCode());
                }

                if (currentHashCode != newHashCode)
                {
                    _indexResults[pair.Key] = newHashCode;
                    _changes.IndexChanged(pair.Key, IndexChangeTypes.MapCompleted);
                }
            }
        }

        /// <summary>
        /// An unknown index name gives an empty array. OfType drops nulls and items not assignable
        /// to T, and the array is a snapshot that later writes do not alter.
        /// </summary>
        private T[] FilterByIndex<T>(string indexName)
        {
            Func<Dictionary<string, object>, System.Collections.IEnumerable> indexer;
            return _indices.TryGetValue(indexName, out indexer)
                ? indexer(_objects).OfType<T>().ToArray()
                : new T[0];
        }

        public bool IsDisposed
        {
            get { return false; }
        }

        /// <summary>
        /// The subjects here are hot, so subscribers see only changes raised after they subscribe.
        /// Etag is never set on the notifications created here.
        /// </summary>
        private class MemoryDatabaseChanges : IDatabaseChanges
        {
            /// <summary>
            /// The empty default handler lets the event be raised without a null check.
            /// </summary>
            public event EventHandler ConnectionStatusChanged = (a, b) => { };

            public void DocumentChanged(string docId, DocumentChangeTypes changeType)
            {
                var @event = new DocumentChangeNotification { Id = docId, Type = changeType };
                // Fan-out goes to all documents, then to the exact id, then to every prefix for
                // which StartsWithIgnoreCase matches; one write can reach several prefix subjects.
                _forAllDocuments.OnNext(@event);

                Subject<DocumentChangeNotification> d;
                if (_forDocumentId.TryGetValue(docId, out d))
                {
                    d.OnNext(@event);
                }

                foreach (var pair in _forPrefix)
                {
                    if (docId.StartsWithIgnoreCase(pair.Key))
                        pair.Value.OnNext(@event);
                }
            }

            public void IndexChanged(string indexName, IndexChangeTypes changeType)
            {
                var @event = new IndexChangeNotification { Name = indexName, Type = changeType };
                _forAllIndexes.OnNext(@event);

                Subject<IndexChangeNotification> d;
                if (_forIndex.TryGetValue(indexName, out d))
                {
                    d.OnNext(@event);
                }
            }

            /// <summary>
            /// This method and the two below create a subject on first request and never remove it,
            /// so names differing only in case share one subject.
            /// </summary>
            public IObservable<IndexChangeNotification> ForIndex(string indexName)
            {
                Subject<IndexChangeNotification> subject;
                if (!_forIndex.TryGetValue(indexName, out subject))
                {
                    subject = new Subject<IndexChangeNotification>();
                    _forIndex.Add(indexName, subject);
                }
                return subject;
            }

            public IObservable<DocumentChangeNotification> ForDocumentsStartingWith(string docIdPrefix)
            {
                Subject<DocumentChangeNotification> subject;
                if (!_forPrefix.TryGetValue(docIdPrefix, out subject))
                {
                    subject = new Subject<DocumentChangeNotification>();
                    _forPrefix.Add(docIdPrefix, subject);
                }
                return subject;
            }

            public IObservable<DocumentChangeNotification> ForDocument(string docId)
            {
                Subject<DocumentChangeNotification> subject;
                if (!_forDocumentId.TryGetValue(docId, out subject))
                {
                    subject = new Subject<DocumentChangeNotification>();
                    _forDocumentId.Add(docId, subject);
                }
                return subject;
            }

            public IObservable<IndexChangeNotification> ForAllIndexes()
            {
                return _forAllIndexes;
            }

            public IObservable<DocumentChangeNotification> ForAllDocuments()
            {
                return _forAllDocuments;
            }

            public bool Connected
            {
                get { return true; }
            }

            private readonly Subject<DocumentChangeNotification> _forAllDocuments = new Subject<DocumentChangeNotification>();
            private readonly Subject<IndexChangeNotification> _forAllIndexes = new Subject<IndexChangeNotification>();
            private readonly Dictionary<string, Subject<DocumentChangeNotification>> _forDocumentId 
                = new Dictionary<string, Subject<DocumentChangeNotification>>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, Subject<DocumentChangeNotification>> _forPrefix 
                = new Dictionary<string, Subject<DocumentChangeNotification>>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, Subject<IndexChangeNotification>> _forIndex 
                = new Dictionary<string, Subject<IndexChangeNotification>>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A thin view over its MemoryDatabase that reads and writes the outer class's private
        /// dictionaries directly. Apart from two settable flags it holds no state, so separate
        /// sessions see each other's writes at once.
        /// </summary>
        private class MemoryDatabaseSession : IDatabaseSession, IAsyncDatabaseSession
        {
            private readonly MemoryDatabase _database;

            public MemoryDatabaseSession(MemoryDatabase database)
            {
                _database = database;
            }

            public void Delete(object entity)
            {
                var id = this.GetEntityId(entity);
                _database.Delete(id);
            }

            /// <summary>
            /// Value-type ids are turned into strings with ToString, so Load&lt;T&gt;(42) looks up
            /// the id "42".
            /// </summary>
            public T[] Load<T>(IEnumerable<ValueType> ids)
            {
                return Load<T>(ids.Select(x => x.ToString()));
            }

            public T[] Load<T>(params ValueType[] ids)
            {
                return Load<T>(ids.Select(x => x.ToString()));
            }

            public T Load<T>(ValueType id)
            {
                return Load<T>(id.ToString());
            }

            /// <summary>
            /// The result has one slot per id, in order, holding default(T) where the id is missing
            /// or holds another type.
            /// </summary>
            public T[] Load<T>(IEnumerable<string> ids)
            {
                var list = new List<T>();
                foreach (var item in ids)
                {
                    list.Add(Load<T>(item));
                }
                return list.ToArray();
            }

            public T[] Load<T>(params string[] ids)
            {
                return Load<T>(ids.AsEnumerable());
            }

            public T Load<T>(string id)
            {
                object o;
                // The type test uses is, so a stored subclass of T is returned here, unlike in
                // Query<T>().
                if (_database._objects.TryGetValue(id, out o) && o is T)
                    return (T) o;
                return default(T);
            }

            /// <summary>
            /// The timeout is ignored because writes are visible at once.
            /// </summary>
            public IQueryable<T> Query<T>(TimeSpan waitForNonStaleResultsAsOfNowTimeout)
            {
                return Query<T>();
            }

            public IQueryable<T> Query<T>(DateTime waitForNonStaleResultsAsOf)
            {
                return Query<T>();
            }

            public IQueryable<T> Query<T>()
            {
                // Matches the exact runtime type, so subclasses of T are not returned. The query
                // is evaluated when enumerated over the live dictionary values, so it reflects
                // writes made after Query returned.
                return _database._objects.Values.Where(x => x.GetType() == typeof (T)).Cast<T>().AsQueryable();
            }

            public IQueryable<T> Query<T>(string indexName, TimeSpan? waitForNonStaleResultsAsOfNowTimeout = default(TimeSpan?))
            {   
                // Unlike Query<T>(), this is a snapshot taken now, and the timeout is ignored.
                return _database.FilterByIndex<T>(indexName).AsQueryable();
            }

            IQueryable<T> IAsyncDatabaseSession.Query<T>(string indexName)
            {
                return Query<T>(indexName);
            }

            /// <summary>
            /// Empty because Store and Delete already write into the database.
            /// </summary>
            public void SaveChanges()
            {
            }

            public void Store(object entity, string id)
            {
                _database.Put(entity, id);
            }

            public void Store(object entity)
            {
                var id = GetEntityId(entity);
                Store(entity, id);
            }

            private string GetEntityId(object entity)
            {
                // A null entity gives a null id, which the dictionary rejects with
                // ArgumentNullException in Store or Delete.
                if (entity == null) { return null; }

                // The id comes from, in order: a public Id property with a non-null value, via
                // ToString; a naming convention for the exact type; otherwise CollectionName and
                // PrimaryKey from DataAccessAttribute.ResolveAttribute joined with a slash.
                var idProperty = entity.GetType().GetProperty("Id");
                if (idProperty != null)
                {
                    // A null Id property value falls through to the next rule.
                    var idValue = idProperty.GetValue(entity, null);
                    if (idValue != null)
                    {
                        return idValue.ToString();
                    }
                }

                Func<object,string>namingConvention ;
                if (_database._namingConventions.TryGetValue(entity.GetType(), out namingConvention))
                {
                    return namingConvention(entity);
                }

                var dataAccessAttribute = DataAccessAttribute.ResolveAttribute(entity);
                return dataAccessAttribute.CollectionName + "/" + dataAccessAttribute.PrimaryKey;
            }

            /// <summary>
            /// Nothing here enforces this value; QueryAll adds its batch count to it.
            /// </summary>
            public int MaxNumberOfRequestsPerSession { get; set; }

            public bool UseOptimisticConcurrency { get; set; }

            public void Dispose()
            {
            }

            /// <summary>
            /// These run the synchronous calls on the calling thread and return completed tasks,
            /// as the dictionaries are not synchronized.
            /// </summary>
            public Task<T[]> LoadAsync<T>(IEnumerable<ValueType> ids)
            {
                return Task.FromResult(Load<T>(ids));
            }

            public Task<T[]> LoadAsync<T>(params ValueType[] ids)
            {
                return Task.FromResult(Load<T>(ids));
            }

            public Task<T> LoadAsync<T>(ValueType id)
            {
                return Task.FromResult(Load<T>(id));
            }

            public Task<T[]> LoadAsync<T>(IEnumerable<string> ids)
            {
                return Task.FromResult(Load<T>(ids));
            }

            public Task<T[]> LoadAsync<T>(params string[] ids)
            {
                return Task.FromResult(Load<T>(ids));
            }

            public Task<T> LoadAsync<T>(string id)
            {
                return Task.FromResult(Load<T>(id));
            }

            /// <summary>
            /// Unlike the other async members, this one goes through Task.Factory.StartNew, even
            /// though the work does nothing.
            /// </summary>
            public Task SaveChangesAsync()
            {
                return Task.Factory.StartNew(SaveChanges);
            }

            public Task StoreAsync(object entity, string id)
            {
                Store(entity, id);
                return Task.CompletedTask;
            }

            public Task StoreAsync(object entity)
            {
                Store(entity);
                return Task.CompletedTask;
            }
        }
    }
}
