using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Finds the properties a filter's PropertyName points at on an item. The name may hold
    /// several paths separated by ',', ';' or ' '; a path is dotted ("Client.Name") and fans out
    /// over collections met on the way; "*" stands for every readable property of the item.
    /// </summary>
    public static class PropertyPathHelper
    {
        public const string AllPropertiesToken = "*";

        private static readonly char[] Separators = { ',', ';', ' ' };

        /// <summary>
        /// One pair per object reached at the end of each path: the object and its property of
        /// the last name, or null when that object has no such property.
        /// </summary>
        public static IEnumerable<Tuple<object, PropertyInfo>> GetPropertyInfos(object item, string propertyPath)
        {
            if (item == null || string.IsNullOrEmpty(propertyPath))
                return Enumerable.Empty<Tuple<object, PropertyInfo>>();

            return propertyPath.Split(Separators, StringSplitOptions.RemoveEmptyEntries)
                .SelectMany(path => GetPathPropertyInfos(item, path))
                .ToList();
        }

        private static IEnumerable<Tuple<object, PropertyInfo>> GetPathPropertyInfos(object item, string path)
        {
            if (path == AllPropertiesToken)
            {
                return ReadableProperties(item.GetType()).Select(p => Tuple.Create(item, p));
            }

            var names = path.Split('.');
            IEnumerable<object> current = new[] { item };
            for (int i = 0; i < names.Length - 1; i++)
            {
                var name = names[i];
                current = current.SelectMany(o => Step(o, name)).ToList();
            }

            var last = names[names.Length - 1];
            return current.Select(o => Tuple.Create(o, FindProperty(o.GetType(), last)));
        }

        private static IEnumerable<object> Step(object obj, string name)
        {
            var property = FindProperty(obj.GetType(), name);
            if (property == null)
                yield break;

            var value = property.GetValue(obj, null);
            if (value == null)
                yield break;

            if (value is IEnumerable && !(value is string))
            {
                foreach (var element in (IEnumerable)value)
                    if (element != null)
                        yield return element;
            }
            else
            {
                yield return value;
            }
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            return ReadableProperties(type).FirstOrDefault(p => p.Name == name);
        }

        private static IEnumerable<PropertyInfo> ReadableProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }
    }
}
