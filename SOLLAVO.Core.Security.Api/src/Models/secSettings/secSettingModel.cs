/*
 * Carries a setting definition between the API and the secSetting business object.
 * Bind(secSetting) fills the model from a loaded object and takes the module's Name and the
 * setting value's Title as display text. GetBusinessObject goes the other way: it trims text and
 * builds module and setting-value objects that hold only their keys. Bind(secSettingModel) copies
 * stored values from another model.
 */
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secSettings
{
	public class secSettingModel : ModelBase
	{
		/// <summary>
		/// Raw text from BytesText. When non-empty, the getter returns it instead of Bytes, and it
		/// is never parsed into Bytes.
		/// </summary>
		public string _BytesText = null;
		/// <summary>
		/// A null argument throws NullReferenceException when Bind reads GuidSetting.
		/// </summary>
		public secSettingModel(secSetting resultObj) { Bind(resultObj); }
		public secSettingModel() { }
		/// <summary>
		/// The getter gives an empty string when GuidSetting is null. Null or empty text clears
		/// GuidSetting; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { 
			get { return GuidSetting.ToString();  } 
			set { GuidSetting = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } 
		}
		public override string ToString() {
			if(Name != null)
				return Name.ToString();
			return "";
		}
        
		[SystemProperty]
		public Guid? GuidSetting { get; set; }
		public string NameKey { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public Guid? GuidModule { get; set; }
		public Guid? GuidSettingVaue { get; set; }
		public string TypeDataOption { get; set; }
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
		/// Short date in the current culture, so the time is dropped. The setter throws
		/// FormatException on unreadable text and ignores null or empty text rather than clearing
		/// CreatedDate.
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
		/// The sortable "s" pattern keeps the time to the second, so it round-trips through the
		/// setter.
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
		public Guid? FksecModule { get; set; }
		public string FksecModuleText { get; set; }
		public Guid? FksecSettingValue { get; set; }
		public string FksecSettingValueText { get; set; }

		/// <summary>
		/// Leaves FksecModule, FksecSettingValue, their texts and _BytesText of this instance as
		/// they were.
		/// </summary>
		public void Bind(secSettingModel model)
		{
			this.GuidSetting = model.GuidSetting;
			this.NameKey = model.NameKey;
			this.Name = model.Name;
			this.Description = model.Description;
			this.GuidModule = model.GuidModule;
			this.GuidSettingVaue = model.GuidSettingVaue;
			this.TypeDataOption = model.TypeDataOption;
			this.Bytes = model.Bytes;
			this.CreatedDate = model.CreatedDate;
			this.UpdatedDate = model.UpdatedDate;
		}
        /// <summary>
        /// Only non-null members are assigned. Strings are trimmed and then cleared of tabs, so "
        /// x\ty " becomes "xy".
        /// </summary>
        public secSetting GetBusinessObject()
        {
			secSetting result = new secSetting();
			
			if (this.GuidSetting != null)
				result.GuidSetting = this.GuidSetting.Value;
			if (this.NameKey != null)
				result.NameKey = this.NameKey.Trim().Replace("\t", string.Empty);
			if (this.Name != null)
				result.Name = this.Name.Trim().Replace("\t", string.Empty);
			if (this.Description != null)
				result.Description = this.Description.Trim().Replace("\t", string.Empty);
			if (this.GuidModule != null)
				result.GuidModule =  this.GuidModule.Value;
			if (this.GuidSettingVaue != null)
				result.GuidSettingVaue =  this.GuidSettingVaue.Value;
			if (this.TypeDataOption != null)
				result.TypeDataOption = this.TypeDataOption.Trim().Replace("\t", string.Empty);
			if (this.Bytes != null)
				result.Bytes =  this.Bytes.Value;
			if( CreatedDate != null ) 
				if(CreatedDate != null)
					result.CreatedDate = this.CreatedDate.Value;
			if( UpdatedDate != null ) 
				if(UpdatedDate != null)
					result.UpdatedDate = this.UpdatedDate.Value;
			// The Fk key wins over the flat Guid; when it is null, the Guid is copied into it,
			// which changes this model too. Example: GuidModule = A with FksecModule null gives a
			// module keyed A and leaves FksecModule = A. GuidModule = A with FksecModule = B gives
			// result.GuidModule = A but a module keyed B.
			if( 
				FksecModule != null || 
				GuidModule != null 
				)
			{
				if(GuidModule != null && FksecModule == null)
					FksecModule = GuidModule;
				result.secModule = new secModule()
				{
					GuidModule = FksecModule.Value
				};
			}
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
            return result;
        }
        /// <summary>
        /// Copies GuidSetting unconditionally and the rest only when non-null, so on a reused model
        /// a null in the object keeps the old value.
        /// </summary>
        public void Bind(secSetting businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidSetting = businessObject.GuidSetting;
            if (businessObject.NameKey != null)
                this.NameKey = businessObject.NameKey; 
            if (businessObject.Name != null)
                this.Name = businessObject.Name; 
            if (businessObject.Description != null)
                this.Description = businessObject.Description; 
            if (businessObject.GuidModule != null)
                this.GuidModule = businessObject.GuidModule; 
            if (businessObject.GuidSettingVaue != null)
                this.GuidSettingVaue = businessObject.GuidSettingVaue; 
            if (businessObject.TypeDataOption != null)
                this.TypeDataOption = businessObject.TypeDataOption; 
            if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes; 
            if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate; 
            if(businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate; 
            // FksecModule and FksecSettingValue come from the loaded related objects, not from
            // GuidModule or GuidSettingVaue. They stay as they were when a relation is not loaded.
            if (businessObject.secModule != null)
            {
                this.FksecModuleText =  businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                FksecModule = businessObject.secModule.GuidModule;
            }
            if (businessObject.secSettingValue != null)
            {
                this.FksecSettingValueText =  businessObject.secSettingValue.Title != null ? businessObject.secSettingValue.Title.ToString() : "";
                FksecSettingValue = businessObject.secSettingValue.GuidSettingVaue;
            }
        }
    }
}
