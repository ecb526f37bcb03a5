using System;
using System.Reflection;

namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// Says where records of the marked type are kept: under CollectionName (null: directly under
    /// the accessor's root), as numbered versions unless UseVersioning is false. The resolved
    /// attribute of one record also carries its PrimaryKey.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class DataAccessAttribute : Attribute
    {
        public DataAccessAttribute(string collectionName)
        {
            CollectionName = collectionName;
            UseVersioning = true;
        }

        public string CollectionName { get; private set; }

        public string PrimaryKey { get; set; }

        public bool UseVersioning { get; set; }

        public bool PreferCache { get; set; }

        /// <summary>
        /// The attribute of T with the given id as primary key. A type without the attribute is
        /// kept like [DataAccess(null)].
        /// </summary>
        public static DataAccessAttribute ResolveAttribute<T>(string id)
        {
            return ResolveAttribute(typeof(T), id);
        }

        /// <summary>
        /// The attribute of the object's runtime type, with the object's Id as primary key.
        /// </summary>
        public static DataAccessAttribute ResolveAttribute(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            var idProperty = obj.GetType().GetProperty("Id");
            var id = idProperty == null ? null : idProperty.GetValue(obj, null);
            return ResolveAttribute(obj.GetType(), id == null ? null : id.ToString());
        }

        public static DataAccessAttribute ResolveAttribute(Type type, string id)
        {
            var declared = FindAttribute(type);
            var resolved = declared == null
                ? new DataAccessAttribute(null)
                : new DataAccessAttribute(declared.CollectionName)
                {
                    UseVersioning = declared.UseVersioning,
                    PreferCache = declared.PreferCache
                };
            resolved.PrimaryKey = id;
            return resolved;
        }

        private static DataAccessAttribute FindAttribute(Type type)
        {
            var attribute = type.GetCustomAttribute<DataAccessAttribute>(true);
            if (attribute != null)
                return attribute;

            // Attributes on interfaces are not inherited by classes, so they are looked up too.
            foreach (var face in type.GetInterfaces())
            {
                attribute = face.GetCustomAttribute<DataAccessAttribute>(false);
                if (attribute != null)
                    return attribute;
            }

            return null;
        }
    }
}
