/*
 * Maps one module component record between its business object and the API model, in both
 * directions. Building from a secMemberModuleComp goes through Bind, which copies the values
 * present and takes key and name text from any loaded secMembershipModule and secCompany.
 * GetBusinessObject builds a fresh object and attaches key-only related objects, picked from the
 * foreign-key fields or, if those are empty, from the matching Guid values. Decimal, boolean and
 * integer values also have *Text properties whose raw text overrides the formatted value.
 * Bind(model) copies only scalar values between models.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SOLLAVO.Core.Security.Api.Models.secMemberModuleComps
{
	public class secMemberModuleCompModel : ModelBase
	{
         /// <summary>
         /// Raw texts for the matching *Text properties. A non-empty one is returned by its getter
         /// instead of the formatted value, and none of them is parsed back into a value here.
         /// </summary>
         public string _DiscountAmountText = null;
 public string _DiscountPercentText = null;
 public string _IsDeletedText = null;
 public string _BytesText = null;
 public string _CreditsText = null;

		/// <summary>
		/// Delegates to Bind(secMemberModuleComp), chosen by the argument type, so the model also
		/// records the object as BusinessObjectObject.
		/// </summary>
		public secMemberModuleCompModel(secMemberModuleComp resultObj)
        {
            Bind(resultObj);   
        }

		public secMemberModuleCompModel() : base(){}

		/// <summary>
		/// Text form of GuidMemberModuleComp, which is "" when the key is null.
		/// </summary>
		public override string Id
		{
			get
			{
				return GuidMemberModuleComp.ToString();
			}
			set
			{
				// Null or empty text clears the key; Guid.Parse throws FormatException on text
				// that is not a Guid.
				GuidMemberModuleComp = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}

		/// <summary>
		/// The display text is the Bytes number: Bytes 5 gives "5", and null Bytes gives "".
		/// </summary>
		public override string ToString()
		{
			if (Bytes.HasValue) return Bytes.ToString();
			return "";
		}


		/// <summary>
		/// GuidMemberModuleComp - System.Guid
		/// </summary>
		[SystemProperty]
		public Guid? GuidMemberModuleComp { get; set; }
		
		/// <summary>
		/// GuidCompanyUse - System.Guid
		/// </summary>
		public Guid? GuidCompanyUse { get; set; }
		
		/// <summary>
		/// StartDate - System.DateTime
		/// </summary>
		public DateTime? StartDate { get; set; }

        /// <summary>
        /// The getter uses the current culture's short date pattern. The setter's
        /// Convert.ToDateTime throws FormatException on unreadable text, and null or empty input
        /// leaves StartDate as it was.
        /// </summary>
        public string StartDateText
        {
            get
            {
                if (StartDate.HasValue) return StartDate.Value.ToShortDateString();
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) StartDate = Convert.ToDateTime(value);
            }
        }
		
		/// <summary>
		/// StartDateFree - System.DateTime
		/// </summary>
		public DateTime? StartDateFree { get; set; }

        /// <summary>
        /// Follows the same rules for StartDateFree: culture-based short date out, and empty input
        /// keeps the existing value.
        /// </summary>
        public string StartDateFreeText
        {
            get
            {
                if (StartDateFree.HasValue) return StartDateFree.Value.ToShortDateString();
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) StartDateFree = Convert.ToDateTime(value);
            }
        }
		
		/// <summary>
		/// DiscountAmount - System.Decimal
		/// </summary>
		public decimal? DiscountAmount { get; set; }

        /// <summary>
        /// With no stored text, DiscountAmount 10.50m yields "10.50" under a culture with a dot
        /// separator, because decimal keeps its scale. After "abc" is set, the getter returns "abc"
        /// while DiscountAmount stays 10.50.
        /// </summary>
        public string DiscountAmountText
        {
            get
            {
                if (string.IsNullOrEmpty(_DiscountAmountText))
                {
                    if (DiscountAmount.HasValue) return DiscountAmount.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _DiscountAmountText;
                }
            }
            set
            {
                _DiscountAmountText = value;
            }
        }
		
		/// <summary>
		/// DiscountPercent - System.Decimal
		/// </summary>
		public decimal? DiscountPercent { get; set; }

        /// <summary>
        /// Follows the same precedence for DiscountPercent: stored text first, then the formatted
        /// decimal, then "".
        /// </summary>
        public string DiscountPercentText
        {
            get
            {
                if (string.IsNullOrEmpty(_DiscountPercentText))
                {
                    if (DiscountPercent.HasValue) return DiscountPercent.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _DiscountPercentText;
                }
            }
            set
            {
                _DiscountPercentText = value;
            }
        }
		
		/// <summary>
		/// UpdatedDate - System.DateTime
		/// </summary>
		public DateTime? UpdatedDate { get; set; }

        public string UpdatedDateText
        {
            get
            {
                // Uses the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, which does not vary with
                // culture.
                if (UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s");
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value);
            }
        }
		
		/// <summary>
		/// CreatedDate - System.DateTime
		/// </summary>
		public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// CreatedDate is nullable in this model, so the getter gives "" when it was never set.
        /// </summary>
        public string CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString();
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value);
            }
        }
		
		/// <summary>
		/// UpdatedBy - System.Guid
		/// </summary>
		public Guid? UpdatedBy { get; set; }
		
		/// <summary>
		/// CreatedBy - System.Guid
		/// </summary>
		public Guid? CreatedBy { get; set; }
		
		/// <summary>
		/// IsDeleted - System.Boolean
		/// </summary>
		public bool? IsDeleted { get; set; }

        /// <summary>
        /// Without stored text, IsDeleted renders as "True" or "False" through bool.ToString, or ""
        /// when null.
        /// </summary>
        public string IsDeletedText
        {
            get
            {
                if (string.IsNullOrEmpty(_IsDeletedText))
                {
                    if (IsDeleted.HasValue) return IsDeleted.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _IsDeletedText;
                }
            }
            set
            {
                _IsDeletedText = value;
            }
        }
		
		/// <summary>
		/// GuidMembershipModule - System.Guid
		/// </summary>
		public Guid? GuidMembershipModule { get; set; }
		
		/// <summary>
		/// Bytes - System.Int32
		/// </summary>
		public int? Bytes { get; set; }

        /// <summary>
        /// Returns stored text first, then the Bytes number, then "".
        /// </summary>
        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue) return Bytes.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _BytesText;
                }
            }
            set
            {
                _BytesText = value;
            }
        }
		
		/// <summary>
		/// Foreign key to secMembershipModule
		/// </summary>
		public Guid? FksecMembershipModule { get; set; }
		/// <summary>
		/// Display text that Bind fills from the membership module's Name; GetBusinessObject does
		/// not use it.
		/// </summary>
		public string FksecMembershipModuleText { get; set; }
		
		/// <summary>
		/// Foreign key to secCompany
		/// </summary>
		public Guid? FksecCompany { get; set; }
		/// <summary>
		/// Display text that Bind fills from the company's Name.
		/// </summary>
		public string FksecCompanyText { get; set; }
		
		/// <summary>
		/// Credits - System.Decimal
		/// </summary>
		public decimal? Credits { get; set; }

        /// <summary>
        /// Returns stored text first, then the formatted Credits decimal, then "".
        /// </summary>
        public string CreditsText
        {
            get
            {
                if (string.IsNullOrEmpty(_CreditsText))
                {
                    if (Credits.HasValue) return Credits.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _CreditsText;
                }
            }
            set
            {
                _CreditsText = value;
            }
        }
		

		/// <summary>
		/// Bind view model to model
		/// </summary>
		/// <param name="model">secMemberModuleCompModel</param>
		public void Bind(secMemberModuleCompModel model)
		{
			// Copies fourteen scalar values. Foreign keys, display texts, raw *Text fields and
			// BusinessObjectObject keep their current values on this instance.
			GuidMemberModuleComp  = model.GuidMemberModuleComp;
			GuidCompanyUse  = model.GuidCompanyUse;
			StartDate  = model.StartDate;
			StartDateFree  = model.StartDateFree;
			DiscountAmount  = model.DiscountAmount;
			DiscountPercent  = model.DiscountPercent;
			UpdatedDate  = model.UpdatedDate;
			CreatedDate  = model.CreatedDate;
			UpdatedBy  = model.UpdatedBy;
			CreatedBy  = model.CreatedBy;
			IsDeleted  = model.IsDeleted;
			GuidMembershipModule  = model.GuidMembershipModule;
			Bytes  = model.Bytes;
			Credits  = model.Credits;
		}
		
		/// <summary>
		/// Get business object from view model
		/// </summary>
		/// <returns>secMemberModuleComp</returns>
		public secMemberModuleComp GetBusinessObject()
		{
			// Each nullable value is copied only when present, so missing ones keep the new
			// object's defaults.
			secMemberModuleComp businessObject = new secMemberModuleComp();

			if (GuidMemberModuleComp.HasValue) businessObject.GuidMemberModuleComp = GuidMemberModuleComp.Value;
			if (GuidCompanyUse.HasValue) businessObject.GuidCompanyUse = GuidCompanyUse.Value;
			if (StartDate != null && StartDate.HasValue) businessObject.StartDate = StartDate.Value;
			if (StartDateFree != null && StartDateFree.HasValue) businessObject.StartDateFree = StartDateFree.Value;
			if (DiscountAmount.HasValue) businessObject.DiscountAmount = DiscountAmount.Value;
			if (DiscountPercent.HasValue) businessObject.DiscountPercent = DiscountPercent.Value;
			if (UpdatedDate != null && UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate.Value;
			if (CreatedDate != null && CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate.Value;
			if (UpdatedBy.HasValue) businessObject.UpdatedBy = UpdatedBy.Value;
			if (CreatedBy.HasValue) businessObject.CreatedBy = CreatedBy.Value;
			if (IsDeleted.HasValue) businessObject.IsDeleted = IsDeleted.Value;
			if (GuidMembershipModule.HasValue) businessObject.GuidMembershipModule = GuidMembershipModule.Value;
			if (Bytes.HasValue) businessObject.Bytes = Bytes.Value;
			if (Credits.HasValue) businessObject.Credits = Credits.Value;
			
			// secMembershipModule
			if (FksecMembershipModule.HasValue || GuidMembershipModule.HasValue)
			{
				// FksecMembershipModule wins when set. Otherwise GuidMembershipModule is written
				// into it, so the model changes too. When both are null, no membership module is
				// attached.
				if (GuidMembershipModule.HasValue && !FksecMembershipModule.HasValue) FksecMembershipModule = GuidMembershipModule;
				businessObject.secMembershipModule = new secMembershipModule { GuidMembershipModule = FksecMembershipModule.Value };
			}
			
			// secCompany
			if (FksecCompany.HasValue || GuidCompanyUse.HasValue)
			{
				// The company key comes from GuidCompanyUse only when FksecCompany is empty.
				// Example: Fk null and GuidCompanyUse C gives FksecCompany C and a secCompany
				// keyed C; with FksecCompany D already set, D is used even though GuidCompanyUse
				// is C.
				if (GuidCompanyUse.HasValue && !FksecCompany.HasValue) FksecCompany = GuidCompanyUse;
				businessObject.secCompany = new secCompany { GuidCompany = FksecCompany.Value };
			}
			return businessObject;
		}
		
		/// <summary>
		/// Bind business object
		/// </summary>
		/// <param name="businessObject">secMemberModuleComp</param>
		public void Bind(secMemberModuleComp businessObject)
		{
			// Records the source object on the base model before copying.
			BusinessObjectObject = businessObject;
			
			// The key is assigned directly. Every other nullable value overwrites only when
			// present, so a reused model keeps earlier values the object lacks.
			GuidMemberModuleComp  = businessObject.GuidMemberModuleComp;
			if (businessObject.GuidCompanyUse.HasValue) GuidCompanyUse = businessObject.GuidCompanyUse.Value;
			if (businessObject.StartDate.HasValue) StartDate = businessObject.StartDate.Value;
			if (businessObject.StartDateFree.HasValue) StartDateFree = businessObject.StartDateFree.Value;
			if (businessObject.DiscountAmount.HasValue) DiscountAmount = businessObject.DiscountAmount.Value;
			if (businessObject.DiscountPercent.HasValue) DiscountPercent = businessObject.DiscountPercent.Value;
			if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
			if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedBy.HasValue) UpdatedBy = businessObject.UpdatedBy.Value;
			if (businessObject.CreatedBy.HasValue) CreatedBy = businessObject.CreatedBy.Value;
			if (businessObject.IsDeleted.HasValue) IsDeleted = businessObject.IsDeleted.Value;
			if (businessObject.GuidMembershipModule.HasValue) GuidMembershipModule = businessObject.GuidMembershipModule.Value;
			if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
			if (businessObject.Credits.HasValue) Credits = businessObject.Credits.Value;
			
			// A loaded module supplies both its Name, or "" when null, and its key, which replaces
			// any FksecMembershipModule set earlier. An absent module leaves both unchanged.
			if (businessObject.secMembershipModule != null)
			{
				// Text
				FksecMembershipModuleText = businessObject.secMembershipModule.Name != null ? businessObject.secMembershipModule.Name.ToString() : "";
				// Other
				FksecMembershipModule = businessObject.secMembershipModule.GuidMembershipModule;
			}
			// The company's GuidCompany becomes FksecCompany, while GuidCompanyUse keeps the value
			// copied above; the two can differ if the object was built that way.
			if (businessObject.secCompany != null)
			{
				// Text
				FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
				// Other
				FksecCompany = businessObject.secCompany.GuidCompany;
			}
			
		}
		
	}
}
