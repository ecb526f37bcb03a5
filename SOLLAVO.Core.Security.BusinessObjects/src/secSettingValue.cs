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
  /// There are no comments for secSettingValue in the schema.
  /// </summary>
  [Serializable]
  [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
  [JsonObject(IsReference = true)]
  [DynamicLinqType]
  [Table("secSettingValue", Schema = "dbo")]
  [EntityInfo(PropertyKeyName = "GuidSettingVaue", PropertyDefaultText = "Title"
		, CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
  public class secSettingValue : ITrackable, IMyEntity
  {
    public static readonly string EntityName = "secSettingValue";
    public static readonly string EntitySetName = "secSettingValues";
    
    public struct PropertyNames
    {
      // primitive properties
      public static readonly string GuidSettingVaue = "GuidSettingVaue";
      public static readonly string GuidSetting = "GuidSetting";
      public static readonly string ValueString = "ValueString";
      public static readonly string Title = "Title";
      public static readonly string Description = "Description";
      public static readonly string Bytes = "Bytes";
      public static readonly string CreatedDate = "CreatedDate";
      public static readonly string UpdatedDate = "UpdatedDate";
      
      // secComModSettings
      public static readonly string secComModSettings = "secComModSettings";
      // secSetting {secSetting}
      public static readonly string secSetting = "secSetting";
      // secModuleSettings
      public static readonly string secModuleSettings = "secModuleSettings";
      // secSettings
      public static readonly string secSettings = "secSettings";
    }
    
    /// <summary>
    /// The title is kept only when an id is given; otherwise both the title and the id stay at
    /// their defaults.
    /// </summary>
    public secSettingValue(Nullable<System.Guid> guidSettingVaue, string title) : this()
    {
      if(guidSettingVaue.HasValue) {
        GuidSettingVaue = guidSettingVaue.Value;
        Title = title;
      }
    }
    
    /// <summary>
    /// These collections carry no DataMember, so data contract serialization skips them. They are
    /// filled in the parameterless constructor only.
    /// </summary>
    public virtual ICollection<secComModSetting> secComModSettings 
    {
      get;set;
    }
    
    public virtual ICollection<secModuleSetting> secModuleSettings 
    {
      get;set;
    }
    
    public virtual ICollection<secSetting> secSettings 
    {
      get;set;
    }
    
    [DataMember]
    public virtual secSetting secSetting { 
    	get { return this.__secSetting; }
      set { 
        			this.__secSetting = value; 
				// Setting the linked setting copies its GuidSetting into this row. Null keeps the
				// id.
				if (value != null) {
          this.__GuidSetting = value.GuidSetting;
    			}
      }
    }
    
    // Primitive properties
    // -------------------------
    // no comments required in schema for this column.
    [DataMember]
    public System.Guid GuidSettingVaue 
    { 
      get { return __GuidSettingVaue; }
      set {__GuidSettingVaue = value; } 
    }
    
    // There are no comments for GuidSetting in the schema.
		[DataMember]
		public System.Guid? GuidSetting
		{
			get { return __GuidSetting; }
			set
			{
				__GuidSetting = value;
				if (value == null) {
					__secSetting = null;
				} else {
					// A loaded setting with a different id becomes a stub holding only the new id.
					// An equal id keeps the loaded object unchanged.
					if (__secSetting != null && __secSetting.GuidSetting != value.Value) {
							__secSetting = new SOLLAVO.Core.Security.BusinessObjects.secSetting {GuidSetting = value.Value};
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
    
    // There are no comments for Title in the schema.
    [DataMember]
    public System.String Title 
    { 
      get { return __Title; }
      set {__Title = value; } 
    }
    
    // There are no comments for Description in the schema.
    [DataMember]
    public System.String Description 
    { 
      get { return __Description; }
      set {__Description = value; } 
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
    private secSetting __secSetting;
    
    private System.Guid __GuidSettingVaue;
    private System.Guid? __GuidSetting;
    private System.String __ValueString;
    private System.String __Title;
    private System.String __Description;
    private System.Int32? __Bytes;
    private System.DateTime? __CreatedDate;
    private System.DateTime? __UpdatedDate;
    
    [NotMapped]
    // Return property value
    public string Key 
    {
      get
      {
              StringBuilder sbKey = new StringBuilder();
              sbKey.Append(GuidSettingVaue.ToString());return sbKey.ToString();
      }
      set
      {
        // Guid.Parse throws on null or malformed text, so an invalid key leaves GuidSettingVaue
        // unchanged.
        this.GuidSettingVaue = System.Guid.Parse(value);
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
      		// Seconds since 1970-01-01 UTC, for example 2000-01-01 gives 946684800. A missing date
      		// gives null, not zero.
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
      // Title is the display text, matching PropertyDefaultText. A null title gives an empty
      // string.
      if(Title != null) return Title.ToString();
      else return string.Empty;
    }
    
    [NotMapped]
    public TrackingState TrackingState { get; set; }    
    
    [NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }
    
    public secSettingValue()
    {
      // Only this constructor creates the collections and the tracking list. The id constructor
      // chains to it, so an object built that way has them too.
      this.ModifiedProperties = new List<string>();
      this.secComModSettings = new HashSet<SOLLAVO.Core.Security.BusinessObjects.secComModSetting>();
      this.secModuleSettings = new HashSet<SOLLAVO.Core.Security.BusinessObjects.secModuleSetting>();
      this.secSettings = new HashSet<SOLLAVO.Core.Security.BusinessObjects.secSetting>();
      
    }
   
    // This is the end
  }
}
