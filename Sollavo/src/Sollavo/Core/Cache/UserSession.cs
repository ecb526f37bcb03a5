/*
 * Keeps per-session key/value data in one process-wide MemoryCache, with each session stored as a
 * ConcurrentDictionary under session-{id}. The HttpContext overloads only resolve a session id and
 * pass it on; the string-id overloads do all reading and writing. Set re-sets the entry's
 * 30-minute expiry on each write, and Get stores an empty dictionary for an unknown session. A
 * null session id makes either throw.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace SOLLAVO.Core.Cache
{
    //https://docs.microsoft.com/en-us/aspnet/core/performance/caching/memory?view=aspnetcore-3.0
    public class UserSession
    {
        /// <summary>
        /// Backing store for Cache, created on first access and shared by every caller in the
        /// process because it is static.
        /// </summary>
        private static MemoryCache _Cache;

        private static MemoryCache Cache
        {
            get
            {
                if (_Cache == null)
                {
                    _Cache = new MemoryCache(new MemoryCacheOptions());
                }
                return _Cache;
            }
            set { _Cache = value; }
        }

        #region Sesion - HttpContext
        /// <summary>
        /// Uses the session id when Session is not null, otherwise the value of the
        /// ASP.NET_SessionId cookie. If that cookie is absent, the id is null and the string
        /// overload throws.
        /// </summary>
        public static void Set(HttpContext context, string key, object value)
        {
            if (context.Session != null)
            {
                Set(context.Session.Id, key, value);
            }
            else
            {
                Set(context.Request.Cookies["ASP.NET_SessionId"], key, value);
            }
        }

        /// <summary>
        /// Resolves the session id the same way as Set, so a value written through either overload
        /// can be read through either one for the same session.
        /// </summary>
        public static object Get(HttpContext context, string key)
        {
            if (context.Session != null)
            {
                return Get(context.Session.Id, key);
            }
            else
            {
                return Get(context.Request.Cookies["ASP.NET_SessionId"], key);
            }
        }
        #endregion

        #region Sesion - Usada en iframe
        public static void Set(string sessionId, string key, object value)
        {
            if (sessionId != null)
            {
                ConcurrentDictionary<string, object> data = null;
                var sessionData = Cache.Get("session-" + sessionId);

                if (sessionData != null)
                {
                    data = (ConcurrentDictionary<string, object>)sessionData;

                    KeyValuePair<string, object>? q = null;

                    // For a present key, q gets the stored pair; for an absent key it stays null
                    // and the value is added. Either branch leaves the key mapped to the new
                    // value.
                    if (data.ContainsKey(key))
                    {
                        q = data.FirstOrDefault(p => p.Key == key);
                    }

                    if (q == null)
                    {
                        data.TryAdd(key, value);
                    }
                    else
                    {
                        data[key] = value;
                    }
                }
                else
                {
                    // The first write for this session creates its dictionary holding just this
                    // pair.
                    data = new ConcurrentDictionary<string, object>();
                    data.TryAdd(key, value);
                }

                // Every write re-sets the entry, so the 30-minute absolute expiry is applied
                // again, counted from this write, for a new session and an existing one alike.
                Cache.Set("session-" + sessionId, data, TimeSpan.FromMinutes(30));
            }
            else
            {
                throw new Exception("A session ID is required");
            }
        }

        public static object Get(string sessionId, string key)
        {
            if (sessionId != null)
            {
                ConcurrentDictionary<string, object> data = null;
                var sessionData = Cache.Get("session-" + sessionId);

                if (sessionData != null)
                {
                    data = (ConcurrentDictionary<string, object>)sessionData;

                    KeyValuePair<string, object>? q = null;

                    if (data.ContainsKey(key))
                    {
                        q = data.FirstOrDefault(p => p.Key == key);
                    }

                    // Null is returned both for a missing key and for a key stored with a null
                    // value, so callers cannot tell the two apart.
                    if (q != null)
                    {
                        return q.Value.Value;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    //data not found
                    data = new ConcurrentDictionary<string, object>();
                    // A read on an unknown session stores an empty dictionary with the same
                    // 30-minute limit; later Set calls take the update path.
                    Cache.Set("session-" + sessionId, data, TimeSpan.FromMinutes(30));
                    return null;
                }
            }
            else
            {
                throw new Exception("A session ID is required");
            }
        }
        #endregion
    }
}
