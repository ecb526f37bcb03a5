/*
 * Describes one property of a model for display: its name and label, order, type and length, flags
 * for required, hidden, read-only and similar states, the business object it navigates to and how
 * that object's data is fetched and shown, localization fields, and the fields that carry a file's
 * data, size, type, id and name. The class holds only settable properties, and the constructor is
 * its one piece of logic. UIModel keeps a list of these in its Properties.
 */
using System.Collections.Generic;

namespace SOLLAVO.Core.Api.Models
{
    /// <summary>UI metadata of one model property, as the generic front end reads it.</summary>
    public class PropertyDefinition
    {
        public PropertyDefinition()
        {
            // Starts as an empty list, so callers can add to it at once; a caller may still set it
            // to null through the setter.
            CustomProperties = new List<CustomProperty>();
        }

        public string PropertyName { get; set; }
        public string PropertyDisplayName { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// Null when no maximum length is given.
        /// </summary>
        public int? MaxLength { get; set; }
        public string TypeName { get; set; }
        public string PathName { get; set; }
        public string SortBy { get; set; }
        public bool Nullable { get; set; }
        public bool IsRequired { get; set; }
        public bool IsHidden { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsDefaultProperty { get; set; }
        public bool IsForeignKey { get; set; }
        public bool IsUpdatedDate { get; set; }
        public bool Sum { get; set; }
        public bool GetData { get; set; }
        /// <summary>
        /// Null when no SystemProperties value is set.
        /// </summary>
        public SystemProperties? SystemProperty { get; set; }
        public List<CustomProperty> CustomProperties { get; set; }
        public object AditionalViewData { get; set; }
        public string UseMode { get; set; }

        // Navigation
        public bool IsNavigationProperty { get; set; }
        public bool IsNavigationPropertyMany { get; set; }
        /// <summary>
        /// Null when no navigation type is set.
        /// </summary>
        public NavigationPropertyTypes? NavigationPropertyType { get; set; }
        public string ModuleKey { get; set; }
        public string BusinessObjectKey { get; set; }
        public string BusinessObjectSet { get; set; }
        public string PropertyNavigationKey { get; set; }
        public string PropertyNavigationText { get; set; }
        public string GetMethodName { get; set; }
        public string GetMethodParameters { get; set; }
        public string GetMethodDisplayText { get; set; }
        public string GetMethodDisplayValue { get; set; }

        // Localization
        public bool IsLocalizableField { get; set; }
        public bool IsLocalizableDataField { get; set; }
        public string LocalizableField { get; set; }
        public string LocalizableLang { get; set; }

        // Files
        public bool IsImage { get; set; }
        public string FileDataField { get; set; }
        public string FileSizeField { get; set; }
        public string FileTypeField { get; set; }
        public string FileIdField { get; set; }
        public string FileNameField { get; set; }
    }
}
