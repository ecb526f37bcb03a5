/*
 * Builds filter metadata for a UI from entity types via reflection. GetProperties lists the
 * filterable properties of a named type with display names and type strings. IsFilterable decides
 * which properties qualify from their DataMember, Browsable and MyFilterable attributes.
 * GetCompareOptions offers operator choices for one property, treating non-System, non-generic
 * types as foreign keys through IsEntityFK. UIEntityQuery holds one condition as property name,
 * value, compare and union text, and UIEntityFilter pairs a property list with a list of such
 * conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using SOLLAVO.Core.Common.Entities.Metadata;
using System.Reflection;

namespace SOLLAVO.Core.Entities
{
    [Serializable]
    public class UIEntityProperties
    {
        public string Name { get; set; }
        public List<UIEntityPropertyInfo> Properties { get; set; }
    }

    [Serializable]
    public class UIEntityFilter
    {
        public UIEntityProperties EntityProperties { get; set; }

        public List<UIEntityQuery> QueryBuilded { get; set; }
    }

    public class UIFilterUnion
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class UIEntityFilterBuilder
    {
        public class CompareOption
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Get all properties from Type Entity
        /// </summary>
        /// <param name="typeString"></param>
        /// <returns></returns>
        public static UIEntityProperties GetProperties(string typeString)
        {
            // Type.GetType needs an assembly-qualified name unless the type is in the calling
            // assembly or mscorlib.
            Type entityType = Type.GetType(typeString);

            UIEntityProperties entityProperties = new UIEntityProperties();

            List<UIEntityPropertyInfo> uiEntityPropertyInfos = new List<UIEntityPropertyInfo>();

            foreach (PropertyInfo field in entityType.GetProperties())
            {
                if (field.MemberType == MemberTypes.Property && IsFilterable(field))
                {
                    string fieldName = null;

                    // The first MyDisplayNameAttribute supplies the shown name; without one the
                    // property name is used.
                    var displayAttribute = MetadataAttributes.GetMyAttributes<MyDisplayNameAttribute>(field).FirstOrDefault();

                    if (displayAttribute != null)
                    {
                        fieldName = displayAttribute.DisplayName;
                    }
                    else
                    {
                        fieldName = field.Name;
                    }

                    // Type is PropertyType.ToString(), e.g. System.Int32, the same text
                    // GetCompareOptions switches on; IsForeignKey and Nullable are not set here.
                    uiEntityPropertyInfos.Add(new UIEntityPropertyInfo() { DisplayName = fieldName, Name = field.Name, Type = field.PropertyType.ToString() });
                }
            }

            entityProperties.Properties = uiEntityPropertyInfos;
            entityProperties.Name = entityType.Name;

            return entityProperties;
        }

        private static bool IsFilterable(PropertyInfo property)
        {
            bool result = false;

            // Requires exactly one DataMember attribute; GetCustomAttributes(true) also counts
            // inherited attributes, but the DataMember check does not.
            if (property.GetCustomAttributes(true).Length > 0 && property.GetCustomAttributes(typeof(System.Runtime.Serialization.DataMemberAttribute), false).Length == 1)
            {
                if (property.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), false).Length == 1)
                {
                    // With exactly one Browsable attribute, it must be true and the property
                    // filterable; a missing MyFilterableAttribute falls back to one built with
                    // true.
                    if (((BrowsableAttribute)property.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), false)[0]).Browsable &&
                       MetadataAttributes.GetMyAttributes<MyFilterableAttribute>(property).DefaultIfEmpty(new MyFilterableAttribute(true)).First().Filtrable)
                    {
                        result = true;
                    }
                }
                else if (!property.PropertyType.IsGenericType && MetadataAttributes.GetMyAttributes<MyFilterableAttribute>(property).DefaultIfEmpty(new MyFilterableAttribute(true)).First().Filtrable)
                {
                    // Without a Browsable attribute, generic property types are excluded, which
                    // covers nullable value types such as int? as well as List<T>.
                    result = true;
                }

            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when typeEntity has no public property of that name (matched
        /// case-sensitively) or when the property's type is not among the switch cases.
        /// </summary>
        public static List<CompareOption> GetCompareOptions(string propertyName, Type typeEntity)
        {
            PropertyInfo property = typeEntity.GetProperty(propertyName);

            List<CompareOption> compareOptions = new List<CompareOption>();

            //Select operators
            if (property != null)
            {
                // Foreign-key properties get only equality, inequality and null checks.
                if (IsEntityFK(property))
                {
                    compareOptions.Add(new CompareOption() { Name = "Equal", Value = "==" });
                    compareOptions.Add(new CompareOption() { Name = "Not Equal", Value = "!=" });
                    compareOptions.Add(new CompareOption() { Name = "IssNull", Value = "== null" });
                }
                else
                {
                    // The switch compares full type names, so int? yields
                    // System.Nullable`1[System.Int32] and gets no options, as do Int64, Double and
                    // Guid.
                    switch (property.PropertyType.ToString())
                    {
                        case "System.String":
                            compareOptions.Add(new CompareOption() { Name = "Contains", Value = "Contains" });
                            compareOptions.Add(new CompareOption() { Name = "Equal", Value = "==" });
                            compareOptions.Add(new CompareOption() { Name = "Not Equal", Value = "!=" });
                            compareOptions.Add(new CompareOption() { Name = "IsNull", Value = "== null" });
                            break;
                        case "System.DateTime":
                            compareOptions.Add(new CompareOption() { Name = "Equal", Value = "==" });
                            compareOptions.Add(new CompareOption() { Name = "Not Equal", Value = "!=" });
                            compareOptions.Add(new CompareOption() { Name = "Less Than", Value = "<" });
                            compareOptions.Add(new CompareOption() { Name = "GreaterThan", Value = ">" });
                            break;
                        case "System.Int32":
                        case "System.Decimal":
                            compareOptions.Add(new CompareOption() { Name = "Equal", Value = "==" });
                            compareOptions.Add(new CompareOption() { Name = "Not Equal", Value = "!=" });
                            compareOptions.Add(new CompareOption() { Name = "Less Than", Value = "<" });
                            compareOptions.Add(new CompareOption() { Name = "GreaterThan", Value = ">" });
                            break;
                        case "System.Boolean":
                            compareOptions.Add(new CompareOption() { Name = "Equal", Value = "==" });
                            break;
                    }
                }
            }

            return compareOptions;
        }

        private static string GetExpressionComparer(string comparer)
        {
            return "";
        }

        /// <summary>
        /// A property counts as a foreign key when its type is non-generic and outside the System
        /// namespace: a Customer property gives true, while string and List&lt;Order&gt; give
        /// false; an enum declared outside System also gives true.
        /// </summary>
        public static bool IsEntityFK(PropertyInfo property)
        {
            bool isFK = false;

            var propInfo = property;

            if (propInfo != null && !propInfo.PropertyType.IsGenericType && !propInfo.PropertyType.FullName.StartsWith("System."))
            {
                isFK = true;
            }

            return isFK;
        }
    }

    [Serializable]
    public class UIEntityQuery
    {
        public string PropertyName { get; set; }
        public object PropertyValue { get; set; }
        public string Compare { get; set; }
        public string Union { get; set; }
        public string PropertyKeyName { get; set; }
    }

    [Serializable]
    public class UIEntityPropertyInfo
    {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool IsForeignKey { get; set; }
        public bool Nullable { get; set; }
    }
}
