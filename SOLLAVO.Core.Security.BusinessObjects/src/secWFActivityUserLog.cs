using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

using System.Linq.Dynamic.Core.CustomTypeProviders;

using System.ComponentModel.DataAnnotations;

using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities.Metadata;


namespace SOLLAVO.Core.Security.BusinessObjects 
{
  /// <summary>
  /// There are no comments for WFActivityUserLog in the schema.
  /// </summary>
  [Serializable]
  [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
  [JsonObject(IsReference = true)]
  [DynamicLinqType]
  [Table("secWFActivityUserLog", Schema = "dbo")]
  [EntityInfo(PropertyKeyName = "GuidWFActivityUserLog", PropertyDefaultText = "Comments", RequiredProperties = "Decision,Waiting"
    , CompanyPropertyName = "GuidCompany"
    , CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
  public class secWFActivityUserLog : ITrackable, IMyEntity
  {
    /// <summary>
    /// Entity and set names are looked up by string elsewhere, so renaming either breaks those
    /// lookups even though the compiler will not complain.
    /// </summary>
    public static readonly string EntityName = "secWFActivityUserLog";
    public static readonly string EntitySetName = "secWFActivityUserLogs";
    
    /// <summary>
    /// These constants must match the property names exactly, because they are used as member names
    /// in dynamic queries and change tracking; a rename has to be made in both places.
    /// </summary>
    public struct PropertyNames
    {
      // primitive properties
      public static readonly string GuidWFActivityUserLog = "GuidWFActivityUserLog";
      public static readonly string CreatedDate = "CreatedDate";
      public static readonly string CreatedBy = "CreatedBy";
      public static readonly string UpdatedBy = "UpdatedBy";
      public static readonly string UpdatedDate = "UpdatedDate";
      public static readonly string GuidCompany = "GuidCompany";
      public static readonly string IsDeleted = "IsDeleted";
      public static readonly string GuidUser = "GuidUser";
      public static readonly string GuidStateBefore = "GuidStateBefore";
      public static readonly string Decision = "Decision";
      public static readonly string Comments = "Comments";
      public static readonly string GuidBusinessObject = "GuidBusinessObject";
      public static readonly string OrigId = "OrigId";
      public static readonly string GuidWFActivity = "GuidWFActivity";
      public static readonly string GuidStateAfter = "GuidStateAfter";
      public static readonly string GuidWFActivityUser = "GuidWFActivityUser";
      public static readonly string Waiting = "Waiting";
      public static readonly string Completed = "Completed";
      public static readonly string Bytes = "Bytes";
      
      // secBusinessObject {secBusinessObject}
      public static readonly string secBusinessObject = "secBusinessObject";
      // secUser {secUser}
      public static readonly string secUser = "secUser";
      // secWFActivity {secWFActivity}
      public static readonly string secWFActivity = "secWFActivity";
      // secWFActivityUser {secWFActivityUser}
      public static readonly string secWFActivityUser = "secWFActivityUser";
      // secState_Before_WFState {secWFState}
      public static readonly string secState_Before_WFState = "secState_Before_WFState";
      // secState_After_WFState {secWFState}
      public static readonly string secState_After_WFState = "secState_After_WFState";
    }
    
    /// <summary>
    /// The id and comments are assigned only when an id is given. Passing null leaves both fields
    /// at their defaults and silently ignores the comments argument.
    /// </summary>
    public secWFActivityUserLog(Nullable<System.Guid> guidWFActivityUserLog, string comments) : this()
    {
      if(guidWFActivityUserLog.HasValue) {
        GuidWFActivityUserLog = guidWFActivityUserLog.Value;
        Comments = comments;
      }
    }
    
    /// <summary>
    /// Assigning a linked object also copies its id into the backing field. Assigning null keeps
    /// the id.
    /// </summary>
    [DataMember]
    public virtual secBusinessObject secBusinessObject { 
    	get { return this.__secBusinessObject; }
      // The backing field is written directly rather than through GuidBusinessObject, because the
      // id setter would test the link against the new id and could replace the object just
      // assigned with a bare stub.
      set { 
        			this.__secBusinessObject = value; 
				if (value != null) {
          this.__GuidBusinessObject = value.GuidBusinessObject;
    			}
      }
    }
    
    [DataMember]
    public virtual secUser secUser { 
    	get { return this.__secUser; }
      set { 
        			this.__secUser = value; 
				if (value != null) {
          this.__GuidUser = value.GuidUser;
    			}
      }
    }
    
    [DataMember]
    public virtual secWFActivity secWFActivity { 
    	get { return this.__secWFActivity; }
      set { 
        			this.__secWFActivity = value; 
				if (value != null) {
          this.__GuidWFActivity = value.GuidWFActivity;
    			}
      }
    }
    
    [DataMember]
    public virtual secWFActivityUser secWFActivityUser { 
    	get { return this.__secWFActivityUser; }
      set { 
        			this.__secWFActivityUser = value; 
				if (value != null) {
          this.__GuidWFActivityUser = value.GuidWFActivityUser;
    			}
      }
    }
    
    /// <summary>
    /// Before and after states are both secWFState links. Each writes its own id field,
    /// GuidStateBefore or GuidStateAfter, from GuidWFState, so the two links stay independent.
    /// </summary>
    [DataMember]
    public virtual secWFState secState_Before_WFState { 
    	get { return this.__secState_Before_WFState; }
      set { 
        			this.__secState_Before_WFState = value; 
				if (value != null) {
          this.__GuidStateBefore = value.GuidWFState;
    			}
      }
    }
    
    [DataMember]
    public virtual secWFState secState_After_WFState { 
    	get { return this.__secState_After_WFState; }
      set { 
        			this.__secState_After_WFState = value; 
				if (value != null) {
          this.__GuidStateAfter = value.GuidWFState;
    			}
      }
    }
    
    // Primitive properties
    // -------------------------
    // no comments required in schema for this column.
    [DataMember]
    public System.Guid GuidWFActivityUserLog 
    { 
      get { return __GuidWFActivityUserLog; }
      set {__GuidWFActivityUserLog = value; } 
    }
    
    // There are no comments for CreatedDate in the schema.
    [DataMember]
    public System.DateTime? CreatedDate 
    { 
      get { return __CreatedDate; }
      set {__CreatedDate = value; } 
    }
    
    // There are no comments for CreatedBy in the schema.
    [DataMember]
    public System.Guid? CreatedBy 
    { 
      get { return __CreatedBy; }
      set {__CreatedBy = value; } 
    }
    
    // There are no comments for UpdatedBy in the schema.
    [DataMember]
    public System.Guid? UpdatedBy 
    { 
      get { return __UpdatedBy; }
      set {__UpdatedBy = value; } 
    }
    
    // There are no comments for UpdatedDate in the schema.
    [DataMember]
    public System.DateTime? UpdatedDate 
    { 
      get { return __UpdatedDate; }
      set {__UpdatedDate = value; } 
    }
    
    // There are no comments for GuidCompany in the schema.
    [DataMember]
    public System.Guid? GuidCompany 
    { 
      get { return __GuidCompany; }
      set {__GuidCompany = value; } 
    }
    
    // There are no comments for IsDeleted in the schema.
    [DataMember]
    public System.Boolean? IsDeleted 
    { 
      get { return __IsDeleted; }
      set {__IsDeleted = value; } 
    }
    
    // There are no comments for GuidUser in the schema.
		[DataMember]
		public System.Guid? GuidUser
		{
			get { return __GuidUser; }
			set
			{
				__GuidUser = value;
				// Clearing the id also drops the linked user, so a null id never leaves a stale
				// object behind.
				if (value == null) {
					__secUser = null;
				} else {
					// A loaded user whose id differs is replaced by a stub holding only the new
					// id, so its other fields are empty. If no user was loaded, none is created
					// and the link stays null.
					if (__secUser != null && __secUser.GuidUser != value.Value) {
							__secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser {GuidUser = value.Value};
					}
				}
			}
    }
    
    // There are no comments for GuidStateBefore in the schema.
		[DataMember]
		public System.Guid? GuidStateBefore
		{
			get { return __GuidStateBefore; }
			set
			{
				__GuidStateBefore = value;
				if (value == null) {
					__secState_Before_WFState = null;
				} else {
					// The same rule applies to the before-state link: a mismatched id swaps in a
					// stub with only GuidWFState set, and a matching id keeps the loaded object
					// unchanged.
					if (__secState_Before_WFState != null && __secState_Before_WFState.GuidWFState != value.Value) {
							__secState_Before_WFState = new SOLLAVO.Core.Security.BusinessObjects.secWFState {GuidWFState = value.Value};
					}
				}
			}
    }
    
    // There are no comments for Decision in the schema.
    [DataMember]
    public System.Boolean Decision 
    { 
      get { return __Decision; }
      set {__Decision = value; } 
    }
    
    // There are no comments for Comments in the schema.
    [DataMember]
    public System.String Comments 
    { 
      get { return __Comments; }
      set {__Comments = value; } 
    }
    
    // There are no comments for GuidBusinessObject in the schema.
		[DataMember]
		public System.Guid? GuidBusinessObject
		{
			get { return __GuidBusinessObject; }
			set
			{
				__GuidBusinessObject = value;
				if (value == null) {
					__secBusinessObject = null;
				} else {
					// A mismatched id replaces the loaded business object with a stub. An equal id
					// keeps it, so setting the same id twice does not discard loaded data.
					if (__secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value.Value) {
							__secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject {GuidBusinessObject = value.Value};
					}
				}
			}
    }
    
    // There are no comments for OrigId in the schema.
    [DataMember]
    public System.Guid? OrigId 
    { 
      get { return __OrigId; }
      set {__OrigId = value; } 
    }
    
    // There are no comments for GuidWFActivity in the schema.
		[DataMember]
		public System.Guid? GuidWFActivity
		{
			get { return __GuidWFActivity; }
			set
			{
				__GuidWFActivity = value;
				if (value == null) {
					__secWFActivity = null;
				} else {
					if (__secWFActivity != null && __secWFActivity.GuidWFActivity != value.Value) {
							__secWFActivity = new SOLLAVO.Core.Security.BusinessObjects.secWFActivity {GuidWFActivity = value.Value};
					}
				}
			}
    }
    
    // There are no comments for GuidStateAfter in the schema.
		[DataMember]
		public System.Guid? GuidStateAfter
		{
			get { return __GuidStateAfter; }
			set
			{
				__GuidStateAfter = value;
				if (value == null) {
					__secState_After_WFState = null;
				} else {
					if (__secState_After_WFState != null && __secState_After_WFState.GuidWFState != value.Value) {
							__secState_After_WFState = new SOLLAVO.Core.Security.BusinessObjects.secWFState {GuidWFState = value.Value};
					}
				}
			}
    }
    
    // There are no comments for GuidWFActivityUser in the schema.
		[DataMember]
		public System.Guid? GuidWFActivityUser
		{
			get { return __GuidWFActivityUser; }
			set
			{
				__GuidWFActivityUser = value;
				if (value == null) {
					__secWFActivityUser = null;
				} else {
					if (__secWFActivityUser != null && __secWFActivityUser.GuidWFActivityUser != value.Value) {
							__secWFActivityUser = new SOLLAVO.Core.Security.BusinessObjects.secWFActivityUser {GuidWFActivityUser = value.Value};
					}
				}
			}
    }
    
    // There are no comments for Waiting in the schema.
    [DataMember]
    public System.Boolean Waiting 
    { 
      get { return __Waiting; }
      set {__Waiting = value; } 
    }
    
    // There are no comments for Completed in the schema.
    [DataMember]
    public System.Boolean? Completed 
    { 
      get { return __Completed; }
      set {__Completed = value; } 
    }
    
    // There are no comments for Bytes in the schema.
    [DataMember]
    public System.Int32? Bytes 
    { 
      get { return __Bytes; }
      set {__Bytes = value; } 
    }
    
    // Reference properties
    private secBusinessObject __secBusinessObject;
    
    private secUser __secUser;
    
    private secWFActivity __secWFActivity;
    
    private secWFActivityUser __secWFActivityUser;
    
    private secWFState __secState_Before_WFState;
    
    private secWFState __secState_After_WFState;
    
    private System.Guid __GuidWFActivityUserLog;
    private System.DateTime? __CreatedDate;
    private System.Guid? __CreatedBy;
    private System.Guid? __UpdatedBy;
    private System.DateTime? __UpdatedDate;
    private System.Guid? __GuidCompany;
    private System.Boolean? __IsDeleted;
    private System.Guid? __GuidUser;
    private System.Guid? __GuidStateBefore;
    private System.Boolean __Decision;
    private System.String __Comments;
    private System.Guid? __GuidBusinessObject;
    private System.Guid? __OrigId;
    private System.Guid? __GuidWFActivity;
    private System.Guid? __GuidStateAfter;
    private System.Guid? __GuidWFActivityUser;
    private System.Boolean __Waiting;
    private System.Boolean? __Completed;
    private System.Int32? __Bytes;
    
    [NotMapped]
    // Return property value
    public string Key 
    {
      get
      {
              StringBuilder sbKey = new StringBuilder();
              // The key is the primary id in the default Guid format, for example
              // "0f8fa1b2-0000-0000-0000-000000000001"; the setter must be able to parse this text
              // back.
              sbKey.Append(GuidWFActivityUserLog.ToString());return sbKey.ToString();
      }
      set
      {
        // Guid.Parse throws on null or malformed text, and an all-zero key is accepted without any
        // check.
        this.GuidWFActivityUserLog = System.Guid.Parse(value);
      }
    }
    
    
    // There are no comments for _UpdatedDateTS in the schema.
    [NotMapped]
    // Return property value
    public System.Nullable<System.Double> _UpdatedDateTS
    {
      get
      {
      // A null date yields null rather than zero, so a missing timestamp cannot be mistaken for
      // the 1970 epoch.
      if(UpdatedDate.HasValue) 
      	{
      		// Seconds since 1970-01-01 UTC, with a fraction. For example, 2000-01-01 00:00 gives
      		// 946684800. Subtracting DateTime values ignores Kind, so a local or unspecified date
      		// is treated as if it were UTC.
      		return (UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
      	}
      	else
      	{
      		return null;
      	}
      }
    }
    
    
    // There are no comments for _CreatedDateTS in the schema.
    [NotMapped]
    // Return property value
    public System.Nullable<System.Double> _CreatedDateTS
    {
      get
      {
      if(CreatedDate.HasValue) 
      	{
      		return (CreatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
      	}
      	else
      	{
      		return null;
      	}
      }
    }
    
    
    // There are no comments for CreatedUser in the schema.
    [NotMapped]
    // Return property value
    public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser 
    { 
    get;set;
    }
    
    public override string ToString() {
      // Comments serves as the display text, matching PropertyDefaultText in EntityInfo. Null
      // gives an empty string rather than throwing.
      if(Comments != null) return Comments.ToString();
      else return string.Empty;
    }
    
    [NotMapped]
    public TrackingState TrackingState { get; set; }    
    
    [NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }
    
    /// <summary>
    /// ModifiedProperties starts empty and non-null, so tracking code can add names without a null
    /// check.
    /// </summary>
    public secWFActivityUserLog()
    {
      this.ModifiedProperties = new List<string>();
      
    }
   
    // This is the end
  }
}
