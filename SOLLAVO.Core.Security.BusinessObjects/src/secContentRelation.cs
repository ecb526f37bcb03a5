/*
 * Links a content item to a parent content with an optional position, as an entity in
 * dbo.secContentRelations keyed by GuidContentsRelation. Two navigations of type secContent are
 * paired with two keys: secContent with GuidContent and secContent1 with GuidParent. Each pair
 * writes the other's backing field. Setting a navigation fills its key from that content's
 * GuidContent, and setting a key to a new value swaps a loaded navigation for a stub. OrderParent
 * supplies the text for ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Linq.Dynamic.Core.CustomTypeProviders;
namespace SOLLAVO.Core.Security.BusinessObjects{
/// <summary>
/// RequiredProperties names both keys and both navigations, while OrderParent, the default text, is
/// nullable and not among them.
/// </summary>
[Serializable]
[EntityInfoAttribute(PropertyKeyName="GuidContentsRelation",PropertyDefaultText="OrderParent",RequiredProperties="GuidContent,GuidParent,secContent,secContent1",CreatedDatePropertyName="CreatedDate",UpdatedDatePropertyName="UpdatedDate")]
[Table("secContentRelations", Schema = "dbo")]
[DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
public class secContentRelation : ITrackable, IMyEntity
{
    public static readonly string EntityName = "secContentRelation";
    public static readonly string EntitySetName = "secContentRelations";
    public struct PropertyNames{
        public static readonly string GuidContent = "GuidContent";
        public static readonly string GuidParent = "GuidParent";
        public static readonly string OrderParent = "OrderParent";
        public static readonly string GuidContentsRelation = "GuidContentsRelation";
        public static readonly string Bytes = "Bytes";
        public static readonly string CreatedDate = "CreatedDate";
        public static readonly string UpdatedDate = "UpdatedDate";
        public static readonly string secContent = "secContent";
        public static readonly string secContent1 = "secContent1";
    }
public secContentRelation () {ModifiedProperties = new List<string>();}

/// <summary>
/// The int orderParent is stored into the nullable OrderParent only when guidContentsRelation is
/// non-null, so new secContentRelation(null, 5) leaves OrderParent null.
/// </summary>
public secContentRelation (Guid? guidContentsRelation,int orderParent) : this()
    {
        if (guidContentsRelation != null){
            this.GuidContentsRelation = guidContentsRelation.Value;
            this.OrderParent = orderParent;
        }
    }




    /// <summary>
    /// String form of GuidContentsRelation. Setting it uses Guid.Parse, which throws on null or
    /// malformed text.
    /// </summary>
    [NotMapped]
    public string Key
    {
        get{
            System.Text.StringBuilder returnKey = new System.Text.StringBuilder();
            returnKey.Append(this.GuidContentsRelation.ToString());
            return returnKey.ToString();
}
        set{
            this.GuidContentsRelation = Guid.Parse(value);
}
    }
    /// <summary>
    /// Seconds since the 1970 UTC epoch, or null, and 1970-01-01 01:00 gives 3600.
    /// </summary>
    [NotMapped]
    public double? _UpdatedDateTS
    {
        get{
            if(this.UpdatedDate != null){ 
                return (this.UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0,0,0,System.DateTimeKind.Utc)).TotalSeconds;
            }else{return (double?)null;}}
    }
    [NotMapped]
    public double? _CreatedDateTS
    {
        get{
            if(this.CreatedDate != null){ 
                return (this.CreatedDate.Value - new System.DateTime(1970, 1, 1, 0,0,0,System.DateTimeKind.Utc)).TotalSeconds;
            }else{return (double?)null;}}
    }

    [NotMapped]
    public UserInfo CreatedByUser { get; set; }


    /// <summary>
    /// OrderParent is an int?, so null gives an empty string and 3 gives "3".
    /// </summary>
    public override string ToString()
    {
        if ( this.OrderParent != null)
           return this.OrderParent.ToString();
        else
           return string.Empty;
    }

	[DataMember]
	public virtual secContent secContent
	{ 
		get { return __secContent; }
		// Assigning a content copies its GuidContent into GuidContent, and assigning null keeps
		// the key.
		set {
				__secContent = value;
				if(value!=null)
				{ 
					this.__GuidContent = value.GuidContent;
 				} 
		}
	}
	private secContent __secContent;

	[DataMember]
	public virtual secContent secContent1
	{ 
		get { return __secContent1; }
		// The parent navigation fills GuidParent from the parent's own GuidContent. Clearing it
		// keeps GuidParent.
		set {
				__secContent1 = value;
				if(value!=null)
				{ 
					this.__GuidParent = value.GuidContent;
 				} 
		}
	}
	private secContent __secContent1;

	[DataMember]
	public Guid GuidContent
	{ 
		get { return __GuidContent; }
		set {
				__GuidContent = value;
				// A value that differs from the loaded secContent replaces it with a stub holding
				// only that GuidContent. Otherwise only the key changes.
				if(this.__secContent != null && __secContent.GuidContent != value)
				{
					this.__secContent = new secContent{GuidContent = value};
				}
	 
		}
	}
	private Guid __GuidContent;

	[DataMember]
	public Guid GuidParent
	{ 
		get { return __GuidParent; }
		// This compares against the parent navigation's GuidContent, because secContent1 is itself
		// a secContent. A differing value replaces the loaded parent with a stub that holds only
		// that GuidContent. With no parent loaded, only GuidParent changes.
		set {
				__GuidParent = value;
				if(this.__secContent1 != null && __secContent1.GuidContent != value)
				{
					this.__secContent1 = new secContent{GuidContent = value};
				}
	 
		}
	}
	private Guid __GuidParent;

	[DataMember]
	public int? OrderParent
	{ 
		get { return __OrderParent; }
		set { __OrderParent = value; }
	}
	private int? __OrderParent;

	[DataMember]
	public Guid GuidContentsRelation
	{ 
		get { return __GuidContentsRelation; }
		set { __GuidContentsRelation = value; }
	}
	private Guid __GuidContentsRelation;

	[DataMember]
	public int? Bytes
	{ 
		get { return __Bytes; }
		set { __Bytes = value; }
	}
	private int? __Bytes;

	[DataMember]
	public DateTime? CreatedDate
	{ 
		get { return __CreatedDate; }
		set { __CreatedDate = value; }
	}
	private DateTime? __CreatedDate;

	[DataMember]
	public DateTime? UpdatedDate
	{ 
		get { return __UpdatedDate; }
		set { __UpdatedDate = value; }
	}
	private DateTime? __UpdatedDate;
/// <summary>
/// The tracking members are unmapped and not DataMember, and ModifiedProperties begins as the empty
/// list from the constructor.
/// </summary>
[NotMapped]
    public TrackingState TrackingState { get; set; }

[NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }
}
}
