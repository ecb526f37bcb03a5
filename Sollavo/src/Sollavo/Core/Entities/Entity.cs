using System.Reflection;

namespace SOLLAVO.Core.Entities
{
    public class NameValue
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class PopertyNames
    {
    }       

    /// <summary>
    /// Reflection-based copy helpers. Copies are shallow: reference-type values end up shared
    /// between source and target.
    /// </summary>
    public class ConvertEntity
    {
        /// <summary>
        /// Copy all properties from one object to generic type object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fromRecord">Copy properties from entity</param>
        /// <param name="toRecord">Copy properties to entity</param>
        /// <returns>Generic object updated</returns>
        public static T SetProperties<T>(T fromRecord, T toRecord)
        {
            // Copy fields
            PropertyInfo[] properties = typeof(T).GetProperties();
            // Properties come from typeof(T), not the runtime type, so members declared only on a
            // derived type are not copied. Read-only properties are skipped.
            foreach (PropertyInfo field in properties)
            {
                if (field.CanWrite)
                {
                    // An indexer property would throw here, since no index arguments are passed.
                    field.SetValue(toRecord, field.GetValue(fromRecord, null), null);
                }
            }

            return toRecord;
        }

        /// <summary>
        /// Copy all properties from one object to target type object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fromRecord">Copy properties from entity</param>
        /// <param name="toRecord">Copy properties to entity</param>
        /// <returns>Generic object updated</returns>
        public static T SetProperties<T>(T fromRecord, T toRecord, string[] excludeProperties, string[] specificProperties)
        {
            // excludeProperties wins. When it is non-null, specificProperties is ignored. When
            // both are null, toRecord is returned unchanged.
            if (excludeProperties != null)
            {
                PropertyInfo[] properties = typeof(T).GetProperties();
                foreach (PropertyInfo field in properties)
                {
                    if (field.CanWrite)
                    {
                        if (!ExistIn(excludeProperties, field))
                        {
                            field.SetValue(toRecord, field.GetValue(fromRecord, null), null);
                        }
                    }
                }
            }
            else if (specificProperties != null)
            {
                // Copy fields

                foreach (string specificProp in specificProperties)
                {
                    // Properties are resolved on the runtime types with no CanWrite check. An
                    // unknown name makes GetProperty return null and throws
                    // NullReferenceException.
                    toRecord.GetType().GetProperty(specificProp).SetValue(toRecord, fromRecord.GetType().GetProperty(specificProp).GetValue(fromRecord));
                }
            }

            return toRecord;
        }

        /// <summary>
        /// The match is exact and case-sensitive.
        /// </summary>
        static bool ExistIn(string[] excludeProperties, PropertyInfo field)
        {
            bool exist = false;
            foreach (string excludeProperty in excludeProperties)
            {
                if (excludeProperty == field.Name)
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }

        /// <summary>
        /// Copy all properties from one object to generic type object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fromRecord">Copy properties from entity</param>
        /// <param name="toRecord">Copy properties to entity</param>
        /// <returns>Generic object updated</returns>
        public static T SetProperties<U, T>(System.Reflection.PropertyInfo[] fromFields, System.Reflection.PropertyInfo[] toFields, U fromRecord, T toRecord)
        {
            // Copy fields
            foreach (PropertyInfo fromField in fromFields)
            {
                // Properties are matched by name only. If the value type is not assignable to the
                // target property, SetValue throws ArgumentException. The first writable match
                // wins.
                foreach (PropertyInfo toField in toFields)
                {
                    if (toField.CanWrite && fromField.Name == toField.Name)
                    {
                        toField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
                        break;
                    }
                }
            }

            return toRecord;
        }

        /// <summary>
        /// Copy all properties from one object to generic type object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fromRecord">Copy properties from entity</param>
        /// <param name="toRecord">Copy properties to entity</param>
        /// <returns>Generic object updated</returns>
        public static T SetProperties<U, T>(U fromRecord, T toRecord)
        {
            // Property lists come from the declared generic types, not the runtime types.
            PropertyInfo[] fromFields = typeof(U).GetProperties();
            PropertyInfo[] toFields = typeof(T).GetProperties();

            return SetProperties<U, T>(fromFields, toFields, fromRecord, toRecord);
        }

        static System.Reflection.PropertyInfo GetProperty(string name, object item)
        {
            return null;
        }
    }
}
