/*
 * Maps a secEventLog entity, a record of a message with request, browser, process and thread
 * details, to and from a flat model with nullable fields. Bind(secEventLog) fills the model from
 * an entity and keeps that entity in BusinessObjectObject. It also reads the linked company, issue
 * and module into the key-and-text pairs FksecCompany, FksecIssue and FksecModule.
 * GetBusinessObject builds a new entity from the set fields, cleaning strings and turning the Fk
 * keys into reference objects that carry only a key. Bind(secEventLogModel) copies the data fields
 * from another model. The *Text properties show the number, flags and dates as text.
 */
namespace SOLLAVO.Core.Security.Api.Models.secEventLogs
{
	using System;
	using Newtonsoft.Json;	
	using System.ComponentModel.DataAnnotations;
	using SOLLAVO.Core.Api.Models;
	using SOLLAVO.Core.Common.Entities;
	using SOLLAVO.Core.Common.Entities.Metadata;
	using SOLLAVO.Core.Security.BusinessObjects;

	public class secEventLogModel : ModelBase
	{
		/// <summary>
		/// Text overrides for the matching *Text properties; each one wins over the formatted value
		/// while it is not null or empty.
		/// </summary>
		public string _CategoryText = null;
		public string _IsExceptionText = null;
		public string _IsAjaxRequestText = null;
		public string _BytesText = null;

		public secEventLogModel(secEventLog resultObj)
		{
			Bind(resultObj);
		}

		public secEventLogModel()
		{
		}
	
