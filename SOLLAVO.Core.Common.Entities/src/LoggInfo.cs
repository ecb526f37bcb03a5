/*
 * Holds name/value pair types and reflection helpers that copy public property values from one
 * object to another. ConvertEntity can copy every writable property of one type, or filter them by
 * a list of names to exclude or include, or match properties across two different types by name.
 * The two-type overload without arrays builds the property arrays from the static types U and T
 * and passes them to the array overload. Each value read is assigned unchanged to the target, and
 * the target object is returned.
 */
using System.Linq;

namespace SOLLAVO.Core.Common.Entities
{
    public class NameValue
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class NameValue<T> where T : class {
        /// <summary>
        /// Instance method that ignores the current instance's values and returns a new pair built
        /// from its arguments, e.g. new NameValue&lt;string&gt;().Add("a", "b") gives Name "a" and
        /// Value "b".
        /// </summary>
        public NameValue<T> Add(string name, T value){ 
            return new NameValue<T>()
            {
                Name = name,
                Value = value
            };
        }

        public string Name { get; set; }
        public T Value { get; set; }
    }

    public class PopertyNames
    { 
        

    }

    public class ConvertEntity
    { 
        public static T SetProperties<T>(T fromRecord, T toRecord)
        {
            // Properties come from the static type T, so when T is a base type, properties
            // declared only on the runtime subclass are not copied; read-only properties are
            // skipped.
            foreach (System.Reflection.PropertyInfo p in typeof(T).GetProperties())
            {
                if (p.CanWrite)
                {
                    p.SetValue(toRecord, p.GetValue(fromRecord, null), null);
                }
            }
            return toRecord;
        }

        //Set properties to exclude or to include in others records to have them inserted
        public static T SetProperties<T>(T fromRecord, T toRecord, string[] excludeProperties, string[] specificProperties)
        {
            // The exclusion list takes precedence: when it is non-null the inclusion list is
            // ignored, and when both are null nothing is copied and toRecord is returned
            // unchanged.
            if (excludeProperties != null)
            {
                foreach (System.Reflection.PropertyInfo p in typeof(T).GetProperties())
                {
                    if (p.CanWrite)
                    {
                        if (!ExistIn(excludeProperties, p))
                        {
                            p.SetValue(toRecord, p.GetValue(fromRecord, null), null);
                        }
                    }
                }
            }
            else if (specificProperties != null)
            {
                foreach (string f in specificProperties)
                {
                    // Names are looked up on the runtime types; for a name with no public property
                    // there, GetProperty returns null and the call throws.
                    toRecord.GetType().GetProperty(f).SetValue(toRecord, fromRecord.GetType().GetProperty(f).GetValue(fromRecord));
                }
            }
            return toRecord;
        }

        ///Check if a certain property is in the set of excluded properties
        private static bool ExistIn(string[] excludeProperties, System.Reflection.PropertyInfo field)
        {
            bool exists = false;
            foreach (string e in excludeProperties)
            {
                // Ordinal, case-sensitive comparison: "name" does not exclude a property called
                // "Name".
                if (e == field.Name)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
          
        //Set properties for objects with different properties fields
        public static T SetProperties<U, T>(System.Reflection.PropertyInfo[] fromFields, System.Reflection.PropertyInfo[] toFields, U fromRecord, T toRecord)
        {
            foreach (System.Reflection.PropertyInfo f1 in fromFields)
            {
                foreach(System.Reflection.PropertyInfo f2 in toFields)
                {
                    if (f2.CanWrite)
                    {
                        // Matched by name alone; the first writable target property with that name
                        // receives the value, and SetValue throws if the two property types are
                        // incompatible.
                        if (f1.Name == f2.Name)
                        {
                            f2.SetValue(toRecord, f1.GetValue(fromRecord, null), null);
                            break;
                        } 
                    }
                }
            }
            return toRecord;
        }
        
        //Set properties for objects with different properties fields
        //Use when need to copy all the properties from a type to another type
        public static T SetProperties<U, T>(U fromRecord, T toRecord)
        {
            System.Reflection.PropertyInfo[] fromFields = typeof(U).GetProperties();
            System.Reflection.PropertyInfo[] toFields = typeof(T).GetProperties();
            return SetProperties(fromFields, toFields,fromRecord, toRecord);
        }

        private static System.Reflection.PropertyInfo GetProperty(string name, object item)
        {            
            return null;
        }
  }
}
