/*
 * Represents one row of the dbo.secEventLog table as a change-trackable entity. The row is a
 * logged message with its title, category, exception flag, process and thread ids, request URL,
 * query string, referrer, client IP, browser details and byte count, plus optional links to a
 * company, an issue and a module. Each link is held twice, as a nullable id and as a navigation
 * object. The setters of each pair write the other side's backing field, so the two stay
 * consistent without calling back into each other. PropertyNames gives string constants for
 * members addressed by name, Key exposes the primary key as text, and the two TS properties give
 * dates as Unix seconds.
 */
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Text;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// The EntityInfo strings refer to properties of this class by name (key, display text,
    /// required Message, audit user and dates), so renaming a property means changing the matching
    /// string here too.
    /// </summary>
    [EntityInfo(
		PropertyKeyName = "GuidMyEventLog", 
		PropertyDefaultText = "Message", 
		RequiredProperties = "Message", 
		CreatedByPropertyName = "CreatedBy", 
		CreatedDatePropertyName = "CreatedDate", 
		UpdatedDatePropertyName = "UpdatedDate")]
	[Table("secEventLog", Schema = "dbo")]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [DynamicLinqType]
    [Serializable]
	public class secEventLog : ITrackable, IMyEntity
    {
        /// <summary>
        /// Starts ModifiedProperties empty so change tracking can add names without a null check;
        /// the other constructor chains to this one.
        /// </summary>
        public secEventLog()
        {
            ModifiedProperties = new List<string>(); //non-mapped
        }

        /// <summary>
        /// Builds a record with a known id and message; when the id is null neither value is set,
        /// so the message is discarded along with it and GuidMyEventLog keeps its default value.
        /// </summary>
        public secEventLog(Guid? guidMyEventLog, string message) : this()
        {
            if (guidMyEventLog != null)
            {
                this.GuidMyEventLog = guidMyEventLog.Value;
                this.Message = message;
            }
        }

        #region Properties

        // Primitive properties
        public static readonly string EntityName = "secEventLog";
        public static readonly string EntitySetName = "secEventLogs";
        /// <summary>
        /// String constants equal to the member names, for code that addresses properties by name;
        /// the navigation group also holds UserDef, which is a plain non-mapped string rather than
        /// a link.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string Message = "Message";
            public static readonly string Category = "Category";
            public static readonly string Title = "Title";
            public static readonly string ProcessId = "ProcessId";
            public static readonly string Win32ThreadId = "Win32ThreadId";
            public static readonly string IsException = "IsException";
            public static readonly string GuidMyEventLog = "GuidMyEventLog";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string GuidCompanyLog = "GuidCompanyLog";
            public static readonly string Url = "Url";
            public static readonly string IsAjaxRequest = "IsAjaxRequest";
            public static readonly string GuidBusinessObject = "GuidBusinessObject";
            public static readonly string ActionTypeKey = "ActionTypeKey";
            public static readonly string IPClient = "IPClient";
            public static readonly string BrowserType = "BrowserType";
            public static readonly string BrowserLanguages = "BrowserLanguages";
            public static readonly string GuidIssue = "GuidIssue";
            public static readonly string QueryString = "QueryString";
            public static readonly string UrlReferrer = "UrlReferrer";
            public static readonly string Bytes = "Bytes";
            public static readonly string UpdatedDate = "UpdatedDate";

            // Navigation properties
            public static readonly string secCompany = "secCompany";
            public static readonly string secIssue = "secIssue";
            public static readonly string secModule = "secModule";
            public static readonly string UserDef = "UserDef";
        }

		/// <summary>
		/// Primary key as text: the getter returns GuidMyEventLog in the standard hyphenated
		/// 32-hex-digit form and the setter parses it back, so a value read here can be written
		/// back unchanged.
		/// </summary>
		[NotMapped]
        public string Key
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(this.GuidMyEventLog.ToString());
                return sb.ToString();
            }
            set
            {
                // Guid.Parse throws on null or on text that is not a GUID, and the current key is
                // left as it was in that case.
                this.GuidMyEventLog = Guid.Parse(value);
            }
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC as a double, or null when UpdatedDate is null; for example
        /// 1970-01-02 00:00 gives 86400.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                // DateTime subtraction ignores Kind, so a local-time value is measured as if it
                // were UTC, and dates before 1970 give negative seconds.
                return this.UpdatedDate == null ? null : (this.UpdatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
            }
        }
        /// <summary>
        /// Same Unix-seconds conversion as _UpdatedDateTS, applied to CreatedDate.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                return this.CreatedDate == null ? null : (this.CreatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
            }
        }
        #endregion

        
		#region Foreign Keys

        #region secCompanies
        private secCompany __secCompany;
        [DataMember]
        public virtual secCompany secCompany
        {
            get { return __secCompany; }
            // Copies the company's GuidCompany into the backing field of GuidCompanyLog rather
            // than the property, so the GuidCompanyLog setter does not run and cannot replace the
            // object just assigned; assigning null leaves the id as it was.
            set
            {
                __secCompany = value;
                if (value != null)
                    this.__GuidCompanyLog = value.GuidCompany;
            }
        }
        #endregion secCompanies

        #region secIssues
        private secIssue __secIssue;
        [DataMember]
        public virtual secIssue secIssue
        {
            get { return __secIssue; }
            // Keeps GuidIssue equal to the linked issue's id; clearing the issue keeps the id.
            set
            {
                // Writing __GuidIssue instead of GuidIssue skips the id setter's comparison, which
                // could otherwise swap the issue being assigned for a stub.
                __secIssue = value;
                if (value != null)
                    this.__GuidIssue = value.GuidIssue;
            }
        }
        #endregion secIssues

        #region secModules
        private secModule __secModule;
        [DataMember]
        public virtual secModule secModule
        {
            get { return __secModule; }
            // Keeps GuidModule equal to the linked module's id; clearing the module keeps the id.
            set
            {
                __secModule = value;
                if (value != null)
                    this.__GuidModule = value.GuidModule;
            }
        }
        #endregion secModules

        #endregion

        #region Data Members
        [DataMember]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get { return __CreatedDate; }
            set { __CreatedDate = value; }
        }
        private System.Nullable<System.DateTime> __CreatedDate;

        [DataMember]
        public string Message
        {
            get { return __Message; }
            set { __Message = value; }
        }
        private string __Message;

        [DataMember]
        public System.Nullable<int> Category
        {
            get { return __Category; }
            set { __Category = value; }
        }
        private System.Nullable<int> __Category;

        [DataMember]
        public string Title
        {
            get { return __Title; }
            set { __Title = value; }
        }
        private string __Title;

        [DataMember]
        public string ProcessId
        {
            get { return __ProcessId; }
            set { __ProcessId = value; }
        }
        private string __ProcessId;

        [DataMember]
        public string Win32ThreadId
        {
            get { return __Win32ThreadId; }
            set { __Win32ThreadId = value; }
        }
        private string __Win32ThreadId;

        [DataMember]
        public System.Nullable<bool> IsException
        {
            get { return __IsException; }
            set { __IsException = value; }
        }
        private System.Nullable<bool> __IsException;

        /// <summary>
        /// Primary key; being a non-nullable Guid, it holds the Guid default until set by a
        /// constructor, Key or this setter.
        /// </summary>
        [DataMember]
        public System.Guid GuidMyEventLog
        {
            get { return __GuidMyEventLog; }
            set { __GuidMyEventLog = value; }
        }
        private System.Guid __GuidMyEventLog;

        [DataMember]
        public System.Nullable<System.Guid> CreatedBy
        {
            get { return __CreatedBy; }
            set { __CreatedBy = value; }
        }
        private System.Nullable<System.Guid> __CreatedBy;

        [DataMember]
        public System.Nullable<System.Guid> GuidModule
        {
            get { return __GuidModule; }
            set
            {
                __GuidModule = value;
                // Null clears the module link; a different id replaces a loaded module with a new
                // secModule holding only that id, an equal id keeps the loaded object, and when no
                // module is loaded none is created.
                if (value == null)
                    this.__secModule = null;
                else
                    if ((this.__secModule != null) && (this.__secModule.GuidModule != value.Value))
                        this.__secModule = new secModule() { GuidModule = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidModule;

        [DataMember]
        public System.Nullable<System.Guid> GuidCompanyLog
        {
            get { return __GuidCompanyLog; }
            set
            {
                // Same rule as GuidModule, checked against secCompany.GuidCompany: with a company
                // whose GuidCompany is A loaded, setting B swaps in a stub secCompany whose only
                // set field is GuidCompany = B.
                __GuidCompanyLog = value;
                if (value == null)
                    this.__secCompany = null;
                else
                    if ((this.__secCompany != null) && (this.__secCompany.GuidCompany != value.Value))
                        this.__secCompany = new secCompany() { GuidCompany = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidCompanyLog;

        [DataMember]
        public string Url
        {
            get { return __Url; }
            set { __Url = value; }
        }
        private string __Url;

        [DataMember]
        public System.Nullable<bool> IsAjaxRequest
        {
            get { return __IsAjaxRequest; }
            set { __IsAjaxRequest = value; }
        }
        private System.Nullable<bool> __IsAjaxRequest;

        [DataMember]
        public System.Nullable<System.Guid> GuidBusinessObject
        {
            get { return __GuidBusinessObject; }
            set { __GuidBusinessObject = value; }
        }
        private System.Nullable<System.Guid> __GuidBusinessObject;

        [DataMember]
        public string ActionTypeKey
        {
            get { return __ActionTypeKey; }
            set { __ActionTypeKey = value; }
        }
        private string __ActionTypeKey;

        [DataMember]
        public string IPClient
        {
            get { return __IPClient; }
            set { __IPClient = value; }
        }
        private string __IPClient;

        [DataMember]
        public string BrowserType
        {
            get { return __BrowserType; }
            set { __BrowserType = value; }
        }
        private string __BrowserType;

        [DataMember]
        public string BrowserLanguages
        {
            get { return __BrowserLanguages; }
            set { __BrowserLanguages = value; }
        }
        private string __BrowserLanguages;

        [DataMember]
        public System.Nullable<System.Guid> GuidIssue
        {
            get { return __GuidIssue; }
            set
            {
                __GuidIssue = value;
                // Same rule for the issue link: null drops the loaded issue, a mismatched id
                // replaces it with a stub secIssue carrying just that id.
                if (value == null)
                    this.__secIssue = null;
                else
                    if ((this.__secIssue != null) && (this.__secIssue.GuidIssue != value.Value))
                        this.__secIssue = new secIssue() { GuidIssue = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidIssue;

        [DataMember]
        public string QueryString
        {
            get { return __QueryString; }
            set { __QueryString = value; }
        }
        private string __QueryString;

        [DataMember]
        public string UrlReferrer
        {
            get { return __UrlReferrer; }
            set { __UrlReferrer = value; }
        }
        private string __UrlReferrer;

        [DataMember]
        public System.Nullable<int> Bytes
        {
            get { return __Bytes; }
            set { __Bytes = value; }
        }
        private System.Nullable<int> __Bytes;

        [DataMember]
        public System.Nullable<System.DateTime> UpdatedDate
        {
            get { return __UpdatedDate; }
            set { __UpdatedDate = value; }
        }
        private System.Nullable<System.DateTime> __UpdatedDate;

        #endregion

        #region Non-Mapped Columns
        /// <summary>
        /// UserDef is not a column and has no DataMember, so it is neither persisted nor part of
        /// the data contract.
        /// </summary>
        [NotMapped]
        public string UserDef { get; set; }

        #endregion

        #region Navigation Properties
        /// <summary>
        /// Not a column and not a data member; nothing in this class fills it from CreatedBy.
        /// </summary>
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// TrackingState and ModifiedProperties carry the ITrackable change-tracking state; both
        /// are excluded from mapping and from the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        

        #endregion

        public override string ToString()
        {
            // Returns Message, the property named as PropertyDefaultText, or an empty string when
            // it is null.
            return this.Message != null ? Message.ToString() : string.Empty;
        }

        #region Extended ITrackable Properties
        /// <summary>
        /// Names of changed properties; the constructor starts it as an empty list, but the public
        /// setter also accepts null.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		#endregion
    }
}
