/*
 * Represents one row of dbo.secCompModConfig as a change-tracked entity. The row holds a value in
 * string, byte-array or integer form and links to a company module and a reusable catalog value
 * through nullable guids. Each link has two sides, an object property and a guid property, and
 * their setters keep the two in step. Key exposes the primary guid as text, and the two timestamp
 * properties turn the dates into seconds since the Unix epoch. Both constructors run the
 * parameterless one, so ModifiedProperties always starts as an empty list.
 */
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
  /// There are no comments for secCompModConfig in the schema.
  /// </summary>
  [Serializable]
  [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
  [JsonObject(IsReference = true)]
  [DynamicLinqType]
  [Table("secCompModConfig", Schema = "dbo")]
  [EntityInfo(PropertyKeyName = "GuidCompModConfig", PropertyDefaultText = "ValueString"
		, CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
  public class secCompModConfig : ITrackable, IMyEntity
  {
    public static readonly string EntityName = "secCompModConfig";
    public static readonly string EntitySetName = "secCompModConfigs";
    
    /// <summary>
    /// Holds each property name as a string constant, so code can refer to a property by name
    /// without typing the literal.
    /// </summary>
    public struct PropertyNames
    {
      // primitive properties
      public static readonly string GuidCompModConfig = "GuidCompModConfig";
      public static readonly string GuidCompanyModule = "GuidCompanyModule";
      public static readonly string GuidReusable_CompModConfig = "GuidReusable_CompModConfig";
      public static readonly string ValueString = "ValueString";
      public static readonly string ValueTime = "ValueTime";
      public static readonly string ValueInt = "ValueInt";
      public static readonly string Bytes = "Bytes";
      public static readonly string CreatedDate = "CreatedDate";
      public static readonly string UpdatedDate = "UpdatedDate";
      
      // secReusableCompModConfig {secReusableCatalogValue}
      public static readonly string secReusableCompModConfig = "secReusableCompModConfig";
      // secCompanyModule {secCompanyModule}
      public static readonly string secCompanyModule = "secCompanyModule";
    }
    
    /// <summary>
    /// Chains to the parameterless constructor first. If the id is null, valueString is ignored
    /// too, which leaves GuidCompModConfig as Guid.Empty and ValueString as null.
    /// </summary>
    public secCompModConfig(Nullable<System.Guid> guidCompModConfig, string valueString) : this()
    {
      if(guidCompModConfig.HasValue) {
        GuidCompModConfig = guidCompModConfig.Value;
        ValueString = valueString;
      }
    }
    
    /// <summary>
    /// Assigning a catalog value writes its GuidReusableCatalogValue straight into the backing
    /// field, so the GuidReusable_CompModConfig setter and its object checks do not run. Assigning
    /// null clears the object but keeps the id.
    /// </summary>
    [DataMember]
    public virtual secReusableCatalogValue secReusableCompModConfig { 
    	get { return this.__secReusableCompModConfig; }
      set { 
        			this.__secReusableCompModConfig = value; 
				if (value != null) {
          this.__GuidReusable_CompModConfig = value.GuidReusableCatalogValue;
    			}
      }
    }
    
    /// <summary>
    /// Works like secReusableCompModConfig: a non-null module copies its GuidCompanyModule into the
    /// backing field, and null keeps the old id.
    /// </summary>
    [DataMember]
    public virtual secCompanyModule secCompanyModule { 
    	get { return this.__secCompanyModule; }
      set { 
        			this.__secCompanyModule = value; 
				if (value != null) {
          this.__GuidCompanyModule = value.GuidCompanyModule;
    			}
      }
    }
    
    // Primitive properties
    // -------------------------
    // no comments required in schema for this column.
    [DataMember]
    public System.Guid GuidCompModConfig 
    { 
      get { return __GuidCompModConfig; }
      set {__GuidCompModConfig = value; } 
    }
    
    // There are no comments for GuidCompanyModule in the schema.
		[DataMember]
		public System.Guid? GuidCompanyModule
		{
			get { return __GuidCompanyModule; }
			// A null id also drops the linked module. A non-null id only touches the link when a
			// module is already loaded and its id differs.
			set
			{
				__GuidCompanyModule = value;
				if (value == null) {
					__secCompanyModule = null;
				} else {
					// For example, if the loaded module has id A, setting B replaces it with a new
					// module that carries only B. Setting A again keeps the loaded object. If no
					// module is loaded, nothing is created.
					if (__secCompanyModule != null && __secCompanyModule.GuidCompanyModule != value.Value) {
							__secCompanyModule = new SOLLAVO.Core.Security.BusinessObjects.secCompanyModule {GuidCompanyModule = value.Value};
					}
				}
			}
    }
    
    // There are no comments for GuidReusable_CompModConfig in the schema.
		[DataMember]
		public System.Guid? GuidReusable_CompModConfig
		{
			get { return __GuidReusable_CompModConfig; }
			// Same rules as GuidCompanyModule: null drops the catalog value, and a differing id
			// replaces a loaded one with a new object that carries only the id.
			set
			{
				__GuidReusable_CompModConfig = value;
				if (value == null) {
					__secReusableCompModConfig = null;
				} else {
					if (__secReusableCompModConfig != null && __secReusableCompModConfig.GuidReusableCatalogValue != value.Value) {
							__secReusableCompModConfig = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue {GuidReusableCatalogValue = value.Value};
					}
				}
			}
    }
    
    // There are no comments for ValueString in the schema.
    [DataMember]
    public System.String ValueString 
    { 
      get { return __ValueString; }
      set {__ValueString = value; } 
    }
    
    // There are no comments for ValueTime in the schema.
    [DataMember]
    public System.Byte[] ValueTime 
    { 
      get { return __ValueTime; }
      set {__ValueTime = value; } 
    }
    
    // There are no comments for ValueInt in the schema.
    [DataMember]
    public System.Int32? ValueInt 
    { 
      get { return __ValueInt; }
      set {__ValueInt = value; } 
    }
    
    // There are no comments for Bytes in the schema.
    [DataMember]
    public System.Int32? Bytes 
    { 
      get { return __Bytes; }
      set {__Bytes = value; } 
    }
    
    // There are no comments for CreatedDate in the schema.
    [DataMember]
    public System.DateTime? CreatedDate 
    { 
      get { return __CreatedDate; }
      set {__CreatedDate = value; } 
    }
    
    // There are no comments for UpdatedDate in the schema.
    [DataMember]
    public System.DateTime? UpdatedDate 
    { 
      get { return __UpdatedDate; }
      set {__UpdatedDate = value; } 
    }
    
    // Reference properties
    private secReusableCatalogValue __secReusableCompModConfig;
    
    private secCompanyModule __secCompanyModule;
    
    /// <summary>
    /// Not nullable, so it stays Guid.Empty until a constructor or the Key setter assigns it.
    /// </summary>
    private System.Guid __GuidCompModConfig;
    private System.Guid? __GuidCompanyModule;
    private System.Guid? __GuidReusable_CompModConfig;
    private System.String __ValueString;
    private System.Byte[] __ValueTime;
    private System.Int32? __ValueInt;
    private System.Int32? __Bytes;
    private System.DateTime? __CreatedDate;
    private System.DateTime? __UpdatedDate;
    
    [NotMapped]
    // Return property value
    public string Key 
    {
      // Returns the guid in Guid.ToString() default form: 36 characters, hyphenated.
      get
      {
              StringBuilder sbKey = new StringBuilder();
              sbKey.Append(GuidCompModConfig.ToString());return sbKey.ToString();
      }
      set
      {
        // Guid.Parse throws FormatException on malformed text and ArgumentNullException on null,
        // so the key is left unchanged when either happens.
        this.GuidCompModConfig = System.Guid.Parse(value);
      }
    }
    
    
    // There are no comments for _UpdatedDateTS in the schema.
    [NotMapped]
    // Return property value
    public System.Nullable<System.Double> _UpdatedDateTS
    {
      get
      {
      if(UpdatedDate.HasValue) 
      	{
      		// Subtracting DateTimes ignores Kind, so a Local or Unspecified value is counted as if
      		// it were UTC. For example, 1970-01-02 00:00 gives 86400.0, and fractions of a second
      		// are kept in the double.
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
      // Never returns null: a missing ValueString gives an empty string.
      if(ValueString != null) return ValueString.ToString();
      else return string.Empty;
    }
    
    [NotMapped]
    public TrackingState TrackingState { get; set; }    
    
    [NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }
    
    /// <summary>
    /// Creates only the ModifiedProperties list. TrackingState keeps its enum default until the
    /// caller sets it.
    /// </summary>
    public secCompModConfig()
    {
      this.ModifiedProperties = new List<string>();
      
    }
   
    // This is the end
  }
}