		/// <summary>
		/// Reading Id with no GuidMyEventLog set gives an empty string. Null or empty text clears
		/// GuidMyEventLog; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id
		{
			get { return GuidMyEventLog.ToString(); }
			set { GuidMyEventLog = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		}

		public override string ToString()
		{
			if (Message != null)
				return (Message).ToString();
			else
				return "";
		}

        	public DateTime? CreatedDate { get; set; } 
            
		/// <summary>
		/// Uses the sortable "s" pattern. Null or empty text leaves CreatedDate unchanged, and
		/// Convert.ToDateTime throws on unparsable text.
		/// </summary>
		public String CreatedDateText
		{
				get
				{
					if(CreatedDate.HasValue)
						return CreatedDate.Value.ToString("s");
					else
						return String.Empty;
				}

				set
				{
					if(!string.IsNullOrEmpty(value))
						CreatedDate = Convert.ToDateTime(value);
				}
		}
	
		/// <summary>
		/// Bind(secEventLog) fills this with an empty string when the entity's message is null.
		/// </summary>
		[Required]
		public string Message { get; set; }
    
        	public Int32? Category { get; set; } 
            
		/// <summary>
		/// Setting stores the text only and never updates Category. Example: Category = 3 with no
		/// override reads "3"; after setting "x" it reads "x" and Category is still 3.
		/// </summary>
		public String CategoryText
		{
				get
				{
					if(string.IsNullOrEmpty(_CategoryText))
					{
						if(Category.HasValue)
							return Category.ToString();
						else
							return String.Empty;
					}
					else
					{
						return _CategoryText;
					}
				}

				set
				{
					_CategoryText = value;
				}
		}
	
		public string Title { get; set; }
	
		public string ProcessId { get; set; }
	
		public string Win32ThreadId { get; set; }
    
        	public Boolean? IsException { get; set; } 
            
		/// <summary>
		/// Without an override it reads "True" or "False" from IsException, or empty when that is
		/// null; text that is set is not parsed back into the flag.
		/// </summary>
		public String IsExceptionText
		{
				get
				{
					if(string.IsNullOrEmpty(_IsExceptionText))
					{
						if(IsException.HasValue)
							return IsException.ToString();
						else
							return String.Empty;
					}
					else
					{
						return _IsExceptionText;
					}
				}

				set
				{
					_IsExceptionText = value;
				}
		}
	
		[SystemProperty]
        	public Guid? GuidMyEventLog { get; set; } 
            
	
		public Guid? CreatedBy { get; set; }
	
		public Guid? GuidModule { get; set; }
	
		public Guid? GuidCompanyLog { get; set; }
	
		public string Url { get; set; }
    
        	public Boolean? IsAjaxRequest { get; set; } 
            
		/// <summary>
		/// Same rule as IsExceptionText: the stored text wins, otherwise the flag is formatted, and
		/// setting never changes IsAjaxRequest.
		/// </summary>
		public String IsAjaxRequestText
		{
				get
				{
					if(string.IsNullOrEmpty(_IsAjaxRequestText))
					{
						if(IsAjaxRequest.HasValue)
							return IsAjaxRequest.ToString();
						else
							return String.Empty;
					}
					else
					{
						return _IsAjaxRequestText;
					}
				}

				set
				{
					_IsAjaxRequestText = value;
				}
		}
	
		public Guid? GuidBusinessObject { get; set; }
	
		public string ActionTypeKey { get; set; }
	
		public string IPClient { get; set; }
	
		public string BrowserType { get; set; }
	
		public string BrowserLanguages { get; set; }
	
		public Guid? GuidIssue { get; set; }
	
		public string QueryString { get; set; }
	
		public string UrlReferrer { get; set; }
    
        	public Int32? Bytes { get; set; } 
            
		/// <summary>
		/// The stored text wins while non-empty; otherwise Bytes is formatted, for example 2048
		/// reads "2048". Setting never changes Bytes.
		/// </summary>
		public String BytesText
		{
				get
				{
					if(string.IsNullOrEmpty(_BytesText))
					{
						if(Bytes.HasValue)
							return Bytes.ToString();
						else
							return String.Empty;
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

        	public DateTime? UpdatedDate { get; set; } 
            
		/// <summary>
		/// The sortable "s" pattern keeps the time of day. Null or empty text is ignored rather
		/// than clearing UpdatedDate.
		/// </summary>
		public String UpdatedDateText
		{
				get
				{
					if(UpdatedDate.HasValue)
						return UpdatedDate.Value.ToString("s");
					else
						return String.Empty;
				}

				set
				{
					if(!string.IsNullOrEmpty(value))
						UpdatedDate = Convert.ToDateTime(value);
				}
		}
	
		/// <summary>
		/// Company key that GetBusinessObject prefers over GuidCompanyLog when it builds
		/// secCompany; Bind(secEventLog) fills it from the linked company.
		/// </summary>
		public Guid? FksecCompany { get; set; } 
	
		public String FksecCompanyText {get;set;}
	
		public Guid? FksecIssue { get; set; } 
	
		public String FksecIssueText {get;set;}
	
		public Guid? FksecModule { get; set; } 
	
		public String FksecModuleText {get;set;}
	
		public string UserDef { get; set; }
	
		/// <summary>
		/// Copies the 24 data properties; the Fk keys, their text and the text overrides keep this
		/// model's own values.
		/// </summary>
		public void Bind(secEventLogModel model)
		{
			CreatedDate = model.CreatedDate;
			Message = model.Message;
			Category = model.Category;
			Title = model.Title;
			ProcessId = model.ProcessId;
			Win32ThreadId = model.Win32ThreadId;
			IsException = model.IsException;
			GuidMyEventLog = model.GuidMyEventLog;
			CreatedBy = model.CreatedBy;
			GuidModule = model.GuidModule;
			GuidCompanyLog = model.GuidCompanyLog;
			Url = model.Url;
			IsAjaxRequest = model.IsAjaxRequest;
			GuidBusinessObject = model.GuidBusinessObject;
			ActionTypeKey = model.ActionTypeKey;
			IPClient = model.IPClient;
			BrowserType = model.BrowserType;
			BrowserLanguages = model.BrowserLanguages;
			GuidIssue = model.GuidIssue;
			QueryString = model.QueryString;
			UrlReferrer = model.UrlReferrer;
			Bytes = model.Bytes;
			UpdatedDate = model.UpdatedDate;
			UserDef = model.UserDef;
		}

		/// <summary>
		/// Each string that is set is trimmed and stripped of every tab; fields that are null leave
		/// the entity's defaults.
		/// </summary>
		public secEventLog GetBusinessObject()
        {
            secEventLog result = new secEventLog();
			if(CreatedDate.HasValue)
				if(CreatedDate.HasValue)
					result.CreatedDate = CreatedDate.Value;
			if(Message != null)
				result.Message = Message.Trim().Replace("\t", string.Empty);
			if(Category.HasValue)
				result.Category = Category.Value;
			if(Title != null)
				result.Title = Title.Trim().Replace("\t", string.Empty);
			if(ProcessId != null)
				result.ProcessId = ProcessId.Trim().Replace("\t", string.Empty);
			if(Win32ThreadId != null)
				result.Win32ThreadId = Win32ThreadId.Trim().Replace("\t", string.Empty);
			if(IsException.HasValue)
				result.IsException = IsException.Value;
			if(GuidMyEventLog.HasValue)				
				result.GuidMyEventLog = GuidMyEventLog.Value;			
			
			if(CreatedBy.HasValue)
				result.CreatedBy = CreatedBy.Value;
			if(GuidModule.HasValue)
				result.GuidModule = GuidModule.Value;
			if(GuidCompanyLog.HasValue)
				result.GuidCompanyLog = GuidCompanyLog.Value;
			if(Url != null)
				result.Url = Url.Trim().Replace("\t", string.Empty);
			if(IsAjaxRequest.HasValue)
				result.IsAjaxRequest = IsAjaxRequest.Value;
			if(GuidBusinessObject.HasValue)
				result.GuidBusinessObject = GuidBusinessObject.Value;
			if(ActionTypeKey != null)
				result.ActionTypeKey = ActionTypeKey.Trim().Replace("\t", string.Empty);
			if(IPClient != null)
				result.IPClient = IPClient.Trim().Replace("\t", string.Empty);
			if(BrowserType != null)
				result.BrowserType = BrowserType.Trim().Replace("\t", string.Empty);
			if(BrowserLanguages != null)
				result.BrowserLanguages = BrowserLanguages.Trim().Replace("\t", string.Empty);
			if(GuidIssue.HasValue)
				result.GuidIssue = GuidIssue.Value;
			if(QueryString != null)
				result.QueryString = QueryString.Trim().Replace("\t", string.Empty);
			if(UrlReferrer != null)
				result.UrlReferrer = UrlReferrer.Trim().Replace("\t", string.Empty);
			if(Bytes.HasValue)
				result.Bytes = Bytes.Value;
			if(UpdatedDate.HasValue)
				if(UpdatedDate.HasValue)
					result.UpdatedDate = UpdatedDate.Value;
				// Runs on every call, not only when UpdatedDate is set. FksecCompany wins over
				// GuidCompanyLog, and when only GuidCompanyLog is set it is first copied into
				// FksecCompany, so the model is changed. Example: GuidCompanyLog = A and
				// FksecCompany = B give result.GuidCompanyLog A but a secCompany keyed B.
				if (FksecCompany.HasValue || GuidCompanyLog.HasValue)
				{	if (GuidCompanyLog.HasValue && !FksecCompany.HasValue)
						FksecCompany = GuidCompanyLog;

					result.secCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany()
					{
						GuidCompany = FksecCompany.Value
					};
				}

				// Same rule for issues: FksecIssue wins, and is filled from GuidIssue when only
				// GuidIssue is set.
				if (FksecIssue.HasValue || GuidIssue.HasValue)
				{	if (GuidIssue.HasValue && !FksecIssue.HasValue)
						FksecIssue = GuidIssue;

					result.secIssue = new SOLLAVO.Core.Security.BusinessObjects.secIssue()
					{
						GuidIssue = FksecIssue.Value
					};
				}

				// Same rule for modules: FksecModule wins, and is filled from GuidModule when only
				// GuidModule is set.
				if (FksecModule.HasValue || GuidModule.HasValue)
				{	if (GuidModule.HasValue && !FksecModule.HasValue)
						FksecModule = GuidModule;

					result.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule()
					{
						GuidModule = FksecModule.Value
					};
				}

			// UserDef gets the same trim and tab removal as the other strings.
			if(UserDef != null)
				result.UserDef = UserDef.Trim().Replace("\t", string.Empty);

            return result;
        }

        /// <summary>
        /// A null value on the entity leaves the model's current value in place; only
        /// GuidMyEventLog is copied unconditionally.
        /// </summary>
        public void Bind(secEventLog businessObject)
        {
            this.BusinessObjectObject = businessObject;			
			if(businessObject.CreatedDate.HasValue)
				CreatedDate = businessObject.CreatedDate.Value;
			// Message is the one string cleaned on the way in, and a null message becomes an empty
			// string instead of keeping the prior value.
			Message = businessObject.Message != null ? businessObject.Message.Trim().Replace("\t", string.Empty) : "";
			if(businessObject.Category.HasValue)
				Category = businessObject.Category.Value;
			if(businessObject.Title != null)
				Title = businessObject.Title;
			if(businessObject.ProcessId != null)
				ProcessId = businessObject.ProcessId;
			if(businessObject.Win32ThreadId != null)
				Win32ThreadId = businessObject.Win32ThreadId;
			if(businessObject.IsException.HasValue)
				IsException = businessObject.IsException.Value;
			GuidMyEventLog = businessObject.GuidMyEventLog;
			if(businessObject.CreatedBy.HasValue)
				CreatedBy = businessObject.CreatedBy.Value;
			if(businessObject.GuidModule.HasValue)
				GuidModule = businessObject.GuidModule.Value;
			if(businessObject.GuidCompanyLog.HasValue)
				GuidCompanyLog = businessObject.GuidCompanyLog.Value;
			if(businessObject.Url != null)
				Url = businessObject.Url;
			if(businessObject.IsAjaxRequest.HasValue)
				IsAjaxRequest = businessObject.IsAjaxRequest.Value;
			if(businessObject.GuidBusinessObject.HasValue)
				GuidBusinessObject = businessObject.GuidBusinessObject.Value;
			if(businessObject.ActionTypeKey != null)
				ActionTypeKey = businessObject.ActionTypeKey;
			if(businessObject.IPClient != null)
				IPClient = businessObject.IPClient;
			if(businessObject.BrowserType != null)
				BrowserType = businessObject.BrowserType;
			if(businessObject.BrowserLanguages != null)
				BrowserLanguages = businessObject.BrowserLanguages;
			if(businessObject.GuidIssue.HasValue)
				GuidIssue = businessObject.GuidIssue.Value;
			if(businessObject.QueryString != null)
				QueryString = businessObject.QueryString;
			if(businessObject.UrlReferrer != null)
				UrlReferrer = businessObject.UrlReferrer;
			if(businessObject.Bytes.HasValue)
				Bytes = businessObject.Bytes.Value;
			if(businessObject.UpdatedDate.HasValue)
				UpdatedDate = businessObject.UpdatedDate.Value;
						// For each linked object that is present, its key goes to the Fk property
						// and its name or title goes to the matching text, or an empty string when
						// that is null.
						if(businessObject.secCompany != null)
			{
				FksecCompanyText = businessObject.secCompany.Name != null ? (businessObject.secCompany.Name).ToString() : "";
				FksecCompany = businessObject.secCompany.GuidCompany;
			}

			if(businessObject.secIssue != null)
			{
				FksecIssueText = businessObject.secIssue.Title != null ? (businessObject.secIssue.Title).ToString() : "";
				FksecIssue = businessObject.secIssue.GuidIssue;
			}

			if(businessObject.secModule != null)
			{
				FksecModuleText = businessObject.secModule.Name != null ? (businessObject.secModule.Name).ToString() : "";
				FksecModule = businessObject.secModule.GuidModule;
			}

			if(businessObject.UserDef != null)
				UserDef = businessObject.UserDef;
		
		}
	}
}
