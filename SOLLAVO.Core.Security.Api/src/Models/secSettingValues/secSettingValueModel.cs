/*
 * Converts one allowed value of a setting between its stored record and this web model.
 * GetBusinessObject builds a new secSettingValue from the model's non-null fields and attaches a
 * secSetting object that carries only the parent key. Bind(secSettingValue) fills the model back
 * from a record, keeps that record in BusinessObjectObject, and takes the parent key and its Name
 * from the linked setting. Bind(secSettingValueModel) copies the stored columns from another
 * model.
 */
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secSettingValues
{
	/// <summary>
	/// Model for one allowed value of a setting; its key is GuidSettingVaue.
	/// </summary>
	public class secSettingValueModel : ModelBase
	{
		/// <summary>
		/// Raw text for BytesText. While it is null or empty the getter shows Bytes instead, and
		/// setting it never changes Bytes.
		/// </summary>
		public string _BytesText = null;
		public secSettingValueModel(secSettingValue resultObj) { Bind(resultObj); }
		public secSettingValueModel() { }
		/// <summary>
		/// Empty string when GuidSettingVaue is null. Null or empty text clears GuidSettingVaue;
		/// Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { 
			get { return GuidSettingVaue.ToString();  } 
			set { GuidSettingVaue = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } 
		}
		/// <summary>
		/// Display text is the Title, not ValueString, so an entry with no Title shows as empty.
		/// </summary>
		public override string ToString() {
			if(Title != null)
				return Title.ToString();
			return "";
		}
        
		[SystemProperty]
		public Guid? GuidSettingVaue { get; set; }
		public Guid? GuidSetting { get; set; }
		public string ValueString { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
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
		/// The getter gives a culture-dependent short date. The setter skips blank text and throws
		/// on text that Convert.ToDateTime cannot parse.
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
		/// Written in sortable "s" form, unlike CreatedDateText. Blank input keeps the earlier
		/// date.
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
		/// Link key to the parent setting. GetBusinessObject prefers it over GuidSetting when
		/// building the secSetting link.
		/// </summary>
		public Guid? FksecSetting { get; set; }
		public string FksecSettingText { get; set; }

		/// <summary>
		/// Copies stored columns only. FksecSetting, FksecSettingText, _BytesText and
		/// BusinessObjectObject are left unchanged.
		/// </summary>
		public void Bind(secSettingValueModel model)
		{
			this.GuidSettingVaue = model.GuidSettingVaue;
			this.GuidSetting = model.GuidSetting;
			this.ValueString = model.ValueString;
			this.Title = model.Title;
			this.Description = model.Description;
			this.Bytes = model.Bytes;
			this.CreatedDate = model.CreatedDate;
			this.UpdatedDate = model.UpdatedDate;
		}
        /// <summary>
        /// Trims and strips tabs from the text fields, copies only non-null fields, and links the
        /// parent setting by key.
        /// </summary>
        public secSettingValue GetBusinessObject()
        {
			secSettingValue result = new secSettingValue();
			
			if (this.GuidSettingVaue != null)
				result.GuidSettingVaue = this.GuidSettingVaue.Value;
			if (this.GuidSetting != null)
				result.GuidSetting =  this.GuidSetting.Value;
			// Trim runs first and the tab removal second, so " a\tb " becomes "ab": inner tabs go
			// as well as outer whitespace.
			if (this.ValueString != null)
				result.ValueString = this.ValueString.Trim().Replace("\t", string.Empty);
			if (this.Title != null)
				result.Title = this.Title.Trim().Replace("\t", string.Empty);
			if (this.Description != null)
				result.Description = this.Description.Trim().Replace("\t", string.Empty);
			if (this.Bytes != null)
				result.Bytes =  this.Bytes.Value;
			if( CreatedDate != null ) 
				if(CreatedDate != null)
					result.CreatedDate = this.CreatedDate.Value;
			if( UpdatedDate != null ) 
				if(UpdatedDate != null)
					result.UpdatedDate = this.UpdatedDate.Value;
			// An explicit FksecSetting beats GuidSetting; the plain key only fills the Fk field
			// when it is empty.
			if( 
				FksecSetting != null || 
				GuidSetting != null 
				)
			{
				// Example: with GuidSetting = A and FksecSetting null, FksecSetting on the model
				// becomes A and the record links to a secSetting keyed A.
				if(GuidSetting != null && FksecSetting == null)
					FksecSetting = GuidSetting;
				result.secSetting = new secSetting()
				{
					GuidSetting = FksecSetting.Value
				};
			}
            return result;
        }
        /// <summary>
        /// Null source fields keep this model's existing values; the parent setting's name becomes
        /// FksecSettingText.
        /// </summary>
        public void Bind(secSettingValue businessObject)
        {
            this.BusinessObjectObject = businessObject;
            // The key is copied without a null check, so the model's Id always follows the record.
            this.GuidSettingVaue = businessObject.GuidSettingVaue;
            if (businessObject.GuidSetting != null)
                this.GuidSetting = businessObject.GuidSetting; 
            if (businessObject.ValueString != null)
                this.ValueString = businessObject.ValueString; 
            if (businessObject.Title != null)
                this.Title = businessObject.Title; 
            if (businessObject.Description != null)
                this.Description = businessObject.Description; 
            if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes; 
            if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate; 
            if(businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate; 
            // Without a linked setting, FksecSetting and FksecSettingText keep their earlier
            // values. With one, they are overwritten and the text is empty when Name is null.
            if (businessObject.secSetting != null)
            {
                this.FksecSettingText =  businessObject.secSetting.Name != null ? businessObject.secSetting.Name.ToString() : "";
                FksecSetting = businessObject.secSetting.GuidSetting;
            }
        }
    }
}
