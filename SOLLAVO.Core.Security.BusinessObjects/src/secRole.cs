using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System.Linq.Dynamic.Core.CustomTypeProviders;


namespace SOLLAVO.Core.Security.BusinessObjects 
{   
    ///<summary>
    /// There are no comments for secRole in the schema.
    ///</summary>
    [System.Serializable]
    [EntityInfoAttribute(PropertyKeyName = "GuidRole",
	                PropertyDefaultText = "RoleName",
	                RequiredProperties = "IsHeritable",
                    CreatedByPropertyName = "CreatedBy",
                    UpdatedByPropertyName = "UpdatedBy",
                    CreatedDatePropertyName = "CreatedDate",
                    UpdatedDatePropertyName = "UpdatedDate",
                    DeletedPropertyName = "IsDeleted"
	            )]
    [Table("secRoles", Schema="dbo")]
    [DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secRole: ITrackable, IMyEntity
    {
		/// <summary>
		/// Both names are plain strings kept apart from the type, so renaming the class or its
		/// table does not change them.
		/// </summary>
		public static readonly string EntityName = "secRole";
		public static readonly string EntitySetName = "secRoles";

		#region Primitive Properties
		
        /// <summary>
        /// There are no comments for secRole1 in the schema.
        /// 		
		/// TypeName: secRole
        /// 		
		/// ParentPropertyName: secRoles1
        ///</summary>
		[DataMember]
		public virtual secRole secRole1
		{
			// The getter returns the stored reference as is; it never loads the parent from the
			// database.
			get { return __secRole1; } 
			set
			{
				// Setting the parent role also copies its GuidRole into ParentGuidRole, so the key
				// and the reference stay in step without a second assignment.
				__secRole1 = value;
				
				if (value != null)
				{
					__ParentGuidRole = value.GuidRole;
				}
			}

		}
		private secRole __secRole1;

	
        /// <summary>
        /// There are no comments for RoleId in the schema.
        ///</summary>
		[DataMember]
		public System.Guid? RoleId
		{
			get { return __RoleId; }
			set
			{
				__RoleId = value;
			}
		}
		private System.Guid? __RoleId;

	
        /// <summary>
        /// There are no comments for RoleName in the schema.
        ///</summary>
		[DataMember]
		public System.String RoleName
		{
			get { return __RoleName; }
			set
			{
				__RoleName = value;
			}
		}
		private System.String __RoleName;

	
        /// <summary>
        /// There are no comments for LoweredRoleName in the schema.
        ///</summary>
		[DataMember]
		public System.String LoweredRoleName
		{
			get { return __LoweredRoleName; }
			set
			{
				__LoweredRoleName = value;
			}
		}
		private System.String __LoweredRoleName;

	
        /// <summary>
        /// There are no comments for UpdatedDate in the schema.
        ///</summary>
		[DataMember]
		public System.DateTime? UpdatedDate
		{
			get { return __UpdatedDate; }
			set
			{
				__UpdatedDate = value;
			}
		}
		private System.DateTime? __UpdatedDate;

	
        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        ///</summary>
		[DataMember]
		public System.DateTime? CreatedDate
		{
			get { return __CreatedDate; }
			set
			{
				__CreatedDate = value;
			}
		}
		private System.DateTime? __CreatedDate;

	
        /// <summary>
        /// There are no comments for GuidRole in the schema.
        ///</summary>
		[DataMember]
		public System.Guid GuidRole
		{
			get { return __GuidRole; }
			set
			{
				__GuidRole = value;
			}
		}
		private System.Guid __GuidRole;

	
        /// <summary>
        /// There are no comments for ParentGuidRole in the schema.
        ///</summary>
		[DataMember]
		public System.Guid? ParentGuidRole
		{
			get { return __ParentGuidRole; }
			set
			{
				// The key is stored first; the reference is then brought in line with it, so the
				// key is what this setter trusts.
				__ParentGuidRole = value;
				if(!value.HasValue)
				{
					// A null key drops the parent reference as well, mirroring the null branch of
					// the secRole1 setter.
					__secRole1 = null;
				}
				else
				{
					// A reference that already matches the key is kept. A null reference stays
					// null, so setting only the key never creates a parent object.
					if(__secRole1!=null && __secRole1.GuidRole != value.Value)
					{
						// A differing reference is replaced by a new secRole that carries only the
						// GuidRole. Its other fields keep their defaults, and its collections
						// start empty.
						__secRole1 = new secRole { GuidRole = value.Value };
					}
				}
			}
		}
		private System.Guid? __ParentGuidRole;

	
        /// <summary>
        /// There are no comments for CreatedBy in the schema.
        ///</summary>
		[DataMember]
		public System.Guid? CreatedBy
		{
			get { return __CreatedBy; }
			set
			{
				__CreatedBy = value;
			}
		}
		private System.Guid? __CreatedBy;

	
        /// <summary>
        /// There are no comments for UpdatedBy in the schema.
        ///</summary>
		[DataMember]
		public System.Guid? UpdatedBy
		{
			get { return __UpdatedBy; }
			set
			{
				__UpdatedBy = value;
			}
		}
		private System.Guid? __UpdatedBy;

	
        /// <summary>
        /// There are no comments for RoleName_ES in the schema.
        ///</summary>
		[DataMember]
		public System.String RoleName_ES
		{
			get { return __RoleName_ES; }
			set
			{
				__RoleName_ES = value;
			}
		}
		private System.String __RoleName_ES;

	
        /// <summary>
        /// There are no comments for RoleName_EN in the schema.
        ///</summary>
		[DataMember]
		public System.String RoleName_EN
		{
			get { return __RoleName_EN; }
			set
			{
				__RoleName_EN = value;
			}
		}
		private System.String __RoleName_EN;

	
        /// <summary>
        /// There are no comments for Description in the schema.
        ///</summary>
		[DataMember]
		public System.String Description
		{
			get { return __Description; }
			set
			{
				__Description = value;
			}
		}
		private System.String __Description;

	
        /// <summary>
        /// There are no comments for Description_EN in the schema.
        ///</summary>
		[DataMember]
		public System.String Description_EN
		{
			get { return __Description_EN; }
			set
			{
				__Description_EN = value;
			}
		}
		private System.String __Description_EN;

	
        /// <summary>
        /// There are no comments for OwnerCompany in the schema.
        ///</summary>
		[DataMember]
		public System.Guid? OwnerCompany
		{
			get { return __OwnerCompany; }
			set
			{
				__OwnerCompany = value;
			}
		}
		private System.Guid? __OwnerCompany;

	
        /// <summary>
        /// There are no comments for IsDeleted in the schema.
        ///</summary>
		[DataMember]
		public System.Boolean? IsDeleted
		{
			get { return __IsDeleted; }
			set
			{
				__IsDeleted = value;
			}
		}
		private System.Boolean? __IsDeleted;

	
        /// <summary>
        /// There are no comments for IsHeritable in the schema.
        ///</summary>
		[DataMember]
		public System.Boolean IsHeritable
		{
			get { return __IsHeritable; }
			set
			{
				__IsHeritable = value;
			}
		}
		private System.Boolean __IsHeritable;

	
        /// <summary>
        /// There are no comments for UrlStartForced in the schema.
        ///</summary>
		[DataMember]
		public System.String UrlStartForced
		{
			get { return __UrlStartForced; }
			set
			{
				__UrlStartForced = value;
			}
		}
		private System.String __UrlStartForced;

	
        /// <summary>
        /// There are no comments for NameKey in the schema.
        ///</summary>
		[DataMember]
		public System.String NameKey
		{
			get { return __NameKey; }
			set
			{
				__NameKey = value;
			}
		}
		private System.String __NameKey;

	
        /// <summary>
        /// There are no comments for Bytes in the schema.
        ///</summary>
		[DataMember]
		public System.Int32? Bytes
		{
			get { return __Bytes; }
			set
			{
				__Bytes = value;
			}
		}
		private System.Int32? __Bytes;

	
        /// <summary>
        /// There are no comments for IsFullAccess in the schema.
        ///</summary>
		[DataMember]
		public System.Boolean? IsFullAccess
		{
			get { return __IsFullAccess; }
			set
			{
				__IsFullAccess = value;
			}
		}
		private System.Boolean? __IsFullAccess;

		#endregion

		#region Includable Properties		
		#endregion

		#region Custom Constructors		
	
        /// <summary>
        /// Constructs a secRole object using the required properties.
        /// </summary>
        public secRole(System.Guid? guidRole, System.String roleName) : this()
        {
		    // With a null guidRole both assignments are skipped, so roleName is dropped as well
		    // and GuidRole stays Guid.Empty. This constructor chains to the parameterless
		    // one, so ModifiedProperties and every collection start empty.
		    if(guidRole.HasValue)
            {
		        this.GuidRole = guidRole.Value;
		        this.RoleName = roleName;
            }
		}
		#endregion

		#region Additional Properties		
		/// <summary>
		/// This is not stored; it mirrors RoleName on read. Its setter ignores the value, so a
		/// serializer can write to it without changing RoleName.
		/// </summary>
		[NotMapped]
		public System.String InitialRoleName
		{
			get { return this.RoleName; }
			set { }
		}
		#endregion

		#region KeyProperty
		[NotMapped]
        public string Key
        {
            get
            {
                var result = new StringBuilder();
                // The key text is the Guid in its default "D" form, for example
                // 00000000-0000-0000-0000-000000000000 for an unset GuidRole.
                result.Append(this.GuidRole.ToString());
                return result.ToString();
            }
            set
            {
				// Guid.Parse throws on null or malformed text, and then GuidRole stays as it was.
				this.GuidRole = Guid.Parse(value);
            }
        }
		[NotMapped]
		public System.Double? _UpdatedDateTS
		{
			get 
			{
				// This gives seconds since the Unix epoch. The DateTime subtraction ignores Kind,
				// so a local or unspecified time is counted as if it were UTC. For example,
				// 1970-01-02 00:00 gives 86400.
				if(this.UpdatedDate.HasValue)
					return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				else
					return null;
			}
        }
		[NotMapped]
		public System.Double? _CreatedDateTS
		{
			get 
			{
				if(this.CreatedDate.HasValue)
					return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				else
					return null;
			}
        }
		#endregion
		#region User Properties
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }
		#endregion
		public override string ToString()
		{
			// When RoleName is null this returns an empty string rather than null, so callers that
			// format it never see null.
			if(RoleName != null)
				return RoleName.ToString();
			return string.Empty;
		}

		public secRole()
        {
			// Every collection starts empty and not null, so navigation code can add items without
			// checks. Only this constructor sets them up.
			this.ModifiedProperties = new List<string>();
			this.secModules = new HashSet<secModule>();
			this.secModules1 = new HashSet<secModule>();
			this.secRoleDataPermissions = new HashSet<secRoleDataPermission>();
			this.secRoleModuleObjectPermissions = new HashSet<secRoleModuleObjectPermission>();
			this.secRoleModulePermissions = new HashSet<secRoleModulePermission>();
			this.secRoles1 = new HashSet<secRole>();
			this.secUserCompanies = new HashSet<secUserCompany>();
			this.secCompanyRoles = new HashSet<secCompanyRole>();
			this.secModuleRoles = new HashSet<secModuleRole>();
        }
    
        public virtual ICollection<secModule> secModules { get; set; }
        public virtual ICollection<secModule> secModules1 { get; set; }
        public virtual ICollection<secRoleDataPermission> secRoleDataPermissions { get; set; }
        public virtual ICollection<secRoleModuleObjectPermission> secRoleModuleObjectPermissions { get; set; }
        public virtual ICollection<secRoleModulePermission> secRoleModulePermissions { get; set; }
        public virtual ICollection<secRole> secRoles1 { get; set; }
        public virtual ICollection<secUserCompany> secUserCompanies { get; set; }
        public virtual ICollection<secCompanyRole> secCompanyRoles { get; set; }
        public virtual ICollection<secModuleRole> secModuleRoles { get; set; }

		#region ITrackable

        [NotMapped]
        public TrackingState TrackingState { get; set; }
    
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		#endregion ITrackable

        #region Struct PropertyNames
        /// <summary>
        /// These name strings let callers refer to properties, for example in ModifiedProperties or
        /// dynamic queries, without literal typos. Each value must match its property name exactly.
        /// </summary>
        public struct PropertyNames
        {
		    public static readonly string RoleId = "RoleId";
		    public static readonly string RoleName = "RoleName";
		    public static readonly string LoweredRoleName = "LoweredRoleName";
		    public static readonly string UpdatedDate = "UpdatedDate";
		    public static readonly string CreatedDate = "CreatedDate";
		    public static readonly string GuidRole = "GuidRole";
		    public static readonly string ParentGuidRole = "ParentGuidRole";
		    public static readonly string CreatedBy = "CreatedBy";
		    public static readonly string UpdatedBy = "UpdatedBy";
		    public static readonly string RoleName_ES = "RoleName_ES";
		    public static readonly string RoleName_EN = "RoleName_EN";
		    public static readonly string Description = "Description";
		    public static readonly string Description_EN = "Description_EN";
		    public static readonly string OwnerCompany = "OwnerCompany";
		    public static readonly string IsDeleted = "IsDeleted";
		    public static readonly string IsHeritable = "IsHeritable";
		    public static readonly string UrlStartForced = "UrlStartForced";
		    public static readonly string NameKey = "NameKey";
		    public static readonly string Bytes = "Bytes";
		    public static readonly string IsFullAccess = "IsFullAccess";
            public static readonly string secModules = "secModules";
            public static readonly string secModules1 = "secModules1";
            public static readonly string secRoleDataPermissions = "secRoleDataPermissions";
            public static readonly string secRoleModuleObjectPermissions = "secRoleModuleObjectPermissions";
            public static readonly string secRoleModulePermissions = "secRoleModulePermissions";
            public static readonly string secRoles1 = "secRoles1";
            public static readonly string secUserCompanies = "secUserCompanies";
            public static readonly string secCompanyRoles = "secCompanyRoles";
            public static readonly string secModuleRoles = "secModuleRoles";
            public static readonly string secRole1 = "secRole1";
            public static readonly string InitialRoleName = "InitialRoleName";
        }
        #endregion

    }
}
