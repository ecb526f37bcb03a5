/*
 * Carries one company-module setting between the API and the secComModSetting business object.
 * Bind(secComModSetting) fills the model from a loaded object and takes display text from its
 * related setting value, setting and company module. GetBusinessObject goes the other way: it
 * trims text and builds related objects that hold only their keys. Each *Text property pairs a
 * typed value with a text form, and Bind(secComModSettingModel) copies stored values from another
 * model.
 */
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secComModSettings
{
	public class secComModSettingModel : ModelBase
	{
		/// <summary>
		/// Raw text set through the matching *Text property. When non-empty, the getter returns it
		/// instead of the formatted typed value, and it is never parsed back into that value.
		/// </summary>
		public string _ValueIntText = null;
		public string _ValueBooleanText = null;
		public string _ValueDecimalText = null;
		public string _BytesText = null;
		/// <summary>
		/// Fills the model through Bind(secComModSetting). A null argument throws
		/// NullReferenceException when Bind reads its key.
		/// </summary>
		public secComModSettingModel(secComModSetting resultObj) { Bind(resultObj); }
		public secComModSettingModel() { }
		/// <summary>
		/// Gives an empty string when GuidCompModSetting is null. Null or empty text clears
		/// GuidCompModSetting; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { 
			get { return GuidCompModSetting.ToString();  } 
			set { GuidCompModSetting = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } 
		}
		/// <summary>
		/// Only ValueString is shown; the int, boolean and decimal values are not consulted.
		/// </summary>
		public override string ToString() {
			if(ValueString != null)
				return ValueString.ToString();
			return "";
		}
        
		[SystemProperty]
		public Guid? GuidCompModSetting { get; set; }
		public Guid? GuidCompanyModule { get; set; }
		public Guid? GuidSetting { get; set; }
		public Guid? GuidSettingVaue { get; set; }
		public int? ValueInt { get; set; }
		/// <summary>
		/// Example: ValueInt = 42 with no raw text gives "42". After ValueIntText = "7" the getter
		/// gives "7" while ValueInt stays 42. Setting null or empty text falls back to "42" again.
		/// </summary>
		public string ValueIntText { 
			get {
				if (string.IsNullOrEmpty(_ValueIntText))
				{
					if (ValueInt != null) return ValueInt.ToString(); else return string.Empty;
				}
				else
				{
					return _ValueIntText;
				}
			}
			set { _ValueIntText = value; }
		}
		public bool? ValueBoolean { get; set; }
		public string ValueBooleanText { 
			get {
				if (string.IsNullOrEmpty(_ValueBooleanText))
				{
					if (ValueBoolean != null) return ValueBoolean.ToString(); else return string.Empty;
				}
				else
				{
					return _ValueBooleanText;
				}
			}
			set { _ValueBooleanText = value; }
		}
		public decimal? ValueDecimal { get; set; }
		/// <summary>
		/// The fallback uses decimal.ToString under the current culture, so 1.5 may show as "1,5".
		/// </summary>
		public string ValueDecimalText { 
			get {
				if (string.IsNullOrEmpty(_ValueDecimalText))
				{
					if (ValueDecimal != null) return ValueDecimal.ToString(); else return string.Empty;
				}
				else
				{
					return _ValueDecimalText;
				}
			}
			set { _ValueDecimalText = value; }
		}
		public string ValueString { get; set; }
		public int? Bytes { get; set; }
		public string BytesText { 
			get {
				if (string.IsNullOrEmpty(_BytesText))
				{
					if (Bytes != null) return Bytes.ToString(); else return string.Empty;
				}
				else
				{
					return _BytesText;
				}
			}
			set { _BytesText = value; }
		}
		public DateTime? CreatedDate { get; set; }
		/// <summary>
		/// Shows only the date in the current culture's short pattern, so the time of day is lost.
		/// The setter parses with Convert.ToDateTime, throws FormatException on unreadable text,
		/// and leaves CreatedDate unchanged for null or empty text.
		/// </summary>
		public string CreatedDateText { 
			get {
				if (CreatedDate != null)
					return CreatedDate.Value.ToShortDateString();
				else
					return string.Empty;
			}
			set {
				if (!string.IsNullOrEmpty(value))
					CreatedDate = Convert.ToDateTime(value);
			}
		}
		public DateTime? UpdatedDate { get; set; }
		/// <summary>
		/// The sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) keeps the time to the second, and
		/// Convert.ToDateTime reads it back.
		/// </summary>
		public string UpdatedDateText { 
			get {
				if (UpdatedDate != null)
					return UpdatedDate.Value.ToString("s");
				else
					return string.Empty;
			}
			set {
				if (!string.IsNullOrEmpty(value))
					UpdatedDate = Convert.ToDateTime(value);
			}
		}
		/// <summary>
		/// Bind(secComModSetting) fills each Fk key and its text from the loaded related object.
		/// GetBusinessObject uses these keys in preference to the flat Guid fields.
		/// </summary>
		public Guid? FksecSettingValue { get; set; }
		public string FksecSettingValueText { get; set; }
		public Guid? FksecSetting { get; set; }
		public string FksecSettingText { get; set; }
		public Guid? FksecCompanyModule { get; set; }
		public string FksecCompanyModuleText { get; set; }
		public string SettingKey { get; set; }
		public string CustomValueText { get; set; }

		/// <summary>
		/// Leaves the Fk keys, their texts and the raw *Text fields of this instance as they were.
		/// </summary>
		public void Bind(secComModSettingModel model)
		{
			this.GuidCompModSetting = model.GuidCompModSetting;
			this.GuidCompanyModule = model.GuidCompanyModule;
			this.GuidSetting = model.GuidSetting;
			this.GuidSettingVaue = model.GuidSettingVaue;
			this.ValueInt = model.ValueInt;
			this.ValueBoolean = model.ValueBoolean;
			this.ValueDecimal = model.ValueDecimal;
			this.ValueString = model.ValueString;
			this.Bytes = model.Bytes;
			this.CreatedDate = model.CreatedDate;
			this.UpdatedDate = model.UpdatedDate;
			this.SettingKey = model.SettingKey;
			this.CustomValueText = model.CustomValueText;
		}
        /// <summary>
        /// Assigns only members that are non-null here, so a null leaves that member as the new
        /// object's constructor set it.
        /// </summary>
        public secComModSetting GetBusinessObject()
        {
			secComModSetting result = new secComModSetting();
			
			if (this.GuidCompModSetting != null)
				result.GuidCompModSetting = this.GuidCompModSetting.Value;
			if (this.GuidCompanyModule != null)
				result.GuidCompanyModule =  this.GuidCompanyModule.Value;
			if (this.GuidSetting != null)
				result.GuidSetting =  this.GuidSetting.Value;
			if (this.GuidSettingVaue != null)
				result.GuidSettingVaue =  this.GuidSettingVaue.Value;
			if (this.ValueInt != null)
				result.ValueInt =  this.ValueInt.Value;
			if (this.ValueBoolean != null)
				result.ValueBoolean =  this.ValueBoolean.Value;
			if (this.ValueDecimal != null)
				result.ValueDecimal =  this.ValueDecimal.Value;
			// Trim runs before tabs are removed, so " a\tb " becomes "ab".
			if (this.ValueString != null)
				result.ValueString = this.ValueString.Trim().Replace("\t", string.Empty);
			if (this.Bytes != null)
				result.Bytes =  this.Bytes.Value;
			if( CreatedDate != null ) 
				if(CreatedDate != null)
					result.CreatedDate = this.CreatedDate.Value;
			if( UpdatedDate != null ) 
				if(UpdatedDate != null)
					result.UpdatedDate = this.UpdatedDate.Value;
			// The Fk key wins; when it is null, the flat Guid is first copied into it, which also
			// changes this model. Example: GuidSettingVaue = A and FksecSettingValue = B give
			// result.GuidSettingVaue = A but a related object keyed B.
			if( 
				FksecSettingValue != null || 
				GuidSettingVaue != null 
				)
			{
				if(GuidSettingVaue != null && FksecSettingValue == null)
					FksecSettingValue = GuidSettingVaue;
				result.secSettingValue = new secSettingValue()
				{
					GuidSettingVaue = FksecSettingValue.Value
				};
			}
			if( 
				FksecSetting != null || 
				GuidSetting != null 
				)
			{
				if(GuidSetting != null && FksecSetting == null)
					FksecSetting = GuidSetting;
				result.secSetting = new secSetting()
				{
					GuidSetting = FksecSetting.Value
				};
			}
			if( 
				FksecCompanyModule != null || 
				GuidCompanyModule != null 
				)
			{
				if(GuidCompanyModule != null && FksecCompanyModule == null)
					FksecCompanyModule = GuidCompanyModule;
				result.secCompanyModule = new secCompanyModule()
				{
					GuidCompanyModule = FksecCompanyModule.Value
				};
			}
			if (this.SettingKey != null)
				result.SettingKey = this.SettingKey.Trim().Replace("\t", string.Empty);
			if (this.CustomValueText != null)
				result.CustomValueText = this.CustomValueText.Trim().Replace("\t", string.Empty);
            return result;
        }
        /// <summary>
        /// Keeps the source object on BusinessObjectObject and copies the key unconditionally.
        /// Every other member is copied only when non-null, so on a reused model a null in the
        /// object does not clear an existing value.
        /// </summary>
        public void Bind(secComModSetting businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidCompModSetting = businessObject.GuidCompModSetting;
            if (businessObject.GuidCompanyModule != null)
                this.GuidCompanyModule = businessObject.GuidCompanyModule; 
            if (businessObject.GuidSetting != null)
                this.GuidSetting = businessObject.GuidSetting; 
            if (businessObject.GuidSettingVaue != null)
                this.GuidSettingVaue = businessObject.GuidSettingVaue; 
            if (businessObject.ValueInt != null)
                 this.ValueInt = businessObject.ValueInt; 
            if (businessObject.ValueBoolean != null)
                 this.ValueBoolean = businessObject.ValueBoolean; 
            if (businessObject.ValueDecimal != null)
                this.ValueDecimal = businessObject.ValueDecimal; 
            if (businessObject.ValueString != null)
                this.ValueString = businessObject.ValueString; 
            if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes; 
            if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate; 
            if(businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate; 
            if (businessObject.SettingKey != null)
                this.SettingKey = businessObject.SettingKey; 
            if (businessObject.CustomValueText != null)
                this.CustomValueText = businessObject.CustomValueText; 
            // The Fk keys come from the loaded related objects, not from the flat Guid fields, so
            // they keep their old values when a relation is not loaded. Display text is empty when
            // Title, Name or CustomDomain is null.
            if (businessObject.secSettingValue != null)
            {
                this.FksecSettingValueText =  businessObject.secSettingValue.Title != null ? businessObject.secSettingValue.Title.ToString() : "";
                FksecSettingValue = businessObject.secSettingValue.GuidSettingVaue;
            }
            if (businessObject.secSetting != null)
            {
                this.FksecSettingText =  businessObject.secSetting.Name != null ? businessObject.secSetting.Name.ToString() : "";
                FksecSetting = businessObject.secSetting.GuidSetting;
            }
            if (businessObject.secCompanyModule != null)
            {
                this.FksecCompanyModuleText =  businessObject.secCompanyModule.CustomDomain != null ? businessObject.secCompanyModule.CustomDomain.ToString() : "";
                FksecCompanyModule = businessObject.secCompanyModule.GuidCompanyModule;
            }
        }
    }
}
