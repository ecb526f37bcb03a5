/*
 * Maps a membership-module record between the security layer's business object and an API-facing
 * model. The constructor that takes a business object calls Bind, which copies each non-null value
 * across and records the key and name of an attached level and module. GetBusinessObject goes the
 * other way: it builds a fresh business object from the model and attaches level and module stubs
 * that carry only their keys. The ...Text properties give each numeric, boolean and date value a
 * string form, and Bind(model) copies the typed values from one model to another.
 */
using System;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secMembershipModules
{
	/// <summary>
	/// Model class for MembershipModule
	/// </summary>
	public class secMembershipModuleModel: ModelBase
	{	
		/// <summary>
		/// Backing fields for the ...Text properties below. When one holds a non-empty string, its
		/// property returns that string instead of the formatted value. Setting them never changes
		/// Price, DaysFree or the other typed values.
		/// </summary>
		public string _PriceText = null;
		public string _DaysFreeText = null;
		public string _RequireCardFreeText = null;
		public string _Price_USDText = null;
		public string _Price_MXNText = null;
		public string _BytesText = null;
		/// <summary>
		/// Fills the new model from a business object through Bind, so every rule of that method
		/// applies here.
		/// </summary>
		public secMembershipModuleModel(SOLLAVO.Core.Security.BusinessObjects.secMembershipModule resultObj) 
        {
            Bind(resultObj);
        }
		/// <summary>
		/// Leaves every property null so a caller can fill it.
		/// </summary>
		public secMembershipModuleModel()
        {
        }
								
		/// <summary>
		/// String view of GuidMembershipModule. A null key reads as an empty string, because
		/// Nullable&lt;Guid&gt;.ToString returns "" when there is no value. Setting null or empty
		/// text clears the key. Any other text goes through Guid.Parse, which throws
		/// FormatException when the text is not a valid GUID.
		/// </summary>
		public override string Id
        {
            get
            {
                return GuidMembershipModule.ToString();
            }
            set
            {
                GuidMembershipModule = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }
        /// <summary>
        /// Display text is the Name, or an empty string when Name is null.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
                return Name.ToString();
            else
                return "";
        }

        
        public Guid? GuidModule { get; set; }
        
        public Guid? GuidMembershipLevel { get; set; }
        
        public string Name { get; set; }
        
        public string Name_ES { get; set; }
        
        public string Name_EN { get; set; }
        
        public decimal? Price { get; set; }
                    
        /// <summary>
        /// Returns _PriceText when it is non-empty, otherwise Price formatted with the current
        /// culture, otherwise an empty string. For example, with Price 12.5 and no override it
        /// returns "12.5"; after PriceText = "Free" it returns "Free" while Price stays 12.5.
        /// </summary>
        public string PriceText
        {
            get { 
				if(string.IsNullOrEmpty(_PriceText))
				if(Price.HasValue)
				return Price.ToString();
 else return string.Empty; else return _PriceText;  
				}
            set { _PriceText = value; }
        }
                
        public Int32? DaysFree { get; set; }
                    
        /// <summary>
        /// Same fallback as PriceText: a non-empty _DaysFreeText first, then DaysFree as digits (30
        /// gives "30"), then an empty string.
        /// </summary>
        public string DaysFreeText
        {
            get { 
				if(string.IsNullOrEmpty(_DaysFreeText))
				if(DaysFree.HasValue)
				return DaysFree.ToString();
 else return string.Empty; else return _DaysFreeText;  
				}
            set { _DaysFreeText = value; }
        }
                
        public bool? RequireCardFree { get; set; }
                    
        /// <summary>
        /// Follows the same order; a stored bool reads as "True" or "False", the forms
        /// bool.ToString produces.
        /// </summary>
        public string RequireCardFreeText
        {
            get { 
				if(string.IsNullOrEmpty(_RequireCardFreeText))
				if(RequireCardFree.HasValue)
				return RequireCardFree.ToString();
 else return string.Empty; else return _RequireCardFreeText;  
				}
            set { _RequireCardFreeText = value; }
        }
        
        /// <summary>
        /// GuidMembershipModule is the record key behind Id.
        /// </summary>
        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty()]
        public Guid? GuidMembershipModule { get; set; }
        
        public DateTime? UpdatedDate { get; set; }
        
        /// <summary>
        /// Reads the date in the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which keeps the time
        /// of day. Writing null or empty text leaves UpdatedDate as it was. Other text goes through
        /// Convert.ToDateTime, which throws FormatException if it can't be read as a date.
        /// </summary>
        public string UpdatedDateText
        {
            get { if(UpdatedDate.HasValue)
				return UpdatedDate.Value.ToString("s");
 else return string.Empty; }
            set { if(!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }
                
        public DateTime? CreatedDate { get; set; }
        
        /// <summary>
        /// Unlike UpdatedDateText, this reads with ToShortDateString, so the time is dropped and
        /// the layout follows the current culture. Writing works the same way: empty text is
        /// ignored and unreadable text throws.
        /// </summary>
        public string CreatedDateText
        {
            get { if(CreatedDate.HasValue)
				return CreatedDate.Value.ToShortDateString();
 else return string.Empty; }
            set { if(!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }
                
        public Guid? UpdatedBy { get; set; }
                
        public Guid? CreatedBy { get; set; }
        
        public decimal? Price_USD { get; set; }
                    
        /// <summary>
        /// Same override-then-value fallback as PriceText, for the USD price.
        /// </summary>
        public string Price_USDText
        {
            get { 
				if(string.IsNullOrEmpty(_Price_USDText))
				if(Price_USD.HasValue)
				return Price_USD.ToString();
 else return string.Empty; else return _Price_USDText;  
				}
            set { _Price_USDText = value; }
        }
                
        public decimal? Price_MXN { get; set; }
                    
        /// <summary>
        /// And again for the MXN price.
        /// </summary>
        public string Price_MXNText
        {
            get { 
				if(string.IsNullOrEmpty(_Price_MXNText))
				if(Price_MXN.HasValue)
				return Price_MXN.ToString();
 else return string.Empty; else return _Price_MXNText;  
				}
            set { _Price_MXNText = value; }
        }
        
        public int? Bytes { get; set; }
                    
        /// <summary>
        /// Bytes follows the same fallback; an override of "" counts as no override.
        /// </summary>
        public string BytesText
        {
            get { 
				if(string.IsNullOrEmpty(_BytesText))
				if(Bytes.HasValue)
				return Bytes.ToString();
 else return string.Empty; else return _BytesText;  
				}
            set { _BytesText = value; }
        }
        
        /// <summary>
        /// This Fk pair holds the related level's key and display name. Bind(businessObject) fills
        /// both from an attached level object, and GetBusinessObject uses the key to build a stub
        /// level.
        /// </summary>
        public Guid? FksecMembershipLevel { get; set; }
        
        public string FksecMembershipLevelText { get; set; } 
        
        public Guid? FksecModule { get; set; }
        
        public string FksecModuleText { get; set; } 
        

					

		#region Binding

		/// <summary>
		/// Copies only the typed values, key included, from another model. The ...Text overrides
		/// and the Fk pairs are not copied, and null values in the source overwrite values here.
		/// </summary>
		public void Bind(secMembershipModuleModel model)
        {
			GuidModule = model.GuidModule;		
			GuidMembershipLevel = model.GuidMembershipLevel;		
			Name = model.Name;		
			Name_ES = model.Name_ES;		
			Name_EN = model.Name_EN;		
			Price = model.Price;		
			DaysFree = model.DaysFree;		
			RequireCardFree = model.RequireCardFree;		
			GuidMembershipModule = model.GuidMembershipModule;		
			UpdatedDate = model.UpdatedDate;		
			CreatedDate = model.CreatedDate;		
			UpdatedBy = model.UpdatedBy;		
			CreatedBy = model.CreatedBy;		
			Price_USD = model.Price_USD;		
			Price_MXN = model.Price_MXN;		
			Bytes = model.Bytes;		
		
        }
		
		/// <summary>
		/// Builds a new business object from this model. Null typed values are skipped, leaving the
		/// new object's own defaults. Strings are trimmed and every tab is removed, so " Gold\tPlan
		/// " is sent as "GoldPlan".
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secMembershipModule GetBusinessObject()
        {
			
			
			var businessObject = new SOLLAVO.Core.Security.BusinessObjects.secMembershipModule();
			
			if(GuidModule.HasValue)
			businessObject.GuidModule = GuidModule;
			
			if(GuidMembershipLevel.HasValue)
			businessObject.GuidMembershipLevel = GuidMembershipLevel;
			
			if(Name != null)
			businessObject.Name = Name.Trim().Replace("\t", string.Empty);
			
			if(Name_ES != null)
			businessObject.Name_ES = Name_ES.Trim().Replace("\t", string.Empty);
			
			if(Name_EN != null)
			businessObject.Name_EN = Name_EN.Trim().Replace("\t", string.Empty);
			
			if(Price.HasValue)
			businessObject.Price = Price;
			
			if(DaysFree.HasValue)
			businessObject.DaysFree = DaysFree;
			
			if(RequireCardFree.HasValue)
			businessObject.RequireCardFree = RequireCardFree;
			
			if(GuidMembershipModule.HasValue)
			businessObject.GuidMembershipModule = GuidMembershipModule.Value;
			
			if(UpdatedDate.HasValue)
if(UpdatedDate.HasValue)
			businessObject.UpdatedDate = UpdatedDate.Value;
			
			if(CreatedDate.HasValue)
if(CreatedDate.HasValue)
			businessObject.CreatedDate = CreatedDate.Value;
			
			if(UpdatedBy.HasValue)
			businessObject.UpdatedBy = UpdatedBy;
			
			if(CreatedBy.HasValue)
			businessObject.CreatedBy = CreatedBy;
			
			if(Price_USD.HasValue)
			businessObject.Price_USD = Price_USD;
			
			if(Price_MXN.HasValue)
			businessObject.Price_MXN = Price_MXN;
			
			if(Bytes.HasValue)
			businessObject.Bytes = Bytes;

			
			// Attaches a level object carrying only its key. FksecMembershipLevel takes precedence
			// over GuidMembershipLevel. When only GuidMembershipLevel is set, it is first copied
			// into FksecMembershipLevel, so this call also changes the model. With
			// GuidMembershipLevel A and no Fk value, both end up A; with Fk B and Guid A, the stub
			// gets B while businessObject.GuidMembershipLevel stays A.
			if((FksecMembershipLevel.HasValue) || (GuidMembershipLevel.HasValue))
			{
				if(GuidMembershipLevel.HasValue && (!FksecMembershipLevel.HasValue))
					FksecMembershipLevel = GuidMembershipLevel;
				
				businessObject.secMembershipLevel= new SOLLAVO.Core.Security.BusinessObjects.secMembershipLevel
				{
					GuidMembershipLevel = FksecMembershipLevel.Value
				};
			}
			
			// Same rule for the module: FksecModule first, GuidModule as the fallback, which is
			// written back into FksecModule.
			if((FksecModule.HasValue) || (GuidModule.HasValue))
			{
				if(GuidModule.HasValue && (!FksecModule.HasValue))
					FksecModule = GuidModule;
				
				businessObject.secModule= new SOLLAVO.Core.Security.BusinessObjects.secModule
				{
					GuidModule = FksecModule.Value
				};
			}
			
			return businessObject;
        } // GetBusinessObject 
		
		/// <summary>
		/// Loads the model from a business object and keeps the source in BusinessObjectObject. A
		/// null value in the source does not clear the model's value, so binding onto a model that
		/// already holds data merges the two. Only the key is assigned whatever its value.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMembershipModule businessObject)
        {
			BusinessObjectObject = businessObject;
			
			if(businessObject.GuidModule.HasValue)
			GuidModule = businessObject.GuidModule;
			
			if(businessObject.GuidMembershipLevel.HasValue)
			GuidMembershipLevel = businessObject.GuidMembershipLevel;
			
			if(businessObject.Name != null)
			Name = businessObject.Name;
			
			if(businessObject.Name_ES != null)
			Name_ES = businessObject.Name_ES;
			
			if(businessObject.Name_EN != null)
			Name_EN = businessObject.Name_EN;
			
			if(businessObject.Price.HasValue)
			Price = businessObject.Price;
			
			if(businessObject.DaysFree.HasValue)
			DaysFree = businessObject.DaysFree;
			
			if(businessObject.RequireCardFree.HasValue)
			RequireCardFree = businessObject.RequireCardFree;
			
			GuidMembershipModule = businessObject.GuidMembershipModule;
			
			if(businessObject.UpdatedDate.HasValue)
				UpdatedDate = businessObject.UpdatedDate;
			
			if(businessObject.CreatedDate.HasValue)
				CreatedDate = businessObject.CreatedDate;
			
			if(businessObject.UpdatedBy.HasValue)
			UpdatedBy = businessObject.UpdatedBy;
			
			if(businessObject.CreatedBy.HasValue)
			CreatedBy = businessObject.CreatedBy;
			
			if(businessObject.Price_USD.HasValue)
			Price_USD = businessObject.Price_USD;
			
			if(businessObject.Price_MXN.HasValue)
			Price_MXN = businessObject.Price_MXN;
			
			if(businessObject.Bytes.HasValue)
			Bytes = businessObject.Bytes;

			
			// When a related level is loaded, its key goes to FksecMembershipLevel and its Name to
			// FksecMembershipLevelText, with an empty string for a null name. Without one, both Fk
			// properties keep their earlier values.
			if(businessObject.secMembershipLevel != null)
			{
			
				
				FksecMembershipLevelText = businessObject.secMembershipLevel.Name != null ? businessObject.secMembershipLevel.Name.ToString() : "";
				FksecMembershipLevel = businessObject.secMembershipLevel.GuidMembershipLevel;
			}
			
			// Same for the module, using the module's Name as the display text.
			if(businessObject.secModule != null)
			{
			
				
				FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
				FksecModule = businessObject.secModule.GuidModule;
			}
			
		}
		
		#endregion
		
	}
}
