using Microsoft.Extensions.Caching.Memory;
using System;

namespace SOLLAVO.Core.Cache
{
	/// <summary>
	/// Process-wide static cache shared by all callers. Global, company and user scopes differ only
	/// in how the string key is built, so all of them share one key space.
	/// </summary>
	public class Caching
	{
		/// <summary>
		/// Created lazily on first access. The null check and the assignment are not locked, so two
		/// threads racing on first use can each build an instance.
		/// </summary>
		private static CacheSystemObjects _SystemObjects;
		private static MemoryCache _Cache;
		public static void AddOrUpdate(object value, CacheContexts context)
		{
		}
		public static CacheSystemObjects SystemObjects
		{
			get
			{
				if (_SystemObjects == null)
				{
					_SystemObjects = new CacheSystemObjects();
				}
				return _SystemObjects;
			}
		}
		/// <summary>
		/// Lazily creates a MemoryCache with default options, so there is no size limit and entries
		/// without a TimeSpan never expire on their own.
		/// </summary>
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
			set
			{
				_Cache = value;
			}
		}
		/// <summary>
		/// Determina la existencia del objeto en el cache
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		/// <returns></returns>
		public static bool ExistInGlobal(GlobalObjectKeys key)
		{
			// The enum key is stored under its name from ToString. So ExistInGlobal(SomeKey) and
			// ExistInGlobal("SomeKey") hit the same entry. A cached null value reads as absent.
			return Cache.Get(key.ToString()) != null;
		}
		/// <summary>
		/// Determina la existencia del objeto en el cache
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		/// <returns></returns>
		public static bool ExistInGlobal(String key)
		{
			return Cache.Get(key.ToString()) != null;
		}
		/// <summary>
		/// Remueve el objeto del cache si este existe, en caso contrario sale sin realizar ninguna accion
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		public static void RemoveInGlobal(GlobalObjectKeys key)
		{
			// Removal is guarded by a lookup, so a missing key returns without doing anything.
			if (Cache.Get(key.ToString()) != null)
			{
				Cache.Remove(key.ToString());
			}
		}
		/// <summary>
		/// Remueve el objeto del cache si este existe, en caso contrario sale sin realizar ninguna accion
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		public static void RemoveInGlobal(String key)
		{
			if (Cache.Get(key.ToString()) != null)
			{
				Cache.Remove(key.ToString());
			}
		}
		/// <summary>
		/// Obtiene el objeto del cache.
		/// </summary>
		/// <param name="key">Key del objeto</param>
		/// <returns></returns>
		public static object GetFromGlobal(GlobalObjectKeys key)
		{
			return Cache.Get(key.ToString());
		}
		/// <summary>
		/// Obtiene el objeto del cache.
		/// </summary>
		/// <param name="key">Key del objeto</param>
		/// <returns></returns>
		public static object Get(String key)
		{
			return Cache.Get(key);
		}
		public static void Remove(String key)
		{
			Cache.Remove(key);
		}
		public static void Insert(String key, object value)
		{
			Cache.Set(key, value);
		}
		public static void Insert(String key, object value, TimeSpan timeSpan)
		{
			// The TimeSpan is an absolute expiration relative to now, not a sliding one. Reading
			// the entry does not extend its life.
			Cache.Set(key, value, timeSpan);
		}
		/// <summary>
		/// Obtiene el objeto del cache.
		/// </summary>
		/// <param name="key">Key del objeto</param>
		/// <returns></returns>
		public static object GetFromGlobal(String key)
		{
			return Cache.Get(key.ToString());
		}
		/// <summary>
		/// Inserta o actualiza el objeto en el cache.
		/// </summary>
		/// <param name="data">Data a cachear</param>
		/// <param name="key">Key del objeto</param>
		public static void SetToGlobal(object data, GlobalObjectKeys key)
		{
			Cache.Set(key.ToString(), data);
		}
		/// <summary>
		/// Inserta o actualiza el objeto en el cache.
		/// </summary>
		/// <param name="data">Data a cachear</param>
		/// <param name="key">Key del objeto</param>
		public static void SetToGlobal(object data, String key)
		{
			// Passing null data removes the entry instead of storing null. Callers clear a key by
			// setting it to null.
			if (data == null)
			{
				// Cache is never null here, because the getter creates it. The check only guards
				// the lookup.
				if (Cache != null && Cache.Get(key) != null)
				{
					Cache.Remove(key);
				}
			}
			else
			{
				Cache.Set(key.ToString(), data);
			}
		}
		/// <summary>
		/// Inserta o actualiza el objeto en el cache.
		/// </summary>
		/// <param name="data">Data a cachear</param>
		/// <param name="key">Key del objeto</param>
		public static void SetToGlobal(object data, String key, TimeSpan timeSpanRelativeToNow)
		{
			if (data == null)
			{
				if (Cache != null && Cache.Get(key) != null)
				{
					Cache.Remove(key);
				}
			}
			else
			{
				Cache.Set(key.ToString(), data, timeSpanRelativeToNow);
			}
		}
		/// <summary>
		/// Determina la existencia del objeto en el cache
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		/// <param name="guidCompany">guidCompany de la compania de la sesion</param>
		/// <returns></returns>
		public static bool ExistInCompany(String key, Guid guidCompany)
		{
			// The company key is the plain concatenation key + guidCompany, with no separator. For
			// example, "Menu" and a Guid give "Menu" followed by the 36-character Guid text. Other
			// overloads can produce the same string: key "Menu" with moduleKey "X" matches key
			// "MenuX" with no module.
			return Cache?.Get(key + guidCompany.ToString()) != null;
		}

