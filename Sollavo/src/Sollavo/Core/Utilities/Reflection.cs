/*
 * Reflection helpers that classify properties by type. GetSpecificPropertyTypes filters property
 * names by case-insensitive matching of the type's full name against caller-supplied strings. The
 * two IsRelationProperty overloads treat any type whose short name is outside a fixed scalar list
 * as a relation. Only the PropertyInfo overload unwraps Nullable first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SOLLAVO.Core.Utilities
{
    /// <summary>
    /// Reflection helper class
    /// </summary>
    public class Reflection
    {
        /// <summary>
        /// Obtains all property names thar are equal that typeNames in param
        /// </summary>
        /// <param name="type"></param>
        /// <param name="typeNames"></param>
        /// <returns></returns>
        public static List<string> GetSpecificPropertyTypes(Type type, params string[] typeNames)
        {
            List<string> list = new List<string>();

            // This includes public static and inherited public properties, not only instance ones
            // declared on the type.
            PropertyInfo[] props = type.GetProperties();

            for (int i = 0; i < props.Length; i++)
            {
                var prop = props[i];

                // With no type names given, every public property name is returned.
                if (typeNames.Length > 0)
                {
                    // A nullable type's string looks like System.Nullable`1[System.Int32], so the
                    // bracketed name is extracted and matched instead.
                    if (prop.PropertyType.ToString().ToLower().Contains("nullable"))
                    {
                        string concreteType = Text.GetStringBetween(prop.PropertyType.ToString(), "[", "]");

                        if (typeNames.Count(p => p.ToLower().Contains(concreteType.ToLower())) > 0)
                        {
                            list.Add(prop.Name);
                        }
                    }
                    else
                    {
                        // The supplied name must contain the full type name, ignoring case. For
                        // example, "System.Int32" matches an int property, but "Int32" does not.
                        if (typeNames.Count(p => p.ToLower().Contains(prop.PropertyType.ToString().ToLower())) > 0)
                        {
                            list.Add(prop.Name);
                        }
                    }

                }
                else
                {
                    list.Add(prop.Name);
                }
            }

            return list;

        }

        /// <summary>
        /// Verify that the property is a table relation object
        /// </summary>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public static bool IsRelationProperty(Type propertyType)
        {
            bool blnIs = true;

            // Matching is by short Name, so Nullable<int> has the name Nullable`1 and returns true
            // here. Any name not listed also returns true.
            switch (propertyType.Name)
            {
                case "String":
                case "DateTime":
                case "Guid":
                case "Float":
                case "Single":
                case "Decimal":
                case "Int32":
                case "Integer":
                case "Byte":
                case "Boolean":
                case "Binary":
                    blnIs = false;
                    break;
            }

            return blnIs;
        }

        /// <summary>
        /// Verify that the property is a table relation object
        /// </summary>
        /// <param name="property"></param>
        /// <param name="typeObj"></param>
        /// <returns></returns>
        public static bool IsRelationProperty(PropertyInfo property, Type typeObj)
        {
            bool blnIs = true;

            if (typeObj != null)
            {
                // The property is looked up by name on typeObj, ignoring case, and the first match
                // is used. A null typeObj or no match leaves the result true.
                PropertyInfo currentProperty = typeObj.GetProperties().FirstOrDefault(p => p.Name.ToUpper() == property.Name.ToUpper());

                if (currentProperty != null)
                {
                    Type propertyType = currentProperty.PropertyType;

                    if (propertyType.IsGenericType
                    && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        // Unwrapping lets int? be classed the same as int.
                        propertyType = propertyType.GetGenericArguments()[0];
                    }

                    switch (propertyType.Name) 
                    {
                        case "String":
                        case "DateTime":
                        case "Guid":
                        case "Float":
                        case "Single":
                        case "Decimal":
                        case "Int32":
                        case "Integer":
                        case "Byte":
                        case "Boolean":
                        case "Binary":
                            blnIs = false;
                            break;
                    }
                }


            }

            return blnIs;
        }
    }
}
