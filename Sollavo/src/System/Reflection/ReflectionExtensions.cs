/*
 * Collects the Type values that attributes on a member or type point to, then gathers the static
 * fields of those types.
 */
using System.Collections.Generic;
using System.Linq;

namespace System.Reflection
{
    public static class ReflectionExtensions
    {
        public static IEnumerable<Type> GetProviderTypes<T>(this ICustomAttributeProvider provider,
            Func<T, Type> typeExtractor) where T : Attribute
        {
            // Inherited attributes are included.
            var attributes = provider.GetCustomAttributes(typeof(T), true);
            var typedAttributes = attributes.Cast<T>();
            // ToList calls typeExtractor at once, one time per attribute.
            return typedAttributes.Select(attr => typeExtractor(attr)).ToList();
        }

        public static IEnumerable<TFieldType> GetProviderTypeFields<TAttribute, TFieldType>(
            this ICustomAttributeProvider provider, Func<TAttribute, Type> typeExtractor) where TAttribute : Attribute
        {
            // Flattens the public static fields of type TFieldType from every extracted type into
            // one sequence, in attribute order.
            return provider.GetProviderTypes<TAttribute>(typeExtractor).Select(type => type.GetStaticFieldsOfType<TFieldType>()).SelectMany(d => d);
        }
    }
}
