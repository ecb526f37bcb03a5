namespace SOLLAVO.Core.Security.BusinessObjects{
	using System;
	using SOLLAVO.Core.Common.Entities;
	using SOLLAVO.Core.Common.Entities.Metadata;
	using System.Text;
	using ModelDataAnnotations = System.ComponentModel.DataAnnotations;
	using System.Linq.Dynamic.Core.CustomTypeProviders;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.Runtime.Serialization;
	#region Entity
	/// <summary>
	/// Entity record linking two issues with a status; IsDeleted is declared as its deleted flag,
	/// and Bytes is its default text.
	/// </summary>
	[Serializable]
	[EntityInfo(PropertyKeyName = "GuidIssueRelation", PropertyDefaultText = "Bytes", CreatedByPropertyName = "CreatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
	[ModelDataAnnotations.Schema.Table("secIssueRelation", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secIssueRelation: ITrackable, IMyEntity {
	#region Primitive Properties

	
		private System.Guid __GuidIssueRelation;
        /// <summary>
        /// Primitive property 'GuidIssueRelation' (type: System.Guid)
        /// </summary>
		[DataMember]
		public System.Guid GuidIssueRelation
		{
		    get { return __GuidIssueRelation;}
		    set { __GuidIssueRelation = value;  }
		}

		private System.Nullable<System.DateTime> __CreatedDate;
        /// <summary>
        /// Primitive property 'CreatedDate' (type: System.Nullable<System.DateTime>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.DateTime> CreatedDate
		{
		    get { return __CreatedDate;}
		    set { __CreatedDate = value;  }
		}

		private System.Nullable<System.Guid> __CreatedBy;
        /// <summary>
        /// Primitive property 'CreatedBy' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> CreatedBy
		{
		    get { return __CreatedBy;}
		    set { __CreatedBy = value;  }
		}

		private System.Nullable<bool> __IsDeleted;
        /// <summary>
        /// Primitive property 'IsDeleted' (type: System.Nullable<System.Boolean>)
        /// </summary>
        [DataMember]
		public System.Nullable<bool> IsDeleted
		{
		    get { return __IsDeleted;}
		    set { __IsDeleted = value;  }
		}

		private System.Nullable<System.Guid> __GuidIssue;
        /// <summary>
        /// Primitive property 'GuidIssue' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> GuidIssue
		{
		    get { return __GuidIssue;}
		    // Null clears secIssue; a new id different from a loaded secIssue replaces it with a
		    // stub that carries only the id.
		    set
		    { 
		        __GuidIssue = value;
                
                if (!value.HasValue)
                { 
                   __secIssue = null; 
                }
                else
                {
                    if (__secIssue != null && __secIssue.GuidIssue != value.Value)
                    { 
                       __secIssue = new secIssue{ GuidIssue = value.Value } ; 
                    }
                }
            }
		}

		private System.Nullable<System.Guid> __GuidIssueOther;
        /// <summary>
        /// Primitive property 'GuidIssueOther' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> GuidIssueOther
		{
		    get { return __GuidIssueOther;}
		    // Same rule as GuidIssue but for the second issue: only a loaded, mismatched
		    // secIssueOther is replaced by an id-only stub.
		    set
		    { 
		        __GuidIssueOther = value;
                
                if (!value.HasValue)
                { 
                   __secIssueOther = null; 
                }
                else
                {
                    if (__secIssueOther != null && __secIssueOther.GuidIssue != value.Value)
                    { 
                       __secIssueOther = new secIssue{ GuidIssue = value.Value } ; 
                    }
                }
            }
		}

		private System.Nullable<System.Guid> __GuidStatus;
        /// <summary>
        /// Primitive property 'GuidStatus' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> GuidStatus
		{
		    get { return __GuidStatus;}
		    // The status navigation is compared on GuidReusableCatalogValue, the key of
		    // secReusableCatalogValue, and a mismatch gets a stub with only that key.
		    set
		    { 
		        __GuidStatus = value;
                
                if (!value.HasValue)
                { 
                   __secReusableStatus = null; 
                }
                else
                {
                    if (__secReusableStatus != null && __secReusableStatus.GuidReusableCatalogValue != value.Value)
                    { 
                       __secReusableStatus = new secReusableCatalogValue{ GuidReusableCatalogValue = value.Value } ; 
                    }
                }
            }
		}

		private System.Nullable<int> __Bytes;
        /// <summary>
        /// Primitive property 'Bytes' (type: System.Nullable<System.Int32>)
        /// </summary>
        [DataMember]
		public System.Nullable<int> Bytes
		{
		    get { return __Bytes;}
		    set { __Bytes = value;  }
		}

		private System.Nullable<System.DateTime> __UpdatedDate;
        /// <summary>
        /// Primitive property 'UpdatedDate' (type: System.Nullable<System.DateTime>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.DateTime> UpdatedDate
		{
		    get { return __UpdatedDate;}
		    set { __UpdatedDate = value;  }
		}

	#endregion Primitive Properties
	#region Navigation Properties

		private secIssue __secIssue;
        /// <summary>
        /// Parent secIssue pointed by [secIssueRelation].([GuidIssue])
        /// </summary>
        [DataMember]
        public virtual secIssue secIssue
        {
		    get { return __secIssue;}
		    // Updates __GuidIssue directly so the foreign-key setter does not run and replace this
		    // object with a stub.
		    set
		    {
		        __secIssue = value;
                
                if (value != null)
				{	
                    __GuidIssue = value.GuidIssue; 
				}
            }
		}

		private secIssue __secIssueOther;
        /// <summary>
        /// Parent secIssue pointed by [secIssueRelation].([GuidIssueOther])
        /// </summary>
        [DataMember]
        public virtual secIssue secIssueOther
        {
		    get { return __secIssueOther;}
		    // Setting secIssueOther copies its GuidIssue into GuidIssueOther, and null keeps it;
		    // both ends of the link use the secIssue type.
		    set
		    {
		        __secIssueOther = value;
                
                if (value != null)
				{	
                    __GuidIssueOther = value.GuidIssue; 
				}
            }
		}

		private secReusableCatalogValue __secReusableStatus;
        /// <summary>
        /// Parent secReusableCatalogValue pointed by [secIssueRelation].([GuidStatus])
        /// </summary>
        [DataMember]
        public virtual secReusableCatalogValue secReusableStatus
        {
		    get { return __secReusableStatus;}
		    // The status key comes from GuidReusableCatalogValue, not from a property named after
		    // the status.
		    set
		    {
		        __secReusableStatus = value;
                
                if (value != null)
				{	
                    __GuidStatus = value.GuidReusableCatalogValue; 
				}
            }
		}
	#endregion Navigation Properties
	#region IEntityWithChangeTracker
	#pragma warning disable 109

		[ModelDataAnnotations.Schema.NotMapped]
		public SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }

		[ModelDataAnnotations.Schema.NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }
	#pragma warning restore 109
	#endregion IEntityWithChangeTracker
		
		/// <summary>
		/// Default EntityKey property, returns GuidIssueRelation as its value. Must be marked as NotMapped because property name changes for actual key.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public string Key
		{
			get
			{
				var keyString = new StringBuilder();
				
				keyString.Append( this.GuidIssueRelation.ToString() );

				return keyString.ToString();
			}
			// Guid.Parse throws on null or a badly formed key string.
			set => GuidIssueRelation = Guid.Parse(value);
		}

		/// <summary>
		/// Seconds elapsed since the Unix epoch (UTC) until UpdatedDate, or null when UpdatedDate is not set.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
			    // Kind is ignored in the subtraction, so a local time is read as UTC; for example
			    // 1970-01-01 00:01 gives 60.
			    return UpdatedDate == null ? (double?) null : (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}

		/// <summary>
		/// Seconds elapsed since the Unix epoch (UTC) until CreatedDate, or null when CreatedDate is not set.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
			    return CreatedDate == null ? (double?) null : (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}

		[ModelDataAnnotations.Schema.NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser
		{ get; set; }

		/// <summary>
		/// Default ToString to show one of its properties
		/// </summary>
		public override string ToString()
		{
			// Shows the nullable Bytes as its number in text, or an empty string when it is null.
			return this.Bytes != null ? this.Bytes.ToString() : String.Empty;
		}

		/// <summary>
		/// Sets the key and the default text when a key is given.
		/// </summary>
		public secIssueRelation(System.Nullable<System.Guid> guidIssueRelation, int bytes) : this()
		{
		    // The bytes argument is stored only when a key is given; a null key leaves both unset
		    // while ModifiedProperties is still created.
		    if (guidIssueRelation != null)
		    {
		    GuidIssueRelation = guidIssueRelation.Value;
		    Bytes = bytes;
		    }
		}
        
		/// <summary>
		/// Default constructor. Use it only if you will set ALL related properties.
		/// </summary>
		public secIssueRelation()
		 {
			// The parameterized constructor chains here, so ModifiedProperties is set there too.
			this.ModifiedProperties = new List<string>();			
		}

		/// <summary>
		/// This entity basic info.
		/// </summary>
        public static readonly string EntityName = "secIssueRelation";
        /// <summary>
        /// Plural name of this entity.
        /// </summary>
        public static readonly string EntitySetName = "secIssueRelations";


		/// <summary>
		/// Names of the properties of this entity.
		/// </summary>
		public struct PropertyNames {
		   	public static readonly string GuidIssueRelation = "GuidIssueRelation";
		   	public static readonly string CreatedDate = "CreatedDate";
		   	public static readonly string CreatedBy = "CreatedBy";
		   	public static readonly string IsDeleted = "IsDeleted";
		   	public static readonly string GuidIssue = "GuidIssue";
		   	public static readonly string GuidIssueOther = "GuidIssueOther";
		   	public static readonly string GuidStatus = "GuidStatus";
		   	public static readonly string Bytes = "Bytes";
		   	public static readonly string UpdatedDate = "UpdatedDate";
		   	public static readonly string secIssue = "secIssue";
		   	public static readonly string secIssueOther = "secIssueOther";
		   	public static readonly string secReusableStatus = "secReusableStatus";
		}
	}
	#endregion Entity
}
