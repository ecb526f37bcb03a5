/*
 * Finds the element type by looking for an IEnumerable<X> that the type implements. Strings are
 * excluded, arrays map straight to their element, and a generic type's own arguments are tried
 * first. After that each interface is searched recursively, then the base classes. GetElementType
 * takes X from the match, or returns the input type unchanged when none is found.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Query
{
    /// <summary>
    /// Finds the element type of a sequence type, e.g. string for IQueryable&lt;string&gt;; a type
    /// that is no sequence is its own element type.
    /// </summary>
    internal static class TypeSystem
    {
        internal static Type GetElementType(Type sequenceType)
        {
            var enumerable = FindIEnumerable(sequenceType);
            return enumerable == null ? sequenceType : enumerable.GetGenericArguments()[0];
        }

        private static Type FindIEnumerable(Type sequenceType)
        {
            // Excluding string keeps it a single value rather than an IEnumerable<char>; a null
            // type also yields null.
            if (sequenceType == null || sequenceType == typeof(string))
                return null;

            if (sequenceType.IsArray)
                return typeof(IEnumerable<>).MakeGenericType(sequenceType.GetElementType());

            if (sequenceType.IsGenericType)
            {
                foreach (var argument in sequenceType.GetGenericArguments())
                {
                    var enumerable = typeof(IEnumerable<>).MakeGenericType(argument);
                    // For List<int>, the argument int gives IEnumerable<int>, which List<int>
                    // implements, so that type is returned.
                    if (enumerable.IsAssignableFrom(sequenceType))
                        return enumerable;
                }
            }

            foreach (var face in sequenceType.GetInterfaces())
            {
                var enumerable = FindIEnumerable(face);
                if (enumerable != null)
                    return enumerable;
            }

            // object is not searched, because it implements no IEnumerable.
            if (sequenceType.BaseType != null && sequenceType.BaseType != typeof(object))
                return FindIEnumerable(sequenceType.BaseType);

            return null;
        }
    }
}
