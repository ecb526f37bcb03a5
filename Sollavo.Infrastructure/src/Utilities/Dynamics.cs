using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Raven.Abstractions.Linq;

namespace Sollavo.Infrastructure.Utilities
{
    /// <summary>
    /// Treats RavenDB dynamic JSON objects, string-keyed dictionaries (ExpandoObject among them)
    /// and plain objects alike.
    /// </summary>
    public static class Dynamics
    {
        /// <summary>
        /// Test if an property of an object passed as a dynamic exists at runtime.
        /// </summary>
        /// <param name="obj">The object</param>
        /// <param name="propertyName">The name of the property to check</param>
        /// <returns>True if the property exists otherwise false.</returns>
        public static bool HasProperty(object obj, string propertyName)
        {
            if (obj == null)
            {
                return false;
            }

            // A JSON wrapper with no inner object falls through to the dictionary and descriptor
            // checks.
            if (obj is IDynamicJsonObject dyn && dyn.Inner != null)
            {
                return dyn.Inner.ContainsKey(propertyName);
            }

            if (obj is IDictionary<string, object> dict)
            {
                return dict.ContainsKey(propertyName);
            }

            // A case-sensitive match against the properties TypeDescriptor reports.
            return TypeDescriptor.GetProperties(obj).Find(propertyName, false) != null;
        }

        /// <summary>
        /// Given an object, it returns a <see cref="KeyValuePair{TKey, TValue}">keyValuePairs</see> for each properties in it
        /// </summary>
        /// <param name="obj">The object whose properties we want to enumerate</param>
        /// <returns><see cref="KeyValuePair{TKey, TValue}">keyValuePairs</see> for each properties in it</returns>
        public static IEnumerable<KeyValuePair<string, object>> EnumerateProperties(object obj)
        {
            if (obj == null)
            {
                return Enumerable.Empty<KeyValuePair<string, object>>();
            }

            if (obj is IDynamicJsonObject dyn && dyn.Inner != null)
            {
                // Values are read only when the sequence is enumerated.
                return dyn.Inner.Keys.Select(key => new KeyValuePair<string, object>(key, dyn.Inner.Value<object>(key)));
            }

            if (obj is IDictionary<string, object> dict)
            {
                // The dictionary itself is returned, not a copy, so later changes to it show
                // through.
                return dict;
            }

            // Lazy: each property getter runs during enumeration, not here.
            return TypeDescriptor.GetProperties(obj).Cast<PropertyDescriptor>().Select(property => new KeyValuePair<string, object>(property.Name, property.GetValue(obj)));
        }
    }
}
