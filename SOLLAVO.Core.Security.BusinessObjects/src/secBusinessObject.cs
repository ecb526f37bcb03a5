/*
 * Holds one row of the dbo.secBusinessObject table as a change-trackable entity, plus several
 * computed or unmapped values that are never stored. Scalar properties sit on private backing
 * fields so that each foreign-key property and its navigation property stay in step. Setting a
 * navigation copies its id into the key, and setting a key clears or replaces the navigation. The
 * object refers to its own type through secParent, UsemodeFrom and secChilds. Both constructors
 * create every child collection empty, and the property names are also published as string
 * constants.
 */
using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Dynamic;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace SOLLAVO.Core.Security.BusinessObjects
{
	/// <summary>
	/// EntityInfoAttribute names GuidBusinessObject as the key, Name as the display text and the
	/// audit date and user properties. DynamicLinqType allows the type to appear in Dynamic LINQ
	/// string expressions. IsReference on the JSON and DataContract attributes makes both
	/// serializers write a repeated object as a reference instead of a copy, which lets cyclic
	/// graphs such as parent and children be serialized.
	/// </summary>
	[Serializable]
	[EntityInfoAttribute(PropertyKeyName = "GuidBusinessObject", PropertyDefaultText = "Name", RequiredProperties = "Syncable,IsUICustom,HideFromNavigation,IsCustom", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
	[Table("secBusinessObject", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secBusinessObject: ITrackable, IMyEntity
	{
		/// <summary>
		/// Only a supplied id takes effect; with a null id the name is ignored too and both stay at
		/// their defaults. This overload chains to the parameterless constructor, so ModifiedProperties
		/// and every child collection start empty.
		/// </summary>
		public secBusinessObject(Guid? guidBusinessObject, string name) : this()
			{
				if (guidBusinessObject.HasValue)
				{
					GuidBusinessObject = guidBusinessObject.Value;
					Name = name;
				}
			}

		/// <summary>
		/// The key is only GuidBusinessObject in Guid's default hyphenated text form. The setter
		/// uses Guid.Parse, so it accepts any form Parse accepts, such as braces or no hyphens, and
		/// reading it back gives the hyphenated form. A null value throws ArgumentNullException and
		/// unparseable text throws FormatException, and in both cases the id stays unchanged.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public string Key
		{
			get
			{
				var _key = new StringBuilder();
				_key = _key.Append(GuidBusinessObject.ToString());
				return _key.ToString();
			}

			set
			{
				GuidBusinessObject = Guid.Parse(value);
			}
		}

		/// <summary>
		/// Gives UpdatedDate as fractional seconds since the Unix epoch, or null when no update
		/// date is set. For example, a value one and a half days after the epoch gives 129600.0.
		/// DateTime subtraction compares ticks and ignores Kind, so a local or unspecified value is
		/// counted as if it were UTC.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
				if (UpdatedDate.HasValue)
				{
					return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Same conversion as _UpdatedDateTS, applied to CreatedDate; values before the epoch come
		/// out negative.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
				if (CreatedDate.HasValue)
				{
					return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Nothing in this class sets it, and NotMapped keeps it out of the mapped table.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public UserInfo CreatedByUser { get; set; }

		/// <summary>
		/// The result is never null: a missing Name gives the empty string.
		/// </summary>
		public override string ToString()
		{
			if (Name != null)
				return Name.ToString();
			else
				return string.Empty;
		}

		/// <summary>
		/// The set-name field carries a leading underscore because the instance property
		/// EntitySetName already holds that name, and C# forbids two members with the same name in
		/// one type.
		/// </summary>
		public static readonly string EntityName = "secBusinessObject";
		public static readonly string _EntitySetName = "secBusinessObjects";
		/// <summary>
		/// String constants whose values equal member names of this class, covering columns,
		/// navigations, child collections and the unmapped PluralName, CanRead and CanCreate. They
		/// can be used wherever a property is named by a string, such as the names kept in
		/// ModifiedProperties. They are static, so they are read through the type name without an
		/// instance, and a renamed property needs its constant changed too.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string BusinessObjectKey = "BusinessObjectKey";
			public static readonly string Name = "Name";
			public static readonly string EntitySetName = "EntitySetName";
			public static readonly string TableName = "TableName";
			public static readonly string ExtensibleInfo = "ExtensibleInfo";
			public static readonly string GuidModule = "GuidModule";
			public static readonly string GuidBusinessObject = "GuidBusinessObject";
			public static readonly string Name_ES = "Name_ES";
			public static readonly string Name_EN = "Name_EN";
			public static readonly string Syncable = "Syncable";
			public static readonly string Usemode = "Usemode";
			public static readonly string UsemodeFrom = "UsemodeFrom";
			public static readonly string IsUICustom = "IsUICustom";
			public static readonly string TypeId = "TypeId";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string UpdatedBy = "UpdatedBy";
			public static readonly string HideFromNavigation = "HideFromNavigation";
			public static readonly string DisabledForNavigation = "DisabledForNavigation";
			public static readonly string UseModeQuery = "UseModeQuery";
			public static readonly string Bytes = "Bytes";
			public static readonly string IsCustom = "IsCustom";
			public static readonly string SQLRows = "SQLRows";
			public static readonly string NoSQLRows = "NoSQLRows";
			public static readonly string HideForPermissions = "HideForPermissions";
			public static readonly string CosmosDBRows = "CosmosDBRows";
			public static readonly string TableStorageRows = "TableStorageRows";
			public static readonly string SQLEnabled = "SQLEnabled";
			public static readonly string CosmosDBEnabled = "CosmosDBEnabled";
			public static readonly string TableStorageEnabled = "TableStorageEnabled";
			public static readonly string GuidReusableStoragePrimary = "GuidReusableStoragePrimary";
			public static readonly string GuidReusableStorageForGet = "GuidReusableStorageForGet";
			public static readonly string GuidReusableStorageType = "GuidReusableStorageType";
			public static readonly string GuidReusableNoSQLGetDefault = "GuidReusableNoSQLGetDefault";
			public static readonly string secModule = "secModule";
			public static readonly string secMenuForms = "secMenuForms";
			public static readonly string secMessageNotifications = "secMessageNotifications";
			public static readonly string secModuleObjectPermissions = "secModuleObjectPermissions";
			public static readonly string secRoleModuleObjectPermissions = "secRoleModuleObjectPermissions";
			public static readonly string secFilterQueries = "secFilterQueries";
			public static readonly string secAudits = "secAudits";
			public static readonly string secIssues = "secIssues";
			public static readonly string secBizObjProperties = "secBizObjProperties";
			public static readonly string secSyncMatchDefObjects = "secSyncMatchDefObjects";
			public static readonly string secChilds = "secChilds";
			public static readonly string secParent = "secParent";
			public static readonly string secWFProcesses = "secWFProcesses";
			public static readonly string secWFActivityUserLogs = "secWFActivityUserLogs";
			public static readonly string secWFProcesses1 = "secWFProcesses1";
			public static readonly string secCompAppBizObjects = "secCompAppBizObjects";
			public static readonly string secBizPropertyDescriptions = "secBizPropertyDescriptions";
			public static readonly string secNoSQLLogs = "secNoSQLLogs";
			public static readonly string secNoSQLMovements = "secNoSQLMovements";
			public static readonly string secReusableStoragePrimary = "secReusableStoragePrimary";
			public static readonly string secReusableStorageForGet = "secReusableStorageForGet";
			public static readonly string secContents = "secContents";
			public static readonly string secContentBusinessObjects = "secContentBusinessObjects";
			public static readonly string PluralName = "PluralName";
			public static readonly string CanRead = "CanRead";
			public static readonly string CanCreate = "CanCreate";
		}

		/// <summary>
		/// Child collections start as empty HashSets so children can be added without null checks,
		/// and ModifiedProperties starts as an empty List. All navigation properties start null.
		/// </summary>
		public secBusinessObject()
		{
			ModifiedProperties = new List<string>();

			secMenuForms = new HashSet<secMenuForm>();
			secMessageNotifications = new HashSet<secMessageNotification>();
			secModuleObjectPermissions = new HashSet<secModuleObjectPermission>();
			secRoleModuleObjectPermissions = new HashSet<secRoleModuleObjectPermission>();
			secFilterQueries = new HashSet<secFilterQuery>();
			secAudits = new HashSet<secAudit>();
			secIssues = new HashSet<secIssue>();
			secBizObjProperties = new HashSet<secBizObjProperty>();
			secSyncMatchDefObjects = new HashSet<secSyncMatchDefObject>();
			secChilds = new HashSet<secBusinessObject>();
			secWFProcesses = new HashSet<secWFProcess>();
			secWFActivityUserLogs = new HashSet<secWFActivityUserLog>();
			secWFProcesses1 = new HashSet<secWFProcess>();
			secCompAppBizObjects = new HashSet<secCompAppBizObject>();
			secBizPropertyDescriptions = new HashSet<secBizPropertyDescription>();
			secNoSQLLogs = new HashSet<secNoSQLLog>();
			secNoSQLMovements = new HashSet<secNoSQLMovement>();
			secContents = new HashSet<secContent>();
			secContentBusinessObjects = new HashSet<secContentBusinessObject>();
		}
        #region backing fields
        
		/// <summary>
		/// The paired setters write these fields directly, so updating a key from its navigation,
		/// or a navigation from its key, does not run the other property's synchronizing logic.
		/// </summary>
		private secModule __secModule;
		private secBusinessObject __secParent;
		private secReusableCatalogValue __secReusableStoragePrimary;
		private secReusableCatalogValue __secReusableStorageForGet;
		private string __BusinessObjectKey;
		private string __Name;
		private string __EntitySetName;
		private string __TableName;
		private string __ExtensibleInfo;
		private Guid? __GuidModule;
		private Guid __GuidBusinessObject;
		private string __Name_ES;
		private string __Name_EN;
		private bool __Syncable;
		private string __Usemode;
		/// <summary>
		/// Holds the id that secParent points to.
		/// </summary>
		private Guid? __UsemodeFrom;
		private bool __IsUICustom;
		private string __TypeId;
		private DateTime? __CreatedDate;
		private DateTime? __UpdatedDate;
		private Guid? __UpdatedBy;
		private bool __HideFromNavigation;
		private bool? __DisabledForNavigation;
		private string __UseModeQuery;
		private int? __Bytes;
		private bool __IsCustom;
		private long? __SQLRows;
		private long? __NoSQLRows;
		private bool? __HideForPermissions;
		private long? __CosmosDBRows;
		private long? __TableStorageRows;
		private bool? __SQLEnabled;
		private bool? __CosmosDBEnabled;
		private bool? __TableStorageEnabled;
		private Guid? __GuidReusableStoragePrimary;
		private Guid? __GuidReusableStorageForGet;
		private Guid? __GuidReusableStorageType;
		private Guid? __GuidReusableNoSQLGetDefault;
        #endregion

		/// <summary>
		/// PluralName, CanRead and CanCreate are not columns but are DataMembers, so they travel
		/// with the serialized object. Nothing in this class sets them, and null means no value was
		/// assigned.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public string PluralName
		{ get; set; }

		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public bool? CanRead
		{ get; set; }

		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public bool? CanCreate
		{ get; set; }

		/// <summary>
		/// Gets or sets an entity's change-tracking state
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Gets or sets modified property names, used when TrackingState is set to Modified
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #region Parent navigation properties

        /// <summary>
        /// Parent/child navigation property
        /// </summary>
        [DataMember]
        public virtual secModule secModule
        {
            // Assigning the module also copies its GuidModule into the key, and assigning null
            // keeps the key.
            get { return __secModule; }
            set
            { 
				__secModule = value;
				if (value != null)
				{
					__GuidModule = value.GuidModule;
				}
            }
        }

        /// <summary>
        /// Parent/child navigation property
        /// </summary>
        [DataMember]
        public virtual secBusinessObject secParent
        {
            // The parent link is stored in UsemodeFrom, so setting secParent overwrites that
            // value, and null keeps it.
            get { return __secParent; }
            set
            { 
				__secParent = value;
				if (value != null)
				{
					__UsemodeFrom = value.GuidBusinessObject;
				}
            }
        }

        /// <summary>
        /// Parent/child navigation property
        /// </summary>
        [DataMember]
        public virtual secReusableCatalogValue secReusableStoragePrimary
        {
            get { return __secReusableStoragePrimary; }
            // A non-null value copies its GuidReusableCatalogValue into
            // GuidReusableStoragePrimary; assigning null keeps the key.
            set
            { 
				__secReusableStoragePrimary = value;
				if (value != null)
				{
					__GuidReusableStoragePrimary = value.GuidReusableCatalogValue;
				}
            }
        }

        /// <summary>
        /// Parent/child navigation property
        /// </summary>
        [DataMember]
        public virtual secReusableCatalogValue secReusableStorageForGet
        {
            get { return __secReusableStorageForGet; }
            // Same rule as secReusableStoragePrimary, writing GuidReusableStorageForGet.
            set
            { 
				__secReusableStorageForGet = value;
				if (value != null)
				{
					__GuidReusableStorageForGet = value.GuidReusableCatalogValue;
				}
            }
        }

        #endregion

        #region child collections
		/// <summary>
		/// None of the collections has DataMember, so DataContractSerializer does not write them.
		/// They are virtual, so a proxy subclass can override them, as Entity Framework lazy
		/// loading does.
		/// </summary>
		public virtual ICollection<secMenuForm> secMenuForms { get; set; }
		public virtual ICollection<secMessageNotification> secMessageNotifications { get; set; }
		public virtual ICollection<secModuleObjectPermission> secModuleObjectPermissions { get; set; }
		public virtual ICollection<secRoleModuleObjectPermission> secRoleModuleObjectPermissions { get; set; }
		public virtual ICollection<secFilterQuery> secFilterQueries { get; set; }
		public virtual ICollection<secAudit> secAudits { get; set; }
		public virtual ICollection<secIssue> secIssues { get; set; }
		public virtual ICollection<secBizObjProperty> secBizObjProperties { get; set; }
		public virtual ICollection<secSyncMatchDefObject> secSyncMatchDefObjects { get; set; }
		/// <summary>
		/// Holds objects of this same type; together with secParent it can make the object graph
		/// cyclic.
		/// </summary>
		public virtual ICollection<secBusinessObject> secChilds { get; set; }
		public virtual ICollection<secWFProcess> secWFProcesses { get; set; }
		public virtual ICollection<secWFActivityUserLog> secWFActivityUserLogs { get; set; }
		public virtual ICollection<secWFProcess> secWFProcesses1 { get; set; }
		public virtual ICollection<secCompAppBizObject> secCompAppBizObjects { get; set; }
		public virtual ICollection<secBizPropertyDescription> secBizPropertyDescriptions { get; set; }
		public virtual ICollection<secNoSQLLog> secNoSQLLogs { get; set; }
		public virtual ICollection<secNoSQLMovement> secNoSQLMovements { get; set; }
		public virtual ICollection<secContent> secContents { get; set; }
		public virtual ICollection<secContentBusinessObject> secContentBusinessObjects { get; set; }
        #endregion

        #region scalar properties

        [DataMember]
		public string BusinessObjectKey
		{
			get{ return __BusinessObjectKey; }
			set{ __BusinessObjectKey = value; }
		}

        [DataMember]
		public string Name
		{
			get{ return __Name; }
			set{ __Name = value; }
		}

        [DataMember]
		public string EntitySetName
		{
			get{ return __EntitySetName; }
			set{ __EntitySetName = value; }
		}

        [DataMember]
		public string TableName
		{
			get{ return __TableName; }
			set{ __TableName = value; }
		}

        [DataMember]
		public string ExtensibleInfo
		{
			get{ return __ExtensibleInfo; }
			set{ __ExtensibleInfo = value; }
		}

        [DataMember]
		public Guid? GuidModule
		{
			get{ return __GuidModule; }
			// Keeps secModule consistent with the new key. Null drops the loaded module. A
			// different id replaces a loaded module with a new secModule that carries only that
			// GuidModule, with its other fields empty. The same id, or no module loaded, leaves
			// the navigation as it is. Example: with module A loaded, setting B leaves a stub
			// whose GuidModule is B.
			set
			{
				__GuidModule = value;

				if (__GuidModule == null)
				{
					__secModule = null;
				}
				else
				{
					if (__secModule != null && __secModule.GuidModule != value)
					{
						__secModule = new secModule() { GuidModule = value.Value};
					}
				}
			}
		}

        /// <summary>
        /// Plain setter: changing the id here does not update UsemodeFrom on any object in
        /// secChilds.
        /// </summary>
        [DataMember]
		public Guid GuidBusinessObject
		{
			get{ return __GuidBusinessObject; }
			set{ __GuidBusinessObject = value; }
		}

        [DataMember]
		public string Name_ES
		{
			get{ return __Name_ES; }
			set{ __Name_ES = value; }
		}

        [DataMember]
		public string Name_EN
		{
			get{ return __Name_EN; }
			set{ __Name_EN = value; }
		}

        /// <summary>
        /// Syncable, IsUICustom, HideFromNavigation and IsCustom are the attribute's
        /// RequiredProperties. All four are non-nullable bools, so they default to false.
        /// </summary>
        [DataMember]
		public bool Syncable
		{
			get{ return __Syncable; }
			set{ __Syncable = value; }
		}

        [DataMember]
		public string Usemode
		{
			get{ return __Usemode; }
			set{ __Usemode = value; }
		}

        [DataMember]
		public Guid? UsemodeFrom
		{
			get{ return __UsemodeFrom; }
			// Same rules as GuidModule, applied to the parent. Null clears secParent. A different
			// id swaps in a new secBusinessObject whose only set field is GuidBusinessObject; its
			// constructor still creates empty collections and its own UsemodeFrom is null. An
			// equal id, or no parent loaded, keeps secParent.
			set
			{
				__UsemodeFrom = value;

				if (__UsemodeFrom == null)
				{
					__secParent = null;
				}
				else
				{
					if (__secParent != null && __secParent.GuidBusinessObject != value)
					{
						__secParent = new secBusinessObject() { GuidBusinessObject = value.Value};
					}
				}
			}
		}

        [DataMember]
		public bool IsUICustom
		{
			get{ return __IsUICustom; }
			set{ __IsUICustom = value; }
		}

        [DataMember]
		public string TypeId
		{
			get{ return __TypeId; }
			set{ __TypeId = value; }
		}

        /// <summary>
        /// Named as CreatedDatePropertyName in EntityInfoAttribute and read by _CreatedDateTS.
        /// </summary>
        [DataMember]
		public DateTime? CreatedDate
		{
			get{ return __CreatedDate; }
			set{ __CreatedDate = value; }
		}

        /// <summary>
        /// Named as UpdatedDatePropertyName in EntityInfoAttribute and read by _UpdatedDateTS.
        /// </summary>
        [DataMember]
		public DateTime? UpdatedDate
		{
			get{ return __UpdatedDate; }
			set{ __UpdatedDate = value; }
		}

        /// <summary>
        /// Named as UpdatedByPropertyName in EntityInfoAttribute; it holds an id, not a user
        /// object.
        /// </summary>
        [DataMember]
		public Guid? UpdatedBy
		{
			get{ return __UpdatedBy; }
			set{ __UpdatedBy = value; }
		}

        [DataMember]
		public bool HideFromNavigation
		{
			get{ return __HideFromNavigation; }
			set{ __HideFromNavigation = value; }
		}

        [DataMember]
		public bool? DisabledForNavigation
		{
			get{ return __DisabledForNavigation; }
			set{ __DisabledForNavigation = value; }
		}

        [DataMember]
		public string UseModeQuery
		{
			get{ return __UseModeQuery; }
			set{ __UseModeQuery = value; }
		}

        [DataMember]
		public int? Bytes
		{
			get{ return __Bytes; }
			set{ __Bytes = value; }
		}

        [DataMember]
		public bool IsCustom
		{
			get{ return __IsCustom; }
			set{ __IsCustom = value; }
		}

        [DataMember]
		public long? SQLRows
		{
			get{ return __SQLRows; }
			set{ __SQLRows = value; }
		}

        [DataMember]
		public long? NoSQLRows
		{
			get{ return __NoSQLRows; }
			set{ __NoSQLRows = value; }
		}

        [DataMember]
		public bool? HideForPermissions
		{
			get{ return __HideForPermissions; }
			set{ __HideForPermissions = value; }
		}

        [DataMember]
		public long? CosmosDBRows
		{
			get{ return __CosmosDBRows; }
			set{ __CosmosDBRows = value; }
		}

        [DataMember]
		public long? TableStorageRows
		{
			get{ return __TableStorageRows; }
			set{ __TableStorageRows = value; }
		}

        [DataMember]
		public bool? SQLEnabled
		{
			get{ return __SQLEnabled; }
			set{ __SQLEnabled = value; }
		}

        [DataMember]
		public bool? CosmosDBEnabled
		{
			get{ return __CosmosDBEnabled; }
			set{ __CosmosDBEnabled = value; }
		}

        [DataMember]
		public bool? TableStorageEnabled
		{
			get{ return __TableStorageEnabled; }
			set{ __TableStorageEnabled = value; }
		}

        [DataMember]
		public Guid? GuidReusableStoragePrimary
		{
			get{ return __GuidReusableStoragePrimary; }
			// Same key-to-navigation rules as GuidModule, applied to secReusableStoragePrimary
			// with a stub secReusableCatalogValue.
			set
			{
				__GuidReusableStoragePrimary = value;

				if (__GuidReusableStoragePrimary == null)
				{
					__secReusableStoragePrimary = null;
				}
				else
				{
					if (__secReusableStoragePrimary != null && __secReusableStoragePrimary.GuidReusableCatalogValue != value)
					{
						__secReusableStoragePrimary = new secReusableCatalogValue() { GuidReusableCatalogValue = value.Value};
					}
				}
			}
		}

        [DataMember]
		public Guid? GuidReusableStorageForGet
		{
			get{ return __GuidReusableStorageForGet; }
			// Same rules again, applied to secReusableStorageForGet.
			set
			{
				__GuidReusableStorageForGet = value;

				if (__GuidReusableStorageForGet == null)
				{
					__secReusableStorageForGet = null;
				}
				else
				{
					if (__secReusableStorageForGet != null && __secReusableStorageForGet.GuidReusableCatalogValue != value)
					{
						__secReusableStorageForGet = new secReusableCatalogValue() { GuidReusableCatalogValue = value.Value};
					}
				}
			}
		}

        /// <summary>
        /// GuidReusableStorageType and GuidReusableNoSQLGetDefault have no navigation property, so
        /// their setters only store the value.
        /// </summary>
        [DataMember]
		public Guid? GuidReusableStorageType
		{
			get{ return __GuidReusableStorageType; }
			set{ __GuidReusableStorageType = value; }
		}

        [DataMember]
		public Guid? GuidReusableNoSQLGetDefault
		{
			get{ return __GuidReusableNoSQLGetDefault; }
			set{ __GuidReusableNoSQLGetDefault = value; }
		}
        #endregion
	}
}
