/*
 * Carries one cover record between its business object and the text-friendly shape used by the
 * API, in both directions. The constructor that takes a secMemberModuleCompCover fills the model
 * through Bind. That Bind copies the scalar values and takes key and display text from any
 * attached secMemberModuleComp and secMoneyMovement. GetBusinessObject goes the other way: it
 * builds a fresh object and attaches key-only related objects, chosen from the foreign-key fields
 * or, if those are empty, from the matching Guid values. The *Text properties show dates and
 * numbers as strings, and Bind(model) copies only scalar values between two models.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SOLLAVO.Core.Security.Api.Models.secMemberModuleCompCovers
{
	public class secMemberModuleCompCoverModel : ModelBase
	{
         /// <summary>
         /// Holds raw text for MonthsText. While it is non-empty, the getter returns it instead of
         /// the formatted Months value.
         /// </summary>
         public string _MonthsText = null;
 /// <summary>
 /// Holds raw text for BytesText, with the same precedence over the formatted Bytes value.
 /// </summary>
 public string _BytesText = null;

		/// <summary>
		/// Runs Bind(secMemberModuleCompCover), so the new model holds the object's values, records
		/// it as BusinessObjectObject and takes foreign keys from any loaded related objects.
		/// </summary>
		public secMemberModuleCompCoverModel(secMemberModuleCompCover resultObj)
        {
            Bind(resultObj);   
        }

		public secMemberModuleCompCoverModel() : base(){}

		/// <summary>
		/// Exposes the record key as text. With no key the getter yields an empty string, because a
		/// null Guid? formats as "".
		/// </summary>
		public override string Id
		{
			get
			{
				return GuidMemModuleCompCover.ToString();
			}
			set
			{
				// Null or empty text clears GuidMemModuleCompCover; Guid.Parse throws on malformed text.
				GuidMemModuleCompCover = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}

		/// <summary>
		/// Shows the parent component key, not this record's own key, so two covers of one
		/// component print the same text; it is empty when there is no parent key.
		/// </summary>
		public override string ToString()
		{
			if (GuidMemberModuleComp.HasValue) return GuidMemberModuleComp.ToString();
			return "";
		}


		/// <summary>
		/// GuidMemModuleCompCover - System.Guid
		/// </summary>
		[SystemProperty]
		public Guid? GuidMemModuleCompCover { get; set; }
		
		/// <summary>
		/// GuidMemberModuleComp - System.Guid
		/// </summary>
		public Guid? GuidMemberModuleComp { get; set; }
		
		/// <summary>
		/// StartDate - System.DateTime
		/// </summary>
		public DateTime? StartDate { get; set; }

        /// <summary>
        /// The getter uses the current culture's short date pattern. The setter parses with
        /// Convert.ToDateTime, which also depends on culture and throws FormatException on
        /// unreadable text. Null or empty input leaves StartDate unchanged rather than clearing it.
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
		/// Months - System.Int32
		/// </summary>
		public int? Months { get; set; }

        /// <summary>
        /// Text set here is returned as given while it is non-empty, and Months keeps its own
        /// value. Only when the stored text is null or empty does the getter fall back to Months:
        /// Months 12 gives "12", and no Months gives "".
        /// </summary>
        public string MonthsText
        {
            get
            {
                if (string.IsNullOrEmpty(_MonthsText))
                {
                    if (Months.HasValue) return Months.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _MonthsText;
                }
            }
            set
            {
                _MonthsText = value;
            }
        }
		
		/// <summary>
		/// EndDate - System.DateTime
		/// </summary>
		public DateTime? EndDate { get; set; }

        /// <summary>
        /// Follows the same rules as StartDateText: culture-based short date out,
        /// Convert.ToDateTime in, and empty input keeps EndDate.
        /// </summary>
        public string EndDateText
        {
            get
            {
                if (EndDate.HasValue) return EndDate.Value.ToShortDateString();
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) EndDate = Convert.ToDateTime(value);
            }
        }
		
		/// <summary>
		/// GuidMovement - System.Guid
		/// </summary>
		[Required]
		public Guid GuidMovement { get; set; }
		
		/// <summary>
		/// UpdatedDate - System.DateTime
		/// </summary>
		public DateTime? UpdatedDate { get; set; }

        public string UpdatedDateText
        {
            get
            {
                // Uses the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, so this text is the same
                // under any culture, unlike the short-date texts.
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
		public DateTime CreatedDate { get; set; }

        public string CreatedDateText
        {
            get
            {
                if (CreatedDate != null) return CreatedDate.ToShortDateString();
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
		/// Bytes - System.Int32
		/// </summary>
		public int? Bytes { get; set; }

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
		/// Foreign key to secMemberModuleComp
		/// </summary>
		public Guid? FksecMemberModuleComp { get; set; }
		/// <summary>
		/// Display text that Bind fills from the related component's Bytes value; GetBusinessObject
		/// does not read it.
		/// </summary>
		public string FksecMemberModuleCompText { get; set; }
		
		/// <summary>
		/// Foreign key to secMoneyMovement
		/// </summary>
		public Guid? FksecMoneyMovement { get; set; }
		/// <summary>
		/// Display text that Bind fills from the related movement's Comments.
		/// </summary>
		public string FksecMoneyMovementText { get; set; }
		

		/// <summary>
		/// Bind view model to model
		/// </summary>
		/// <param name="model">secMemberModuleCompCoverModel</param>
		public void Bind(secMemberModuleCompCoverModel model)
		{
			// Copies eleven scalar values only. Foreign keys, their display texts, the raw
			// MonthsText and BytesText, and BusinessObjectObject keep whatever this instance
			// already had.
			GuidMemModuleCompCover  = model.GuidMemModuleCompCover;
			GuidMemberModuleComp  = model.GuidMemberModuleComp;
			StartDate  = model.StartDate;
			Months  = model.Months;
			EndDate  = model.EndDate;
			GuidMovement  = model.GuidMovement;
			UpdatedDate  = model.UpdatedDate;
			CreatedDate  = model.CreatedDate;
			UpdatedBy  = model.UpdatedBy;
			CreatedBy  = model.CreatedBy;
			Bytes  = model.Bytes;
		}
		
		/// <summary>
		/// Get business object from view model
		/// </summary>
		/// <returns>secMemberModuleCompCover</returns>
		public secMemberModuleCompCover GetBusinessObject()
		{
			// Each nullable value is copied only when it has a value, so absent ones leave the new
			// object's defaults. GuidMovement and CreatedDate are non-nullable here and are copied
			// unconditionally.
			secMemberModuleCompCover businessObject = new secMemberModuleCompCover();

			if (GuidMemModuleCompCover.HasValue) businessObject.GuidMemModuleCompCover = GuidMemModuleCompCover.Value;
			if (GuidMemberModuleComp.HasValue) businessObject.GuidMemberModuleComp = GuidMemberModuleComp.Value;
			if (StartDate != null && StartDate.HasValue) businessObject.StartDate = StartDate.Value;
			if (Months.HasValue) businessObject.Months = Months.Value;
			if (EndDate != null && EndDate.HasValue) businessObject.EndDate = EndDate.Value;
			businessObject.GuidMovement = GuidMovement;
			if (UpdatedDate != null && UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate.Value;
			businessObject.CreatedDate = CreatedDate;
			if (UpdatedBy.HasValue) businessObject.UpdatedBy = UpdatedBy.Value;
			if (CreatedBy.HasValue) businessObject.CreatedBy = CreatedBy.Value;
			if (Bytes.HasValue) businessObject.Bytes = Bytes.Value;
			
			// secMemberModuleComp
			if (FksecMemberModuleComp.HasValue || GuidMemberModuleComp.HasValue)
			{
				// An explicit FksecMemberModuleComp wins over GuidMemberModuleComp. If only the
				// latter is set, it is written back into FksecMemberModuleComp, so this method
				// changes the model. Example: Fk null and GuidMemberModuleComp A gives Fk A and a
				// related object keyed A.
				if (GuidMemberModuleComp.HasValue && !FksecMemberModuleComp.HasValue) FksecMemberModuleComp = GuidMemberModuleComp;
				// The attached component carries only its key, which is enough to link the record.
				businessObject.secMemberModuleComp = new secMemberModuleComp { GuidMemberModuleComp = FksecMemberModuleComp.Value };
			}
			
			// secMoneyMovement
			if (!FksecMoneyMovement.HasValue) FksecMoneyMovement = GuidMovement;
			// GuidMovement is non-nullable, so FksecMoneyMovement has a value by this point and a
			// key-only secMoneyMovement is attached every time. An FksecMoneyMovement set earlier
			// takes precedence even if it differs from GuidMovement.
			businessObject.secMoneyMovement = new secMoneyMovement { GuidMovement = FksecMoneyMovement.Value };
			
			return businessObject;
		}
		
		/// <summary>
		/// Bind business object
		/// </summary>
		/// <param name="businessObject">secMemberModuleCompCover</param>
		public void Bind(secMemberModuleCompCover businessObject)
		{
			// Records the source object on the base model before its values are copied.
			BusinessObjectObject = businessObject;
			
			GuidMemModuleCompCover  = businessObject.GuidMemModuleCompCover;
			// Nullable source values overwrite only when present, so binding onto a used model
			// keeps earlier values for any the object lacks. GuidMemModuleCompCover, GuidMovement
			// and CreatedDate are assigned directly.
			if (businessObject.GuidMemberModuleComp.HasValue) GuidMemberModuleComp = businessObject.GuidMemberModuleComp.Value;
			if (businessObject.StartDate.HasValue) StartDate = businessObject.StartDate.Value;
			if (businessObject.Months.HasValue) Months = businessObject.Months.Value;
			if (businessObject.EndDate.HasValue) EndDate = businessObject.EndDate.Value;
			GuidMovement  = businessObject.GuidMovement;
			if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
			CreatedDate  = businessObject.CreatedDate;
			if (businessObject.UpdatedBy.HasValue) UpdatedBy = businessObject.UpdatedBy.Value;
			if (businessObject.CreatedBy.HasValue) CreatedBy = businessObject.CreatedBy.Value;
			if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
			
			// If a related object is not loaded, its key and text stay as they were. If it is
			// loaded, its key replaces any key set earlier, and the component's Bytes becomes the
			// display text, or "" when it has none.
			if (businessObject.secMemberModuleComp != null)
			{
				// Text
				FksecMemberModuleCompText = businessObject.secMemberModuleComp.Bytes.HasValue ? businessObject.secMemberModuleComp.Bytes.ToString() : "";
				// Other
				FksecMemberModuleComp = businessObject.secMemberModuleComp.GuidMemberModuleComp;
			}
			// The movement's Comments become the display text, or "" when null; its GuidMovement
			// replaces FksecMoneyMovement.
			if (businessObject.secMoneyMovement != null)
			{
				// Text
				FksecMoneyMovementText = businessObject.secMoneyMovement.Comments != null ? businessObject.secMoneyMovement.Comments.ToString() : "";
				// Other
				FksecMoneyMovement = businessObject.secMoneyMovement.GuidMovement;
			}
			
		}
		
	}
}
