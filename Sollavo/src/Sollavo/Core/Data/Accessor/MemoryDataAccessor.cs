/*
 * Holds saved objects in a case-insensitive dictionary keyed by collection name and id joined with
 * '/'. Save keys by the object's resolved PrimaryKey, while Load and Delete key by the id they are
 * given. Versions are ignored, so each save replaces the earlier object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Sollavo.Core.Data.Accessor
{
	public class MemoryDataAccessor : IDataAccessor
	{
		private readonly Dictionary<string, object> _objects =
			new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public Task<bool> SaveAsync<T>(T obj)
		{
			return Task.FromResult(this.Save(obj));
		}

		public bool Save<T>(T obj)
		{
			var attribute = DataAccessAttribute.ResolveAttribute(obj);
			string path = Combine(attribute.CollectionName, attribute.PrimaryKey);
			_objects[path] = obj;
			return true;
		}

		public T Load<T>(string id, int version = 0)
		{
			var attribute = DataAccessAttribute.ResolveAttribute<T>(id);
			string path = Combine(attribute.CollectionName, id);
			object value;
			// A stored object of another type counts as missing and returns default instead of
			// failing on the cast.
			if (!_objects.TryGetValue(path, out value) || !(value is T))
				return default(T);

			return (T)value;
		}

		public void Delete<T>(string id)
		{
			var data = DataAccessAttribute.ResolveAttribute<T>(id);
			string path = Combine(data.CollectionName, id);
			_objects.Remove(path);
		}

		/// <summary>
		/// The prefix is matched against the combined key, so it must include the collection name;
		/// every entry is reported as unversioned.
		/// </summary>
		public IEnumerable<DataSummary> List(string idPrefix)
		{
			return from p in _objects
				where p.Key.StartsWith(idPrefix, StringComparison.OrdinalIgnoreCase)
				select new DataSummary(p.Key, false);
		}

		/// <summary>
		/// Null parts are dropped, so a null collection name leaves just the id; 'users' and 'jo'
		/// give 'users/jo'.
		/// </summary>
		private string Combine(params string[] values)
		{
			return Path.Combine(values.WhereNotNull().ToArray()).Replace('\\', '/');
		}

		public string BaseUri
		{
			get { return String.Empty; }
		}
	}
}
