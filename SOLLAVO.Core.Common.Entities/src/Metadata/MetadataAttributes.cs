/*
 * Defines attributes that annotate entity classes and properties with validation, display,
 * localization, filtering and query metadata, plus a helper that reads attributes back.
 * MetadataAttributes.GetMyAttributes gathers attributes of a requested type from a property or a
 * type. For a property, it also consults partner classes: the type of any class-level attribute
 * that declares a property with the same name. Display attributes take either literal text or a
 * resource type and key, and resolve the key once, in the constructor. The localization and
 * EntityInfo attributes only store table, column and property names for other code to read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Globalization;

namespace SOLLAVO.Core.Common.Entities.Metadata
{
#region Attribute

    /// <summary>
    /// Marks a member with the custom data type name "Image"; validation accepts every value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ImageAttribute : DataTypeAttribute
    {
        public ImageAttribute()
            : base("Image") { }

        public override bool IsValid(object value)
        {
            return true;
        }


    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class EmailAddressAttribute : DataTypeAttribute 
    {
     /// <summary>
     /// Compiled once per attribute instance and not anchored, so IsValid checks the match position
     /// and length itself.
     /// </summary>
     private readonly Regex regex = new Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*", RegexOptions.Compiled); 
	
     public EmailAddressAttribute() : base(DataType.EmailAddress) {}

     public override bool IsValid(object value) 
     { 
      // Convert.ToString turns null into an empty string, so null and empty both count as valid,
      // leaving presence checks to other attributes.
      string val = Convert.ToString(value, CultureInfo.CurrentCulture);
	 
      if (string.IsNullOrEmpty(val)) return true;

      Match match = regex.Match(val);

      return match.Success && match.Index == 0 && match.Length == val.Length;
     }
	
    }

#endregion

#region metadata Helpers

    public class MetadataAttributes {

        /// <summary>
        /// Returns the first attribute that GetMyAttributes yields, or null when there is none.
        /// </summary>
        public static T GetMyAttribute<T>(MemberInfo member)
            where T : class
        {
            var attList = GetMyAttributes<T>(member);
            T rtnVal = null;
            if (attList.Count() > 0)
                rtnVal = attList.ToList()[0];

            return rtnVal;
        }

        public static IEnumerable<T> GetMyAttributes<T>(MemberInfo member)
            where T : class
        {
            List<T> atts = new List<T>();
            // The member's name is kept to find a property with the same name on partner attribute
            // types.
            string tempName = member.Name;
            object[] nativeList = null;
            object[] metadataTipped = null; 
            // Properties read their own attributes without inheritance, and every attribute on the
            // reflected type, inherited ones included, for the partner-class search below.
            if (member.MemberType == MemberTypes.Property)
            {
                // Look for the attribute directly - works for validation attributes
                nativeList = member.GetCustomAttributes(typeof(T), false);
                // Look for metadata tipped class definitions
                metadataTipped = member.ReflectedType.GetCustomAttributes(typeof(Attribute), true);
                
            }
            else if(member.MemberType == MemberTypes.TypeInfo )
            {
                // Types return only their directly declared attributes of type T; the
                // partner-class search applies to properties alone.
                nativeList = member.GetCustomAttributes(typeof(T), false);
                if (nativeList.Count() > 0)
                    atts.AddRange((IEnumerable<T>)nativeList);
                return atts;
            }
           

            if (nativeList.Count() > 0)
                atts.AddRange((IEnumerable<T>)nativeList);

            // Rummage through the metadata partner classes
            if (member.MemberType == MemberTypes.Property)
            {
                // For each class-level attribute, the properties of its own type are scanned. A
                // property named like the member replaces the list gathered so far with that
                // property's T attributes. A later match therefore wins over earlier ones and over
                // the member's own attributes.
                for (int i = 0; i <= metadataTipped.Length - 1; i++)
                {
                    // Process a search for properties only
                    foreach (PropertyInfo pInfo in ((Attribute)metadataTipped[i])
                        .GetType().GetProperties())
                    {
                        if (pInfo.Name == tempName)
                        {
                            atts =
                                pInfo.GetCustomAttributes(typeof(T), false).OfType<T>().ToList();
                        }
                    }
                }
            }
            return atts;
        }
    }

#endregion

#region EntityInfo


    /// <summary>
    /// Class used to influence the output database query (SELECT).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class EntityInfoAttribute : Attribute
    {        
        
        /// <summary>
        /// Constructor overloads set growing subsets of key name, default text and required
        /// properties; every other setting is given as a named argument and otherwise stays null or
        /// false.
        /// </summary>
        public EntityInfoAttribute(string propertyKeyName, string propertyDefaultText)
        {
            this.PropertyKeyName = propertyKeyName;
            this.PropertyDefaultText = propertyDefaultText;
        }

        public EntityInfoAttribute(string propertyKeyName, string propertyDefaultText, string requiredProperties)
        {
            this.PropertyKeyName = propertyKeyName;
            this.PropertyDefaultText = propertyDefaultText;
            this.RequiredProperties = requiredProperties;
        }

        public EntityInfoAttribute(string propertyKeyName)
        {
            this.PropertyKeyName = propertyKeyName;
        }

        public EntityInfoAttribute() { }


        /// <summary>
        ///Gets or sets the file location for this entity
        /// </summary>
        public string FileLocation { get; set; }

        public string ExtraSizeField { get; set; }
        public bool IsFile { get; set; }

        /// <summary>
        /// The name of the property from the entity that condains the key message 
        /// </summary>
        public string PropertyKeyName { get; set; }

        /// <summary>
        /// The detaul value of the property
        /// </summary>
        public string PropertyDefaultText { get; set; }

        /// <summary>
        /// Gets or sets the required properties for this entity 
        /// </summary>
        public string RequiredProperties { get; set; }

        // Name of the property containing the Company info
        public string CompanyPropertyName { get; set; }

        // Name of the property containing the Created by info
        public string CreatedByPropertyName { get; set; }

        // Name of the property containing the Updated by info
        public string UpdatedByPropertyName { get; set; }

        // Name of the property containing the Created by date info
        public string CreatedDatePropertyName { get; set; }

        // Name of the property containing the Updated by date info
        public string UpdatedDatePropertyName { get; set; }

        // Flag indicating if records logical delete or physical delete
        public string DeletedPropertyName { get; set; }


        // Point to the entity property to be used as integration property
        public string IntegrationProperty { get; set; }

    }


    /// <summary>
    /// Tags a property with the kind of system value it holds: user, company or date.
    /// </summary>
    public class SystemPropertyAttribute : Attribute
    { 
        public SystemPropertyTypes SystemPropertyType { get; set; }

    }

   
    

#endregion

#region Localize DisplayName

    /// <summary>
    /// The constructor argument serves as a resource key; once NameResourceType is set, DisplayName
    /// returns the resource text instead of the key.
    /// </summary>
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private PropertyInfo _nameProperty;
        private Type _resourceType;

        public LocalizedDisplayNameAttribute(string displayNameKey)
            : base(displayNameKey)
        {
        }

        public Type NameResourceType
        {
            get
            {
                return _resourceType;
            }
            set
            {
                _resourceType = value;
                // Looks up a public static property named after the key; if there is none,
                // _nameProperty becomes null and DisplayName falls back to the key itself.
                // Assigning null throws here.
                _nameProperty = _resourceType.GetProperty(base.DisplayName, BindingFlags.Static | BindingFlags.Public);
            }
        }

        public override string DisplayName
        {
            get
            {
                if (_nameProperty == null)
                {
                    return base.DisplayName;
                }
                else
                    return (string)_nameProperty.GetValue(_nameProperty.DeclaringType, null);
            }
        }


    }

#endregion

    #region Attributes

    /// <summary>
    /// This class contains the IsVisile property that defines when a property from the 
    /// entity should be visible.
    /// </summary>
    public class IsVisibleAttribute : Attribute
    {
        /// <summary>
        /// Without an argument, the property counts as visible.
        /// </summary>
        public IsVisibleAttribute()
        {
            this.IsVisible = true;
        }

        /// <summary>
        /// This constructor allows you to input a value for the visibility of the property
        /// </summary>
        /// <param name="isVisible"></param>
        public IsVisibleAttribute(bool isVisible)
        {
            this.IsVisible = isVisible;
        }

        /// <summary>
        /// Gets ors set if a field should be visible or not
        /// </summary>
        public bool IsVisible { get; set; }
    }

    /// <summary>
    /// Applies to any target, at most once per target, and is not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class LocalizableDataColumnAttribute : Attribute
    {
        private string _Column;

        public LocalizableDataColumnAttribute(string columnName)
        {
            this._Column = columnName;
        }

        /// <summary>
        /// Leaves ColumnName null.
        /// </summary>
        public LocalizableDataColumnAttribute()
        {
        }

        public string ColumnName
        {
            get
            { return _Column; }
        }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class LocalizableFieldsAttribute : Attribute
    {
        public string[] PropertyNames { get; set; }

        /// <summary>
        /// The params parameter accepts a list of names; with no arguments, PropertyNames is an
        /// empty array, not null.
        /// </summary>
        public LocalizableFieldsAttribute(params string[] propertyNames)
        {
            this.PropertyNames = propertyNames;

        }

    }
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class LocalizableDataTableAttribute : Attribute
    {
        private string _TableName;
        private string _TableLangName;
        private string[] _PrimayKeys;
        private string[] _LocalizableColumns;

        /// <summary>
        /// Each constructor sets one more piece: the table and language-table names, then the
        /// primary keys, then the localizable columns. Anything not passed stays null, as all four
        /// do with the parameterless constructor.
        /// </summary>
        public LocalizableDataTableAttribute(string tableName, string tableLangName)
        {
            this._TableName = tableName;
            this._TableLangName = tableLangName;
        }

        public LocalizableDataTableAttribute(string tableName, string tableLangName, string[] primaryKeys)
        {
            this._TableName = tableName;
            this._TableLangName = tableLangName;
            this._PrimayKeys = primaryKeys;
        }

        public LocalizableDataTableAttribute(string tableName, string tableLangName, string[] primaryKeys, string[] localizableColumns)
        {
            this._TableName = tableName;
            this._TableLangName = tableLangName;
            this._PrimayKeys = primaryKeys;
            this._LocalizableColumns = localizableColumns;
        }

        public LocalizableDataTableAttribute()
        {
        }

        public string TableName
        {
            get
            { return _TableName; }
        }

        public string[] PrimaryKeys
        {
            get
            { return _PrimayKeys; }
        }

        public string[] LocalizableColumns
        {
            get
            { return _LocalizableColumns; }
        }

        public string TableLangName
        {
            get
            { return _TableLangName; }
        }
    }

    /// <summary>
    /// Kinds of system-maintained values that a SystemPropertyAttribute can mark.
    /// </summary>
    public enum SystemPropertyTypes
    {
        User, 
        Company, 
        Date
    }

    #region DisplayName Annotations

    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class MyDisplayNameAttribute : DisplayNameAttribute
    {
        string _displayName;

        public MyDisplayNameAttribute(string displayName)
        {
            this._displayName = displayName;
        }

        /// <summary>
        /// Reads the resource property without an instance, as for a static resource property. A
        /// missing key leaves the text null, and any exception, such as from a null resource value,
        /// is rethrown wrapped with the key and type name in its message.
        /// </summary>
        public MyDisplayNameAttribute(Type resourceType, string resourceKey)
        {
            try
            {
                PropertyInfo resProperty = resourceType.GetProperty(resourceKey);
                if (resProperty != null)
                    _displayName = resourceType.GetProperty(resourceKey).GetValue(null, null).ToString();
                else
                    _displayName = null;
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format("Problema al pedir la propiedad {0} del recurso {1}", resourceKey, resourceType.Name), exc);
            }
        }

        /// <summary>
        /// Hides rather than overrides the base property, so code holding a DisplayNameAttribute
        /// reference reads the base value, not this text.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._displayName;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class MyDisplayPluralNameAttribute : Attribute
    {
        private string _displayText;

        public MyDisplayPluralNameAttribute(string displayText)
        {
            this._displayText = displayText;
        }

        /// <summary>
        /// Resolves text the same way as MyDisplayNameAttribute: a missing key gives null, and
        /// other failures are wrapped with the key and type name.
        /// </summary>
        public MyDisplayPluralNameAttribute(Type resourceType, string resourceKey)
        {
            try
            {
                PropertyInfo resProperty = resourceType.GetProperty(resourceKey);
                if (resProperty != null)
                    _displayText = resourceType.GetProperty(resourceKey).GetValue(null, null).ToString();
                else
                    _displayText = null;
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format("Problema al pedir la propiedad {0} del recurso {1}", resourceKey, resourceType.Name), exc);
            }
        }

        public string DisplayText
        {
            get
            {
                return this._displayText;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class MyDisplayDescriptionAttribute : Attribute
    {
        string _displayDescription;

        public MyDisplayDescriptionAttribute(string displayDescription)
        {
            this._displayDescription = displayDescription;
        }

        /// <summary>
        /// Resolves text like the other display attributes but without wrapping, so a failure while
        /// reading the value surfaces as its original exception.
        /// </summary>
        public MyDisplayDescriptionAttribute(Type resourceType, string resourceKey)
        {

            PropertyInfo resProperty = resourceType.GetProperty(resourceKey);

            if (resProperty != null)
                _displayDescription = resourceType.GetProperty(resourceKey).GetValue(null, null).ToString();
            else
                _displayDescription = null;
        }

        public string DisplayDescription
        {
            get
            {
                return this._displayDescription;
            }
        }

    }

    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class MyFilterableAttribute : Attribute
    {
        private bool _filtrable;

        public MyFilterableAttribute(bool filtrable)
        {
            this._filtrable = filtrable;
        }

        /// <summary>
        /// Returns true whatever value the constructor received; that value is exposed through
        /// Filtrable.
        /// </summary>
        public bool DefaultValue
        {
            get
            {
                return true; //Default en true
            }
        }

        public bool Filtrable
        {
            get
            {
                return this._filtrable;
            }
        }
    }

    #endregion 
}
#endregion
