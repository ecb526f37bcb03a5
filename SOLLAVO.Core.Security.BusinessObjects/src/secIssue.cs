/*
 * Holds one issue record that maps to the dbo.secIssues table and serializes through both
 * DataContract and Json.NET with reference preservation, so an issue that points back at itself or
 * at another issue is written once. Each foreign key comes as a pair: a navigation object and a
 * nullable Guid key. The navigation setters copy the referenced object's id into the key's backing
 * field. The key setters clear the navigation on null, or swap in a stub when the loaded object's
 * id differs. Derived epoch timestamps, a string Key, tracking state and a table of property-name
 * strings sit on top of the persisted columns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using Newtonsoft.Json;
using SOLLAVO.Core.Common.GlobalObjects;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Text;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// IsReference = true makes the DataContract serializer emit object ids and refs, which lets
    /// cyclic graphs such as secIssue1 serialize without endless recursion. The EntityInfo
    /// arguments name properties by string, so renaming a property below also means editing these
    /// strings. DynamicLinqType marks the class for System.Linq.Dynamic.Core so string expressions
    /// may refer to it.
    /// </summary>
    [DataContract(IsReference = true
        , Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfoAttribute(PropertyKeyName = "GuidIssue", PropertyDefaultText = "Title", RequiredProperties = "ComputedVotes,ComputedNumberVotes"
        , CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate"
        , DeletedPropertyName = "IsDeleted")]
    [Serializable]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [Table("secIssues", Schema = "dbo")]
    public class secIssue: ITrackable, IMyEntity
    {
        /// <summary>
        /// The title is set only when an id is given. A null guidIssue leaves both GuidIssue and
        /// Title unset. This constructor chains to the parameterless one, so the collections and
        /// ModifiedProperties are created as well.
        /// </summary>
        public secIssue(Guid? guidIssue, string title) : this()
        { 
            if(guidIssue.HasValue)
            {
                this.GuidIssue = guidIssue.Value;
                this.Title = title;
            }
        }

        /// <summary>
        /// String form of GuidIssue with no column of its own. The getter yields the default
        /// hyphenated form, and the setter writes through to GuidIssue.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Only one value is appended, so the result equals GuidIssue.ToString(), for
                // example 32 hex digits in 8-4-4-4-12 groups.
                sb.Append(GuidIssue.ToString());
                return sb.ToString();
            }
            set
            {
                // Guid.Parse throws ArgumentNullException for null and FormatException for text
                // that is not a GUID; it accepts the N, D, B and P layouts.
                GuidIssue = Guid.Parse(value);
            }
        }
        /// <summary>
        /// Seconds since 1970-01-01 UTC as a double, fractions included; null when UpdatedDate is
        /// null. DateTime subtraction compares ticks and ignores Kind, so the stored value is
        /// treated as UTC whatever its Kind. Example: 1970-01-02 00:00:00 gives 86400.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS 
        {
            get
            {
                if (UpdatedDate != null)
                {
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Same calculation as _UpdatedDateTS but over CreatedDate; for example 1970-01-01 00:01:30
        /// gives 90, and a null CreatedDate gives null.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS 
        { 
            get
            {
                if (CreatedDate != null)
                {
                    return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Not stored in the table and not a DataMember; nothing in this class assigns it, so it
        /// stays null unless other code sets it.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Never returns null: an issue with no Title prints as an empty string, which is what stub
        /// issues built by GuidIssueRelated show.
        /// </summary>
        public override string ToString()
        {
            if(Title != null)
                return this.Title.ToString();
            
            return string.Empty;
        }

        /// <summary>
        /// Gives new instances non-null collections and an empty ModifiedProperties list.
        /// DataContractSerializer does not run constructors, so an instance it builds keeps
        /// whatever the stream provides and leaves these collections null, since they are not data
        /// members.
        /// </summary>
        public secIssue()
        {
            ModifiedProperties = new List<string>();
            this.secIssues1 = new HashSet<secIssue>();
            this.secIssueVotes = new HashSet<secIssueVote>();
            this.secIssueRelations = new HashSet<secIssueRelation>();
            this.secIssueRelations1 = new HashSet<secIssueRelation>();
            this.secEventLogs = new HashSet<secEventLog>();
        }
    
        /// <summary>
        /// Virtual so a derived proxy type can override them; without [DataMember] they are left
        /// out of DataContract serialization.
        /// </summary>
        public virtual ICollection<secIssue> secIssues1 { get; set; }
        public virtual ICollection<secIssueVote> secIssueVotes { get; set; }
        public virtual ICollection<secIssueRelation> secIssueRelations { get; set; }
        public virtual ICollection<secIssueRelation> secIssueRelations1 { get; set; }
        public virtual ICollection<secEventLog> secEventLogs { get; set; }

        #region Navigation Properties
    	/// <summary>
    	/// Assigning the object also sets the key. This writes the backing field directly, so the
    	/// key setter's stub logic does not run. Assigning null keeps GuidBusinessObject.
    	/// </summary>
    	[DataMember]
    	public virtual secBusinessObject secBusinessObject
    	{
    		get { return __secBusinessObject; }
            set
            {
                __secBusinessObject = value;
                if (value != null)
                {
                	__GuidBusinessObject = value.GuidBusinessObject;
                }
            }
    	}
        /// <summary>
        /// Self-reference to another issue. Setting it copies that issue's GuidIssue into
        /// GuidIssueRelated, and null keeps the key.
        /// </summary>
        [DataMember]
    	public virtual secIssue secIssue1
    	{
    		get { return __secIssue1; }
            set
            {
                __secIssue1 = value;
                if (value != null)
                {
                	__GuidIssueRelated = value.GuidIssue;
                }
            }
    	}
        /// <summary>
        /// Assigning a module copies its GuidModule into the key's backing field. The value is
        /// copied once, so a later change to the module's own GuidModule does not reach this issue.
        /// </summary>
        [DataMember]
    	public virtual secModule secModule
    	{
    		get { return __secModule; }
            set
            {
                __secModule = value;
                if (value != null)
                {
                	__GuidModule = value.GuidModule;
                }
            }
    	}
        /// <summary>
        /// This and the next three navigations share the catalog type, so each writes its id into
        /// its own key: level to GuidIssueLevel here, then type, status and repository code.
        /// </summary>
        [DataMember]
    	public virtual secReusableCatalogValue secReusableIssueLevel
    	{
    		get { return __secReusableIssueLevel; }
            set
            {
                __secReusableIssueLevel = value;
                if (value != null)
                {
                	__GuidIssueLevel = value.GuidReusableCatalogValue;
                }
            }
    	}
        /// <summary>
        /// Copies the catalog value's id into GuidIssueType. Assigning null leaves the old key in
        /// place; set GuidIssueType to null to clear both.
        /// </summary>
        [DataMember]
    	public virtual secReusableCatalogValue secReusableIssueType
    	{
    		get { return __secReusableIssueType; }
            set
            {
                __secReusableIssueType = value;
                if (value != null)
                {
                	__GuidIssueType = value.GuidReusableCatalogValue;
                }
            }
    	}
        /// <summary>
        /// Writes GuidStatus's backing field directly, so the key setter's null/replace logic is
        /// skipped and the assigned object stays as given.
        /// </summary>
        [DataMember]
    	public virtual secReusableCatalogValue secReusableStatus
    	{
    		get { return __secReusableStatus; }
            set
            {
                __secReusableStatus = value;
                if (value != null)
                {
                	__GuidStatus = value.GuidReusableCatalogValue;
                }
            }
    	}
        /// <summary>
        /// The key it feeds is GuidReusable_RepositoryCode, whose name differs from this
        /// property's. A null value leaves that key unchanged.
        /// </summary>
        [DataMember]
    	public virtual secReusableCatalogValue ReusableRepositoryCode
    	{
    		get { return __ReusableRepositoryCode; }
            set
            {
                __ReusableRepositoryCode = value;
                if (value != null)
                {
                	__GuidReusable_RepositoryCode = value.GuidReusableCatalogValue;
                }
            }
    	}
        /// <summary>
        /// Sets GuidCompanyOwner from the company's GuidCompany. The navigation name and the key
        /// name differ, so the pair is linked only through this setter and the GuidCompanyOwner
        /// setter.
        /// </summary>
        [DataMember]
    	public virtual secCompany secCompany
    	{
    		get { return __secCompany; }
            set
            {
                __secCompany = value;
                if (value != null)
                {
                	__GuidCompanyOwner = value.GuidCompany;
                }
            }
    	}
        /// <summary>
        /// Feeds GuidUserAcepted, spelled that way throughout including PropertyNames, from the
        /// user's GuidUser.
        /// </summary>
        [DataMember]
    	public virtual secUser secUserAccepted
    	{
    		get { return __secUserAccepted; }
            set
            {
                __secUserAccepted = value;
                if (value != null)
                {
                	__GuidUserAcepted = value.GuidUser;
                }
            }
    	}
        #endregion

        #region Persistent Properties
        /// <summary>
        /// Backing fields for the navigations. Both halves of each pair write them directly, which
        /// keeps the two setters from calling each other.
        /// </summary>
        secBusinessObject __secBusinessObject;
        secIssue __secIssue1;
        secModule __secModule;
        secReusableCatalogValue __secReusableIssueLevel;
        secReusableCatalogValue __secReusableIssueType;
        secReusableCatalogValue __secReusableStatus;
        secReusableCatalogValue __ReusableRepositoryCode;
        secCompany __secCompany;
        secUser __secUserAccepted;
		
        /// <summary>
        /// Backing fields for the persisted scalar columns; each public property below reads and
        /// writes one of them.
        /// </summary>
        Guid __GuidIssue;
        DateTime? __CreatedDate;
        DateTime? __UpdatedDate;
        Guid? __CreatedBy;
        Guid? __UpdatedBy;
        bool? __IsDeleted;
        string __Title;
        string __Description;
        Guid? __GuidUserReported;
        Guid? __GuidUserAsigned;
        Guid? __GuidIssueType;
        Guid? __GuidIssueLevel;
        Guid? __GuidModule;
        bool? __Public;
        Guid? __GuidIssueRelated;
        Guid? __GuidBusinessObject;
        Guid? __GuidStatus;
        int? __Num;
        string __ErrorStartMethod;
        string __ErrorStartFile;
        int? __ErrorStartLine;
        string __ErrorEndMethod;
        string __ErrorEndFile;
        int? __ErrorEndLine;
        string __ErrorTypeException;
        string __ErrorFirstMessage;
        int? __ErrorOccurrences;
        string __ErrorStartInstanceName;
        string __ErrorEndInstanceName;
        Guid? __CommentOfIssue;
        int? __Priority;
        Guid? __GuidReusable_RepositoryCode;
        int? __RepoRevisionNum;
        string __RepoID;
        int? __Bytes;
        decimal? __TimeEstimated;
        decimal? __TimeReal;
        bool? __ProduceCost;
        Guid? __GuidCompanyOwner;
        Guid? __GuidUserAcepted;
        int? __Progress;
        DateTime? __DateStarted;
        DateTime? __DateEnded;

        /// <summary>
        /// Primary key named in EntityInfo. A plain setter: changing it does not update other
        /// issues whose GuidIssueRelated or secIssue1 point here.
        /// </summary>
        [DataMember]
        public System.Guid GuidIssue
        {
            get { return __GuidIssue; }
            set { 
					__GuidIssue = value;
        }
        }
        /// <summary>
        /// Source for _CreatedDateTS; no setter in this class fills it automatically.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
        {
            get { return __CreatedDate; }
            set { 
					__CreatedDate = value;
        }
        }
        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
        {
            get { return __UpdatedDate; }
            set { 
					__UpdatedDate = value;
        }
        }
        [DataMember]
        public Nullable<System.Guid> CreatedBy
        {
            get { return __CreatedBy; }
            set { 
					__CreatedBy = value;
        }
        }
        [DataMember]
        public Nullable<System.Guid> UpdatedBy
        {
            get { return __UpdatedBy; }
            set { 
					__UpdatedBy = value;
        }
        }
        /// <summary>
        /// Nullable, so null, false and true are three distinct stored states for the soft-delete
        /// flag.
        /// </summary>
        [DataMember]
        public Nullable<bool> IsDeleted
        {
            get { return __IsDeleted; }
            set { 
					__IsDeleted = value;
        }
        }
        /// <summary>
        /// Read by ToString and set by the two-argument constructor only when an id is given.
        /// </summary>
        [DataMember]
        public string Title
        {
            get { return __Title; }
            set { 
					__Title = value;
        }
        }
        [DataMember]
        public string Description
        {
            get { return __Description; }
            set { 
					__Description = value;
        }
        }
        /// <summary>
        /// The reporter and assignee keys have no navigation property here, so their setters just
        /// store the value.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidUserReported
        {
            get { return __GuidUserReported; }
            set { 
					__GuidUserReported = value;
        }
        }
        [DataMember]
        public Nullable<System.Guid> GuidUserAsigned
        {
            get { return __GuidUserAsigned; }
            set { 
					__GuidUserAsigned = value;
        }
        }
        /// <summary>
        /// Keeps secReusableIssueType consistent with the key. Null clears the navigation. A new id
        /// replaces a loaded navigation whose id differs with a stub holding only that id, so its
        /// other fields are defaults. An unloaded navigation stays null, and a matching one is
        /// kept. Example: loaded value with id A, set key to B, and the navigation becomes a new
        /// object with id B.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidIssueType
        {
            get { return __GuidIssueType; }
            set {
                    __GuidIssueType = value;
                    if (value == null)
                    {
                        __secReusableIssueType = null;
                    }
                    else {
                        if (__secReusableIssueType != null && __secReusableIssueType.GuidReusableCatalogValue != value.Value)
                        {
                            __secReusableIssueType = new secReusableCatalogValue()
                            {
                                GuidReusableCatalogValue = value.Value
                            };
        }
        }
        }
        }
        /// <summary>
        /// Same rule as GuidIssueType. The order of assignment matters: setting the key after the
        /// navigation can replace the object just assigned, while setting the navigation after the
        /// key overwrites the key.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidIssueLevel
        {
            get { return __GuidIssueLevel; }
            set {
                    __GuidIssueLevel = value;
                    if (value == null)
                    {
                        __secReusableIssueLevel = null;
                    }
                    else {
                        if (__secReusableIssueLevel != null && __secReusableIssueLevel.GuidReusableCatalogValue != value.Value)
                        {
                            __secReusableIssueLevel = new secReusableCatalogValue()
                            {
                                GuidReusableCatalogValue = value.Value
                            };
        }
        }
        }
        }
        /// <summary>
        /// A loaded secModule with another GuidModule becomes a bare secModule carrying only the
        /// new id; setting the same id keeps the loaded instance.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidModule
        {
            get { return __GuidModule; }
            set {
                    __GuidModule = value;
                    if (value == null)
                    {
                        __secModule = null;
                    }
                    else {
                        if (__secModule != null && __secModule.GuidModule != value.Value)
                        {
                            __secModule = new secModule()
                            {
                                GuidModule = value.Value
                            };
        }
        }
        }
        }
        [DataMember]
        public Nullable<bool> Public
        {
            get { return __Public; }
            set { 
					__Public = value;
        }
        }
        /// <summary>
        /// The stub issue built on a mismatch goes through the parameterless constructor, so its
        /// collections are empty rather than null and its Title is null.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidIssueRelated
        {
            get { return __GuidIssueRelated; }
            set {
                    __GuidIssueRelated = value;
                    if (value == null)
                    {
                        __secIssue1 = null;
                    }
                    else {
                        if (__secIssue1 != null && __secIssue1.GuidIssue != value.Value)
                        {
                            __secIssue1 = new secIssue()
                            {
                                GuidIssue = value.Value
                            };
        }
        }
        }
        }
        /// <summary>
        /// Null clears secBusinessObject as well as the key; a mismatch swaps in a
        /// secBusinessObject carrying only the new id.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidBusinessObject
        {
            get { return __GuidBusinessObject; }
            set {
                    __GuidBusinessObject = value;
                    if (value == null)
                    {
                        __secBusinessObject = null;
                    }
                    else {
                        if (__secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value.Value)
                        {
                            __secBusinessObject = new secBusinessObject()
                            {
                                GuidBusinessObject = value.Value
                            };
        }
        }
        }
        }
        /// <summary>
        /// Same null/replace rule as the other catalog keys, applied to secReusableStatus.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidStatus
        {
            get { return __GuidStatus; }
            set {
                    __GuidStatus = value;
                    if (value == null)
                    {
                        __secReusableStatus = null;
                    }
                    else {
                        if (__secReusableStatus != null && __secReusableStatus.GuidReusableCatalogValue != value.Value)
                        {
                            __secReusableStatus = new secReusableCatalogValue()
                            {
                                GuidReusableCatalogValue = value.Value
                            };
        }
        }
        }
        }
        /// <summary>
        /// No range or uniqueness check is made here; any int or null is stored.
        /// </summary>
        [DataMember]
        public Nullable<int> Num
        {
            get { return __Num; }
            set { 
					__Num = value;
        }
        }
        /// <summary>
        /// The Error* properties are plain pass-throughs: no setter in this group trims, validates
        /// or links to another field.
        /// </summary>
        [DataMember]
        public string ErrorStartMethod
        {
            get { return __ErrorStartMethod; }
            set { 
					__ErrorStartMethod = value;
        }
        }
        [DataMember]
        public string ErrorStartFile
        {
            get { return __ErrorStartFile; }
            set { 
					__ErrorStartFile = value;
        }
        }
        [DataMember]
        public Nullable<int> ErrorStartLine
        {
            get { return __ErrorStartLine; }
            set { 
					__ErrorStartLine = value;
        }
        }
        [DataMember]
        public string ErrorEndMethod
        {
            get { return __ErrorEndMethod; }
            set { 
					__ErrorEndMethod = value;
        }
        }
        [DataMember]
        public string ErrorEndFile
        {
            get { return __ErrorEndFile; }
            set { 
					__ErrorEndFile = value;
        }
        }
        [DataMember]
        public Nullable<int> ErrorEndLine
        {
            get { return __ErrorEndLine; }
            set { 
					__ErrorEndLine = value;
        }
        }
        [DataMember]
        public string ErrorTypeException
        {
            get { return __ErrorTypeException; }
            set { 
					__ErrorTypeException = value;
        }
        }
        [DataMember]
        public string ErrorFirstMessage
        {
            get { return __ErrorFirstMessage; }
            set { 
					__ErrorFirstMessage = value;
        }
        }
        [DataMember]
        public Nullable<int> ErrorOccurrences
        {
            get { return __ErrorOccurrences; }
            set { 
					__ErrorOccurrences = value;
        }
        }
        [DataMember]
        public string ErrorStartInstanceName
        {
            get { return __ErrorStartInstanceName; }
            set { 
					__ErrorStartInstanceName = value;
        }
        }
        [DataMember]
        public string ErrorEndInstanceName
        {
            get { return __ErrorEndInstanceName; }
            set { 
					__ErrorEndInstanceName = value;
        }
        }
        /// <summary>
        /// A Guid with no matching navigation in this class, so setting it touches nothing else.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> CommentOfIssue
        {
            get { return __CommentOfIssue; }
            set { 
					__CommentOfIssue = value;
        }
        }
        /// <summary>
        /// Stored as given with no bounds; the meaning of the numbers is not defined in this class.
        /// </summary>
        [DataMember]
        public Nullable<int> Priority
        {
            get { return __Priority; }
            set { 
					__Priority = value;
        }
        }
        /// <summary>
        /// Keeps ReusableRepositoryCode in step: null clears it, and a differing id replaces a
        /// loaded value with a stub holding only that id.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidReusable_RepositoryCode
        {
            get { return __GuidReusable_RepositoryCode; }
            set {
                    __GuidReusable_RepositoryCode = value;
                    if (value == null)
                    {
                        __ReusableRepositoryCode = null;
                    }
                    else {
                        if (__ReusableRepositoryCode != null && __ReusableRepositoryCode.GuidReusableCatalogValue != value.Value)
                        {
                            __ReusableRepositoryCode = new secReusableCatalogValue()
                            {
                                GuidReusableCatalogValue = value.Value
                            };
        }
        }
        }
        }
        [DataMember]
        public Nullable<int> RepoRevisionNum
        {
            get { return __RepoRevisionNum; }
            set { 
					__RepoRevisionNum = value;
        }
        }
        [DataMember]
        public string RepoID
        {
            get { return __RepoID; }
            set { 
					__RepoID = value;
        }
        }
        [DataMember]
        public Nullable<int> Bytes
        {
            get { return __Bytes; }
            set { 
					__Bytes = value;
        }
        }
        /// <summary>
        /// Decimal rather than double, so the hour or time amounts keep exact decimal fractions;
        /// nothing here relates TimeEstimated to TimeReal.
        /// </summary>
        [DataMember]
        public Nullable<decimal> TimeEstimated
        {
            get { return __TimeEstimated; }
            set { 
					__TimeEstimated = value;
        }
        }
        [DataMember]
        public Nullable<decimal> TimeReal
        {
            get { return __TimeReal; }
            set { 
					__TimeReal = value;
        }
        }
        [DataMember]
        public Nullable<bool> ProduceCost
        {
            get { return __ProduceCost; }
            set { 
					__ProduceCost = value;
        }
        }
        /// <summary>
        /// Null clears secCompany, and a loaded company with another GuidCompany becomes a bare
        /// secCompany with the new id.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidCompanyOwner
        {
            get { return __GuidCompanyOwner; }
            set {
                    __GuidCompanyOwner = value;
                    if (value == null)
                    {
                        __secCompany = null;
                    }
                    else {
                        if (__secCompany != null && __secCompany.GuidCompany != value.Value)
                        {
                            __secCompany = new secCompany()
                            {
                                GuidCompany = value.Value
                            };
        }
        }
        }
        }
        /// <summary>
        /// Same rule for secUserAccepted; an unloaded navigation stays null when a non-null id is
        /// set.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidUserAcepted
        {
            get { return __GuidUserAcepted; }
            set {
                    __GuidUserAcepted = value;
                    if (value == null)
                    {
                        __secUserAccepted = null;
                    }
                    else {
                        if (__secUserAccepted != null && __secUserAccepted.GuidUser != value.Value)
                        {
                            __secUserAccepted = new secUser()
                            {
                                GuidUser = value.Value
                            };
        }
        }
        }
        }
        /// <summary>
        /// Unbounded int: values such as -5 or 500 are accepted as they are.
        /// </summary>
        [DataMember]
        public Nullable<int> Progress
        {
            get { return __Progress; }
            set { 
					__Progress = value;
        }
        }
        /// <summary>
        /// No check ties DateStarted to DateEnded, so an end before the start is stored as given.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> DateStarted
        {
            get { return __DateStarted; }
            set { 
					__DateStarted = value;
        }
        }
        [DataMember]
        public Nullable<System.DateTime> DateEnded
        {
            get { return __DateEnded; }
            set { 
					__DateEnded = value;
        }
        }
        #endregion

        /// <summary>
        /// Serialized as a DataMember but not stored in the table; it is listed in EntityInfo's
        /// RequiredProperties and defaults to 0, not null.
        /// </summary>
        [DataMember]
        [NotMapped]
        public int ComputedVotes { get; set; }
		
		[DataMember]
        [NotMapped]
        public int ComputedNumberVotes { get; set; }
		
        /// <summary>
        /// Neither a column nor a DataMember, so only code holding this same instance sees it.
        /// </summary>
        [NotMapped]
        public string TimeCustom { get; set; }

        #region Tracking Properties
        /// <summary>
        /// Not mapped and not a DataMember; a new instance starts at the enum's zero value.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Created empty by the parameterless constructor. No property setter in this class adds
        /// names to it, so it changes only when other code writes it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        /// <summary>
        /// The entity name matches the class name and the set name matches the table name in
        /// [Table].
        /// </summary>
        public static readonly string EntityName = "secIssue";
        public static readonly string EntitySetName = "secIssues";
        /// <summary>
        /// Property-name strings for code that refers to members by name. They are static readonly
        /// rather than const, so they cannot be used as attribute arguments or switch case labels.
        /// Key, the two timestamp properties, CreatedByUser, TrackingState and ModifiedProperties
        /// have no entry.
        /// </summary>
        public struct PropertyNames 
        {
            public static readonly string GuidIssue = "GuidIssue";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string Title = "Title";
            public static readonly string Description = "Description";
            public static readonly string GuidUserReported = "GuidUserReported";
            public static readonly string GuidUserAsigned = "GuidUserAsigned";
            public static readonly string GuidIssueType = "GuidIssueType";
            public static readonly string GuidIssueLevel = "GuidIssueLevel";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string Public = "Public";
            public static readonly string GuidIssueRelated = "GuidIssueRelated";
            public static readonly string GuidBusinessObject = "GuidBusinessObject";
            public static readonly string GuidStatus = "GuidStatus";
            public static readonly string Num = "Num";
            public static readonly string ErrorStartMethod = "ErrorStartMethod";
            public static readonly string ErrorStartFile = "ErrorStartFile";
            public static readonly string ErrorStartLine = "ErrorStartLine";
            public static readonly string ErrorEndMethod = "ErrorEndMethod";
            public static readonly string ErrorEndFile = "ErrorEndFile";
            public static readonly string ErrorEndLine = "ErrorEndLine";
            public static readonly string ErrorTypeException = "ErrorTypeException";
            public static readonly string ErrorFirstMessage = "ErrorFirstMessage";
            public static readonly string ErrorOccurrences = "ErrorOccurrences";
            public static readonly string ErrorStartInstanceName = "ErrorStartInstanceName";
            public static readonly string ErrorEndInstanceName = "ErrorEndInstanceName";
            public static readonly string CommentOfIssue = "CommentOfIssue";
            public static readonly string Priority = "Priority";
            public static readonly string GuidReusable_RepositoryCode = "GuidReusable_RepositoryCode";
            public static readonly string RepoRevisionNum = "RepoRevisionNum";
            public static readonly string RepoID = "RepoID";
            public static readonly string Bytes = "Bytes";
            public static readonly string TimeEstimated = "TimeEstimated";
            public static readonly string TimeReal = "TimeReal";
            public static readonly string ProduceCost = "ProduceCost";
            public static readonly string GuidCompanyOwner = "GuidCompanyOwner";
            /// <summary>
            /// Keeps the property's own spelling, so lookups by this string match the
            /// GuidUserAcepted member exactly.
            /// </summary>
            public static readonly string GuidUserAcepted = "GuidUserAcepted";
            public static readonly string Progress = "Progress";
            public static readonly string DateStarted = "DateStarted";
            public static readonly string DateEnded = "DateEnded";
            /// <summary>
            /// From here on the names are navigations, collections and computed properties rather
            /// than table columns; secIssues1 and secIssue1 differ only by the s.
            /// </summary>
            public static readonly string secBusinessObject = "secBusinessObject";
            public static readonly string secIssues1 = "secIssues1";
            public static readonly string secIssue1 = "secIssue1";
            public static readonly string secModule = "secModule";
            public static readonly string secReusableIssueLevel = "secReusableIssueLevel";
            public static readonly string secReusableIssueType = "secReusableIssueType";
            public static readonly string secReusableStatus = "secReusableStatus";
            public static readonly string secIssueVotes = "secIssueVotes";
            public static readonly string secIssueRelations = "secIssueRelations";
            public static readonly string secIssueRelations1 = "secIssueRelations1";
            public static readonly string secEventLogs = "secEventLogs";
            public static readonly string ReusableRepositoryCode = "ReusableRepositoryCode";
            public static readonly string secCompany = "secCompany";
            public static readonly string secUserAccepted = "secUserAccepted";
            /// <summary>
            /// Names of the non-persisted values, matching the two RequiredProperties entries in
            /// EntityInfo plus TimeCustom.
            /// </summary>
            public static readonly string ComputedVotes = "ComputedVotes";
            public static readonly string ComputedNumberVotes = "ComputedNumberVotes";
            public static readonly string TimeCustom = "TimeCustom";
        }
        #endregion
    }
}
