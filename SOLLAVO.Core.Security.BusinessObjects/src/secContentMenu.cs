/*
 * Maps one menu key to a content item as an entity in dbo.secContentMenus, keyed by
 * GuidContentMenu. GuidContent and the secContent navigation stay in step through each other's
 * backing fields. Assigning a content copies its GuidContent into the key, and changing the key to
 * a different value replaces a loaded content with a stub. MenuKey is the default text, and
 * ToString returns it.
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
/// RequiredProperties lists GuidContent, MenuKey and secContent in one comma-separated string, with
/// each name matching its PropertyNames entry.
/// </summary>
[Serializable]
[EntityInfoAttribute(PropertyKeyName="GuidContentMenu",PropertyDefaultText="MenuKey",RequiredProperties="GuidContent,MenuKey,secContent",CreatedDatePropertyName="CreatedDate",UpdatedDatePropertyName="UpdatedDate")]
[Table("secContentMenus", Schema = "dbo")]
[DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
public class secContentMenu : ITrackable, IMyEntity
{
    public static readonly string EntityName = "secContentMenu";
    public static readonly string EntitySetName = "secContentMenus";
    public struct PropertyNames{
        public static readonly string GuidContent = "GuidContent";
        public static readonly string MenuKey = "MenuKey";
        public static readonly string GuidContentMenu = "GuidContentMenu";
        public static readonly string Bytes = "Bytes";
        public static readonly string CreatedDate = "CreatedDate";
        public static readonly string UpdatedDate = "UpdatedDate";
        public static readonly string secContent = "secContent";
    }
public secContentMenu () {ModifiedProperties = new List<string>();}

/// <summary>
/// A null guidContentMenu discards menuKey too, leaving both at their defaults.
/// </summary>
public secContentMenu (Guid? guidContentMenu,string menuKey) : this()
    {
        if (guidContentMenu != null){
            this.GuidContentMenu = guidContentMenu.Value;
            this.MenuKey = menuKey;
        }
    }




    /// <summary>
    /// String form of GuidContentMenu. Setting it parses with Guid.Parse, which throws on null or
    /// malformed text.
    /// </summary>
    [NotMapped]
    public string Key
    {
        get{
            System.Text.StringBuilder returnKey = new System.Text.StringBuilder();
            returnKey.Append(this.GuidContentMenu.ToString());
            return returnKey.ToString();
}
        set{
            this.GuidContentMenu = Guid.Parse(value);
}
    }
    /// <summary>
    /// Seconds since 1970-01-01 UTC, or null when the date is null; the same conversion applies to
    /// CreatedDate below.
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
    /// Returns MenuKey, or an empty string when it is null.
    /// </summary>
    public override string ToString()
    {
        if (this.MenuKey != null)
           return this.MenuKey.ToString();
        else
           return string.Empty;
    }

	[DataMember]
	public virtual secContent secContent
	{ 
		get { return __secContent; }
		// The navigation sets the key. Clearing the navigation keeps the key.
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
	public Guid GuidContent
	{ 
		get { return __GuidContent; }
		// GuidContent is a non-nullable Guid, so no branch clears the navigation. If a content
		// with GuidContent A is loaded and the key is set to B, the navigation becomes a new
		// secContent that carries only B. Setting A again, or having no content loaded, changes
		// only the key.
		set {
				__GuidContent = value;
				if(this.__secContent != null && __secContent.GuidContent != value)
				{
					// The stub is a new object, and the previously loaded secContent is dropped,
					// not edited.
					this.__secContent = new secContent{GuidContent = value};
				}
	 
		}
	}
	private Guid __GuidContent;

	[DataMember]
	public string MenuKey
	{ 
		get { return __MenuKey; }
		set { __MenuKey = value; }
	}
	private string __MenuKey;

	[DataMember]
	public Guid GuidContentMenu
	{ 
		get { return __GuidContentMenu; }
		set { __GuidContentMenu = value; }
	}
	private Guid __GuidContentMenu;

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
[NotMapped]
    public TrackingState TrackingState { get; set; }

[NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }
}
}
