/*
 * Carries one secModuleOption definition between the API and the business layer: its name, key,
 * data type and default values, plus the key and label of the module it belongs to. Constructing
 * the model from a business object runs Bind, which trims Name and NameKey and turns null into
 * empty strings. GetBusinessObject makes the reverse trip: it trims every string, drops tabs and
 * attaches a module stub that carries only its key. Each Text property prefers its non-empty
 * underscore field and otherwise formats the typed value. The date Text setters parse into the
 * typed value, while the other Text setters only store the text.
 */
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
namespace SOLLAVO.Core.Security.Api.Models.secModuleOptions
{
		public class secModuleOptionModel : SOLLAVO.Core.Api.Models.ModelBase
		 { 
 
			/// <summary>
			/// Raw text for the matching Text property, here and in the next three fields. It is
			/// not parsed back, and neither Bind overload nor GetBusinessObject reads it.
			/// </summary>
			public string _DefaultValueDecimalText = null;
			public string _DefaultValueBooleanText = null;
			public string _DefaultValueIntText = null;
			public string _BytesText = null;
			public secModuleOptionModel(secModuleOption resultObj)
			{
                Bind(resultObj);
            }
            public secModuleOptionModel()
            {
            }
            [SystemProperty]
            public Guid? GuidModuleOption { get; set; }
            public Guid? GuidModule { get; set; }
            /// <summary>
            /// With default settings, Required rejects null as well as empty or whitespace text.
            /// Bind from a business object sets "" here when the record's Name is null, and does
            /// the same for NameKey.
            /// </summary>
            [Required]
            public string Name { get; set; }
            [Required]
            public string NameKey { get; set; }
            /// <summary>
            /// OptionDataType is free text. Nothing in this model checks it against which default
            /// value field is filled.
            /// </summary>
            public string OptionDataType { get; set; }
            public string DefaultValueString { get; set; }
            public decimal? DefaultValueDecimal { get; set; }
            public string DefaultValueDecimalText { 
            get 
            {
                // Non-empty stored text wins. Otherwise the decimal is formatted in the current
                // culture, so 2.5 can read "2,5" under a culture with a decimal comma, and a null
                // value gives "".
                if (string.IsNullOrEmpty(_DefaultValueDecimalText))
                {
                    if (DefaultValueDecimal.HasValue)
                        return DefaultValueDecimal.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _DefaultValueDecimalText;
            }  
            set 
            {
                _DefaultValueDecimalText = value;
            } }
            public DateTime? DefaultValueDateTime { get; set; }
            public string DefaultValueDateTimeText { 
            get 
            {
                // The short date pattern drops the time of day, so writing this text back resets
                // DefaultValueDateTime to midnight.
                if (DefaultValueDateTime.HasValue)
                    return DefaultValueDateTime.Value.ToShortDateString();
                else
                    return string.Empty;
            }  
            set 
            {
                // Null or empty input keeps the current value. Other text goes through
                // Convert.ToDateTime under the current culture and throws FormatException when it
                // cannot be parsed.
                if (!string.IsNullOrEmpty(value))
                    DefaultValueDateTime = Convert.ToDateTime(value);
            } }
            public bool? DefaultValueBoolean { get; set; }
            public string DefaultValueBooleanText { 
            get 
            {
                if (string.IsNullOrEmpty(_DefaultValueBooleanText))
                {
                    if (DefaultValueBoolean.HasValue)
                        return DefaultValueBoolean.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _DefaultValueBooleanText;
            }  
            set 
            {
                _DefaultValueBooleanText = value;
            } }
            /// <summary>
            /// DefaultValueInt is a long, while Bytes is an int, so its text covers the full 64-bit
            /// range.
            /// </summary>
            public long? DefaultValueInt { get; set; }
            public string DefaultValueIntText { 
            get 
            {
                if (string.IsNullOrEmpty(_DefaultValueIntText))
                {
                    if (DefaultValueInt.HasValue)
                        return DefaultValueInt.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _DefaultValueIntText;
            }  
            set 
            {
                _DefaultValueIntText = value;
            } }
            public string Description { get; set; }
            public int? Bytes { get; set; }
            public string BytesText { 
            get 
            {
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue)
                        return Bytes.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _BytesText;
            }  
            set 
            {
                _BytesText = value;
            } }
            public DateTime? CreatedDate { get; set; }
            public string CreatedDateText { 
            get 
            {
                // Short date formatting hides the time part of CreatedDate.
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }  
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            } }
            public DateTime? UpdatedDate { get; set; }
            public string UpdatedDateText { 
            get 
            {
                // "s" is the sortable yyyy-MM-ddTHH:mm:ss pattern, which does not depend on
                // culture and keeps seconds.
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }  
            set 
            {
                // Empty input leaves UpdatedDate unchanged. Otherwise the "s" text is parsed back
                // through Convert.ToDateTime.
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            } }
            public Guid? FksecModule { get; set; }
            public string FksecModuleText { get; set; }
            /// <summary>
            /// The key is the text of GuidModuleOption; when that is null the getter returns an
            /// empty string. Null or empty text clears GuidModuleOption; Guid.Parse throws on
            /// malformed text.
            /// </summary>
            public override string Id 
			{ 
				get 
				{ 					
					return GuidModuleOption.ToString();
				} 
				set 
				{ 					
					GuidModuleOption = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
				} 
			}

			/// <summary>
			/// The display text is Name, or an empty string when it is null.
			/// </summary>
			public override string ToString()
            {
                if (Name != null)
                    return Name.ToString();
                else
                    return "";
            }
			/// <summary>
			/// Copies only the typed values, nulls included. The underscore text fields,
			/// FksecModule and FksecModuleText on this instance stay as they were.
			/// </summary>
			public void Bind(secModuleOptionModel model)
			{
                GuidModuleOption = model.GuidModuleOption;
                GuidModule = model.GuidModule;
                Name = model.Name;
                NameKey = model.NameKey;
                OptionDataType = model.OptionDataType;
                DefaultValueString = model.DefaultValueString;
                DefaultValueDecimal = model.DefaultValueDecimal;
                DefaultValueDateTime = model.DefaultValueDateTime;
                DefaultValueBoolean = model.DefaultValueBoolean;
                DefaultValueInt = model.DefaultValueInt;
                Description = model.Description;
                Bytes = model.Bytes;
                CreatedDate = model.CreatedDate;
                UpdatedDate = model.UpdatedDate;
			}
 
			/// <summary>
			/// A model value that is null is skipped, so that business object member keeps its
			/// constructor default.
			/// </summary>
			public secModuleOption GetBusinessObject()
			{
				secModuleOption resultObj = new secModuleOption();
 
				if (GuidModuleOption != null) 
					resultObj.GuidModuleOption = GuidModuleOption.Value;
				if (GuidModule != null) 
					resultObj.GuidModule = GuidModule;
				// Every string is trimmed and loses all tabs. Trim already strips tabs at the
				// edges, so Replace handles inner ones: " Max\tSize " becomes "MaxSize".
				if (Name != null) 
					resultObj.Name = Name.Trim().Replace("\t", string.Empty);
				if (NameKey != null) 
					resultObj.NameKey = NameKey.Trim().Replace("\t", string.Empty);
				if (OptionDataType != null) 
					resultObj.OptionDataType = OptionDataType.Trim().Replace("\t", string.Empty);
				if (DefaultValueString != null) 
					resultObj.DefaultValueString = DefaultValueString.Trim().Replace("\t", string.Empty);
				if (DefaultValueDecimal != null) 
					resultObj.DefaultValueDecimal = DefaultValueDecimal.Value;
				if (DefaultValueDateTime != null) 
					resultObj.DefaultValueDateTime = DefaultValueDateTime.Value;
				if (DefaultValueBoolean != null) 
					resultObj.DefaultValueBoolean = DefaultValueBoolean.Value;
				if (DefaultValueInt != null) 
					resultObj.DefaultValueInt = DefaultValueInt.Value;
				if (Description != null) 
					resultObj.Description = Description.Trim().Replace("\t", string.Empty);
				if (Bytes != null) 
					resultObj.Bytes = Bytes.Value;
				if (CreatedDate != null) 
					resultObj.CreatedDate = CreatedDate.Value;
				// A module is attached only when either key is present. If both are set,
				// FksecModule wins over GuidModule.
				if (UpdatedDate != null) 
					resultObj.UpdatedDate = UpdatedDate.Value;if (FksecModule != null || GuidModule != null) 
                    { 
 
                        // This writes FksecModule on the model itself. With GuidModule X and no
                        // FksecModule, FksecModule is X after the call.
                        if (GuidModule != null && FksecModule == null) 
                            FksecModule = GuidModule;
                        // The stub carries only the module key; its other members keep their
                        // defaults.
                        resultObj.secModule = new secModule 
                        { 
                            GuidModule = FksecModule.Value 
                        }; 
                    }

				return resultObj;
			}

			/// <summary>
			/// Keeps a reference to the business object in BusinessObjectObject. GuidModuleOption
			/// is always overwritten, but the other values are copied only when non-null, except
			/// Name and NameKey below. Earlier values therefore survive where this object has
			/// nulls.
			/// </summary>
			public void Bind(secModuleOption businessObject)
			{
                BusinessObjectObject = businessObject;
                GuidModuleOption = businessObject.GuidModuleOption;
                if (businessObject.GuidModule != null) 
                     GuidModule = businessObject.GuidModule.Value;
                // Name and NameKey are trimmed and tab-stripped on the way in as well, and null
                // becomes "". This means both are always overwritten.
                if (businessObject.Name != null) 
					Name = businessObject.Name.Trim().Replace("\t", string.Empty);
				else 
					Name = "";
				if (businessObject.NameKey != null) 
					NameKey = businessObject.NameKey.Trim().Replace("\t", string.Empty);
				else 
					NameKey = "";
                // OptionDataType, DefaultValueString and Description are copied here untrimmed;
                // GetBusinessObject trims them on the way back.
                if (businessObject.OptionDataType != null) 
                    OptionDataType = businessObject.OptionDataType;
                if (businessObject.DefaultValueString != null) 
                    DefaultValueString = businessObject.DefaultValueString;
                if (businessObject.DefaultValueDecimal != null) 
                     DefaultValueDecimal = businessObject.DefaultValueDecimal.Value;
                if (businessObject.DefaultValueDateTime != null) 
                     DefaultValueDateTime = businessObject.DefaultValueDateTime.Value;
                if (businessObject.DefaultValueBoolean != null) 
                     DefaultValueBoolean = businessObject.DefaultValueBoolean.Value;
                if (businessObject.DefaultValueInt != null) 
                     DefaultValueInt = businessObject.DefaultValueInt.Value;
                if (businessObject.Description != null) 
                    Description = businessObject.Description;
                if (businessObject.Bytes != null) 
                     Bytes = businessObject.Bytes.Value;
                if (businessObject.CreatedDate != null) 
                     CreatedDate = businessObject.CreatedDate.Value;
                if (businessObject.UpdatedDate != null) 
                     UpdatedDate = businessObject.UpdatedDate.Value;
                // The label comes from the linked module's Name, or is "" when Name is null.
                // FksecModule is taken from the linked module, not from GuidModule.
                if (businessObject.secModule != null) 
					{
						if (businessObject.secModule.Name != null)
                            FksecModuleText = businessObject.secModule.Name.ToString();
                        else
                            FksecModuleText = "";
                        FksecModule = businessObject.secModule.GuidModule; 
					}
				
			}
		}
}
