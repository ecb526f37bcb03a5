using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Assigns a permission to a role for a resource
    /// </summary>
    [EntityInfo(PropertyKeyName = "GuidPermission", PropertyDefaultText = "Bytes", RequiredProperties = "secModule,secRole,secPermission",
        CreatedByPropertyName = "CreatedBy",
        UpdatedByPropertyName = "UpdatedBy",
        CreatedDatePropertyName = "CreatedDate",
        UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secRoleModulePermissions", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable()]
    public  class secRoleModulePermission: ITrackable, IMyEntity
    {
		/// <summary>
		/// Each navigation has a paired Guid foreign key field, and the setters below copy values
		/// in both directions to keep them aligned.
		/// </summary>
		private secModule __secModule;
		private secRole __secRole;
		private secPermission __secPermission;
		private Nullable<DateTime> __UpdatedDate;
		private Nullable<DateTime> __CreatedDate;
		private Guid __GuidModule;
		private Guid __GuidRole;
		private Guid __GuidPermission;
		private Nullable<Guid> __UpdatedBy;
		private Nullable<Guid> __CreatedBy;
		private Nullable<bool> __IsAllowed;
		private Nullable<int> __Bytes;

        /// <summary>
        /// Creates a new instance of this entity, initializing the primary key and the Bytes value.
        /// </summary>
        public secRoleModulePermission(Nullable<Guid> guidPermission,
			Int32 bytes) : this()
        {
            // If no key is passed, only Bytes is set.
            if (guidPermission.HasValue)
            {
                this.GuidPermission = guidPermission.Value;
            }
            this.Bytes = bytes;
        }


        /// <summary>
        /// Gets a composite key built from the module, role and permission keys; setting it assigns the keys it contains.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                // Module, role and permission keys are joined with "|", three 36-character Guids
                // giving 110 characters.
                StringBuilder ret = new StringBuilder();
                ret.Append(this.GuidModule.ToString());
                ret.Append("|");
                ret.Append(this.GuidRole.ToString());
                ret.Append("|");
                ret.Append(this.GuidPermission.ToString());
                return ret.ToString();
            }
            set
            {
                // A composite string sets the module, role and permission keys; a single Guid
                // sets GuidPermission only.
                string[] parts = value.Split('|');
                if (parts.Length == 3)
                {
                    this.GuidModule = Guid.Parse(parts[0]);
                    this.GuidRole = Guid.Parse(parts[1]);
                    this.GuidPermission = Guid.Parse(parts[2]);
                }
                else this.GuidPermission = Guid.Parse(value);
            }
        }


        /// <summary>
        /// A client-computed value for UpdatedDate value in seconds since January 1, 1970
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate == null) return null;
                // Kind is not considered in the subtraction, so local times shift by the UTC
                // offset when read on the client; two minutes past the epoch gives 120.
                return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            }
        }

        /// <summary>
        /// A client-computed value for CreatedDate value in seconds since January 1, 1970
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate == null) return null;
                // Null CreatedDate returns null instead of zero seconds.
                return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            }
        }

        #region User Info
        /// <summary>
        /// Gets or sets information about the user who created this instance.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }
        #endregion
        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        public override string ToString()
        {
            // Bytes is the default display text; null gives an empty string.
            if (this.Bytes != null) return this.Bytes.ToString();
            else return string.Empty;
        }

		

        /// <summary>
		/// Member entity class constructor
		/// </summary>
		public secRoleModulePermission()
        {
            ModifiedProperties = new List<string>();
        }

		[DataMember]
		public virtual secModule secModule
        {
            get
            {
                return this.__secModule;
            }

            set
            {
                // Assigning the module updates GuidModule and so alters the composite Key; clearing
                // it keeps GuidModule.
                this.__secModule = value;
                
                if (value != null)
                {
                    this.__GuidModule = value.GuidModule;
                }
            }
        }
		[DataMember]
		public virtual secRole secRole
        {
            get
            {
                return this.__secRole;
            }

            set
            {
                this.__secRole = value;
                
                if (value != null)
                {
                    this.__GuidRole = value.GuidRole;
                }
            }
        }
		[DataMember]
		public virtual secPermission secPermission
        {
            get
            {
                return this.__secPermission;
            }

            set
            {
                // The permission navigation drives GuidPermission, the entity's key property, so
                // replacing it changes the key itself; clearing it keeps the key.
                this.__secPermission = value;
                
                if (value != null)
                {
                    this.__GuidPermission = value.GuidPermission;
                }
            }
        }
		[DataMember]
		public Nullable<DateTime> UpdatedDate
        {
            get { return this.__UpdatedDate; }

            set
            {
                this.__UpdatedDate = value;
            }
        }
		[DataMember]
		public Nullable<DateTime> CreatedDate
        {
            get { return this.__CreatedDate; }

            set
            {
                this.__CreatedDate = value;
            }
        }
		[DataMember]
		public Guid GuidModule
        {
            get { return this.__GuidModule; }

            set
            {
                this.__GuidModule = value;

                // A loaded module with another key is replaced by a stub holding just the new key;
                // an equal key keeps the loaded instance.
                if (this.__secModule != null && this.__secModule.GuidModule != value)
                {
                	this.__secModule = new secModule() { GuidModule = value };
                }
            }
        }
		[DataMember]
		public Guid GuidRole
        {
            get { return this.__GuidRole; }

            set
            {
                this.__GuidRole = value;

                // Same stub replacement for a mismatching loaded role.
                if (this.__secRole != null && this.__secRole.GuidRole != value)
                {
                	this.__secRole = new secRole() { GuidRole = value };
                }
            }
        }
		[DataMember]
		public Guid GuidPermission
        {
            get { return this.__GuidPermission; }

            set
            {
                this.__GuidPermission = value;

                // Setting a key different from the loaded permission's replaces it with a key-only
                // stub, so key and navigation never disagree.
                if (this.__secPermission != null && this.__secPermission.GuidPermission != value)
                {
                	this.__secPermission = new secPermission() { GuidPermission = value };
                }
            }
        }
		[DataMember]
		public Nullable<Guid> UpdatedBy
        {
            get { return this.__UpdatedBy; }

            set
            {
                this.__UpdatedBy = value;
            }
        }
		[DataMember]
		public Nullable<Guid> CreatedBy
        {
            get { return this.__CreatedBy; }

            set
            {
                this.__CreatedBy = value;
            }
        }
		[DataMember]
		public Nullable<bool> IsAllowed
        {
            get { return this.__IsAllowed; }

            set
            {
                this.__IsAllowed = value;
            }
        }
		[DataMember]
		public Nullable<int> Bytes
        {
            get { return this.__Bytes; }

            set
            {
                this.__Bytes = value;
            }
        }

        /// <summary>
        /// Gets or sets the tracking state of this instance.
        /// </summary>
        /// <value>A <see cref="TrackingState"/> value.</value>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Gets or sets the modified properties.
        /// </summary>
        /// <value>
        /// The modified properties.
        /// </value>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        /// <summary>
        /// Entity name constant
        /// </summary>
        public static readonly string EntityName = "secRoleModulePermission";

        /// <summary>
        /// Entity set name constant
        /// </summary>
        public static readonly string EntitySetName = "secRoleModulePermissions";

        /// <summary>
        /// The structure containing field names constants
        /// </summary>
        public struct PropertyNames
        {
		    /// <summary>
            /// UpdatedDate field name constant
            /// </summary>
            public static readonly string UpdatedDate = "UpdatedDate";
		    /// <summary>
            /// CreatedDate field name constant
            /// </summary>
            public static readonly string CreatedDate = "CreatedDate";
		    /// <summary>
            /// GuidModule field name constant
            /// </summary>
            public static readonly string GuidModule = "GuidModule";
		    /// <summary>
            /// GuidRole field name constant
            /// </summary>
            public static readonly string GuidRole = "GuidRole";
		    /// <summary>
            /// GuidPermission field name constant
            /// </summary>
            public static readonly string GuidPermission = "GuidPermission";
		    /// <summary>
            /// UpdatedBy field name constant
            /// </summary>
            public static readonly string UpdatedBy = "UpdatedBy";
		    /// <summary>
            /// CreatedBy field name constant
            /// </summary>
            public static readonly string CreatedBy = "CreatedBy";
		    /// <summary>
            /// IsAllowed field name constant
            /// </summary>
            public static readonly string IsAllowed = "IsAllowed";
		    /// <summary>
            /// Bytes field name constant
            /// </summary>
            public static readonly string Bytes = "Bytes";
		
            /// <summary>
            /// secModule field name constant
            /// </summary>
            public static readonly string secModule = "secModule" ;
            /// <summary>
            /// secRole field name constant
            /// </summary>
            public static readonly string secRole = "secRole" ;
            /// <summary>
            /// secPermission field name constant
            /// </summary>
            public static readonly string secPermission = "secPermission" ;
		}
                /// <summary>
        /// Represents the entity key(s) as a single object
        /// </summary>
        [Serializable()]
        [DataContract]
        public class CompositeKey
        {
            private Guid _GuidModule;
            private Guid _GuidRole;
            private Guid _GuidPermission;
            /// <summary>
            /// Argument order matches the string Key: module, role, permission.
            /// </summary>
            public CompositeKey(
                Guid guidModule, 
                Guid guidRole, 
                Guid guidPermission)
            {
                _GuidModule = guidModule;
                _GuidRole = guidRole;
                _GuidPermission = guidPermission;
            }

            [DataMember()]
            public Guid GuidModule
            {
                get { return _GuidModule; }
                set { _GuidModule = value;}
            }

            [DataMember()]
            public Guid GuidRole
            {
                get { return _GuidRole; }
                set { _GuidRole = value;}
            }

            [DataMember()]
            public Guid GuidPermission
            {
                get { return _GuidPermission; }
                set { _GuidPermission = value;}
            }
        }
	}
}
