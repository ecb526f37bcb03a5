// A stand-in for RavenJObject (RavenDB client library, which no registry here serves).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Raven.Json.Linq
{
    /// <summary>
    /// A JSON object held in memory: named values, by name (case-sensitive, as in JSON).
    /// </summary>
    public class RavenJObject
    {
        private readonly Dictionary<string, object> _properties;

        public RavenJObject()
        {
            _properties = new Dictionary<string, object>(StringComparer.Ordinal);
        }

        public RavenJObject(IDictionary<string, object> properties)
        {
            _properties = new Dictionary<string, object>(properties ?? new Dictionary<string, object>(), StringComparer.Ordinal);
        }

        public ICollection<string> Keys
        {
            get { return _properties.Keys; }
        }

        public object this[string key]
        {
            get { return _properties.TryGetValue(key, out object value) ? value : null; }
            set { _properties[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            return _properties.ContainsKey(key);
        }

        /// <summary>
        /// The value of a property converted to T; default(T) when the property is missing or
        /// null.
        /// </summary>
        public T Value<T>(string key)
        {
            object value = this[key];
            if (value == null)
            {
                return default(T);
            }

            if (value is T typed)
            {
                return typed;
            }

            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
