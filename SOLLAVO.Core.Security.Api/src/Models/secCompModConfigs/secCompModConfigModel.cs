/*
 * Converts a company module configuration entry between its stored record and this web model.
 * GetBusinessObject builds a new secCompModConfig from the model's non-null fields and attaches
 * secCompanyModule and secReusableCatalogValue objects that carry only their keys.
 * Bind(secCompModConfig) goes the other way, keeps the source record in BusinessObjectObject and
 * reads the link keys and display texts from the linked records. GetBusinessObject also writes the
 * Fk fields on the model, so those fields are state shared by both directions.
 * Bind(secCompModConfigModel) copies the stored columns from another model.
 */
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secCompModConfigs
{
	/// <summary>
	/// Model for a company module configuration entry, linked to a company module and to a reusable
	/// catalog value.
	/// </summary>
	public class secCompModConfigModel : ModelBase
	{
		/// <summary>
		/// Raw text for ValueIntText. While it is null or empty the getter shows ValueInt instead,
		/// and setting the text never changes ValueInt, so only ValueInt reaches the record.
		/// </summary>
		public string _ValueIntText = null;
		public string _BytesText = null;
		public secCompModConfigModel(secCompModConfig resultObj) { Bind(resultObj); }
		public secCompModConfigModel() { }
		/// <summary>
		/// Empty string when GuidCompModConfig is null. Null or empty text clears GuidCompModConfig;
		/// Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { 
			get { return GuidCompModConfig.ToString();  } 
			set { GuidCompModConfig = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } 
		}
		/// <summary>
		/// Display text is ValueString alone, so an entry that holds only ValueInt, ValueTime or
		/// Bytes shows as empty.
		/// </summary>
		public override string ToString() {
			if(ValueString != null)
				return ValueString.ToString();
			return "";
		}
        
		[SystemProperty]
		public Guid? GuidCompModConfig { get; set; }
		public Guid? GuidCompanyModule { get; set; }
		public Guid? GuidReusable_CompModConfig { get; set; }
		public string ValueString { get; set; }
		/// <summary>
		/// Raw bytes handed over by reference both ways, not copied, so the model and the record
		/// share one array.
		/// </summary>
		public byte[] ValueTime { get; set; }
		public int? ValueInt { get; set; }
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
		/// The getter uses the culture-dependent short date. The setter ignores blank text, which
		/// keeps the earlier date, and Convert.ToDateTime throws on text it cannot parse.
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
		/// The "s" form written here has no time zone, and it reads back through Convert.ToDateTime
		/// in the setter.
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
		/// Bind(secCompModConfig) sets this link key from the linked reusable value.
		/// GetBusinessObject fills it from GuidReusable_CompModConfig when it is empty.
		/// </summary>
		public Guid? FksecReusableCompModConfig { get; set; }
		public string FksecReusableCompModConfigText { get; set; }
		public Guid? FksecCompanyModule { get; set; }
		public string FksecCompanyModuleText { get; set; }

		/// <summary>
		/// The reusable link key is copied, but the Fk fields and display texts are not.
		/// </summary>
		public void Bind(secCompModConfigModel model)
		{
			this.GuidCompModConfig = model.GuidCompModConfig;
			this.GuidCompanyModule = model.GuidCompanyModule;
			this.GuidReusable_CompModConfig = model.GuidReusable_CompModConfig;
			this.ValueString = model.ValueString;
			this.ValueTime = model.ValueTime;
			this.ValueInt = model.ValueInt;
			this.Bytes = model.Bytes;
			this.CreatedDate = model.CreatedDate;
			this.UpdatedDate = model.UpdatedDate;
		}
        /// <summary>
        /// Null fields are skipped, so the new record keeps its own defaults for them. Example:
        /// with GuidCompanyModule = A and FksecCompanyModule = B, the record gets GuidCompanyModule
        /// A but a secCompanyModule keyed B, because an explicit Fk value is kept.
        /// </summary>
        public secCompModConfig GetBusinessObject()
        {
			secCompModConfig result = new secCompModConfig();
			
			if (this.GuidCompModConfig != null)
				result.GuidCompModConfig = this.GuidCompModConfig.Value;
			if (this.GuidCompanyModule != null)
				result.GuidCompanyModule =  this.GuidCompanyModule.Value;
			if (this.GuidReusable_CompModConfig != null)
				result.GuidReusable_CompModConfig =  this.GuidReusable_CompModConfig.Value;
			if (this.ValueString != null)
				result.ValueString = this.ValueString.Trim().Replace("\t", string.Empty);
			// Assigns the same array, so later changes through either object show in both.
			if (this.ValueTime != null)
				result.ValueTime = this.ValueTime;
			if (this.ValueInt != null)
				result.ValueInt =  this.ValueInt.Value;
			if (this.Bytes != null)
				result.Bytes =  this.Bytes.Value;
			if( CreatedDate != null ) 
				if(CreatedDate != null)
					result.CreatedDate = this.CreatedDate.Value;
			if( UpdatedDate != null ) 
				if(UpdatedDate != null)
					result.UpdatedDate = this.UpdatedDate.Value;
			// The reusable link is built as a secReusableCatalogValue keyed by
			// GuidReusableCatalogValue, taken from FksecReusableCompModConfig or else
			// GuidReusable_CompModConfig.
			if( 
				FksecReusableCompModConfig != null || 
				GuidReusable_CompModConfig != null 
				)
			{
				// The plain key fills the Fk field only when that field is empty, and this changes
				// the model itself. A second call therefore sees the Fk value already set and
				// builds the same link.
				if(GuidReusable_CompModConfig != null && FksecReusableCompModConfig == null)
					FksecReusableCompModConfig = GuidReusable_CompModConfig;
				result.secReusableCompModConfig = new secReusableCatalogValue()
				{
					GuidReusableCatalogValue = FksecReusableCompModConfig.Value
				};
			}
			if( 
				FksecCompanyModule != null || 
				GuidCompanyModule != null 
				)
			{
				// Same rule as for the reusable link. With only GuidCompanyModule = A set,
				// FksecCompanyModule becomes A and the stub secCompanyModule is keyed A.
				if(GuidCompanyModule != null && FksecCompanyModule == null)
					FksecCompanyModule = GuidCompanyModule;
				result.secCompanyModule = new secCompanyModule()
				{
					GuidCompanyModule = FksecCompanyModule.Value
				};
			}
            return result;
        }
        /// <summary>
        /// Null source fields keep current values; the reusable value's Title and the company
        /// module's CustomDomain fill the display texts.
        /// </summary>
        public void Bind(secCompModConfig businessObject)
        {
            // The source record is stored before any field is read, so the model keeps a reference
            // to the exact object it was filled from.
            this.BusinessObjectObject = businessObject;
            // The key is the one field copied without a null check, so after Bind the model's Id
            // always follows the record's key.
            this.GuidCompModConfig = businessObject.GuidCompModConfig;
            if (businessObject.GuidCompanyModule != null)
                this.GuidCompanyModule = businessObject.GuidCompanyModule; 
            if (businessObject.GuidReusable_CompModConfig != null)
                this.GuidReusable_CompModConfig = businessObject.GuidReusable_CompModConfig; 
            if (businessObject.ValueString != null)
                this.ValueString = businessObject.ValueString; 
            if (businessObject.ValueTime != null)
                this.ValueTime = businessObject.ValueTime; 
            if (businessObject.ValueInt != null)
                 this.ValueInt = businessObject.ValueInt; 
            if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes; 
            if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate; 
            if(businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate; 
            // Any earlier Fk value is overwritten with the linked record's key. When the record
            // has no linked value, FksecReusableCompModConfig and its text keep whatever they held
            // before.
            if (businessObject.secReusableCompModConfig != null)
            {
                this.FksecReusableCompModConfigText =  businessObject.secReusableCompModConfig.Title != null ? businessObject.secReusableCompModConfig.Title.ToString() : "";
                FksecReusableCompModConfig = businessObject.secReusableCompModConfig.GuidReusableCatalogValue;
            }
            if (businessObject.secCompanyModule != null)
            {
                this.FksecCompanyModuleText =  businessObject.secCompanyModule.CustomDomain != null ? businessObject.secCompanyModule.CustomDomain.ToString() : "";
                FksecCompanyModule = businessObject.secCompanyModule.GuidCompanyModule;
            }
        }
    }
}
