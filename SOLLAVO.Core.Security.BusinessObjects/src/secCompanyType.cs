/*
 * Defines a company type entity mapped to dbo.secCompanyType, with Name, NameKey, a Guid key,
 * Bytes and audit dates, plus the set of secCompany entities linked to it. Stored properties are
 * plain backing-field wrappers. Key, the two timestamp properties and ToString are derived from
 * them.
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
[Serializable]
[EntityInfoAttribute(PropertyKeyName="GuidCompanyType",PropertyDefaultText="Name",CreatedDatePropertyName="CreatedDate",UpdatedDatePropertyName="UpdatedDate")]
[Table("secCompanyType", Schema = "dbo")]
[DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
public class secCompanyType : ITrackable, IMyEntity
{
    public static readonly string EntityName = "secCompanyType";
    public static readonly string EntitySetName = "secCompanyTypes";
    public struct PropertyNames{
        public static readonly string Name = "Name";
        public static readonly string NameKey = "NameKey";
        public static readonly string GuidCompanyType = "GuidCompanyType";
        public static readonly string Bytes = "Bytes";
        public static readonly string CreatedDate = "CreatedDate";
        public static readonly string UpdatedDate = "UpdatedDate";
        public static readonly string secCompanies = "secCompanies";
    }
/// <summary>
/// The parameterless constructor sets up both ModifiedProperties and an empty secCompanies set. The
/// two-argument constructor chains to it, so both are set up there too.
/// </summary>
public secCompanyType () {ModifiedProperties = new List<string>();
    secCompanies = new HashSet<secCompany>();}

/// <summary>
/// A null guidCompanyType discards name as well, leaving GuidCompanyType at its default and Name
/// null; secCompanies is still the empty set created by this().
/// </summary>
public secCompanyType (Guid? guidCompanyType,string name) : this()
    {
        if (guidCompanyType != null){
            this.GuidCompanyType = guidCompanyType.Value;
            this.Name = name;
        }
    }




    /// <summary>
    /// Round-trips GuidCompanyType through its string form, and Guid.Parse throws on null or
    /// malformed text.
    /// </summary>
    [NotMapped]
    public string Key
    {
        get{
            System.Text.StringBuilder returnKey = new System.Text.StringBuilder();
            returnKey.Append(this.GuidCompanyType.ToString());
            return returnKey.ToString();
}
        set{
            this.GuidCompanyType = Guid.Parse(value);
}
    }
    /// <summary>
    /// Seconds since the 1970 UTC epoch, or null. Kind is ignored by the subtraction, so 1970-01-01
    /// 00:01 gives 60 whatever its Kind.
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
    /// Returns Name, the default-text property, or an empty string when Name is null.
    /// </summary>
    public override string ToString()
    {
        if (this.Name != null)
           return this.Name.ToString();
        else
           return string.Empty;
    }

	/// <summary>
	/// This collection has no DataMember and no setter logic. It starts as an empty HashSet,
	/// callers can replace it or set it to null, and nothing here links added companies back to
	/// this type.
	/// </summary>
	public virtual ICollection<secCompany> secCompanies { get; set; } 


	[DataMember]
	public string Name
	{ 
		get { return __Name; }
		set { __Name = value; }
	}
	private string __Name;

	[DataMember]
	public string NameKey
	{ 
		get { return __NameKey; }
		set { __NameKey = value; }
	}
	private string __NameKey;

	[DataMember]
	public Guid GuidCompanyType
	{ 
		get { return __GuidCompanyType; }
		set { __GuidCompanyType = value; }
	}
	private Guid __GuidCompanyType;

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
