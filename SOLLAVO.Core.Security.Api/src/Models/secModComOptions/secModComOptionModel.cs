/*
 * Carries one secModComOption record between the API and the business layer. It holds typed
 * values, a text twin for most of them, and a Guid and label pair for each of the two linked
 * records, the module option and the company. The constructor that takes a business object fills
 * the model through Bind. GetBusinessObject goes the other way: it builds a new business object
 * from the typed values, trims strings, and attaches stubs for the linked records that carry only
 * their keys. The underscore fields hold raw text; when that text is non-empty, the matching Text
 * getter returns it instead of formatting the typed value.
 */
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
namespace SOLLAVO.Core.Security.Api.Models.secModComOptions
{
		public class secModComOptionModel : SOLLAVO.Core.Api.Models.ModelBase
		 { 
 
			/// <summary>
			/// Raw text for the matching Text property, here and in the next three fields. It is
			/// never parsed, so setting it leaves the typed value unchanged. Neither Bind overload
			/// nor GetBusinessObject reads it.
			/// </summary>
			public string _ValueIntText = null;
			public string _ValueBooleanText = null;
			public string _ValueDecimalText = null;
			public string _BytesText = null;
			public secModComOptionModel(secModComOption resultObj)
			{
                Bind(resultObj);
            }
            public secModComOptionModel()
            {
            }
            [SystemProperty]
            public Guid? GuidModCompOption { get; set; }
            public Guid? GuidCompany { get; set; }
            public int? ValueInt { get; set; }
            public string ValueIntText { 
            get 
            {
                // Non-empty stored text wins. Otherwise the typed value is formatted: ValueInt 42
                // with no stored text gives "42", and a null ValueInt gives an empty string.
                if (string.IsNullOrEmpty(_ValueIntText))
                {
                    if (ValueInt.HasValue)
                        return ValueInt.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _ValueIntText;
            }  
            set 
            {
                _ValueIntText = value;
            } }
            public string ValueString { get; set; }
            public bool? ValueBoolean { get; set; }
            public string ValueBooleanText { 
            get 
            {
                // The fallback text comes from bool.ToString, so it reads "True" or "False".
                if (string.IsNullOrEmpty(_ValueBooleanText))
                {
                    if (ValueBoolean.HasValue)
                        return ValueBoolean.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _ValueBooleanText;
            }  
            set 
            {
                _ValueBooleanText = value;
            } }
            public decimal? ValueDecimal { get; set; }
            public string ValueDecimalText { 
            get 
            {
                // The decimal fallback is formatted in the current culture, so 1.5 can read "1,5"
                // under a culture that uses a decimal comma.
                if (string.IsNullOrEmpty(_ValueDecimalText))
                {
                    if (ValueDecimal.HasValue)
                        return ValueDecimal.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _ValueDecimalText;
            }  
            set 
            {
                _ValueDecimalText = value;
            } }
            public DateTime? ValueDateTime { get; set; }
            public string ValueDateTimeText { 
            get 
            {
                // Uses the current culture's short date pattern, which drops the time of day.
                // Reading this text and writing it back therefore resets ValueDateTime to
                // midnight.
                if (ValueDateTime.HasValue)
                    return ValueDateTime.Value.ToShortDateString();
                else
                    return string.Empty;
            }  
            set 
            {
                // Null or empty input leaves ValueDateTime as it was, so this setter cannot clear
                // it. Other text goes through Convert.ToDateTime under the current culture and
                // throws FormatException when it cannot be parsed.
                if (!string.IsNullOrEmpty(value))
                    ValueDateTime = Convert.ToDateTime(value);
            } }
            public Guid? GuidModuleOption { get; set; }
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
                // Same short-date formatting as ValueDateTimeText, so the time of day is not shown
                // here either.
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
                // "s" is the sortable yyyy-MM-ddTHH:mm:ss pattern. It does not depend on culture
                // and, unlike CreatedDateText, keeps the time to the second.
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }  
            set 
            {
                // Convert.ToDateTime reads the "s" output back. Empty input keeps the current
                // value.
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            } }
            public Guid? FksecModuleOption { get; set; }
            public string FksecModuleOptionText { get; set; }
            public Guid? FksecCompany { get; set; }
            public string FksecCompanyText { get; set; }
            /// <summary>
            /// The key is the text of GuidModCompOption. Null or empty text clears GuidModCompOption;
            /// Guid.Parse throws on malformed text.
            /// </summary>
            public override string Id 
			{ 
				// A null GuidModCompOption makes the getter return an empty string, because a
				// Nullable with no value formats as "".
				get 
				{ 					
					return GuidModCompOption.ToString();
				} 
				set 
				{ 					
					GuidModCompOption = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
				} 
			}

			/// <summary>
			/// The display text is ValueString, or an empty string when it is null.
			/// </summary>
			public override string ToString()
            {
                if (ValueString != null)
                    return ValueString.ToString();
                else
                    return "";
            }
			/// <summary>
			/// Copies only the typed values from the other model, nulls included. The underscore
			/// text fields and the Fk Guid and label pairs on this instance are left as they were.
			/// </summary>
			public void Bind(secModComOptionModel model)
			{
                GuidModCompOption = model.GuidModCompOption;
                GuidCompany = model.GuidCompany;
                ValueInt = model.ValueInt;
                ValueString = model.ValueString;
                ValueBoolean = model.ValueBoolean;
                ValueDecimal = model.ValueDecimal;
                ValueDateTime = model.ValueDateTime;
                GuidModuleOption = model.GuidModuleOption;
                Bytes = model.Bytes;
                CreatedDate = model.CreatedDate;
                UpdatedDate = model.UpdatedDate;
			}
 
			/// <summary>
			/// Any model value that is null is skipped, so that member keeps whatever the business
			/// object's constructor gave it.
			/// </summary>
			public secModComOption GetBusinessObject()
			{
				secModComOption resultObj = new secModComOption();
 
				if (GuidModCompOption != null) 
					resultObj.GuidModCompOption = GuidModCompOption.Value;
				if (GuidCompany != null) 
					resultObj.GuidCompany = GuidCompany;
				if (ValueInt != null) 
					resultObj.ValueInt = ValueInt.Value;
				// Strings are trimmed and lose every tab, so " a\tb " becomes "ab".
				if (ValueString != null) 
					resultObj.ValueString = ValueString.Trim().Replace("\t", string.Empty);
				if (ValueBoolean != null) 
					resultObj.ValueBoolean = ValueBoolean.Value;
				if (ValueDecimal != null) 
					resultObj.ValueDecimal = ValueDecimal.Value;
				if (ValueDateTime != null) 
					resultObj.ValueDateTime = ValueDateTime.Value;
				if (GuidModuleOption != null) 
					resultObj.GuidModuleOption = GuidModuleOption;
				if (Bytes != null) 
					resultObj.Bytes = Bytes.Value;
				if (CreatedDate != null) 
					resultObj.CreatedDate = CreatedDate.Value;
				// A linked module option is attached only when either of its keys is present. If
				// both are set, FksecModuleOption wins over GuidModuleOption.
				if (UpdatedDate != null) 
					resultObj.UpdatedDate = UpdatedDate.Value;if (FksecModuleOption != null || GuidModuleOption != null) 
                    { 
 
                        // This writes to the model itself, so calling GetBusinessObject changes
                        // it. With GuidModuleOption X and no Fk value, FksecModuleOption is X
                        // afterwards.
                        if (GuidModuleOption != null && FksecModuleOption == null) 
                            FksecModuleOption = GuidModuleOption;
                        // The stub carries only the key; its other members keep their defaults.
                        resultObj.secModuleOption = new secModuleOption 
                        { 
                            GuidModuleOption = FksecModuleOption.Value 
                        }; 
                    }if (FksecCompany != null || GuidCompany != null) 
                    { 
 
                        // The company follows the same rule: FksecCompany is filled from
                        // GuidCompany when it is null, and the stub carries only that key.
                        if (GuidCompany != null && FksecCompany == null) 
                            FksecCompany = GuidCompany;
                        resultObj.secCompany = new secCompany 
                        { 
                            GuidCompany = FksecCompany.Value 
                        }; 
                    }

				return resultObj;
			}

			/// <summary>
			/// Keeps a reference to the business object in BusinessObjectObject. GuidModCompOption
			/// is always overwritten, but every other value is copied only when it is non-null. A
			/// model bound twice therefore keeps its earlier values wherever the second object has
			/// nulls.
			/// </summary>
			public void Bind(secModComOption businessObject)
			{
                BusinessObjectObject = businessObject;
                GuidModCompOption = businessObject.GuidModCompOption;
                if (businessObject.GuidCompany != null) 
                     GuidCompany = businessObject.GuidCompany.Value;
                if (businessObject.ValueInt != null) 
                     ValueInt = businessObject.ValueInt.Value;
                if (businessObject.ValueString != null) 
                    ValueString = businessObject.ValueString;
                if (businessObject.ValueBoolean != null) 
                     ValueBoolean = businessObject.ValueBoolean.Value;
                if (businessObject.ValueDecimal != null) 
                     ValueDecimal = businessObject.ValueDecimal.Value;
                if (businessObject.ValueDateTime != null) 
                     ValueDateTime = businessObject.ValueDateTime.Value;
                if (businessObject.GuidModuleOption != null) 
                     GuidModuleOption = businessObject.GuidModuleOption.Value;
                if (businessObject.Bytes != null) 
                     Bytes = businessObject.Bytes.Value;
                if (businessObject.CreatedDate != null) 
                     CreatedDate = businessObject.CreatedDate.Value;
                if (businessObject.UpdatedDate != null) 
                     UpdatedDate = businessObject.UpdatedDate.Value;
                // Each label comes from the linked record's Name, falling back to an empty string.
                // The Fk keys are taken from the linked records themselves, not from
                // GuidModuleOption or GuidCompany.
                if (businessObject.secModuleOption != null) 
					{
						if (businessObject.secModuleOption.Name != null)
                            FksecModuleOptionText = businessObject.secModuleOption.Name.ToString();
                        else
                            FksecModuleOptionText = "";
                        FksecModuleOption = businessObject.secModuleOption.GuidModuleOption; 
					}if (businessObject.secCompany != null) 
					{
						if (businessObject.secCompany.Name != null)
                            FksecCompanyText = businessObject.secCompany.Name.ToString();
                        else
                            FksecCompanyText = "";
                        FksecCompany = businessObject.secCompany.GuidCompany; 
					}
				
			}
		}
}
