/*
 * Holds one company's extra profile data as an entity mapped to dbo.secCompanyExtraData: payment
 * instructions for several channels, a logo kept as bytes with its name, size and type, legal
 * name, VAT key, address and audit fields. Most stored properties only read and write a private
 * backing field. GuidCompany and secCompany do more: they keep the foreign key and the navigation
 * in step by writing each other's backing fields, so neither setter calls the other. Key and the
 * two timestamp properties are derived and not mapped, and TrackingState and ModifiedProperties
 * hold change-tracking state for ITrackable.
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
/// EntityInfoAttribute names, as strings, the properties used as key, default text, company link
/// and audit fields; each string equals a property declared below and its PropertyNames entry.
/// </summary>
[Serializable]
[EntityInfoAttribute(PropertyKeyName="GuidExtraData",PropertyDefaultText="PaypalIdOrEmail",CompanyPropertyName="GuidCompany",CreatedByPropertyName="CreatedBy",UpdatedByPropertyName="UpdatedBy",CreatedDatePropertyName="CreatedDate",UpdatedDatePropertyName="UpdatedDate")]
[Table("secCompanyExtraData", Schema = "dbo")]
[DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
public class secCompanyExtraData : ITrackable, IMyEntity
{
    public static readonly string EntityName = "secCompanyExtraData";
    public static readonly string EntitySetName = "secCompanyExtraDatas";
    /// <summary>
    /// Each constant is the exact name of a mapped property, and the last one names the secCompany
    /// navigation.
    /// </summary>
    public struct PropertyNames{
        public static readonly string GuidExtraData = "GuidExtraData";
        public static readonly string PaypalIdOrEmail = "PaypalIdOrEmail";
        public static readonly string UpdatedDate = "UpdatedDate";
        public static readonly string CreatedDate = "CreatedDate";
        public static readonly string PayInstructionsPhone = "PayInstructionsPhone";
        public static readonly string PayInstructionsPaypal = "PayInstructionsPaypal";
        public static readonly string PayInstructionsCash = "PayInstructionsCash";
        public static readonly string PayInstructionsPreCard = "PayInstructionsPreCard";
        public static readonly string LogoFileName = "LogoFileName";
        public static readonly string LogoFileData = "LogoFileData";
        public static readonly string LogoFileSize = "LogoFileSize";
        public static readonly string LogoFileType = "LogoFileType";
        public static readonly string LegalName = "LegalName";
        public static readonly string VATKey = "VATKey";
        public static readonly string Address = "Address";
        public static readonly string UpdatedBy = "UpdatedBy";
        public static readonly string CreatedBy = "CreatedBy";
        public static readonly string GuidCompany = "GuidCompany";
        public static readonly string Bytes = "Bytes";
        public static readonly string secCompany = "secCompany";
    }
/// <summary>
/// ModifiedProperties is created only here; the two-argument constructor chains to this one.
/// </summary>
public secCompanyExtraData () {ModifiedProperties = new List<string>();}

/// <summary>
/// When guidExtraData is null, both arguments are ignored. new secCompanyExtraData(null, "x")
/// leaves GuidExtraData at its default and PaypalIdOrEmail null, and only ModifiedProperties is
/// set.
/// </summary>
public secCompanyExtraData (Guid? guidExtraData,string paypalIdOrEmail) : this()
    {
        if (guidExtraData != null){
            this.GuidExtraData = guidExtraData.Value;
            this.PaypalIdOrEmail = paypalIdOrEmail;
        }
    }




    /// <summary>
    /// Key is GuidExtraData in the string form from Guid.ToString, so the getter never returns
    /// null. The setter uses Guid.Parse, which throws on null or on text that is not a Guid, and
    /// then the key is left unchanged.
    /// </summary>
    [NotMapped]
    public string Key
    {
        get{
            System.Text.StringBuilder returnKey = new System.Text.StringBuilder();
            returnKey.Append(this.GuidExtraData.ToString());
            return returnKey.ToString();
}
        set{
            this.GuidExtraData = Guid.Parse(value);
}
    }
    /// <summary>
    /// Gives UpdatedDate as seconds since 1970-01-01 00:00 UTC, keeping any fraction, or null when
    /// UpdatedDate is null. DateTime subtraction ignores Kind, so a local value is counted as if it
    /// were UTC. For example, 1970-01-02 12:00 gives 129600, and earlier dates give negative
    /// numbers.
    /// </summary>
    [NotMapped]
    public double? _UpdatedDateTS
    {
        get{
            if(this.UpdatedDate != null){ 
                return (this.UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0,0,0,System.DateTimeKind.Utc)).TotalSeconds;
            }else{return (double?)null;}}
    }
    /// <summary>
    /// Same conversion for CreatedDate, with null passed through.
    /// </summary>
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
    /// Returns PaypalIdOrEmail, the property named as default text above, or an empty string in
    /// place of null.
    /// </summary>
    public override string ToString()
    {
        if (this.PaypalIdOrEmail != null)
           return this.PaypalIdOrEmail.ToString();
        else
           return string.Empty;
    }

	[DataMember]
	public virtual secCompany secCompany
	{ 
		get { return __secCompany; }
		// Assigning the navigation copies its GuidCompany into the foreign key, and assigning null
		// keeps the key. The backing field is written directly so the
		// GuidCompany setter does not run.
		set {
				__secCompany = value;
				if(value!=null)
				{ 
					this.__GuidCompany = value.GuidCompany;
 				} 
		}
	}
	private secCompany __secCompany;

	[DataMember]
	public Guid GuidExtraData
	{ 
		get { return __GuidExtraData; }
		set { __GuidExtraData = value; }
	}
	private Guid __GuidExtraData;

	[DataMember]
	public string PaypalIdOrEmail
	{ 
		get { return __PaypalIdOrEmail; }
		set { __PaypalIdOrEmail = value; }
	}
	private string __PaypalIdOrEmail;

	[DataMember]
	public DateTime? UpdatedDate
	{ 
		get { return __UpdatedDate; }
		set { __UpdatedDate = value; }
	}
	private DateTime? __UpdatedDate;

	[DataMember]
	public DateTime? CreatedDate
	{ 
		get { return __CreatedDate; }
		set { __CreatedDate = value; }
	}
	private DateTime? __CreatedDate;

	[DataMember]
	public string PayInstructionsPhone
	{ 
		get { return __PayInstructionsPhone; }
		set { __PayInstructionsPhone = value; }
	}
	private string __PayInstructionsPhone;

	[DataMember]
	public string PayInstructionsPaypal
	{ 
		get { return __PayInstructionsPaypal; }
		set { __PayInstructionsPaypal = value; }
	}
	private string __PayInstructionsPaypal;

	[DataMember]
	public string PayInstructionsCash
	{ 
		get { return __PayInstructionsCash; }
		set { __PayInstructionsCash = value; }
	}
	private string __PayInstructionsCash;

	[DataMember]
	public string PayInstructionsPreCard
	{ 
		get { return __PayInstructionsPreCard; }
		set { __PayInstructionsPreCard = value; }
	}
	private string __PayInstructionsPreCard;

	[DataMember]
	public string LogoFileName
	{ 
		get { return __LogoFileName; }
		set { __LogoFileName = value; }
	}
	private string __LogoFileName;

	[DataMember]
	public byte[] LogoFileData
	{ 
		get { return __LogoFileData; }
		set { __LogoFileData = value; }
	}
	private byte[] __LogoFileData;

	[DataMember]
	public int? LogoFileSize
	{ 
		get { return __LogoFileSize; }
		set { __LogoFileSize = value; }
	}
	private int? __LogoFileSize;

	[DataMember]
	public string LogoFileType
	{ 
		get { return __LogoFileType; }
		set { __LogoFileType = value; }
	}
	private string __LogoFileType;

	[DataMember]
	public string LegalName
	{ 
		get { return __LegalName; }
		set { __LegalName = value; }
	}
	private string __LegalName;

	[DataMember]
	public string VATKey
	{ 
		get { return __VATKey; }
		set { __VATKey = value; }
	}
	private string __VATKey;

	[DataMember]
	public string Address
	{ 
		get { return __Address; }
		set { __Address = value; }
	}
	private string __Address;

	[DataMember]
	public Guid? UpdatedBy
	{ 
		get { return __UpdatedBy; }
		set { __UpdatedBy = value; }
	}
	private Guid? __UpdatedBy;

	[DataMember]
	public Guid? CreatedBy
	{ 
		get { return __CreatedBy; }
		set { __CreatedBy = value; }
	}
	private Guid? __CreatedBy;

	/// <summary>
	/// Setting the key drives the navigation. Null drops any loaded secCompany. A value that
	/// differs from the loaded company's GuidCompany swaps in a new secCompany that holds only that
	/// key. An equal value, or no loaded company, leaves the navigation alone, so a key by itself
	/// never creates a company object.
	/// </summary>
	[DataMember]
	public Guid? GuidCompany
	{ 
		get { return __GuidCompany; }
		set {
				__GuidCompany = value;
				if(value==null)
				{
					this.__secCompany = null;
				}
				else
				{	if(this.__secCompany != null && __secCompany.GuidCompany != value.Value)
					{
						// The replacement is a fresh object whose other properties keep their
						// defaults, so nothing read from the old company carries over.
						this.__secCompany = new secCompany{GuidCompany = value.Value};
					}
				}
	 
		}
	}
	private Guid? __GuidCompany;

	[DataMember]
	public int? Bytes
	{ 
		get { return __Bytes; }
		set { __Bytes = value; }
	}
	private int? __Bytes;
/// <summary>
/// Neither tracking member is mapped or marked DataMember. ModifiedProperties starts as the empty
/// list from the constructor.
/// </summary>
[NotMapped]
    public TrackingState TrackingState { get; set; }

[NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }
}
}
