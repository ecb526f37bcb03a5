/*
 * Carries one issue record between the API and the secIssue business object, keeping its values as
 * nullable properties and strings. Bind(secIssue), which the one-argument constructor also uses,
 * fills the model from a business object and copies display text for each related object that is
 * present. GetBusinessObject goes the other way: it builds a new business object, trims strings
 * and skips unset values. Every numeric, boolean and date property has a text companion for
 * display, and each related object is mirrored by a Fk key and Fk text pair. GetBusinessObject
 * also writes into those Fk keys, so converting a model changes it.
 */
using System;

namespace SOLLAVO.Core.Security.Api.Models.secIssues
{
    public class secIssueModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Delegates to Bind(secIssue), which reads members of resultObj straight away, so passing
        /// null throws a NullReferenceException.
        /// </summary>
        public secIssueModel(SOLLAVO.Core.Security.BusinessObjects.secIssue resultObj) : base()
        {
            this.Bind(resultObj);
        }

        /// <summary>
        /// Leaves every nullable property and text override null, and leaves ComputedVotes and
        /// ComputedNumberVotes at 0.
        /// </summary>
        public secIssueModel() : base()
        {
        }

        #region ModelBase
        public override string Id
        {
            get
            {
                // A null GuidIssue yields an empty string here, because Nullable ToString returns
                // "" when no value is held.
                return GuidIssue.ToString();
            }
            set
            {
                // Null or empty text clears GuidIssue; Guid.Parse throws on malformed text.
                GuidIssue = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        /// <summary>
        /// Used wherever the model is shown as text; an issue with no Title shows as an empty
        /// string, not null.
        /// </summary>
        public override string ToString()
        {
            if (this.Title != null)
                return this.Title.ToString();

            return "";
        }

        #endregion

        #region Properties
        /// <summary>
        /// Primary key of the issue, read and written through Id as text.
        /// </summary>
        [global::SOLLAVO.Core.Common.Entities.Metadata.SystemProperty] 
		public System.Guid? GuidIssue { get; set; }
		
		public System.DateTime? CreatedDate { get; set; }
		
		/// <summary>
		/// Shows only the short date in the current culture and drops the time part, so writing the
		/// text back loses the time of day.
		/// </summary>
		public string CreatedDateText 
		{ 
			get
			{   if( CreatedDate.HasValue ) return this.CreatedDate.Value.ToShortDateString();  return System.String.Empty;}  
			// Null or empty text is ignored and does not clear CreatedDate; other text is parsed
			// with the current culture and throws FormatException if it is not a date.
			set
			{  if (!String.IsNullOrEmpty (value)) CreatedDate = System.Convert.ToDateTime(value);}  
		}
		
		public System.DateTime? UpdatedDate { get; set; }
		
		public string UpdatedDateText 
		{ 
			// Uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which keeps the time, unlike
			// the short-date form used for CreatedDateText.
			get
			{   if( UpdatedDate.HasValue ) return this.UpdatedDate.Value.ToString("s");  return System.String.Empty;}  
			set
			{  if (!String.IsNullOrEmpty (value)) UpdatedDate = System.Convert.ToDateTime(value);}  
		}
		
		public System.Guid? CreatedBy { get; set; }
		
		public System.Guid? UpdatedBy { get; set; }
		
		public System.Boolean? IsDeleted { get; set; }
		/// <summary>
		/// Text override: while it is null or empty the getter formats IsDeleted instead, and
		/// setting it never changes IsDeleted itself.
		/// </summary>
		public string _IsDeletedText = null;
		public string IsDeletedText 
		{ 
			get
			{   if (String.IsNullOrEmpty(_IsDeletedText))
				{
					// A held value shows as "True" or "False"; no value shows as an empty string.
					if (this.IsDeleted.HasValue ) return this.IsDeleted.ToString(); 
					return System.String.Empty;
				}
				else
				{
					return _IsDeletedText;
			}}  
			set
			{_IsDeletedText=value;}  
		}
		
		public System.String Title { get; set; }
		
		public System.String Description { get; set; }
		
		public System.Guid? GuidUserReported { get; set; }
		
		public System.Guid? GuidUserAsigned { get; set; }
		
		public System.Guid? GuidIssueType { get; set; }
		
		public System.Guid? GuidIssueLevel { get; set; }
		
		public System.Guid? GuidModule { get; set; }
		
		public System.Boolean? Public { get; set; }
		/// <summary>
		/// Text override for Public; it works like _IsDeletedText.
		/// </summary>
		public string _PublicText = null;
		public string PublicText 
		{ 
			get
			{   if (String.IsNullOrEmpty(_PublicText))
				{
					if (this.Public.HasValue ) return this.Public.ToString(); 
					return System.String.Empty;
				}
				else
				{
					return _PublicText;
			}}  
			set
			{_PublicText=value;}  
		}
		
		public System.Guid? GuidIssueRelated { get; set; }
		
		public System.Guid? GuidBusinessObject { get; set; }
		
		public System.Guid? GuidStatus { get; set; }
		
		public System.Int32? Num { get; set; }
		public string _NumText = null;
		/// <summary>
		/// For example, with Num = 5 and nothing set this returns "5"; after NumText = "abc" it
		/// returns "abc" while Num is still 5, and setting NumText to "" brings back "5".
		/// </summary>
		public string NumText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_NumText))
				{
					if (Num.HasValue ) return Num.ToString();   return System.String.Empty;
				}
				else
				{
					return _NumText;
			}}  
			set
			{_NumText=value;}  
		}
		
		public System.String ErrorStartMethod { get; set; }
		
		public System.String ErrorStartFile { get; set; }
		
		public System.Int32? ErrorStartLine { get; set; }
		public string _ErrorStartLineText = null;
		/// <summary>
		/// Same override pattern as NumText. The typed ErrorStartLine alone is what Bind and
		/// GetBusinessObject copy, so text written here never reaches the business object.
		/// </summary>
		public string ErrorStartLineText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_ErrorStartLineText))
				{
					if (ErrorStartLine.HasValue ) return ErrorStartLine.ToString();   return System.String.Empty;
				}
				else
				{
					return _ErrorStartLineText;
			}}  
			set
			{_ErrorStartLineText=value;}  
		}
		
		public System.String ErrorEndMethod { get; set; }
		
		public System.String ErrorEndFile { get; set; }
		
		public System.Int32? ErrorEndLine { get; set; }
		public string _ErrorEndLineText = null;
		public string ErrorEndLineText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_ErrorEndLineText))
				{
					if (ErrorEndLine.HasValue ) return ErrorEndLine.ToString();   return System.String.Empty;
				}
				else
				{
					return _ErrorEndLineText;
			}}  
			set
			{_ErrorEndLineText=value;}  
		}
		
		public System.String ErrorTypeException { get; set; }
		
		public System.String ErrorFirstMessage { get; set; }
		
		public System.Int32? ErrorOccurrences { get; set; }
		public string _ErrorOccurrencesText = null;
		public string ErrorOccurrencesText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_ErrorOccurrencesText))
				{
					if (ErrorOccurrences.HasValue ) return ErrorOccurrences.ToString();   return System.String.Empty;
				}
				else
				{
					return _ErrorOccurrencesText;
			}}  
			set
			{_ErrorOccurrencesText=value;}  
		}
		
		public System.String ErrorStartInstanceName { get; set; }
		
		public System.String ErrorEndInstanceName { get; set; }
		
		public System.Guid? CommentOfIssue { get; set; }
		
		public System.Int32? Priority { get; set; }
		public string _PriorityText = null;
		public string PriorityText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_PriorityText))
				{
					if (Priority.HasValue ) return Priority.ToString();   return System.String.Empty;
				}
				else
				{
					return _PriorityText;
			}}  
			set
			{_PriorityText=value;}  
		}
		
		public System.Guid? GuidReusable_RepositoryCode { get; set; }
		
		public System.Int32? RepoRevisionNum { get; set; }
		public string _RepoRevisionNumText = null;
		public string RepoRevisionNumText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_RepoRevisionNumText))
				{
					if (RepoRevisionNum.HasValue ) return RepoRevisionNum.ToString();   return System.String.Empty;
				}
				else
				{
					return _RepoRevisionNumText;
			}}  
			set
			{_RepoRevisionNumText=value;}  
		}
		
		public System.String RepoID { get; set; }
		
		public System.Int32? Bytes { get; set; }
		public string _BytesText = null;
		public string BytesText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_BytesText))
				{
					if (Bytes.HasValue ) return Bytes.ToString();   return System.String.Empty;
				}
				else
				{
					return _BytesText;
			}}  
			set
			{_BytesText=value;}  
		}
		
		public System.Decimal? TimeEstimated { get; set; }
		public string _TimeEstimatedText = null;
		/// <summary>
		/// Decimal formatting follows the current culture, so the decimal separator in the returned
		/// text can vary between hosts.
		/// </summary>
		public string TimeEstimatedText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_TimeEstimatedText))
				{
					if (TimeEstimated.HasValue ) return TimeEstimated.ToString();   return System.String.Empty;
				}
				else
				{
					return _TimeEstimatedText;
			}}  
			set
			{_TimeEstimatedText=value;}  
		}
		
		public System.Decimal? TimeReal { get; set; }
		public string _TimeRealText = null;
		public string TimeRealText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_TimeRealText))
				{
					if (TimeReal.HasValue ) return TimeReal.ToString();   return System.String.Empty;
				}
				else
				{
					return _TimeRealText;
			}}  
			set
			{_TimeRealText=value;}  
		}
		
		public System.Boolean? ProduceCost { get; set; }
		public string _ProduceCostText = null;
		public string ProduceCostText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_ProduceCostText))
				{
					if (ProduceCost.HasValue ) return ProduceCost.ToString();   return System.String.Empty;
				}
				else
				{
					return _ProduceCostText;
			}}  
			set
			{_ProduceCostText=value;}  
		}
		
		public System.Guid? GuidCompanyOwner { get; set; }
		
		public System.Guid? GuidUserAcepted { get; set; }
		
		public System.Int32? Progress { get; set; }
		public string _ProgressText = null;
		public string ProgressText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_ProgressText))
				{
					if (Progress.HasValue ) return Progress.ToString();   return System.String.Empty;
				}
				else
				{
					return _ProgressText;
			}}  
			set
			{_ProgressText=value;}  
		}
		
		public System.DateTime? DateStarted { get; set; }
		
		/// <summary>
		/// Same short-date display and culture-dependent parsing as CreatedDateText; empty text
		/// leaves DateStarted unchanged.
		/// </summary>
		public string DateStartedText 
		{ 
			get
			{   if( DateStarted.HasValue ) return this.DateStarted.Value.ToShortDateString();  return System.String.Empty;}  
			set
			{  if (!String.IsNullOrEmpty (value)) DateStarted = System.Convert.ToDateTime(value);}  
		}
		
		public System.DateTime? DateEnded { get; set; }
		
		public string DateEndedText 
		{ 
			get
			{   if( DateEnded.HasValue ) return this.DateEnded.Value.ToShortDateString();  return System.String.Empty;}  
			set
			{  if (!String.IsNullOrEmpty (value)) DateEnded = System.Convert.ToDateTime(value);}  
		}
		
		 /// <summary>
		 /// Each Fk pair holds a related object's key and its display text. Bind(secIssue) fills
		 /// both from the related object, and GetBusinessObject uses the key to build a stub
		 /// reference.
		 /// </summary>
		 public System.Guid? FksecBusinessObject  { get; set; }
		public string FksecBusinessObjectText  { get; set; }
		
		 public System.Guid? FksecIssue1  { get; set; }
		public string FksecIssue1Text  { get; set; }
		
		 public System.Guid? FksecModule  { get; set; }
		public string FksecModuleText  { get; set; }
		
		 public System.Guid? FksecReusableIssueLevel  { get; set; }
		public string FksecReusableIssueLevelText  { get; set; }
		
		 public System.Guid? FksecReusableIssueType  { get; set; }
		public string FksecReusableIssueTypeText  { get; set; }
		
		 public System.Guid? FksecReusableStatus  { get; set; }
		public string FksecReusableStatusText  { get; set; }
		
		 public System.Guid? FkReusableRepositoryCode  { get; set; }
		public string FkReusableRepositoryCodeText  { get; set; }
		
		 public System.Guid? FksecCompany  { get; set; }
		public string FksecCompanyText  { get; set; }
		
		 public System.Guid? FksecUserAccepted  { get; set; }
		public string FksecUserAcceptedText  { get; set; }
		
		/// <summary>
		/// Non-nullable and marked Required, so it always has a value (0 by default) and is copied
		/// in both directions without a check.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Required] public System.Int32 ComputedVotes { get; set; }
		public string _ComputedVotesText = null;
		public string ComputedVotesText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_ComputedVotesText))
				{
					// No null case here, because ComputedVotes is not nullable, so an unset
					// override shows "0" rather than an empty string.
					return ComputedVotes.ToString();       
				}
				else
				{
					return _ComputedVotesText;
			}}  
			set
			{_ComputedVotesText=value;}  
		}
		
		
		[System.ComponentModel.DataAnnotations.Required] public System.Int32 ComputedNumberVotes { get; set; }
		public string _ComputedNumberVotesText = null;
		/// <summary>
		/// Same override pattern as ComputedVotesText, falling back to ComputedNumberVotes, which
		/// is also never null.
		/// </summary>
		public string ComputedNumberVotesText 
		{ 
			get
			{   if(String.IsNullOrEmpty(_ComputedNumberVotesText))
				{
					return ComputedNumberVotes.ToString();       
				}
				else
				{
					return _ComputedNumberVotesText;
			}}  
			set
			{_ComputedNumberVotesText=value;}  
		}
		
		/// <summary>
		/// Plain text with no typed companion; GetBusinessObject trims it and strips its tabs like
		/// the other strings.
		/// </summary>
		public string TimeCustom { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// Copies only the typed values from another model, and copies them even when they are
		/// null, so nulls overwrite what this model held. Text overrides, the Fk key and text
		/// pairs, and the reference to the business object are not copied.
		/// </summary>
		public void Bind(secIssueModel model)
		{
				// Unlike Bind(secIssue), this copies GuidIssue whether or not it has a value, so
				// binding from a model without a key clears this model's key.
				this.GuidIssue = model.GuidIssue;
				this.CreatedDate = model.CreatedDate;
				this.UpdatedDate = model.UpdatedDate;
				this.CreatedBy = model.CreatedBy;
				this.UpdatedBy = model.UpdatedBy;
				this.IsDeleted = model.IsDeleted;
				this.Title = model.Title;
				this.Description = model.Description;
				this.GuidUserReported = model.GuidUserReported;
				this.GuidUserAsigned = model.GuidUserAsigned;
				this.GuidIssueType = model.GuidIssueType;
				this.GuidIssueLevel = model.GuidIssueLevel;
				this.GuidModule = model.GuidModule;
				this.Public = model.Public;
				this.GuidIssueRelated = model.GuidIssueRelated;
				this.GuidBusinessObject = model.GuidBusinessObject;
				this.GuidStatus = model.GuidStatus;
				this.Num = model.Num;
				this.ErrorStartMethod = model.ErrorStartMethod;
				this.ErrorStartFile = model.ErrorStartFile;
				this.ErrorStartLine = model.ErrorStartLine;
				this.ErrorEndMethod = model.ErrorEndMethod;
				this.ErrorEndFile = model.ErrorEndFile;
				this.ErrorEndLine = model.ErrorEndLine;
				this.ErrorTypeException = model.ErrorTypeException;
				this.ErrorFirstMessage = model.ErrorFirstMessage;
				this.ErrorOccurrences = model.ErrorOccurrences;
				this.ErrorStartInstanceName = model.ErrorStartInstanceName;
				this.ErrorEndInstanceName = model.ErrorEndInstanceName;
				this.CommentOfIssue = model.CommentOfIssue;
				this.Priority = model.Priority;
				this.GuidReusable_RepositoryCode = model.GuidReusable_RepositoryCode;
				this.RepoRevisionNum = model.RepoRevisionNum;
				this.RepoID = model.RepoID;
				this.Bytes = model.Bytes;
				this.TimeEstimated = model.TimeEstimated;
				this.TimeReal = model.TimeReal;
				this.ProduceCost = model.ProduceCost;
				this.GuidCompanyOwner = model.GuidCompanyOwner;
				this.GuidUserAcepted = model.GuidUserAcepted;
				this.Progress = model.Progress;
				this.DateStarted = model.DateStarted;
				this.DateEnded = model.DateEnded;
				this.ComputedVotes = model.ComputedVotes;
				this.ComputedNumberVotes = model.ComputedNumberVotes;
				this.TimeCustom = model.TimeCustom;
		}

		/// <summary>
		/// Builds a fresh secIssue. Any property left unset here keeps the default the business
		/// object gives it, so a null in the model is never pushed as an explicit value.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secIssue GetBusinessObject()
			{
			var result = new SOLLAVO.Core.Security.BusinessObjects.secIssue ();
			
			// Each nullable value is copied only when it holds a value; text overrides such as
			// NumText play no part in the result.
			if(this.GuidIssue.HasValue)
			    result.GuidIssue = this.GuidIssue.Value;    
			if (this.CreatedDate.HasValue)
                if(this.CreatedDate.HasValue) 
                result.CreatedDate =  this.CreatedDate.Value;
			if (this.UpdatedDate.HasValue)
                if(this.UpdatedDate.HasValue) 
                result.UpdatedDate =  this.UpdatedDate.Value;
			if(this.CreatedBy.HasValue)
			    result.CreatedBy = this.CreatedBy.Value;    
			if(this.UpdatedBy.HasValue)
			    result.UpdatedBy = this.UpdatedBy.Value;    
			if(this.IsDeleted.HasValue)
			    result.IsDeleted = this.IsDeleted.Value;    
			// Trim runs first, then every remaining tab is removed. For example, " a\tb " becomes
			// "ab", and "a\t b" becomes "a b" because the inner space survives.
			if (this.Title != null)
                result.Title = this.Title.Trim ().Replace("\t", string.Empty);     	
			if (this.Description != null)
                result.Description = this.Description.Trim ().Replace("\t", string.Empty);     	
			if(this.GuidUserReported.HasValue)
			    result.GuidUserReported = this.GuidUserReported.Value;    
			if(this.GuidUserAsigned.HasValue)
			    result.GuidUserAsigned = this.GuidUserAsigned.Value;    
			if(this.GuidIssueType.HasValue)
			    result.GuidIssueType = this.GuidIssueType.Value;    
			if(this.GuidIssueLevel.HasValue)
			    result.GuidIssueLevel = this.GuidIssueLevel.Value;    
			if(this.GuidModule.HasValue)
			    result.GuidModule = this.GuidModule.Value;    
			if(this.Public.HasValue)
			    result.Public = this.Public.Value;    
			if(this.GuidIssueRelated.HasValue)
			    result.GuidIssueRelated = this.GuidIssueRelated.Value;    
			if(this.GuidBusinessObject.HasValue)
			    result.GuidBusinessObject = this.GuidBusinessObject.Value;    
			if(this.GuidStatus.HasValue)
			    result.GuidStatus = this.GuidStatus.Value;    
			if(this.Num.HasValue)
			    result.Num = this.Num.Value;    
			if (this.ErrorStartMethod != null)
                result.ErrorStartMethod = this.ErrorStartMethod.Trim ().Replace("\t", string.Empty);     	
			if (this.ErrorStartFile != null)
                result.ErrorStartFile = this.ErrorStartFile.Trim ().Replace("\t", string.Empty);     	
			if(this.ErrorStartLine.HasValue)
			    result.ErrorStartLine = this.ErrorStartLine.Value;    
			if (this.ErrorEndMethod != null)
                result.ErrorEndMethod = this.ErrorEndMethod.Trim ().Replace("\t", string.Empty);     	
			if (this.ErrorEndFile != null)
                result.ErrorEndFile = this.ErrorEndFile.Trim ().Replace("\t", string.Empty);     	
			if(this.ErrorEndLine.HasValue)
			    result.ErrorEndLine = this.ErrorEndLine.Value;    
			if (this.ErrorTypeException != null)
                result.ErrorTypeException = this.ErrorTypeException.Trim ().Replace("\t", string.Empty);     	
			if (this.ErrorFirstMessage != null)
                result.ErrorFirstMessage = this.ErrorFirstMessage.Trim ().Replace("\t", string.Empty);     	
			if(this.ErrorOccurrences.HasValue)
			    result.ErrorOccurrences = this.ErrorOccurrences.Value;    
			if (this.ErrorStartInstanceName != null)
                result.ErrorStartInstanceName = this.ErrorStartInstanceName.Trim ().Replace("\t", string.Empty);     	
			if (this.ErrorEndInstanceName != null)
                result.ErrorEndInstanceName = this.ErrorEndInstanceName.Trim ().Replace("\t", string.Empty);     	
			if(this.CommentOfIssue.HasValue)
			    result.CommentOfIssue = this.CommentOfIssue.Value;    
			if(this.Priority.HasValue)
			    result.Priority = this.Priority.Value;    
			if(this.GuidReusable_RepositoryCode.HasValue)
			    result.GuidReusable_RepositoryCode = this.GuidReusable_RepositoryCode.Value;    
			if(this.RepoRevisionNum.HasValue)
			    result.RepoRevisionNum = this.RepoRevisionNum.Value;    
			if (this.RepoID != null)
                result.RepoID = this.RepoID.Trim ().Replace("\t", string.Empty);     	
			if(this.Bytes.HasValue)
			    result.Bytes = this.Bytes.Value;    
			if(this.TimeEstimated.HasValue)
			    result.TimeEstimated = this.TimeEstimated.Value;    
			if(this.TimeReal.HasValue)
			    result.TimeReal = this.TimeReal.Value;    
			if(this.ProduceCost.HasValue)
			    result.ProduceCost = this.ProduceCost.Value;    
			if(this.GuidCompanyOwner.HasValue)
			    result.GuidCompanyOwner = this.GuidCompanyOwner.Value;    
			if(this.GuidUserAcepted.HasValue)
			    result.GuidUserAcepted = this.GuidUserAcepted.Value;    
			if(this.Progress.HasValue)
			    result.Progress = this.Progress.Value;    
			if (this.DateStarted.HasValue)
                if(this.DateStarted.HasValue) 
                result.DateStarted =  this.DateStarted.Value;
			if (this.DateEnded.HasValue)
                if(this.DateEnded.HasValue) 
                result.DateEnded =  this.DateEnded.Value;
			

			// A stub related object is created only when either the Fk key or the plain Guid
			// column has a value. When both are set, the Fk key wins, even if it differs from
			// GuidBusinessObject, which was already copied to result above.
			if(this.FksecBusinessObject.HasValue || this.GuidBusinessObject.HasValue)
			{
				// This writes into the model itself. For example, with GuidBusinessObject = A and
				// FksecBusinessObject null, FksecBusinessObject becomes A and stays A after the
				// call.
				if (this.GuidBusinessObject.HasValue && !this.FksecBusinessObject.HasValue)
					this.FksecBusinessObject = this.GuidBusinessObject;
				
				// The stub carries only the key, so any other members of the related object keep
				// their defaults on the new instance.
				result.secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject()
					{
 						GuidBusinessObject = this.FksecBusinessObject.Value
					};
			}
			
			
			if(this.FksecIssue1.HasValue || this.GuidIssueRelated.HasValue)
			{
				if (this.GuidIssueRelated.HasValue && !this.FksecIssue1.HasValue)
					this.FksecIssue1 = this.GuidIssueRelated;
				
				result.secIssue1 = new SOLLAVO.Core.Security.BusinessObjects.secIssue()
					{
 						GuidIssue = this.FksecIssue1.Value
					};
			}
			
			
			if(this.FksecModule.HasValue || this.GuidModule.HasValue)
			{
				if (this.GuidModule.HasValue && !this.FksecModule.HasValue)
					this.FksecModule = this.GuidModule;
				
				result.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule()
					{
 						GuidModule = this.FksecModule.Value
					};
			}
			
			
			if(this.FksecReusableIssueLevel.HasValue || this.GuidIssueLevel.HasValue)
			{
				if (this.GuidIssueLevel.HasValue && !this.FksecReusableIssueLevel.HasValue)
					this.FksecReusableIssueLevel = this.GuidIssueLevel;
				
				// Issue level, issue type, status and repository code all use
				// secReusableCatalogValue, so each stub sets GuidReusableCatalogValue from its own
				// Fk key.
				result.secReusableIssueLevel = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue()
					{
 						GuidReusableCatalogValue = this.FksecReusableIssueLevel.Value
					};
			}
			
			
			if(this.FksecReusableIssueType.HasValue || this.GuidIssueType.HasValue)
			{
				if (this.GuidIssueType.HasValue && !this.FksecReusableIssueType.HasValue)
					this.FksecReusableIssueType = this.GuidIssueType;
				
				result.secReusableIssueType = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue()
					{
 						GuidReusableCatalogValue = this.FksecReusableIssueType.Value
					};
			}
			
			
			if(this.FksecReusableStatus.HasValue || this.GuidStatus.HasValue)
			{
				if (this.GuidStatus.HasValue && !this.FksecReusableStatus.HasValue)
					this.FksecReusableStatus = this.GuidStatus;
				
				result.secReusableStatus = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue()
					{
 						GuidReusableCatalogValue = this.FksecReusableStatus.Value
					};
			}
			
			
			if(this.FkReusableRepositoryCode.HasValue || this.GuidReusable_RepositoryCode.HasValue)
			{
				if (this.GuidReusable_RepositoryCode.HasValue && !this.FkReusableRepositoryCode.HasValue)
					this.FkReusableRepositoryCode = this.GuidReusable_RepositoryCode;
				
				result.ReusableRepositoryCode = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue()
					{
 						GuidReusableCatalogValue = this.FkReusableRepositoryCode.Value
					};
			}
			
			
			if(this.FksecCompany.HasValue || this.GuidCompanyOwner.HasValue)
			{
				if (this.GuidCompanyOwner.HasValue && !this.FksecCompany.HasValue)
					this.FksecCompany = this.GuidCompanyOwner;
				
				// Uses FksecCompany, taken from GuidCompanyOwner when empty, as the company key.
				result.secCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany()
					{
 						GuidCompany = this.FksecCompany.Value
					};
			}
			
			
			if(this.FksecUserAccepted.HasValue || this.GuidUserAcepted.HasValue)
			{
				if (this.GuidUserAcepted.HasValue && !this.FksecUserAccepted.HasValue)
					this.FksecUserAccepted = this.GuidUserAcepted;
				
				// Uses FksecUserAccepted, taken from GuidUserAcepted when empty, as the user key.
				result.secUserAccepted = new SOLLAVO.Core.Security.BusinessObjects.secUser()
					{
 						GuidUser = this.FksecUserAccepted.Value
					};
			}
			
			// Both vote counts are non-nullable, so they are always copied, including a 0 from a
			// new model.
			result.ComputedVotes = this.ComputedVotes;
			result.ComputedNumberVotes = this.ComputedNumberVotes;
			if (this.TimeCustom != null)
                result.TimeCustom = this.TimeCustom.Trim ().Replace("\t", string.Empty);     	

			return result;
			}
		
		/// <summary>
		/// Fills this model from a business object and keeps a reference to it. Most values are
		/// copied only when present, so calling this on a model that already holds data keeps the
		/// model's values wherever the business object has null.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secIssue businessObject)
			{
			// Stores the source object on the model before any field is read.
			this.BusinessObjectObject = businessObject;
			
			// Copied without a check, so the key always comes from the business object.
			this.GuidIssue = businessObject.GuidIssue;
			
			
			
			// A null date in the business object leaves the model's CreatedDate as it was; the
			// same skip applies to each nullable and string member below.
			if(businessObject.CreatedDate.HasValue)
			    this.CreatedDate = businessObject.CreatedDate;    
			
			
			
			if(businessObject.UpdatedDate.HasValue)
			    this.UpdatedDate = businessObject.UpdatedDate;    
			
			
			
			if(businessObject.CreatedBy.HasValue)
			    this.CreatedBy = businessObject.CreatedBy;    
			
			
			
			if(businessObject.UpdatedBy.HasValue)
			    this.UpdatedBy = businessObject.UpdatedBy;    
			
			
			
			if(businessObject.IsDeleted.HasValue)
			    this.IsDeleted = businessObject.IsDeleted;    
			
			
			
			// Strings are copied as stored, with no trimming; only GetBusinessObject trims and
			// strips tabs.
			if(businessObject.Title != null)  		    this.Title = businessObject.Title;   
			
			
			
			if(businessObject.Description != null)  		    this.Description = businessObject.Description;   
			
			
			
			if(businessObject.GuidUserReported.HasValue)
			    this.GuidUserReported = businessObject.GuidUserReported;    
			
			
			
			if(businessObject.GuidUserAsigned.HasValue)
			    this.GuidUserAsigned = businessObject.GuidUserAsigned;    
			
			
			
			if(businessObject.GuidIssueType.HasValue)
			    this.GuidIssueType = businessObject.GuidIssueType;    
			
			
			
			if(businessObject.GuidIssueLevel.HasValue)
			    this.GuidIssueLevel = businessObject.GuidIssueLevel;    
			
			
			
			if(businessObject.GuidModule.HasValue)
			    this.GuidModule = businessObject.GuidModule;    
			
			
			
			if(businessObject.Public.HasValue)
			    this.Public = businessObject.Public;    
			
			
			
			if(businessObject.GuidIssueRelated.HasValue)
			    this.GuidIssueRelated = businessObject.GuidIssueRelated;    
			
			
			
			if(businessObject.GuidBusinessObject.HasValue)
			    this.GuidBusinessObject = businessObject.GuidBusinessObject;    
			
			
			
			if(businessObject.GuidStatus.HasValue)
			    this.GuidStatus = businessObject.GuidStatus;    
			
			
			
			if(businessObject.Num.HasValue)
			    this.Num = businessObject.Num;    
			
			
			
			if(businessObject.ErrorStartMethod != null)  		    this.ErrorStartMethod = businessObject.ErrorStartMethod;   
			
			
			
			if(businessObject.ErrorStartFile != null)  		    this.ErrorStartFile = businessObject.ErrorStartFile;   
			
			
			
			if(businessObject.ErrorStartLine.HasValue)
			    this.ErrorStartLine = businessObject.ErrorStartLine;    
			
			
			
			if(businessObject.ErrorEndMethod != null)  		    this.ErrorEndMethod = businessObject.ErrorEndMethod;   
			
			
			
			if(businessObject.ErrorEndFile != null)  		    this.ErrorEndFile = businessObject.ErrorEndFile;   
			
			
			
			if(businessObject.ErrorEndLine.HasValue)
			    this.ErrorEndLine = businessObject.ErrorEndLine;    
			
			
			
			if(businessObject.ErrorTypeException != null)  		    this.ErrorTypeException = businessObject.ErrorTypeException;   
			
			
			
			if(businessObject.ErrorFirstMessage != null)  		    this.ErrorFirstMessage = businessObject.ErrorFirstMessage;   
			
			
			
			if(businessObject.ErrorOccurrences.HasValue)
			    this.ErrorOccurrences = businessObject.ErrorOccurrences;    
			
			
			
			if(businessObject.ErrorStartInstanceName != null)  		    this.ErrorStartInstanceName = businessObject.ErrorStartInstanceName;   
			
			
			
			if(businessObject.ErrorEndInstanceName != null)  		    this.ErrorEndInstanceName = businessObject.ErrorEndInstanceName;   
			
			
			
			if(businessObject.CommentOfIssue.HasValue)
			    this.CommentOfIssue = businessObject.CommentOfIssue;    
			
			
			
			if(businessObject.Priority.HasValue)
			    this.Priority = businessObject.Priority;    
			
			
			
			if(businessObject.GuidReusable_RepositoryCode.HasValue)
			    this.GuidReusable_RepositoryCode = businessObject.GuidReusable_RepositoryCode;    
			
			
			
			if(businessObject.RepoRevisionNum.HasValue)
			    this.RepoRevisionNum = businessObject.RepoRevisionNum;    
			
			
			
			if(businessObject.RepoID != null)  		    this.RepoID = businessObject.RepoID;   
			
			
			
			if(businessObject.Bytes.HasValue)
			    this.Bytes = businessObject.Bytes;    
			
			
			
			if(businessObject.TimeEstimated.HasValue)
			    this.TimeEstimated = businessObject.TimeEstimated;    
			
			
			
			if(businessObject.TimeReal.HasValue)
			    this.TimeReal = businessObject.TimeReal;    
			
			
			
			if(businessObject.ProduceCost.HasValue)
			    this.ProduceCost = businessObject.ProduceCost;    
			
			
			
			if(businessObject.GuidCompanyOwner.HasValue)
			    this.GuidCompanyOwner = businessObject.GuidCompanyOwner;    
			
			
			
			if(businessObject.GuidUserAcepted.HasValue)
			    this.GuidUserAcepted = businessObject.GuidUserAcepted;    
			
			
			
			if(businessObject.Progress.HasValue)
			    this.Progress = businessObject.Progress;    
			
			
			
			if(businessObject.DateStarted.HasValue)
			    this.DateStarted = businessObject.DateStarted;    
			
			
			
			if(businessObject.DateEnded.HasValue)
			    this.DateEnded = businessObject.DateEnded;    
			
			
			    // Both vote counts are overwritten every time, because they cannot be null on
			    // either side.
			    this.ComputedVotes = businessObject.ComputedVotes;    
			    this.ComputedNumberVotes = businessObject.ComputedNumberVotes;    
			
			if(businessObject.TimeCustom != null)  		    this.TimeCustom = businessObject.TimeCustom;   
			

			
			// When a related object is loaded, its name becomes display text and its key replaces
			// the Fk key. When it is null, both Fk members keep whatever they held before.
			if(businessObject.secBusinessObject != null)
			{
				// A related object with no Name gets an empty display string rather than null, so
				// clients always see text once the object is loaded.
				if (businessObject.secBusinessObject.Name != null)
		            this.FksecBusinessObjectText = businessObject.secBusinessObject.Name.ToString(); 
				else
		            this.FksecBusinessObjectText = "";
				// Taken from the related object, not from GuidBusinessObject, so the two can
				// differ if the business object holds both a column value and a different related
				// object.
				this.FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject ; 
							}
			
			
			// The related issue is labelled by its Title; the key comes from its GuidIssue.
			if(businessObject.secIssue1 != null)
			{
				if (businessObject.secIssue1.Title != null)
		            this.FksecIssue1Text = businessObject.secIssue1.Title.ToString(); 
				else
		            this.FksecIssue1Text = "";
				this.FksecIssue1 = businessObject.secIssue1.GuidIssue ; 
							}
			
			
			if(businessObject.secModule != null)
			{
				if (businessObject.secModule.Name != null)
		            this.FksecModuleText = businessObject.secModule.Name.ToString(); 
				else
		            this.FksecModuleText = "";
				this.FksecModule = businessObject.secModule.GuidModule ; 
							}
			
			
			// Catalog values are labelled by Title rather than Name.
			if(businessObject.secReusableIssueLevel != null)
			{
				if (businessObject.secReusableIssueLevel.Title != null)
		            this.FksecReusableIssueLevelText = businessObject.secReusableIssueLevel.Title.ToString(); 
				else
		            this.FksecReusableIssueLevelText = "";
				this.FksecReusableIssueLevel = businessObject.secReusableIssueLevel.GuidReusableCatalogValue ; 
							}
			
			
			if(businessObject.secReusableIssueType != null)
			{
				if (businessObject.secReusableIssueType.Title != null)
		            this.FksecReusableIssueTypeText = businessObject.secReusableIssueType.Title.ToString(); 
				else
		            this.FksecReusableIssueTypeText = "";
				this.FksecReusableIssueType = businessObject.secReusableIssueType.GuidReusableCatalogValue ; 
							}
			
			
			if(businessObject.secReusableStatus != null)
			{
				if (businessObject.secReusableStatus.Title != null)
		            this.FksecReusableStatusText = businessObject.secReusableStatus.Title.ToString(); 
				else
		            this.FksecReusableStatusText = "";
				this.FksecReusableStatus = businessObject.secReusableStatus.GuidReusableCatalogValue ; 
							}
			
			
			if(businessObject.ReusableRepositoryCode != null)
			{
				if (businessObject.ReusableRepositoryCode.Title != null)
		            this.FkReusableRepositoryCodeText = businessObject.ReusableRepositoryCode.Title.ToString(); 
				else
		            this.FkReusableRepositoryCodeText = "";
				this.FkReusableRepositoryCode = businessObject.ReusableRepositoryCode.GuidReusableCatalogValue ; 
							}
			
			
			if(businessObject.secCompany != null)
			{
				if (businessObject.secCompany.Name != null)
		            this.FksecCompanyText = businessObject.secCompany.Name.ToString(); 
				else
		            this.FksecCompanyText = "";
				this.FksecCompany = businessObject.secCompany.GuidCompany ; 
							}
			
			
			// The accepted user is labelled by UserName, and the key comes from GuidUser.
			if(businessObject.secUserAccepted != null)
			{
				if (businessObject.secUserAccepted.UserName != null)
		            this.FksecUserAcceptedText = businessObject.secUserAccepted.UserName.ToString(); 
				else
		            this.FksecUserAcceptedText = "";
				this.FksecUserAccepted = businessObject.secUserAccepted.GuidUser ; 
							}
			
			
			}
		#endregion
	}
}
