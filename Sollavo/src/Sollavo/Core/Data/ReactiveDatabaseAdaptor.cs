/*
 * Wraps another IDatabase so registered reactions can rewrite documents as they are loaded.
 * ReactTo stores an ordered list of condition and rewrite pairs for each type. Synchronous
 * sessions are wrapped in ReactiveDatabaseSession, whose single-id string Load runs the loaded
 * value through those pairs. The other members, including async sessions, pass straight to the
 * inner database or session.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Data
{
	public class ReactiveDatabaseAdaptor : IDatabase
    {
        private readonly IDatabase _inner;
        /// <summary>
        /// Keyed by the generic type argument used at registration and at Load, not the runtime
        /// type of the document. Delegates are stored object-typed so every type fits one
        /// dictionary.
        /// </summary>
        private readonly Dictionary<Type, List<Tuple<Func<string, object, bool>, Func<string, object, object>>>> _reactions;

        public ReactiveDatabaseAdaptor(IDatabase inner)
        {
            _inner = inner;
            _reactions = new Dictionary<Type, List<Tuple<Func<string, object, bool>, Func<string, object, object>>>>();
        }

        public IAsyncDatabaseSession OpenAsyncSession()
        {
            return _inner.OpenAsyncSession();
        }

        /// <summary>
        /// Only synchronous sessions get reactions; OpenAsyncSession returns the inner session
        /// unwrapped.
        /// </summary>
        public IDatabaseSession OpenSession()
        {
            return new ReactiveDatabaseSession(this, _inner.OpenSession());
        }

        private class ReactiveDatabaseSession : IDatabaseSession
        {
            private readonly ReactiveDatabaseAdaptor _owner;
            private readonly IDatabaseSession _inner;
            private readonly IAsyncDatabaseSession _asyncInner;

            public ReactiveDatabaseSession(ReactiveDatabaseAdaptor owner, IDatabaseSession inner)
            {
                _owner = owner;
                _inner = inner;
            }

            public ReactiveDatabaseSession(ReactiveDatabaseAdaptor owner, IAsyncDatabaseSession asyncInner)
            {
                _owner = owner;
                _asyncInner = asyncInner;
            }

            public void Delete(object entity)
            {
                _inner.Delete(entity);
            }

            public T[] Load<T>(IEnumerable<ValueType> ids)
            {
                return _inner.Load<T>(ids);
            }

            public T[] Load<T>(params ValueType[] ids)
            {
                return _inner.Load<T>(ids);
            }

            public T Load<T>(ValueType id)
            {
                return _inner.Load<T>(id);
            }

            public T[] Load<T>(IEnumerable<string> ids)
            {
                return _inner.Load<T>(ids);
            }

            /// <summary>
            /// Routes to the IEnumerable overload, which goes straight to the inner session, so
            /// array loads skip reactions, as the ValueType overloads do.
            /// </summary>
            public T[] Load<T>(params string[] ids)
            {
                return Load<T>(ids.AsEnumerable());
            }

            public T Load<T>(string id)
            {
                // data may be default(T) when nothing was found, and conditions receive that value
                // too.
                var data = _inner.Load<T>(id);
                var reactions = _owner.GetReactionsFor<T>();

                // GetReactionsFor yields null when nothing was registered for T; both that case
                // and an empty list return data unchanged.
                if (reactions.IsNullOrEmpty())
                    return data;

                // Reactions run in registration order and chain, so each condition sees the value
                // the previous matching reaction returned. With reactions A and B both matching,
                // the result is B(id, A(id, data)).
                foreach (var reaction in reactions)
                {
                    if (reaction.Item1(id, data))
                        data = (T)reaction.Item2(id, data);
                }

                return data;
            }

            public IQueryable<T> Query<T>()
            {
                return _inner.Query<T>();
            }

            public IQueryable<T> Query<T>(TimeSpan waitForNonStaleResultsAsOfNowTimeout)
            {
                return _inner.Query<T>(waitForNonStaleResultsAsOfNowTimeout);
            }

            public IQueryable<T> Query<T>(string indexName, TimeSpan? waitForNonStaleResultsAsOfNowTimeout = default(TimeSpan?))
            {
                return _inner.Query<T>(indexName, waitForNonStaleResultsAsOfNowTimeout);
            }

            public IQueryable<T> Query<T>(DateTime waitForNonStaleResultsAsOf)
            {
                return _inner.Query<T>(waitForNonStaleResultsAsOf);
            }

            public void SaveChanges()
            {
                _inner.SaveChanges();
            }

            public void Store(object entity, string id)
            {
                _inner.Store(entity, id);
            }

            public void Store(object entity)
            {
                _inner.Store(entity);
            }

            public int MaxNumberOfRequestsPerSession
            {
                get { return _inner.MaxNumberOfRequestsPerSession; }
                set { _inner.MaxNumberOfRequestsPerSession = value; }
            }

            public bool UseOptimisticConcurrency
            {
                get { return _inner.UseOptimisticConcurrency; }
                set { _inner.UseOptimisticConcurrency = value; }
            }

            /// <summary>
            /// The wrapper owns the inner session and disposes it.
            /// </summary>
            public void Dispose()
            {
                _inner.Dispose();
            }
        }

        /// <summary>
        /// The list for T is created on the first call and later calls append to it, so earlier
        /// reactions run first. There is no locking around the dictionary or the lists.
        /// </summary>
        public void ReactTo<T>(Func<string, T, bool> condition, Func<string, T, T> reaction)
            where T : class
        {
            var reactions = this.GetReactionsFor<T>();
            if (reactions == null)
            {
                reactions = new List<Tuple<Func<string, object, bool>, Func<string, object, object>>>();
                _reactions.Add(typeof (T), reactions);
            }

            // The casts back to T hold for values passed by Load<T>, since the list is looked up
            // by that same T and the values come from loading T.
            Func<string, object, bool> check = (id, x) => condition(id, (T)x);
            Func<string, object, object> remake = (id, x) => reaction(id, (T) x);

            reactions.Add(Tuple.Create(check, remake));
        }

        private List<Tuple<Func<string, object, bool>, Func<string, object, object>>> GetReactionsFor<T>()
        {
            List<Tuple<Func<string, object, bool>, Func<string, object, object>>> listOfReactions;
            return _reactions.TryGetValue(typeof (T), out listOfReactions) ? listOfReactions : null;
        }

        public IDisposable DisableAggressiveCaching()
        {
            return _inner.DisableAggressiveCaching();
        }

        public IDisposable AggressivelyCacheFor(TimeSpan cacheDuration)
        {
            return _inner.AggressivelyCacheFor(cacheDuration);
        }

        public IDatabaseChanges Changes()
        {
            return _inner.Changes();
        }

        public string Url
        {
            get { return _inner.Url; }
        }

        public string Identifier
        {
            get { return _inner.Identifier; }
        }

        /// <summary>
        /// Disposing the adaptor disposes the wrapped database.
        /// </summary>
        public void Dispose()
        {
            _inner.Dispose();
        }

        public bool IsDisposed
        {
            get { return _inner.IsDisposed; }
        }
    }
}
