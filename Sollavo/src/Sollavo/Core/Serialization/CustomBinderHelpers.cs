/*
 * Builds the allow-list of type-name strings that CustomBinder checks. It walks every type
 * reachable from a root type through public property types and generic type arguments, then
 * collects their full names. It then adds names made by text substitution: GenericEqualityComparer
 * for IEqualityComparer, List for IEnumerable, string-keyed Dictionary and ValueCollection names
 * for Sollavo enumerables, and KeyValuePair for every Dictionary. Finally every version number is
 * replaced by a placeholder. Incoming names get the same replacement in BindToType, so both sides
 * must go through DummyUpVersionNumbers or lookups stop matching.
 */
namespace Sollavo.Core.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    public static class CustomBinderHelpers
    {
        /// <summary>
        /// Depth-first walk that adds each type once; the early return on a seen type stops endless
        /// recursion when a type refers to itself, directly or through a cycle.
        /// </summary>
        private static void GetAllTypes(Type thisType, ref HashSet<Type> allTypes)
        {
            if (allTypes.Contains(thisType))
            {
                return;
            }

            allTypes.Add(thisType);

            // Property types with a null FullName, such as generic type parameters, are skipped so
            // no null name reaches the string list.
            foreach (var p in thisType.GetProperties().Where(p => p?.PropertyType?.FullName != null))
            {
                GetAllTypes(p.PropertyType, ref allTypes);
            }

            // Closed generics add their arguments, so a property of type IEnumerable<Foo> also
            // brings in Foo.
            if (thisType.IsGenericType)
            {
                foreach (var prop in thisType.GenericTypeArguments)
                {
                    GetAllTypes(prop, ref allTypes);
                }
            }
        }

        public static HashSet<Type> GetAllTypes(Type thisType)
        {
            var allTypes = new HashSet<Type>();

            GetAllTypes(thisType, ref allTypes);

            return allTypes;
        }

        public static IEnumerable<string> GetBinderTypes(Type thisType)
        {
            var types = GetAllTypes(thisType).Select(t => t.FullName);

            var equalityComparers =
                types.Where(a => a.Contains("IEqualityComparer")).Select(b => b.Replace("IEqualityComparer", "GenericEqualityComparer"));

            // Example: "System.Collections.Generic.IEnumerable`1[[Sollavo.Foo, ...]]" yields
            // "System.Collections.Generic.List`1[[Sollavo.Foo, ...]]".
            var listTypes = types.Where(a => a.Contains("IEnumerable`1[")).Select(b => b.Replace("IEnumerable`1[", "List`1["));

            // Only enumerables whose name mentions "Sollavo." get this form, with System.String
            // inserted as the first type argument: IEnumerable`1[[Sollavo.Foo,...]] becomes
            // Dictionary`2+ValueCollection[[System.String,...],[Sollavo.Foo,...]]. ToList stores
            // the result because it is used twice below.
            var valTypes =
                types.Where(a => a.Contains("IEnumerable`1[") && a.Contains("Sollavo."))
                    .Select(b => b.Replace("IEnumerable`1[", "Dictionary`2+ValueCollection[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089],")).ToList();

            // Dropping "+ValueCollection" gives the dictionary itself,
            // Dictionary`2[[System.String,...],[Sollavo.Foo,...]].
            var valTypeReplaced =
                valTypes.Select(b => b.Replace("Dictionary`2+ValueCollection[", "Dictionary`2["));

            // The string equality comparer is allowed for every T, whether or not the walk finds
            // it.
            var defaultTypes =
                new List<string> { "System.Collections.Generic.GenericEqualityComparer`1[[System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]" };

            // Union removes duplicate names, so overlapping sources add each string only once.
            var combos =
                types
                    .Union(equalityComparers)
                    .Union(listTypes)
                    .Union(valTypeReplaced)
                    .Union(valTypes)
                    .Union(defaultTypes)
                    .ToList();

            // Each Dictionary`2 name gets a KeyValuePair`2 name with the same type arguments.
            var keyValuePairs = combos.Where(a => a.Contains("Dictionary`2[")).Select(b => b.Replace("Dictionary`2[", "KeyValuePair`2["));

            return combos.Union(keyValuePairs).Select(DummyUpVersionNumbers);
        }

        public static string DummyUpVersionNumbers(string binding)
        {
            //This regex replaces the version numbers in the binding strings with a dummy variable that can be checked.
            return Regex.Replace(binding, @"Version=[\d\.]+", "Version=X.X.X.X", RegexOptions.None, Constants.RegexTimeout);
        }
    }
}
