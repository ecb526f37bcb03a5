/*
 * Represents one row of the secWFStates table: a workflow state with a title, an order, colour
 * class names, a state key and a value string, plus audit and soft-delete fields. It holds three
 * foreign keys, GuidWorkFlow, GuidPropertySetTrue and GuidPropertySetFalse, each paired with a
 * navigation object and kept in step from both sides. Setting an object copies its key. Setting a
 * key clears the object on null, or replaces a loaded object that no longer matches with a
 * key-only stub. Six collections list related activities, processes and activity-user logs, and
 * the constructors create them empty together with the change-tracking list.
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
    /// Unlike secWFActivityUser, this entity names no company property and lists Title as required.
    /// As there, the attribute strings must follow any rename of the properties they name.
    /// </summary>
    [Serializable]
    [EntityInfo(
        PropertyKeyName = "GuidWFState", PropertyDefaultText = "Title",
		RequiredProperties = "Title",
        CreatedByPropertyName = "CreatedBy",
        UpdatedByPropertyName = "UpdatedBy",
        CreatedDatePropertyName = "CreatedDate",
        UpdatedDatePropertyName = "UpdatedDate",
        DeletedPropertyName = "IsDeleted"
        )]
    [Table("secWFStates", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secWFState : ITrackable, IMyEntity
    {
        /// <summary>
        /// Two of the three navigation fields share the type secBizObjProperty: one belongs to
        /// GuidPropertySetTrue and the other to GuidPropertySetFalse. The key setters may null or
        /// replace either of them.
        /// </summary>
        private secWFProcess __secWFProcess;
        private secBizObjProperty __secBizObjProperty;
        private secBizObjProperty __secBizObjPropertySetFalse;

        private System.Guid __GuidWFState;
        private System.String __Title;
        private System.Nullable<System.DateTime> __CreatedDate;
        private System.Nullable<System.Guid> __CreatedBy;
        private System.Nullable<System.Guid> __UpdatedBy;
        private System.Nullable<System.DateTime> __UpdatedDate;
        private System.Nullable<System.Boolean> __IsDeleted;
        private System.Nullable<System.Guid> __GuidWorkFlow;
        private System.Nullable<Int32> __StateOrder;
        private System.String __ColorClassName;
        private System.String __SetPropertyValue;
        private System.String __StateKey;
        private System.Nullable<System.Guid> __GuidPropertySetTrue;
        private System.String __ColorClassNameRow;
        private System.Nullable<System.Guid> __GuidPropertySetFalse;
        private System.Nullable<Int32> __Bytes;


        /// <summary>
        /// Every string equals the name of a member of this class, including the six collections
        /// and three navigation objects.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly System.String GuidWFState = "GuidWFState";
            public static readonly System.String Title = "Title";
            public static readonly System.String CreatedDate = "CreatedDate";
            public static readonly System.String CreatedBy = "CreatedBy";
            public static readonly System.String UpdatedBy = "UpdatedBy";
            public static readonly System.String UpdatedDate = "UpdatedDate";
            public static readonly System.String IsDeleted = "IsDeleted";
            public static readonly System.String GuidWorkFlow = "GuidWorkFlow";
            public static readonly System.String StateOrder = "StateOrder";
            public static readonly System.String ColorClassName = "ColorClassName";
            public static readonly System.String SetPropertyValue = "SetPropertyValue";
            public static readonly System.String StateKey = "StateKey";
            public static readonly System.String GuidPropertySetTrue = "GuidPropertySetTrue";
            public static readonly System.String ColorClassNameRow = "ColorClassNameRow";
            public static readonly System.String GuidPropertySetFalse = "GuidPropertySetFalse";
            public static readonly System.String Bytes = "Bytes";
            public static readonly System.String secDecisionNO_WFActivities = "secDecisionNO_WFActivities";
            public static readonly System.String secDecisionYES_WFActivities = "secDecisionYES_WFActivities";
            public static readonly System.String secFromState_WFActivities = "secFromState_WFActivities";
            public static readonly System.String secWFProcesses = "secWFProcesses";
            public static readonly System.String secWFProcess = "secWFProcess";
            public static readonly System.String secWFActivityUserLogs = "secWFActivityUserLogs";
            public static readonly System.String secWFActivityUserLogs1 = "secWFActivityUserLogs1";
            public static readonly System.String secBizObjProperty = "secBizObjProperty";
            public static readonly System.String secBizObjPropertySetFalse = "secBizObjPropertySetFalse";
        }

        /// <summary>
        /// The key and title are set only when a key is given; with null the object keeps an empty
        /// Guid and a null title, and the navigation collections are created, as with
        /// the parameterless constructor.
        /// </summary>
        public secWFState(Nullable <System.Guid> guidWFState, System.String title) : this()
        {
            // A null key discards the title as well: new secWFState(null, "Open") leaves Title
            // null even though RequiredProperties lists it.
            if (guidWFState.HasValue)
            {
                GuidWFState = guidWFState.Value;
                Title = title;
            }
        }
        /// <summary>
        /// The primary key as text in the default hyphenated Guid format. Setting it with text that
        /// is not a Guid makes Guid.Parse throw before the key changes.
        /// </summary>
        [NotMapped]
        public System.String Key
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(this.GuidWFState.ToString());
                return sb.ToString();
            }
            set
            {
                this.GuidWFState = System.Guid.Parse(value);
            }
        }
        /// <summary>
        /// Unix seconds for UpdatedDate, or null when unset; 1970-01-02 00:00 gives 86400. The
        /// subtraction ignores DateTimeKind, so a local time is counted as if it were UTC.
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
        /// Same conversion for CreatedDate; 2000-01-01 00:00 gives 946684800.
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
        /// Kept in memory only, since it is neither mapped to a column nor a DataMember.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Returns the title or an empty string, never null.
        /// </summary>
        public override System.String ToString()
        {
            if (this.Title != null)
                return this.Title.ToString();
            else
                return string.Empty;
        }
        
        // class ctor
        public secWFState()
        {
            // Creating all six collections here means code can add to them on a new, unsaved state
            // without null checks; the two-argument constructor runs this first.
            ModifiedProperties = new List<String>();
            this.secDecisionNO_WFActivities = new HashSet<secWFActivity>();
            this.secDecisionYES_WFActivities = new HashSet<secWFActivity>();
            this.secFromState_WFActivities = new HashSet<secWFActivity>();
            this.secWFProcesses = new HashSet<secWFProcess>();
            this.secWFActivityUserLogs = new HashSet<secWFActivityUserLog>();
            this.secWFActivityUserLogs1 = new HashSet<secWFActivityUserLog>();
        }
    	
    		
    	/// <summary>
    	/// EntitySetName matches the table name in the Table attribute.
    	/// </summary>
    	public static readonly System.String EntityName = "secWFState";
    	public static readonly System.String EntitySetName = "secWFStates";
    	
    		
    	// Navigation property
    	
    		
    	public virtual ICollection<secWFActivity> secDecisionNO_WFActivities { get; set; }
    		
    	/// <summary>
    	/// Three collections of the same activity type, one per separate relationship, taken by
    	/// their names as they stand; each starts empty from the constructor.
    	/// </summary>
    	public virtual ICollection<secWFActivity> secDecisionYES_WFActivities { get; set; }
    		
    	public virtual ICollection<secWFActivity> secFromState_WFActivities { get; set; }
    		
    	public virtual ICollection<secWFProcess> secWFProcesses { get; set; }
    		
    	// Navigation property
    	
    	[DataMember]
    	public virtual secWFProcess secWFProcess 
    	{ 
    		get { return __secWFProcess; } 
    		set 
    		{ 
    			// Setting the navigation object always rewrites GuidWorkFlow from it, and
    			// assigning null keeps the key.
    			__secWFProcess = value; 			
    			if (value != null)
    			{
    				 __GuidWorkFlow = value.GuidProcess; 			
    			}
    		} 
    	}
    	
    		
    	/// <summary>
    	/// Two log collections of the same type for two separate relationships, both created empty
    	/// by the constructor.
    	/// </summary>
    	public virtual ICollection<secWFActivityUserLog> secWFActivityUserLogs { get; set; }
    		
    	public virtual ICollection<secWFActivityUserLog> secWFActivityUserLogs1 { get; set; }
    		
    	// Navigation property
    	
    	[DataMember]
    	public virtual secBizObjProperty secBizObjProperty 
    	{ 
    		get { return __secBizObjProperty; } 
    		set 
    		{ 
    			// Despite its name, this navigation object backs GuidPropertySetTrue. Assigning it
    			// copies its GuidBizObjProperty into that key, and null keeps the key.
    			__secBizObjProperty = value; 			
    			if (value != null)
    			{
    				 __GuidPropertySetTrue = value.GuidBizObjProperty; 			
    			}
    		} 
    	}
    		
    	// Navigation property
    	
    	[DataMember]
    	public virtual secBizObjProperty secBizObjPropertySetFalse 
    	{ 
    		get { return __secBizObjPropertySetFalse; } 
    		set 
    		{ 
    			// Assigning this object rewrites GuidPropertySetFalse from its GuidBizObjProperty,
    			// and null keeps the key.
    			__secBizObjPropertySetFalse = value; 			
    			if (value != null)
    			{
    				 __GuidPropertySetFalse = value.GuidBizObjProperty; 			
    			}
    		} 
    	}
    	
    	/// <summary>
    	/// Primary key; it is Guid.Empty until set directly, through Key, or through the
    	/// two-argument constructor.
    	/// </summary>
    	[DataMember]
    	public System.Guid GuidWFState
    	{
    		get
    		{
    			return __GuidWFState;
    		}
    		set
    		{
    			__GuidWFState = value;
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
    	public System.Nullable<System.Guid> GuidWorkFlow
    	{
    		get
    		{
    			return __GuidWorkFlow;
    		}
    		set
    		{
    			__GuidWorkFlow = value;
    			// Null clears the loaded process, so navigation and key agree.
    			if (!value.HasValue)
    			{
    				__secWFProcess = null;
    			}
    			else
    			{
    				// The process's key is GuidProcess, not GuidWorkFlow. A loaded process whose
    				// GuidProcess differs is swapped for a stub holding only the new value, while
    				// an equal value or no loaded process leaves things as they are. For example,
    				// with process P1 loaded, setting GuidWorkFlow to P2 builds a new secWFProcess
    				// with GuidProcess P2, and setting P1 again keeps the original.
    				if (__secWFProcess != null && __secWFProcess.GuidProcess != value.Value)
    				{
    					__secWFProcess = new secWFProcess { GuidProcess = value.Value };
    				}
    			}
    		}
    	}
    	
    	[DataMember]
    	public System.Nullable<Int32> StateOrder
    	{
    		get
    		{
    			return __StateOrder;
    		}
    		set
    		{
    			__StateOrder = value;
    		}
    	}
    	
    	[DataMember]
    	public System.String ColorClassName
    	{
    		get
    		{
    			return __ColorClassName;
    		}
    		set
    		{
    			__ColorClassName = value;
    		}
    	}
    	
    	[DataMember]
    	public System.String SetPropertyValue
    	{
    		get
    		{
    			return __SetPropertyValue;
    		}
    		set
    		{
    			__SetPropertyValue = value;
    		}
    	}
    	
    	[DataMember]
    	public System.String StateKey
    	{
    		get
    		{
    			return __StateKey;
    		}
    		set
    		{
    			__StateKey = value;
    		}
    	}
    	// Foreign key
    	
    	[DataMember]
    	public System.Nullable<System.Guid> GuidPropertySetTrue
    	{
    		get
    		{
    			return __GuidPropertySetTrue;
    		}
    		set
    		{
    			__GuidPropertySetTrue = value;
    			// Null clears secBizObjProperty, the navigation paired with this key.
    			if (!value.HasValue)
    			{
    				__secBizObjProperty = null;
    			}
    			else
    			{
    				// A loaded property with a different GuidBizObjProperty is replaced by a
    				// key-only stub; secBizObjPropertySetFalse is untouched by this setter.
    				if (__secBizObjProperty != null && __secBizObjProperty.GuidBizObjProperty != value.Value)
    				{
    					__secBizObjProperty = new secBizObjProperty { GuidBizObjProperty = value.Value };
    				}
    			}
    		}
    	}
    	
    	[DataMember]
    	public System.String ColorClassNameRow
    	{
    		get
    		{
    			return __ColorClassNameRow;
    		}
    		set
    		{
    			__ColorClassNameRow = value;
    		}
    	}
    	// Foreign key
    	
    	[DataMember]
    	public System.Nullable<System.Guid> GuidPropertySetFalse
    	{
    		get
    		{
    			return __GuidPropertySetFalse;
    		}
    		set
    		{
    			__GuidPropertySetFalse = value;
    			// Same pattern for the SetFalse pair: null clears secBizObjPropertySetFalse.
    			if (!value.HasValue)
    			{
    				__secBizObjPropertySetFalse = null;
    			}
    			else
    			{
    				// A mismatch installs a new key-only secBizObjProperty in the SetFalse slot
    				// and leaves secBizObjProperty alone.
    				if (__secBizObjPropertySetFalse != null && __secBizObjPropertySetFalse.GuidBizObjProperty != value.Value)
    				{
    					__secBizObjPropertySetFalse = new secBizObjProperty { GuidBizObjProperty = value.Value };
    				}
    			}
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
        /// Not mapped to a column; it starts at the enum's default value.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Not mapped; the constructor sets it to an empty list of property names.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion ITrackable
        						
    }    
}
