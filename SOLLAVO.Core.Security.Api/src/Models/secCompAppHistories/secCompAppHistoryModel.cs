/*
 * Carries one statistics record for a company module between the API and the secCompAppHistory
 * business object. The record holds a required StatDate, counts kept as int? with text companions,
 * and sizes kept as double? without them. Bind(secCompAppHistory) loads values from an object and
 * records it in BusinessObjectObject. GetBusinessObject builds a new object from the non-null
 * values plus a key-only company module stub, and Bind(secCompAppHistoryModel) copies scalars
 * between models. FksecCompanyModule is filled only from a loaded object's secCompanyModule, or
 * from GuidCompanyModule during GetBusinessObject.
 */
using System;
using System.Reflection.Emit;

using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.BusinessObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secCompAppHistories
{
    public class secCompAppHistoryModel : ModelBase
    {
		/// <summary>
		/// Loads the model through Bind(secCompAppHistory); a null argument throws
		/// NullReferenceException when its key is read.
		/// </summary>
		public secCompAppHistoryModel(secCompAppHistory resultObj)
        {
            Bind(resultObj);
        }

		/// <summary>
		/// StatDate starts at DateTime.MinValue because it is not nullable; every other value
		/// starts null.
		/// </summary>
		public secCompAppHistoryModel()
        {
        }
		
        /// <summary>
        /// A null key reads as "". Null or empty text clears GuidCompAppHistory; Guid.Parse throws
        /// on malformed text.
        /// </summary>
        public override string Id
        {
            get { return GuidCompAppHistory.ToString(); }
            set { GuidCompAppHistory = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// Shows TotalCreated as the display text; for example, TotalCreated = 42 gives "42", and
        /// null gives "".
        /// </summary>
        public override string ToString()
        {
if(TotalCreated != null) return TotalCreated.ToString();
            return "";
        }
		
		[SystemProperty]
        public Guid? GuidCompAppHistory { get; set; }
  		
  		public Guid? GuidCompanyModule { get; set; }
  		
		/// <summary>
		/// Non-nullable, so it never reads as missing: an unset StatDate is DateTime.MinValue, and
		/// both Bind methods and GetBusinessObject copy it without a null check.
		/// </summary>
		[Required]
  		public DateTime StatDate { get; set; }
		
		/// <summary>
		/// Always returns a date, with no empty case, so an unset StatDate reads as MinValue's
		/// short date in the current culture. Null or empty input keeps the old value. Other text
		/// goes through Convert.ToDateTime, which throws FormatException on bad text and sets the
		/// time to midnight when only a date is given.
		/// </summary>
		public string StatDateText
		{
			get
				{					      
					return StatDate.ToShortDateString();
				}
				
			set { if (!string.IsNullOrEmpty(value)) StatDate = Convert.ToDateTime(value); }
		}
  		
  		/// <summary>
  		/// Sizes are double? and have no Text companion, so they pass only as numbers.
  		/// </summary>
  		public double? TotalBytes { get; set; }
  		
  		public int? TotalCreated { get; set; }

    	/// <summary>
    	/// Override text for TotalCreatedText; while it is null or empty, the getter formats
    	/// TotalCreated instead.
    	/// </summary>
    	public string _TotalCreatedText = null; 
		/// <summary>
		/// With TotalCreated = 7 and no override, the getter returns "7"; once set to "seven", it
		/// returns "seven" even if TotalCreated changes. The setter never parses into TotalCreated,
		/// and GetBusinessObject uses only the number.
		/// </summary>
		public string TotalCreatedText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalCreatedText))
					{
						if(TotalCreated != null) return TotalCreated.ToString();
						return string.Empty;
					} else {
						return _TotalCreatedText;
					}}			
            set { _TotalCreatedText = value; }
		}
  		
  		public int? TotalDeleted { get; set; }

    	/// <summary>
    	/// Same override pattern for TotalDeleted; setting the text leaves TotalDeleted untouched.
    	/// </summary>
    	public string _TotalDeletedText = null; 
		public string TotalDeletedText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalDeletedText))
					{
						if(TotalDeleted != null) return TotalDeleted.ToString();
						return string.Empty;
					} else {
						return _TotalDeletedText;
					}}			
            set { _TotalDeletedText = value; }
		}
  		
  		public int? TotalUpdated { get; set; }

    	/// <summary>
    	/// Same override pattern for TotalUpdated.
    	/// </summary>
    	public string _TotalUpdatedText = null; 
		public string TotalUpdatedText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalUpdatedText))
					{
						if(TotalUpdated != null) return TotalUpdated.ToString();
						return string.Empty;
					} else {
						return _TotalUpdatedText;
					}}			
            set { _TotalUpdatedText = value; }
		}
  		
  		public int? TotalMessages { get; set; }

    	/// <summary>
    	/// Same override pattern for TotalMessages.
    	/// </summary>
    	public string _TotalMessagesText = null; 
		public string TotalMessagesText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalMessagesText))
					{
						if(TotalMessages != null) return TotalMessages.ToString();
						return string.Empty;
					} else {
						return _TotalMessagesText;
					}}			
            set { _TotalMessagesText = value; }
		}
  		
  		/// <summary>
  		/// Three more size totals as double?; Bind and GetBusinessObject pass each one through as
  		/// it is, with no conversion between them.
  		/// </summary>
  		public double? TotalSumBytes { get; set; }
  		
  		public double? TotalSumKbytes { get; set; }
  		
  		public double? TotalSumMb { get; set; }
  		
  		public int? TotalUsers { get; set; }

    	/// <summary>
    	/// Same override pattern for TotalUsers.
    	/// </summary>
    	public string _TotalUsersText = null; 
		public string TotalUsersText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalUsersText))
					{
						if(TotalUsers != null) return TotalUsers.ToString();
						return string.Empty;
					} else {
						return _TotalUsersText;
					}}			
            set { _TotalUsersText = value; }
		}
  		
  		public int? TotalCustomRoles { get; set; }

    	/// <summary>
    	/// Same override pattern for TotalCustomRoles.
    	/// </summary>
    	public string _TotalCustomRolesText = null; 
		public string TotalCustomRolesText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalCustomRolesText))
					{
						if(TotalCustomRoles != null) return TotalCustomRoles.ToString();
						return string.Empty;
					} else {
						return _TotalCustomRolesText;
					}}			
            set { _TotalCustomRolesText = value; }
		}
  		
  		/// <summary>
  		/// Also double? with no text form.
  		/// </summary>
  		public double? TotalFilesGb { get; set; }
  		
  		public int? Bytes { get; set; }

    	/// <summary>
    	/// Same override pattern for Bytes, which ToString does not use here.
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
		/// Reads as a current-culture short date, so writing back the shown text sets CreatedDate's
		/// time to midnight; empty input keeps the old value.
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
		/// Uses the sortable "s" pattern, so time to the second survives a round trip, unlike
		/// CreatedDateText.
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
  		/// Another double? size total, copied like the others.
  		/// </summary>
  		public double? TotalNowGlobalBytes { get; set; }
  		
  		public int? TotalErrors { get; set; }

    	/// <summary>
    	/// Same override pattern for TotalErrors.
    	/// </summary>
    	public string _TotalErrorsText = null; 
		public string TotalErrorsText
		{
			get
			{
				if(string.IsNullOrEmpty(_TotalErrorsText))
					{
						if(TotalErrors != null) return TotalErrors.ToString();
						return string.Empty;
					} else {
						return _TotalErrorsText;
					}}			
            set { _TotalErrorsText = value; }
		}
  		
  		/// <summary>
  		/// Key and display text of the related company module. Bind(secCompAppHistory) fills both
  		/// from secCompanyModule, using CustomDomain as the text, and GetBusinessObject prefers
  		/// this key over GuidCompanyModule.
  		/// </summary>
  		public Guid? FksecCompanyModule { get; set; }
  		public string FksecCompanyModuleText { get; set; }
		
        /// <summary>
        /// Copies every scalar value, including nulls and StatDate. FksecCompanyModule, its text,
        /// the text overrides and BusinessObjectObject stay as they were.
        /// </summary>
        public void Bind(secCompAppHistoryModel model)
        {
            GuidCompAppHistory = model.GuidCompAppHistory;
		    GuidCompanyModule = model.GuidCompanyModule;
		    StatDate = model.StatDate;
		    TotalBytes = model.TotalBytes;
		    TotalCreated = model.TotalCreated;
		    TotalDeleted = model.TotalDeleted;
		    TotalUpdated = model.TotalUpdated;
		    TotalMessages = model.TotalMessages;
		    TotalSumBytes = model.TotalSumBytes;
		    TotalSumKbytes = model.TotalSumKbytes;
		    TotalSumMb = model.TotalSumMb;
		    TotalUsers = model.TotalUsers;
		    TotalCustomRoles = model.TotalCustomRoles;
		    TotalFilesGb = model.TotalFilesGb;
		    Bytes = model.Bytes;
		    CreatedDate = model.CreatedDate;
		    UpdatedDate = model.UpdatedDate;
		    TotalNowGlobalBytes = model.TotalNowGlobalBytes;
		    TotalErrors = model.TotalErrors;
        }

        public secCompAppHistory GetBusinessObject()
        {
            secCompAppHistory res = new secCompAppHistory();
              // A null value is skipped, leaving the new object's initial value; StatDate is
              // copied without a check because it cannot be null.
              if(GuidCompAppHistory != null) res.GuidCompAppHistory = GuidCompAppHistory.Value;

              if(GuidCompanyModule != null) res.GuidCompanyModule = GuidCompanyModule.Value;  

          res.StatDate = StatDate;  

              if(TotalBytes != null) res.TotalBytes = TotalBytes.Value;  

              if(TotalCreated != null) res.TotalCreated = TotalCreated.Value;  

              if(TotalDeleted != null) res.TotalDeleted = TotalDeleted.Value;  

              if(TotalUpdated != null) res.TotalUpdated = TotalUpdated.Value;  

              if(TotalMessages != null) res.TotalMessages = TotalMessages.Value;  

              if(TotalSumBytes != null) res.TotalSumBytes = TotalSumBytes.Value;  

              if(TotalSumKbytes != null) res.TotalSumKbytes = TotalSumKbytes.Value;  

              if(TotalSumMb != null) res.TotalSumMb = TotalSumMb.Value;  

              if(TotalUsers != null) res.TotalUsers = TotalUsers.Value;  

              if(TotalCustomRoles != null) res.TotalCustomRoles = TotalCustomRoles.Value;  

              if(TotalFilesGb != null) res.TotalFilesGb = TotalFilesGb.Value;  

              if(Bytes != null) res.Bytes = Bytes.Value;  

              if(CreatedDate != null)  if(CreatedDate != null) res.CreatedDate = CreatedDate.Value;  

              if(UpdatedDate != null)  if(UpdatedDate != null) res.UpdatedDate = UpdatedDate.Value;  

              if(TotalNowGlobalBytes != null) res.TotalNowGlobalBytes = TotalNowGlobalBytes.Value;  

              if(TotalErrors != null) res.TotalErrors = TotalErrors.Value;  

              // GuidCompanyModule = A alone writes A into FksecCompanyModule, which changes this
              // model, and gives res.secCompanyModule.GuidCompanyModule = A. If FksecCompanyModule
              // = B is also set, the stub gets B. The stub carries only the key.
              if(FksecCompanyModule != null || GuidCompanyModule != null)
                    {
                        if(GuidCompanyModule != null && FksecCompanyModule == null) FksecCompanyModule = GuidCompanyModule;                        
            			res.secCompanyModule = new secCompanyModule
            			{
            				GuidCompanyModule = (Guid)FksecCompanyModule
            			};
            }
            return res;
        }        
        
        /// <summary>
        /// Records the object in BusinessObjectObject and copies the key and StatDate
        /// unconditionally. Every other value is copied only when non-null, so existing values
        /// survive nulls.
        /// </summary>
        public void Bind(secCompAppHistory businessObject)
        {
            this.BusinessObjectObject = businessObject;
            GuidCompAppHistory = businessObject.GuidCompAppHistory;
		    if(businessObject.GuidCompanyModule != null)GuidCompanyModule = businessObject.GuidCompanyModule;
		    StatDate = businessObject.StatDate;
		    if(businessObject.TotalBytes != null)TotalBytes = businessObject.TotalBytes;
		    if(businessObject.TotalCreated != null)TotalCreated = businessObject.TotalCreated;
		    if(businessObject.TotalDeleted != null)TotalDeleted = businessObject.TotalDeleted;
		    if(businessObject.TotalUpdated != null)TotalUpdated = businessObject.TotalUpdated;
		    if(businessObject.TotalMessages != null)TotalMessages = businessObject.TotalMessages;
		    if(businessObject.TotalSumBytes != null)TotalSumBytes = businessObject.TotalSumBytes;
		    if(businessObject.TotalSumKbytes != null)TotalSumKbytes = businessObject.TotalSumKbytes;
		    if(businessObject.TotalSumMb != null)TotalSumMb = businessObject.TotalSumMb;
		    if(businessObject.TotalUsers != null)TotalUsers = businessObject.TotalUsers;
		    if(businessObject.TotalCustomRoles != null)TotalCustomRoles = businessObject.TotalCustomRoles;
		    if(businessObject.TotalFilesGb != null)TotalFilesGb = businessObject.TotalFilesGb;
		    if(businessObject.Bytes != null)Bytes = businessObject.Bytes;
		    if(businessObject.CreatedDate != null)CreatedDate = businessObject.CreatedDate;
		    if(businessObject.UpdatedDate != null)UpdatedDate = businessObject.UpdatedDate;
		    if(businessObject.TotalNowGlobalBytes != null)TotalNowGlobalBytes = businessObject.TotalNowGlobalBytes;
		    if(businessObject.TotalErrors != null)TotalErrors = businessObject.TotalErrors;
            // A loaded company module overwrites the key and text; a null one leaves both
            // unchanged.
            if(businessObject.secCompanyModule != null)
            {
                FksecCompanyModuleText = businessObject.secCompanyModule.CustomDomain != null ? businessObject.secCompanyModule.CustomDomain.ToString() : "";
                FksecCompanyModule = businessObject.secCompanyModule.GuidCompanyModule;                    
			}
        }
    }
}
