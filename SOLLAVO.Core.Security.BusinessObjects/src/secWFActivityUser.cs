/*
 * Represents one row of the secWFActivityUsers table: a record tied to a workflow activity that
 * can carry a user key, an ordering number and a business-object property key, plus audit and
 * soft-delete fields. Each of the three foreign keys is paired with a navigation object, and the
 * two are kept in step from both sides. Assigning the object copies its key. Assigning the key
 * clears the object on null, or swaps in a key-only stub when a loaded object no longer matches.
 * The constructors prepare the change-tracking list and the log collection, and computed members
 * expose the key as text and the audit dates as Unix seconds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// EntityInfo names, by string, which properties serve as key, display text, company, audit
    /// fields and delete flag, so renaming any of them means changing these strings too.
    /// IsReference on the JSON and data-contract attributes makes a repeated object serialize once
    /// and be referred to afterwards, which lets graphs with back-references between this entity
    /// and its related objects be written.
    /// </summary>
    [Serializable]
    [EntityInfo(
        PropertyKeyName = "GuidWFActivityUser", PropertyDefaultText = "Title",
        CompanyPropertyName = "GuidCompany",
        CreatedByPropertyName = "CreatedBy",
        UpdatedByPropertyName = "UpdatedBy",
        CreatedDatePropertyName = "CreatedDate",
        UpdatedDatePropertyName = "UpdatedDate",
        DeletedPropertyName = "IsDeleted"
        )]
    [Table("secWFActivityUsers", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secWFActivityUser : ITrackable, IMyEntity
    {
        /// <summary>
        /// Backing fields for the navigation objects, written both by their own properties and by
        /// the setters of GuidUser, GuidWFActivity and GuidBizObjPropertyUsers.
        /// </summary>
        private secUser __secUser;
        private secWFActivity __secWFActivity;
        private secBizObjProperty __secBizObjProperty;

        private System.Guid __GuidWFActivityUser;
        private System.Nullable<System.DateTime> __CreatedDate;
        private System.Nullable<System.Guid> __CreatedBy;
        private System.Nullable<System.Guid> __UpdatedBy;
        private System.Nullable<System.DateTime> __UpdatedDate;
        private System.Nullable<System.Guid> __GuidCompany;
        private System.Nullable<System.Boolean> __IsDeleted;
        private System.Nullable<System.Guid> __GuidUser;
        private System.Nullable<System.Guid> __GuidWFActivity;
        private System.Nullable<Int32> __OrderDecision;
        private System.Nullable<System.Boolean> __GetUsersFromBizObj;
        private System.Nullable<System.Guid> __GuidBizObjPropertyUsers;
        private System.String __Title;
        private System.Nullable<Int32> __Bytes;


        /// <summary>
        /// Each string equals the name of a member of this class, navigation members included, so a
        /// renamed property needs its string changed here as well.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly System.String GuidWFActivityUser = "GuidWFActivityUser";
            public static readonly System.String CreatedDate = "CreatedDate";
            public static readonly System.String CreatedBy = "CreatedBy";
            public static readonly System.String UpdatedBy = "UpdatedBy";
            public static readonly System.String UpdatedDate = "UpdatedDate";
            public static readonly System.String GuidCompany = "GuidCompany";
            public static readonly System.String IsDeleted = "IsDeleted";
            public static readonly System.String GuidUser = "GuidUser";
            public static readonly System.String GuidWFActivity = "GuidWFActivity";
            public static readonly System.String OrderDecision = "OrderDecision";
            public static readonly System.String GetUsersFromBizObj = "GetUsersFromBizObj";
            public static readonly System.String GuidBizObjPropertyUsers = "GuidBizObjPropertyUsers";
            public static readonly System.String Title = "Title";
            public static readonly System.String Bytes = "Bytes";
            public static readonly System.String secUser = "secUser";
            public static readonly System.String secWFActivity = "secWFActivity";
            public static readonly System.String secWFActivityUserLogs = "secWFActivityUserLogs";
            public static readonly System.String secBizObjProperty = "secBizObjProperty";
        }

        /// <summary>
        /// The key and title are stored only when a key is given; this constructor chains to the
        /// parameterless one, which creates the log collection and the tracking list.
        /// </summary>
        public secWFActivityUser(Nullable <System.Guid> guidWFActivityUser, System.String title) : this()
        {
            // With a null key the title argument is discarded too: new secWFActivityUser(null,
            // "A") keeps an empty Guid and a null Title, so ToString returns an empty string.
            if (guidWFActivityUser.HasValue)
            {
                GuidWFActivityUser = guidWFActivityUser.Value;
                Title = title;
            }
        }
        /// <summary>
        /// Text form of the primary key, the Guid in its default hyphenated 36-character format; it
        /// is not mapped to a column.
        /// </summary>
        [NotMapped]
        public System.String Key
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(this.GuidWFActivityUser.ToString());
                return sb.ToString();
            }
            set
            {
                // Text that is not a valid Guid makes Guid.Parse throw before the key is assigned,
                // so the old key stays.
                this.GuidWFActivityUser = System.Guid.Parse(value);
            }
        }
        /// <summary>
        /// Seconds since the Unix epoch for UpdatedDate, or null when no date is set; for example
        /// 2000-01-01 00:00 gives 946684800. DateTime subtraction ignores Kind, so the stored value
        /// is measured as if it were UTC whatever its Kind.
        /// </summary>
        [NotMapped]
        public Nullable<double> _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate.HasValue)
                    return (UpdatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
                else
                    return null;
            }
        }

        /// <summary>
        /// Same conversion applied to CreatedDate; 1970-01-01 00:01:30 gives 90.
        /// </summary>
        [NotMapped]
        public Nullable<double> _CreatedDateTS
        {
            get
            {
                if (CreatedDate.HasValue)
                    return (CreatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
                else
                    return null;
            }
        }

        /// <summary>
        /// Neither mapped to a column nor marked as a DataMember, so it lives only on the in-memory
        /// object.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Falls back to an empty string, so showing the entity as text never yields null.
        /// </summary>
        public override System.String ToString()
        {
            if (this.Title != null)
                return this.Title.ToString();
            else
                return string.Empty;
        }
        
        // class ctor
        public secWFActivityUser()
        {
            // This constructor, which the other chains to, starts the tracking list and the log
            // collection as empty instead of null.
            ModifiedProperties = new List<String>();
            this.secWFActivityUserLogs = new HashSet<secWFActivityUserLog>();
        }
    	
    		
    	/// <summary>
    	/// EntitySetName matches the table name given in the Table attribute.
    	/// </summary>
    	public static readonly System.String EntityName = "secWFActivityUser";
    	public static readonly System.String EntitySetName = "secWFActivityUsers";
    	
    		
    	// Navigation property
    	
    		
    	public virtual ICollection<secWFActivityUserLog> secWFActivityUserLogs { get; set; }
    		
    	// Navigation property
    	
    	[DataMember]
    	public virtual secUser secUser 
    	{ 
    		get { return __secUser; } 
    		set 
    		{ 
    			// Assigning the user always writes GuidUser from it, and null keeps the key; the
    			// setter for the key does the reverse, so either side can be set first.
    			__secUser = value; 			
    			if (value != null)
    			{
    				 __GuidUser = value.GuidUser; 			
    			}
    		} 
    	}
    		
    	// Navigation property
    	
    	[DataMember]
    	public virtual secWFActivity secWFActivity 
    	{ 
    		get { return __secWFActivity; } 
    		set 
    		{ 
    			// As with secUser, assigning an activity copies its GuidWFActivity into the key,
    			// and null leaves the key unchanged.
    			__secWFActivity = value; 			
    			if (value != null)
    			{
    				 __GuidWFActivity = value.GuidWFActivity; 			
    			}
    		} 
    	}
    		
    	// Navigation property
    	
    	[DataMember]
    	public virtual secBizObjProperty secBizObjProperty 
    	{ 
    		get { return __secBizObjProperty; } 
    		set 
    		{ 
    			// This navigation object backs GuidBizObjPropertyUsers, so assigning it rewrites
    			// that key, and null keeps it.
    			__secBizObjProperty = value; 			
    			if (value != null)
    			{
    				 __GuidBizObjPropertyUsers = value.GuidBizObjProperty; 			
    			}
    		} 
    	}
    	
    	/// <summary>
    	/// Primary key; it is Guid.Empty until assigned here, through Key, or through the
    	/// two-argument constructor.
    	/// </summary>
    	[DataMember]
    	public System.Guid GuidWFActivityUser
    	{
    		get
    		{
    			return __GuidWFActivityUser;
    		}
    		set
    		{
    			__GuidWFActivityUser = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<System.DateTime> CreatedDate
    	{
    		get
    		{
    			return __CreatedDate;
    		}
    		set
    		{
    			__CreatedDate = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<System.Guid> CreatedBy
    	{
    		get
    		{
    			return __CreatedBy;
    		}
    		set
    		{
    			__CreatedBy = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<System.Guid> UpdatedBy
    	{
    		get
    		{
    			return __UpdatedBy;
    		}
    		set
    		{
    			__UpdatedBy = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<System.DateTime> UpdatedDate
    	{
    		get
    		{
    			return __UpdatedDate;
    		}
    		set
    		{
    			__UpdatedDate = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<System.Guid> GuidCompany
    	{
    		get
    		{
    			return __GuidCompany;
    		}
    		set
    		{
    			__GuidCompany = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<System.Boolean> IsDeleted
    	{
    		get
    		{
    			return __IsDeleted;
    		}
    		set
    		{
    			__IsDeleted = value;
    		}
    	}
    	// Foreign key
    	
    	[DataMember]
    	public System.Nullable<System.Guid> GuidUser
    	{
    		get
    		{
    			return __GuidUser;
    		}
    		set
    		{
    			__GuidUser = value;
    			// Clearing the key drops the loaded user, so the object never points at a user the
    			// key no longer names.
    			if (!value.HasValue)
    			{
    				__secUser = null;
    			}
    			else
    			{
    				// A loaded user with another key is replaced by a stub holding only the new
    				// key; an equal key, or no loaded user, leaves the navigation as it is. For
    				// example, with secUser holding key A, setting B installs a fresh secUser with
    				// GuidUser B and no other data, while setting A again keeps the original
    				// object.
    				if (__secUser != null && __secUser.GuidUser != value.Value)
    				{
    					__secUser = new secUser { GuidUser = value.Value };
    				}
    			}
    		}
    	}
    	// Foreign key
    	
    	[DataMember]
    	public System.Nullable<System.Guid> GuidWFActivity
    	{
    		get
    		{
    			return __GuidWFActivity;
    		}
    		set
    		{
    			__GuidWFActivity = value;
    			// Same rule as GuidUser: null clears secWFActivity, and a key that differs from
    			// the loaded activity's swaps in a stub carrying only that key.
    			if (!value.HasValue)
    			{
    				__secWFActivity = null;
    			}
    			else
    			{
    				if (__secWFActivity != null && __secWFActivity.GuidWFActivity != value.Value)
    				{
    					__secWFActivity = new secWFActivity { GuidWFActivity = value.Value };
    				}
    			}
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<Int32> OrderDecision
    	{
    		get
    		{
    			return __OrderDecision;
    		}
    		set
    		{
    			__OrderDecision = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<System.Boolean> GetUsersFromBizObj
    	{
    		get
    		{
    			return __GetUsersFromBizObj;
    		}
    		set
    		{
    			__GetUsersFromBizObj = value;
    		}
    	}
    	// Foreign key
    	
    	[DataMember]
    	public System.Nullable<System.Guid> GuidBizObjPropertyUsers
    	{
    		get
    		{
    			return __GuidBizObjPropertyUsers;
    		}
    		set
    		{
    			__GuidBizObjPropertyUsers = value;
    			if (!value.HasValue)
    			{
    				__secBizObjProperty = null;
    			}
    			else
    			{
    				// Same rule again, with the stub built as a secBizObjProperty whose
    				// GuidBizObjProperty is the new value, since this key is named differently
    				// from the property it points to.
    				if (__secBizObjProperty != null && __secBizObjProperty.GuidBizObjProperty != value.Value)
    				{
    					__secBizObjProperty = new secBizObjProperty { GuidBizObjProperty = value.Value };
    				}
    			}
    		}
    	}
    	
    	[DataMember]
    	public System.String Title
    	{
    		get
    		{
    			return __Title;
    		}
    		set
    		{
    			__Title = value;
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<Int32> Bytes
    	{
    		get
    		{
    			return __Bytes;
    		}
    		set
    		{
    			__Bytes = value;
    		}
    	}


        #region ITrackable

        /// <summary>
        /// Not mapped to a column; it holds the change state exposed through ITrackable and starts
        /// at the enum's default value.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Not mapped; the constructor sets it to an empty list, so names can be added on a new
        /// object without a null check.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion ITrackable
        						
    }    
}
