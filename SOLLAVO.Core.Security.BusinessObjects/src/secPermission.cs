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
    /// There are no comments for secPermission in the schema.
    ///</summary>
    [System.Serializable]
    [EntityInfoAttribute(PropertyKeyName = "GuidPermission",
	                PropertyDefaultText = "Name",
	                RequiredProperties = "Name,PermissionKey",
                    CreatedDatePropertyName = "CreatedDate",
                    UpdatedDatePropertyName = "UpdatedDate"
	            )]
    [Table("secPermission", Schema="dbo")]
    [DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secPermission: ITrackable, IMyEntity
    {
		public static readonly string EntityName = "secPermission";
		public static readonly string EntitySetName = "secPermissions";

		#region Primitive Properties
		
        /// <summary>
        /// There are no comments for Name in the schema.
        ///</summary>
		[DataMember]
		public System.String Name
		{
			get { return __Name; }
			set
			{
				__Name = value;
			}
		}
		private System.String __Name;

	
        /// <summary>
        /// There are no comments for NameLocalizable in the schema.
        ///</summary>
		[DataMember]
		public System.String NameLocalizable
		{
			get { return __NameLocalizable; }
			set
			{
				__NameLocalizable = value;
			}
		}
		private System.String __NameLocalizable;

	
        /// <summary>
        /// There are no comments for PermissionKey in the schema.
        ///</summary>
		[DataMember]
		public System.String PermissionKey
		{
			get { return __PermissionKey; }
			set
			{
				__PermissionKey = value;
			}
		}
		private System.String __PermissionKey;

	
        /// <summary>
        /// There are no comments for GuidPermission in the schema.
        ///</summary>
		[DataMember]
		public System.Guid GuidPermission
		{
			get { return __GuidPermission; }
			set
			{
				__GuidPermission = value;
			}
		}
		private System.Guid __GuidPermission;

	
        /// <summary>
        /// There are no comments for Name_ES in the schema.
        ///</summary>
		[DataMember]
		public System.String Name_ES
		{
			get { return __Name_ES; }
			set
			{
				__Name_ES = value;
			}
		}
		private System.String __Name_ES;

	
        /// <summary>
        /// There are no comments for Name_EN in the schema.
        ///</summary>
		[DataMember]
		public System.String Name_EN
		{
			get { return __Name_EN; }
			set
			{
				__Name_EN = value;
			}
		}
		private System.String __Name_EN;

	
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

		#endregion

		#region Includable Properties		
		#endregion

		#region Custom Constructors		
	
        /// <summary>
        /// Constructs a secPermission object using the required properties.
        /// </summary>
        public secPermission(System.Guid? guidPermission, System.String name) : this()
        {
		    // With a null guidPermission the name is not stored either, and GuidPermission stays
		    // Guid.Empty. PermissionKey is listed as required but is never set here.
		    // ModifiedProperties and the collections are created because the parameterless
		    // constructor is chained.
		    if(guidPermission.HasValue)
            {
		        this.GuidPermission = guidPermission.Value;
		        this.Name = name;
            }
		}
		#endregion

		#region Additional Properties		
		#endregion

		#region KeyProperty
		[NotMapped]
        public string Key
        {
            get
            {
                var result = new StringBuilder();
                // The key text is GuidPermission in the default Guid format, and the setter parses
                // the same text.
                result.Append(this.GuidPermission.ToString());
                return result.ToString();
            }
            set
            {
				// Guid.Parse throws on null or malformed text, and GuidPermission then keeps its
				// old value.
				this.GuidPermission = Guid.Parse(value);
            }
        }
		[NotMapped]
		public System.Double? _UpdatedDateTS
		{
			get 
			{
				// This gives the time in epoch seconds, taken as UTC whatever its Kind. For
				// example, 1970-01-01 01:00 gives 3600. It returns null when UpdatedDate is null.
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
			// This falls back to an empty string when Name is null.
			if(Name != null)
				return Name.ToString();
			return string.Empty;
		}

		public secPermission()
        {
			// All five navigation collections start empty here, so adding to them needs no null
			// check.
			this.ModifiedProperties = new List<string>();
			this.secMenuForms = new HashSet<secMenuForm>();
			this.secModuleObjectPermissions = new HashSet<secModuleObjectPermission>();
			this.secRoleModuleObjectPermissions = new HashSet<secRoleModuleObjectPermission>();
			this.secRoleModulePermissions = new HashSet<secRoleModulePermission>();
			this.secModulePermissions = new HashSet<secModulePermission>();
        }
    
        public virtual ICollection<secMenuForm> secMenuForms { get; set; }
        public virtual ICollection<secModuleObjectPermission> secModuleObjectPermissions { get; set; }
        public virtual ICollection<secRoleModuleObjectPermission> secRoleModuleObjectPermissions { get; set; }
        public virtual ICollection<secRoleModulePermission> secRoleModulePermissions { get; set; }
        public virtual ICollection<secModulePermission> secModulePermissions { get; set; }

		#region ITrackable

        [NotMapped]
        public TrackingState TrackingState { get; set; }
    
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		#endregion ITrackable

        #region Struct PropertyNames
        /// <summary>
        /// Each string must match its property name, including case, for name-based lookups to
        /// work.
        /// </summary>
        public struct PropertyNames
        {
		    public static readonly string Name = "Name";
		    public static readonly string NameLocalizable = "NameLocalizable";
		    public static readonly string PermissionKey = "PermissionKey";
		    public static readonly string GuidPermission = "GuidPermission";
		    public static readonly string Name_ES = "Name_ES";
		    public static readonly string Name_EN = "Name_EN";
		    public static readonly string Bytes = "Bytes";
		    public static readonly string CreatedDate = "CreatedDate";
		    public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secMenuForms = "secMenuForms";
            public static readonly string secModuleObjectPermissions = "secModuleObjectPermissions";
            public static readonly string secRoleModuleObjectPermissions = "secRoleModuleObjectPermissions";
            public static readonly string secRoleModulePermissions = "secRoleModulePermissions";
            public static readonly string secModulePermissions = "secModulePermissions";
        }
        #endregion

    }
}