		/// <summary>
		/// Determina la existencia del objeto en el cache
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		/// <param name="moduleKey">moduleKey del object</param>
		/// <param name="guidCompany">guidCompany de la compania de la sesion</param>
		/// <returns></returns>
		public static bool ExistInCompany(String key, String moduleKey, Guid guidCompany)
		{
			return Cache?.Get(key + moduleKey + guidCompany.ToString()) != null;
		}

		/// <summary>
		/// Inserta o actualiza el objeto en el cache.
		/// </summary>
		/// <param name="data">Data a cachear</param>
		/// <param name="key">Key del objeto</param>
		public static void SetToCompany(object data, string key, Guid guidCompany)
		{
			if (data == null)
			{
				if (Cache != null && Cache.Get(key + guidCompany.ToString()) != null)
				{
					Cache.Remove(key + guidCompany.ToString());
				}
			}
			else
			{
				Cache?.Set(key + guidCompany.ToString(), data);
			}
		}
		
		/// <summary>
		/// Inserta o actualiza el objeto en el cache.
		/// </summary>
		/// <param name="data">Data a cachear</param>
		/// <param name="key">Key del objeto</param>
		public static void SetToCompany(object data, String key, string moduleKey, Guid guidCompany)
		{
			if (data == null)
			{
				if (Cache != null && Cache.Get(key + moduleKey + guidCompany.ToString()) != null)
				{
					Cache.Remove(key + moduleKey + guidCompany.ToString());
				}
			}
			else
			{
				Cache?.Set(key + moduleKey + guidCompany.ToString(), data);
			}
		}

		/// <summary>
		/// The user-scoped key appends the company Guid and then the user Guid. GetFromUserCompany
		/// must use the same order to find the entry.
		/// </summary>
		public static void SetToUserCompany(object data, String key, string moduleKey, Guid guidUser, Guid guidCompany)
		{
			if (data == null)
			{
				if (Cache != null && Cache.Get(key + moduleKey + guidCompany.ToString() + guidUser.ToString()) != null)
				{
					Cache.Remove(key + moduleKey + guidCompany.ToString() + guidUser.ToString());
				}
			}
			else
			{
				Cache?.Set(key + moduleKey + guidCompany.ToString() + guidUser.ToString(), data);
			}
		}

		/// <summary>
		/// Inserta o actualiza el objeto en el cache.
		/// </summary>
		/// <param name="data">Data a cachear</param>
		/// <param name="key">Key del objeto</param>
		public static void SetToCompany(object data, String key, String moduleKey, Guid guidCompany, TimeSpan timeSpan)
		{
			if (data == null)
			{
				if (Cache != null && Cache.Get(key + moduleKey + guidCompany.ToString()) != null)
				{
					Cache.Remove(key + moduleKey + guidCompany.ToString());
				}
			}
			else
			{
				// Only this company overload accepts an expiration. The other company overloads
				// store entries that never expire on their own.
				Cache?.Set(key + moduleKey + guidCompany.ToString(), data, timeSpan);
			}
		}

		/// <summary>
		/// Obtiene el objeto del cache.
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		/// <returns></returns>
		public static object GetFromCompany(String key, Guid guidCompany)
		{
			return Cache?.Get(key + guidCompany.ToString());
		}
		/// <summary>
		/// Obtiene el objeto del cache.
		/// </summary>
		/// <param name="key">Llave del objeto</param>
		/// <param name="moduleKey">moduleKey del objeto</param>
		/// <param name="guidCompany">GuidCompany de la compañia actual</param>
		/// <returns></returns>
		public static object GetFromCompany(String key, String moduleKey, Guid guidCompany)
		{
			return Cache?.Get(key + moduleKey + guidCompany.ToString());
		}

		public static object GetFromUserCompany(String key, String moduleKey, Guid guidUser, Guid guidCompany)
		{
			// Concatenation order is key, module, company, user, matching SetToUserCompany.
			return Cache?.Get(key + moduleKey + guidCompany.ToString() + guidUser.ToString());
		}
	}
}
