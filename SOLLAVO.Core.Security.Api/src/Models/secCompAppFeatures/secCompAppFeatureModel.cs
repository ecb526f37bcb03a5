/*
 * Carries one company-application-feature record between the API and the secCompAppFeature
 * business object, exposing most nullable values both as raw values and as display text.
 * Bind(secCompAppFeature) fills the model from a loaded object and records that object in
 * BusinessObjectObject. It also turns each related company, feature concept, module and company
 * module into a key plus display text. GetBusinessObject goes the other way: it copies only
 * non-null values and rebuilds each relation as a stub holding just its key.
 * Bind(secCompAppFeatureModel) copies scalar values between models but leaves the relation keys,
 * their texts and any text overrides behind.
 */
using System;
using System.Reflection.Emit;

using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.BusinessObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secCompAppFeatures
{
    public class secCompAppFeatureModel : ModelBase
    {
		/// <summary>
		/// Fills the model at once through Bind(secCompAppFeature); a null argument throws
		/// NullReferenceException there when its key is read.
		/// </summary>
		public secCompAppFeatureModel(secCompAppFeature resultObj)
        {
            Bind(resultObj);
        }

		/// <summary>
		/// Leaves every value null, so the formatted Text properties read as empty strings until
		/// values or overrides are set.
		/// </summary>
		public secCompAppFeatureModel()
        {
        }
		
        /// <summary>
        /// A null GuidCompAppFeature reads as an empty string. Null or empty text clears
        /// GuidCompAppFeature; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id
        {
            get { return GuidCompAppFeature.ToString(); }
            set { GuidCompAppFeature = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// Uses Bytes as the display text, and "" when it is null; for example, Bytes = 2048 shows
        /// as "2048".
        /// </summary>
        public override string ToString()
        {
if(Bytes != null) return Bytes.ToString();
            return "";
        }
		
		[SystemProperty]
        public Guid? GuidCompAppFeature { get; set; }
  		
  		public Guid? GuidFeatureConcept { get; set; }
  		
  		public Guid? GuidCompanyModule { get; set; }
  		
  		public Guid? GuidCompany { get; set; }
  		
  		public Guid? GuidModule { get; set; }
  		
  		public decimal? DiscountPrecent { get; set; }

    	/// <summary>
    	/// Override text for DiscountPrecentText; while it is null or empty, the getter formats
    	/// DiscountPrecent instead.
    	/// </summary>
    	public string _DiscountPrecentText = null; 
		/// <summary>
		/// Non-empty stored text wins over the number, so after DiscountPrecent = 5.5m and
		/// DiscountPrecentText = "5,5" the getter returns "5,5". The setter only stores text and
		/// does not change DiscountPrecent, and GetBusinessObject reads only DiscountPrecent.
		/// Setting "" brings back the formatted number.
		/// </summary>
		public string DiscountPrecentText
		{
			get
			{
				if(string.IsNullOrEmpty(_DiscountPrecentText))
					{
						if(DiscountPrecent != null) return DiscountPrecent.ToString();
						return string.Empty;
					} else {
						return _DiscountPrecentText;
					}}			
            set { _DiscountPrecentText = value; }
		}
  		
  		public DateTime? FromDateTime { get; set; }
		
		/// <summary>
		/// Reads FromDateTime as a current-culture short date, dropping the time of day. Null or
		/// empty input is ignored and keeps the old value. Other text goes through
		/// Convert.ToDateTime with the current culture, which throws FormatException on text it
		/// cannot parse.
		/// </summary>
		public string FromDateTimeText
		{
			get
				{					      
					if(FromDateTime != null) return FromDateTime.Value.ToShortDateString();
					return string.Empty;
				}
				
			set { if (!string.IsNullOrEmpty(value)) FromDateTime = Convert.ToDateTime(value); }
		}
  		
  		public int? Bytes { get; set; }

    	/// <summary>
    	/// Same override pattern as _DiscountPrecentText, applied to Bytes.
    	/// </summary>
    	public string _BytesText = null; 
		public string BytesText
		{
			get
			{
				if(string.IsNullOrEmpty(_BytesText))
					{
						if(Bytes != null) return Bytes.ToString();
						return string.Empty;
					} else {
						return _BytesText;
					}}			
            set { _BytesText = value; }
		}
  		
  		public DateTime? CreatedDate { get; set; }
		
		/// <summary>
		/// Same short-date reading and parse-on-set rules as FromDateTimeText, so writing back the
		/// text it shows sets CreatedDate's time to midnight.
		/// </summary>
		public string CreatedDateText
		{
			get
				{					      
					if(CreatedDate != null) return CreatedDate.Value.ToShortDateString();
					return string.Empty;
				}
				
			set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
		}
  		
  		public DateTime? UpdatedDate { get; set; }
		
		/// <summary>
		/// Unlike CreatedDateText, this reads with the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss).
		/// Time to the second therefore survives a round trip through Convert.ToDateTime, but
		/// fractions of a second do not.
		/// </summary>
		public string UpdatedDateText
		{
			get
				{					      
					if(UpdatedDate != null) return UpdatedDate.Value.ToString("s");
					return string.Empty;
				}
				
			set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
		}
  		
  		/// <summary>
  		/// Relation keys and display texts; Bind(secCompAppFeature) fills them from loaded related
  		/// objects, and GetBusinessObject uses each key ahead of the matching Guid value.
  		/// </summary>
  		public Guid? FksecCompany { get; set; }
  		public string FksecCompanyText { get; set; }
  		public Guid? FksecFeatureConcept { get; set; }
  		public string FksecFeatureConceptText { get; set; }
  		public Guid? FksecModule { get; set; }
  		public string FksecModuleText { get; set; }
  		public Guid? FksecCompanyModule { get; set; }
  		public string FksecCompanyModuleText { get; set; }
  		
  		public decimal? Price { get; set; }

    	/// <summary>
    	/// Override text for PriceText, under the same rules as _DiscountPrecentText; Price is
    	/// never set from it.
    	/// </summary>
    	public string _PriceText = null; 
		public string PriceText
		{
			get
			{
				if(string.IsNullOrEmpty(_PriceText))
					{
						if(Price != null) return Price.ToString();
						return string.Empty;
					} else {
						return _PriceText;
					}}			
            set { _PriceText = value; }
		}
  		
  		public decimal? TotalPrice { get; set; }

    	/// <summary>
    	/// Override text for TotalPriceText, under the same rules; TotalPrice is never set from it.
    	/// </summary>
    	public string _TotalPriceText = null; 
		public string TotalPriceText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalPriceText))
					{
						if(TotalPrice != null) return TotalPrice.ToString();
						return string.Empty;
					} else {
						return _TotalPriceText;
					}}			
            set { _TotalPriceText = value; }
		}
		
        /// <summary>
        /// Copies every scalar value, nulls included, so a null in the source clears the value
        /// here. The Fk keys and texts, the text overrides and BusinessObjectObject are not copied.
        /// </summary>
        public void Bind(secCompAppFeatureModel model)
        {
            GuidCompAppFeature = model.GuidCompAppFeature;
		    GuidFeatureConcept = model.GuidFeatureConcept;
		    GuidCompanyModule = model.GuidCompanyModule;
		    GuidCompany = model.GuidCompany;
		    GuidModule = model.GuidModule;
		    DiscountPrecent = model.DiscountPrecent;
		    FromDateTime = model.FromDateTime;
		    Bytes = model.Bytes;
		    CreatedDate = model.CreatedDate;
		    UpdatedDate = model.UpdatedDate;
		    Price = model.Price;
		    TotalPrice = model.TotalPrice;
        }

        public secCompAppFeature GetBusinessObject()
        {
            secCompAppFeature res = new secCompAppFeature();
              // A null value is skipped, leaving whatever value a new secCompAppFeature starts
              // with.
              if(GuidCompAppFeature != null) res.GuidCompAppFeature = GuidCompAppFeature.Value;

              if(GuidFeatureConcept != null) res.GuidFeatureConcept = GuidFeatureConcept.Value;  

              if(GuidCompanyModule != null) res.GuidCompanyModule = GuidCompanyModule.Value;  

              if(GuidCompany != null) res.GuidCompany = GuidCompany.Value;  

              if(GuidModule != null) res.GuidModule = GuidModule.Value;  

              if(DiscountPrecent != null) res.DiscountPrecent = DiscountPrecent.Value;  

              if(FromDateTime != null)  if(FromDateTime != null) res.FromDateTime = FromDateTime.Value;  

              if(Bytes != null) res.Bytes = Bytes.Value;  

              if(CreatedDate != null)  if(CreatedDate != null) res.CreatedDate = CreatedDate.Value;  

              if(UpdatedDate != null)  if(UpdatedDate != null) res.UpdatedDate = UpdatedDate.Value;  

              // Either key produces a stub, and the Fk key wins when both are set. If only
              // GuidCompany is set, it is first copied into FksecCompany, which changes this
              // model, so the cast cannot meet null. Example: GuidCompany = A and FksecCompany =
              // null gives FksecCompany = A and res.secCompany.GuidCompany = A; with FksecCompany
              // = B as well, the stub gets B.
              if(FksecCompany != null || GuidCompany != null)
                    {
                        if(GuidCompany != null && FksecCompany == null) FksecCompany = GuidCompany;                        
            			res.secCompany = new secCompany
            			{
            				GuidCompany = (Guid)FksecCompany
            			};
            }

              // Same rule for the feature concept: FksecFeatureConcept first, with
              // GuidFeatureConcept as fallback, which is written back into the model.
              if(FksecFeatureConcept != null || GuidFeatureConcept != null)
                    {
                        if(GuidFeatureConcept != null && FksecFeatureConcept == null) FksecFeatureConcept = GuidFeatureConcept;                        
            			res.secFeatureConcept = new secFeatureConcept
            			{
            				GuidFeatureConcept = (Guid)FksecFeatureConcept
            			};
            }

              // Same rule for the module, with FksecModule ahead of GuidModule.
              if(FksecModule != null || GuidModule != null)
                    {
                        if(GuidModule != null && FksecModule == null) FksecModule = GuidModule;                        
            			res.secModule = new secModule
            			{
            				GuidModule = (Guid)FksecModule
            			};
            }

              // Same rule for the company module, with FksecCompanyModule ahead of
              // GuidCompanyModule.
              if(FksecCompanyModule != null || GuidCompanyModule != null)
                    {
                        if(GuidCompanyModule != null && FksecCompanyModule == null) FksecCompanyModule = GuidCompanyModule;                        
            			res.secCompanyModule = new secCompanyModule
            			{
            				GuidCompanyModule = (Guid)FksecCompanyModule
            			};
            }

              // Null prices stay at the new object's initial values.
              if(Price != null) res.Price = Price.Value;  

              if(TotalPrice != null) res.TotalPrice = TotalPrice.Value;  
            return res;
        }        
        
        /// <summary>
        /// Records the object in BusinessObjectObject, then copies the key unconditionally and
        /// every other value only when it is non-null. Binding onto a populated model therefore
        /// keeps the old values wherever the object holds null.
        /// </summary>
        public void Bind(secCompAppFeature businessObject)
        {
            this.BusinessObjectObject = businessObject;
            GuidCompAppFeature = businessObject.GuidCompAppFeature;
		    if(businessObject.GuidFeatureConcept != null)GuidFeatureConcept = businessObject.GuidFeatureConcept;
		    if(businessObject.GuidCompanyModule != null)GuidCompanyModule = businessObject.GuidCompanyModule;
		    if(businessObject.GuidCompany != null)GuidCompany = businessObject.GuidCompany;
		    if(businessObject.GuidModule != null)GuidModule = businessObject.GuidModule;
		    if(businessObject.DiscountPrecent != null)DiscountPrecent = businessObject.DiscountPrecent;
		    if(businessObject.FromDateTime != null)FromDateTime = businessObject.FromDateTime;
		    if(businessObject.Bytes != null)Bytes = businessObject.Bytes;
		    if(businessObject.CreatedDate != null)CreatedDate = businessObject.CreatedDate;
		    if(businessObject.UpdatedDate != null)UpdatedDate = businessObject.UpdatedDate;
		    if(businessObject.Price != null)Price = businessObject.Price;
		    if(businessObject.TotalPrice != null)TotalPrice = businessObject.TotalPrice;
            // Each loaded relation overwrites its Fk key and sets its text from the related Name,
            // or "" when Name is null. A null relation leaves the key and text as they were, and
            // GetBusinessObject can still fall back on the matching Guid value.
            if(businessObject.secCompany != null)
            {
                FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                FksecCompany = businessObject.secCompany.GuidCompany;                    
			}
            if(businessObject.secFeatureConcept != null)
            {
                FksecFeatureConceptText = businessObject.secFeatureConcept.Name != null ? businessObject.secFeatureConcept.Name.ToString() : "";
                FksecFeatureConcept = businessObject.secFeatureConcept.GuidFeatureConcept;                    
			}
            if(businessObject.secModule != null)
            {
                FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                FksecModule = businessObject.secModule.GuidModule;                    
			}
            if(businessObject.secCompanyModule != null)
            {
                // The company module's text comes from CustomDomain rather than from a Name.
                FksecCompanyModuleText = businessObject.secCompanyModule.CustomDomain != null ? businessObject.secCompanyModule.CustomDomain.ToString() : "";
                FksecCompanyModule = businessObject.secCompanyModule.GuidCompanyModule;                    
			}
        }
    }
}
