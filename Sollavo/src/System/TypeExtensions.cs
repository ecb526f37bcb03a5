using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace System
{
    /// <summary>
    /// Extension methods for System.Type
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Returns a string containing the full, assembly qualified part of the type name
        /// </summary>
        public static string GetAssemblyQualifiedPartialName(this Type type)
        {
            // AssemblyQualifiedName looks like "Name, Assembly, Version=..., Culture=...,
            // PublicKeyToken=..."; keeping the name and the assembly's simple name drops version,
            // culture and key token. Only the assembly part is split, since generic type names
            // with bracketed arguments can hold ", " themselves.
            string[] array = type.Assembly.FullName.Split(new string[] { ", " }, StringSplitOptions.None);

            return type.FullName + ", " + array[0];
        }

        /// <summary>
        /// Returns a string containing the full, non-assembly qualified part of the type name
        /// </summary>
        public static string GenericFullName(this Type type)
        {
            string typeName = type.FullName;
            // Cutting at the first '[' turns a closed generic such as "Ns.IFoo`1[[Ns.Bar, ...]]"
            // into "Ns.IFoo`1", the name GetInterface can find.
            int index = typeName.IndexOf('[');
            // The check is "> 0", not ">= 0", so a name starting with '[' is left whole. A type
            // with no FullName, such as a generic parameter, makes this throw on null.
            if (index > 0)
                typeName = typeName.Substring(0, index);
            return typeName;
        }

        /// <summary>
        /// Returns true if a type defines an implementation of a particular interface
        /// </summary>
        /// <param name="type"></param>
        /// <param name="typeToCheck"></param>
        /// <returns></returns>
        public static bool ImplementsInterface(this Type type, Type typeToCheck)
        {
            // IsAssignableFrom covers exact matches and closed generics. The GetInterface fallback
            // matches by open generic name and is used only for non-generic or open generic types,
            // so a type implementing IFoo<A> does not pass a check for IFoo<B>.
            return typeToCheck.IsAssignableFrom(type) || ((!typeToCheck.IsGenericType || typeToCheck.IsGenericTypeDefinition) && type.GetInterface(typeToCheck.GenericFullName()) != null);
        }

        /// <summary>
        /// Returns true if a type defines an implementation of a particular interface
        /// </summary>
        /// <typeparam name="T">Interface to check for</typeparam>
        /// <param name="type">Type to check</param>
        /// <returns>True if type implements T</returns>
        public static bool ImplementsInterface<T>(this Type type)
        {
            var interfaceType = typeof(T);
            return type.ImplementsInterface(interfaceType);
        }

        /// <summary>
        /// Returns true if a type defines an implementation of a particular generic interface
        /// </summary>
        /// <param name="nonGeneric">Non-generic version of the interface - for instance typeof(IVisitor&lt;&gt;)</param>
        /// <param name="genericTypeArgument">Generic type argument that we're checking for - for instance typeof(CustomersEntity)</param>
        /// <param name="type">Type to check</param>
        /// <returns>True if the type implements the given generic interface with the provided generic type argument, i.e. "IVisitor&lt;CustomersEntity&gt;"</returns>
        /// <remarks>
        /// This can only check for a single generic type argument, since C# does not support variadics
        /// </remarks>
        [Obsolete("Use ImplementsInterface<T> which was fixed to handle generics as well.")]
        public static bool ImplementsGenericInterface(this Type type, Type nonGeneric, Type genericTypeArgument)
        {
            Type interfaceType = type.GetInterface(nonGeneric.FullName);
            // Only the presence of genericTypeArgument among the arguments is tested, not its
            // position.
            return interfaceType != null && interfaceType.GetGenericArguments().FirstOrDefault(g => g == genericTypeArgument) != null;
        }

        /// <summary>
        /// Gets the values of all the public static fields that are of a given type
        /// </summary>
        public static IEnumerable<T> GetStaticFieldsOfType<T>(this Type type)
        {
            // The returned list is always non-null, and empty when nothing matches.
            List<T> fields = new List<T>();

            // GetFields() with no flags returns public fields only, both instance and static.
            var fieldInfos = type.GetFields();
            if (fieldInfos.Length == 0)
                return fields;

            var fieldType = typeof(T);
            // The field type must equal T exactly; fields of a subtype or of an interface T are
            // skipped. GetValue(null) reads the static value.
            fields.AddRange(
                fieldInfos.Where(fi => fi.IsStatic && fi.FieldType == fieldType)
                    .Select(fi => (T)fi.GetValue(null)));

            return fields;
        }
    }
}
