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
	/// Entity record for a business object property; unlike the others, it names no CreatedBy
	/// property in EntityInfo though CreatedByUser is still exposed.
	/// </summary>
	[Serializable]
	[EntityInfo(PropertyKeyName = "GuidBizObjProperty", PropertyDefaultText = "Name", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
	[ModelDataAnnotations.Schema.Table("secBizObjProperty", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secBizObjProperty: ITrackable, IMyEntity {
	#region Primitive Properties

	
		private System.Guid __GuidBizObjProperty;
        /// <summary>
        /// Primitive property 'GuidBizObjProperty' (type: System.Guid)
        /// </summary>
		[DataMember]
		public System.Guid GuidBizObjProperty
		{
		    get { return __GuidBizObjProperty;}
		    set { __GuidBizObjProperty = value;  }
		}

		private System.String __Name;
        /// <summary>
        /// Primitive property 'Name' (type: System.String)
        /// </summary>
        [DataMember]
		public System.String Name
		{
		    get { return __Name;}
		    set { __Name = value;  }
		}

		private System.Nullable<System.Guid> __GuidBusinessObject;
        /// <summary>
        /// Primitive property 'GuidBusinessObject' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> GuidBusinessObject
		{
		    get { return __GuidBusinessObject;}
		    // Null clears secBusinessObject; an id that differs from a loaded secBusinessObject
		    // gets an id-only stub, and an unloaded one stays null.
		    set
		    { 
		        __GuidBusinessObject = value;
                
                if (!value.HasValue)
                { 
                   __secBusinessObject = null; 
                }
                else
                {
                    if (__secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value.Value)
                    { 
                       __secBusinessObject = new secBusinessObject{ GuidBusinessObject = value.Value } ; 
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

		private secBusinessObject __secBusinessObject;
        /// <summary>
        /// Parent secBusinessObject pointed by [secBizObjProperty].([GuidBusinessObject])
        /// </summary>
        [DataMember]
        public virtual secBusinessObject secBusinessObject
        {
		    get { return __secBusinessObject;}
		    // Writes __GuidBusinessObject directly so the foreign-key setter cannot swap the
		    // assigned object for a stub.
		    set
		    {
		        __secBusinessObject = value;
                
                if (value != null)
				{	
                    __GuidBusinessObject = value.GuidBusinessObject; 
				}
            }
		}

		/// <summary>
		/// Child secSyncMatchProperties of this property
		/// </summary>
		public virtual ICollection<secSyncMatchProperty> secSyncMatchProperties { get; set; }

		/// <summary>
		/// Child secWFProcesses of this property
		/// </summary>
		public virtual ICollection<secWFProcess> secWFProcesses { get; set; }

		/// <summary>
		/// Child secWFStates of this property
		/// </summary>
		public virtual ICollection<secWFState> secWFStates { get; set; }

		/// <summary>
		/// Child secWFProcesses1 of this property
		/// </summary>
		public virtual ICollection<secWFProcess> secWFProcesses1 { get; set; }

		/// <summary>
		/// Child secWFActivityUsers of this property
		/// </summary>
		public virtual ICollection<secWFActivityUser> secWFActivityUsers { get; set; }

		/// <summary>
		/// Child secWFProcesses2 of this property
		/// </summary>
		public virtual ICollection<secWFProcess> secWFProcesses2 { get; set; }

		/// <summary>
		/// Child secWFStates1 of this property
		/// </summary>
		public virtual ICollection<secWFState> secWFStates1 { get; set; }

		/// <summary>
		/// Child secWFProcesses3 of this property
		/// </summary>
		public virtual ICollection<secWFProcess> secWFProcesses3 { get; set; }

		/// <summary>
		/// Child secBizPropertyDescriptions of this property
		/// </summary>
		public virtual ICollection<secBizPropertyDescription> secBizPropertyDescriptions { get; set; }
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
		/// Default EntityKey property, returns GuidBizObjProperty as its value. Must be marked as NotMapped because property name changes for actual key.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public string Key
		{
			get
			{
				var keyString = new StringBuilder();
				
				keyString.Append( this.GuidBizObjProperty.ToString() );

				return keyString.ToString();
			}
			// The key must be a well-formed Guid string, or Guid.Parse throws.
			set => GuidBizObjProperty = Guid.Parse(value);
		}

		/// <summary>
		/// Seconds elapsed since the Unix epoch (UTC) until UpdatedDate, or null when UpdatedDate is not set.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
			    // Subtraction ignores DateTimeKind, so non-UTC values are treated as UTC; for
			    // example 1970-01-01 01:00 gives 3600.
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
			return this.Name != null ? this.Name.ToString() : String.Empty;
		}

		/// <summary>
		/// Sets the key and the default text when a key is given.
		/// </summary>
		public secBizObjProperty(System.Nullable<System.Guid> guidBizObjProperty, string name) : this()
		{
		    // A null id leaves Name unset; this constructor still gets ModifiedProperties and
		    // every child collection from the parameterless one.
		    if (guidBizObjProperty != null)
		    {
		    GuidBizObjProperty = guidBizObjProperty.Value;
		    Name = name;
		    }
		}
        
		/// <summary>
		/// Default constructor. Use it only if you will set ALL related properties.
		/// </summary>
		public secBizObjProperty()
		 {
			// Only this constructor starts each child collection as an empty HashSet, so callers
			// can add children without a null check.
			this.ModifiedProperties = new List<string>();			
			this.secSyncMatchProperties = new HashSet<secSyncMatchProperty>();
			this.secWFProcesses = new HashSet<secWFProcess>();
			this.secWFStates = new HashSet<secWFState>();
			this.secWFProcesses1 = new HashSet<secWFProcess>();
			this.secWFActivityUsers = new HashSet<secWFActivityUser>();
			this.secWFProcesses2 = new HashSet<secWFProcess>();
			this.secWFStates1 = new HashSet<secWFState>();
			this.secWFProcesses3 = new HashSet<secWFProcess>();
			this.secBizPropertyDescriptions = new HashSet<secBizPropertyDescription>();
		}

		/// <summary>
		/// This entity basic info.
		/// </summary>
        public static readonly string EntityName = "secBizObjProperty";
        /// <summary>
        /// Plural name of this entity.
        /// </summary>
        public static readonly string EntitySetName = "secBizObjProperties";


		/// <summary>
		/// Names of the properties of this entity.
		/// </summary>
		public struct PropertyNames {
		   	/// <summary>
		   	/// These names match the property names, including the numbered child collections, for
		   	/// dynamic queries and change tracking.
		   	/// </summary>
		   	public static readonly string GuidBizObjProperty = "GuidBizObjProperty";
		   	public static readonly string Name = "Name";
		   	public static readonly string GuidBusinessObject = "GuidBusinessObject";
		   	public static readonly string Bytes = "Bytes";
		   	public static readonly string CreatedDate = "CreatedDate";
		   	public static readonly string UpdatedDate = "UpdatedDate";
		   	public static readonly string secBusinessObject = "secBusinessObject";
		   	public static readonly string secSyncMatchProperties = "secSyncMatchProperties";
		   	public static readonly string secWFProcesses = "secWFProcesses";
		   	public static readonly string secWFStates = "secWFStates";
		   	public static readonly string secWFProcesses1 = "secWFProcesses1";
		   	public static readonly string secWFActivityUsers = "secWFActivityUsers";
		   	public static readonly string secWFProcesses2 = "secWFProcesses2";
		   	public static readonly string secWFStates1 = "secWFStates1";
		   	public static readonly string secWFProcesses3 = "secWFProcesses3";
		   	public static readonly string secBizPropertyDescriptions = "secBizPropertyDescriptions";
		}
	}
	#endregion Entity
}
