/*
 * Reflection helpers for entity objects. GetConverted copies same-named properties from one object
 * to another, and ConvertList does this for each element of a list. GetKey and GetIdQueryString
 * join chosen property values as "Name:value" pairs separated by ';' and pass the text to
 * Globals.Security.EncryptString. GetPropertyKey runs DecryptString on such a key and reads one
 * value back out of it. The relation checks call a type native when its namespace starts with
 * "System" and a relation when it does not.
 */
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Globals;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SOLLAVO.Core.Entities
{
    public class Utils
    {
        /// <summary>
        /// Builds a List&lt;type&gt;, so the result must be cast by the caller. For each source
        /// object it creates a type instance with Activator.CreateInstance, which needs a
        /// parameterless constructor, then fills it through GetConverted.
        /// </summary>
        public static object ConvertList(List<object> itemsObj, Type type, params string[] specificProperties)
        {
            var itemList = Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            foreach (var itemObj in itemsObj)
            {
                var item = Activator.CreateInstance(type);
                ((System.Collections.IList)itemList).Add(GetConverted(item, itemObj, specificProperties));
            }

            return itemList;
        }

        /// <summary>
        /// Copies the named properties (all readable ones when none are named) from source into
        /// target where target has a writable property of that name and a fitting type, and
        /// returns target.
        /// </summary>
        public static object GetConverted(object target, object source, params string[] properties)
        {
            if (source == null) return target;
            var names = (properties == null || properties.Length == 0)
                ? source.GetType().GetProperties().Select(p => p.Name).ToArray()
                : properties;
            // Empty names are skipped and repeated names are copied once.
            foreach (var name in names.Where(n => !string.IsNullOrEmpty(n)).Distinct())
            {
                PropertyInfo from = source.GetType().GetProperty(name);
                PropertyInfo to = target.GetType().GetProperty(name);
                if (from == null || to == null || !from.CanRead || !to.CanWrite) continue;
                object value = from.GetValue(source);
                // A null value is copied as is. A non-null value is copied only when its runtime
                // type is an instance of the target property type, so a long is not written into
                // an int property.
                if (value == null || to.PropertyType.IsInstanceOfType(value))
                    to.SetValue(target, value);
            }
            return target;
        }

        /// <summary>
        /// The pairs follow the order GetProperties returns the entity's properties, not the order
        /// of propertyNames. The encrypted text is prefixed with "key=".
        /// </summary>
        public static string GetIdQueryString(object entity, params string[] propertyNames)
        {
            StringBuilder query = new StringBuilder();

            query.Append("key=");

            StringBuilder value = new StringBuilder();

            PropertyInfo[] propertyKeys = entity.GetType().GetProperties();

            foreach (var property in propertyKeys)
            {
                // Names are matched case-sensitively against property names. A name with no
                // matching property adds nothing.
                if (propertyNames.Count((p) => p.Equals(property.Name)) > 0)
                {
                    if (value.Length > 0)
                    {
                        value.Append(";");
                    }

                    value.Append(property.Name + ":");
                    value.Append(property.GetValue(entity, null));
                }
            }

            query.Append(Globals.Security.EncryptString(value.ToString()));

            return query.ToString();
        }

        /// <summary>
        /// Get key as encrypted string
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="propertyNames"></param>
        /// <returns></returns>
        public static string GetKey(object entity, params string[] propertyNames)
        {
            // A null entity gives a null key. Otherwise the text is encrypted even when no name
            // matched.
            string key = null;

            if (entity != null)
            {
                PropertyInfo[] entityProperties = entity.GetType().GetProperties();

                StringBuilder query = new StringBuilder();

                // Here the pairs follow the order of propertyNames, so GetKey(e, "B", "A")
                // encrypts "B:..;A:.." where the overloads above would give "A:..;B:..".
                foreach (var propertyNameKey in propertyNames)
                {
                    PropertyInfo propertyKey = entityProperties.FirstOrDefault((p) => p.Name == propertyNameKey);

                    if (propertyKey != null)
                    {
                        if (query.Length > 0)
                        {
                            query.Append(";");
                        }

                        query.Append(propertyNameKey + ":");
                        query.Append(propertyKey.GetValue(entity, null).ToString());
                    }
                }

                key = Globals.Security.EncryptString(query.ToString());
            }

            return key;
        }

        /// <summary>
        /// Get key as encrypted string
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="propertyNames"></param>
        /// <returns></returns>
        public static string GetKey(object entity, bool encrypt, params string[] propertyNames)
        {
            // Walks the entity's properties in GetProperties order, like GetIdQueryString. It
            // returns the plain "Name:value;Name:value" text unless encrypt is true.
            string key = null;
            PropertyInfo[] properties = entity.GetType().GetProperties();

            StringBuilder query = new StringBuilder();

            foreach (var propertyKey in properties)
            {
                if (propertyNames.Count((p) => p.Equals(propertyKey.Name)) > 0)
                {
                    if (query.Length > 0)
                    {
                        query.Append(";");
                    }

                    query.Append(propertyKey.Name + ":");
                    query.Append(propertyKey.GetValue(entity, null).ToString());
                }
            }

            if (encrypt)
            {
                key = Globals.Security.EncryptString(query.ToString());
            }
            else
            {
                key = query.ToString();
            }

            return key;
        }

        /// <summary>
        /// Values are joined with no separator before encryption, so ("ab", "c") and ("a", "bc")
        /// encrypt the same text "abc".
        /// </summary>
        public static string GetKey(params string[] propertyValues)
        {
            StringBuilder query = new StringBuilder();

            foreach (var propertyValue in propertyValues)
            {
                query.Append(propertyValue);
            }

            return Globals.Security.EncryptString(query.ToString());
        }

        public static bool IsMemberRelationMany(object item, string propertyName)
        {
            var prop = item.GetType().GetProperty(propertyName);

            return IsMemberRelationMany(prop);
        }

        public static bool IsMemberRelation(object item, string propertyName)
        {
            var prop = item.GetType().GetProperty(propertyName);

            return IsMemberRelation(prop);
        }

        /// <summary>
        /// Decides by namespace prefix only. System.Int32 and
        /// System.Collections.Generic.List&lt;T&gt; are native; a type in SOLLAVO.Core.Entities is
        /// not.
        /// </summary>
        public static bool IsNativeType(Type type)
        {
            if (type.Namespace.StartsWith("System"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a property declared exactly as ICollection&lt;T&gt; gives T. A property typed
        /// List&lt;T&gt; or IEnumerable&lt;T&gt; gives null.
        /// </summary>
        public static Type GetTypeFromList(PropertyInfo property)
        {
            Type tProperty = null;

            Type t = property.PropertyType;

            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ICollection<>))
            {
                t = t.GetGenericArguments()[0];

                tProperty = t;
            }

            return tProperty;
        }

        /// <summary>
        /// True for an ICollection&lt;T&gt; property whose element type is not native. An
        /// ICollection&lt;string&gt; property is false; any other declared type is false.
        /// </summary>
        public static bool IsMemberRelationMany(PropertyInfo property)
        {
            var isMany = false;

            Type t = property.PropertyType;

            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ICollection<>))
            {
                t = t.GetGenericArguments()[0];

                isMany = IsNativeType(t) ? false : true;
            }

            return isMany;
        }

        /// <summary>
        /// Nullable&lt;T&gt; is unwrapped first, so int? counts as System.Int32 and is not a
        /// relation. An ICollection&lt;T&gt; property is also not one, because its namespace is
        /// System.Collections.Generic.
        /// </summary>
        public static bool IsMemberRelation(PropertyInfo property)
        {
            Type t = property.PropertyType;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                t = t.GetGenericArguments()[0];
            }

            return IsNativeType(t) ? false : true;
        }

        /// <summary>
        /// Reads the keys that GetKey and GetIdQueryString encrypt, but without their "key="
        /// prefix.
        /// </summary>
        public static string GetPropertyKey(string key, string propertyName = null)
        {
            key = Globals.Security.DecryptString(key.Replace(" ", "+"));

            string[] keyProperties = key.Split(char.Parse( ";"));

            string[] property = null;

            // With a name, it returns the value of the first pair whose name matches. For
            // "Id:5;Code:A" and "Code" that is "A"; a name found in no pair gives string.Empty.
            if (!string.IsNullOrEmpty(propertyName))
            {
                foreach (var keyProperty in keyProperties)
                {
                    property = keyProperty.Split(char.Parse(":"));

                    if (property[0] == propertyName)
                    {
                        return property[1];
                    }
                }
            }
            else
            {
                // With no name, it returns the value of the first pair, for example "5" from
                // "Id:5;Code:A".
                return keyProperties[0].Split(char.Parse(":"))[1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Identify if object is New, if only one value that is not same of default value is passed then false
        /// is returned.
        /// </summary>
        /// <param name="autogenerate">Indicate if the key value will be configured as the primary key is autogenerated from database</param>
        /// <param name="values">Target values to determine is it is new</param>
        /// <returns></returns>
        public static bool IsNew(bool autogenerate,  params object[] values)
        {
            // Returns true as soon as any value is null, an empty string or an Int32 equal to 0;
            // no later value sets it back to false. Values of other types are never taken as new.
            // IsNew(false, 5, "") is true, IsNew(false, 5, "a") is false, and a call with no
            // values is false.
            bool isNew = false;
            string strValue = "";

            foreach (var keyValue in values)
            {
                if (keyValue != null)
                {
                    strValue = keyValue.GetType().ToString();

                    switch (strValue)
                    {
                        case "System.String":
                            if (((string)keyValue).Length == 0)
                            {
                                isNew = true;
                            }
                            break;
                        case "System.Int32":
                            if ((int)keyValue == 0)
                            {
                                isNew = true;
                            }
                            break;
                    }
                }
                else
                {
                    isNew = true;
                }
            }

            return isNew;
        }
    }
}
