// A stand-in for RavenQueryableExtensions (RavenDB client library, which no registry here serves).
using System.Collections.Generic;
using System.Linq;

namespace Raven.Client.Linq
{
    /// <summary>
    /// Query helpers; over in-memory data they are plain tests.
    /// </summary>
    public static class RavenQueryableExtensions
    {
        /// <summary>True when the field's value is one of the values.</summary>
        public static bool In<T>(this T field, IEnumerable<T> values)
        {
            return values != null && values.Contains(field);
        }

        /// <summary>True when the field's value is one of the values.</summary>
        public static bool In<T>(this T field, params T[] values)
        {
            return In(field, (IEnumerable<T>)values);
        }
    }
}
