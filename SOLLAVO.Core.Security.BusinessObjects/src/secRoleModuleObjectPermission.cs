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
    /// Assigns a permission to a role on a module object
    /// </summary>
    [EntityInfo(PropertyKeyName = "GuidPermission", PropertyDefaultText = "Bytes", RequiredProperties = "secBusinessObject,secModule,secRole,secPermission",
        CreatedByPropertyName = "CreatedBy",
        UpdatedByPropertyName = "UpdatedBy",
        CreatedDatePropertyName = "CreatedDate",
        UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secRoleModuleObjectPermission", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable()]
    public  class secRoleModuleObjectPermission: ITrackable, IMyEntity
    {
		/// <summary>
		/// Each navigation field has a matching Guid foreign key below; the property setters keep
		/// each pair consistent.
		/// </summary>
		private secBusinessObject __secBusinessObject;
		private secModule __secModule;
		private secRole __secRole;
		private secPermission __secPermission;
		private Nullable<bool> __IsAllowed;
		private Nullable<DateTime> __UpdatedDate;
		private Nullable<DateTime> __CreatedDate;
		private Guid __GuidModule;
		private Guid __GuidBusinessObject;
		private Guid __GuidRole;
		private Guid __GuidPermission;
		private Nullable<Guid> __CreatedBy;
		private Nullable<Guid> __UpdatedBy;
		private Nullable<int> __Bytes;

        /// <summary>
        /// Creates a new instance of this entity, initializing the primary key and the Bytes value.
        /// </summary>
        public secRoleModuleObjectPermission(Nullable<Guid> guidPermission,
			Int32 bytes) : this()
        {
            // With a null key only Bytes is set.
            if (guidPermission.HasValue)
            {
                this.GuidPermission = guidPermission.Value;
            }
            this.Bytes = bytes;
        }


        /// <summary>
        /// Gets a composite key built from the module, business object, role and permission keys; setting it accepts that composite string or a single permission key.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                // The key concatenates module, business object, role and permission Guids with
                // "|", four 36-character parts giving 147 characters.
                StringBuilder ret = new StringBuilder();
                ret.Append(this.GuidModule.ToString());
                ret.Append("|");
                ret.Append(this.GuidBusinessObject.ToString());
                ret.Append("|");
                ret.Append(this.GuidRole.ToString());
                ret.Append("|");
                ret.Append(this.GuidPermission.ToString());
                return ret.ToString();
            }
            set
            {
                // The setter accepts the four-part string from the getter, or a single Guid that
                // sets only GuidPermission.
                string[] parts = value.Split('|');
                if (parts.Length == 4)
                {
                    this.GuidModule = Guid.Parse(parts[0]);
                    this.GuidBusinessObject = Guid.Parse(parts[1]);
                    this.GuidRole = Guid.Parse(parts[2]);
                    this.GuidPermission = Guid.Parse(parts[3]);
                }
                else
                {
                    this.GuidPermission = Guid.Parse(value);
                }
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
                // TimeSpan subtraction ignores DateTime.Kind, so non-UTC values are read as UTC; a
                // value one hour after the epoch returns 3600.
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
                // Null CreatedDate yields null rather than zero, so clients can tell a missing
                // date from the epoch.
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
            // Bytes serves as default text; null Bytes gives an empty string.
            if (this.Bytes != null) return this.Bytes.ToString();
            else return string.Empty;
        }

		

        /// <summary>
		/// Member entity class constructor
		/// </summary>
		public secRoleModuleObjectPermission()
        {
            ModifiedProperties = new List<string>();
        }

		[DataMember]
		public virtual secBusinessObject secBusinessObject
        {
            get
            {
                return this.__secBusinessObject;
            }

            set
            {
                // Assigning a business object copies its key into GuidBusinessObject, which also
                // changes the composite Key; null keeps it.
                this.__secBusinessObject = value;
                
                if (value != null)
                {
                    this.__GuidBusinessObject = value.GuidBusinessObject;
                }
            }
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
                // This navigation also drives GuidPermission, the property named as the entity
                // key, so assigning the permission changes the key; null keeps it.
                this.__secPermission = value;
                
                if (value != null)
                {
                    this.__GuidPermission = value.GuidPermission;
                }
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

                // If a different module is loaded it is swapped for a stub carrying only the new
                // key, keeping navigation and foreign key consistent at the cost of the loaded
                // data.
                if (this.__secModule != null && this.__secModule.GuidModule != value)
                {
                	this.__secModule = new secModule() { GuidModule = value };
                }
            }
        }
		[DataMember]
		public Guid GuidBusinessObject
        {
            get { return this.__GuidBusinessObject; }

            set
            {
                this.__GuidBusinessObject = value;

                // Same stub replacement for the business object when its key no longer matches.
                if (this.__secBusinessObject != null && this.__secBusinessObject.GuidBusinessObject != value)
                {
                	this.__secBusinessObject = new secBusinessObject() { GuidBusinessObject = value };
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

                // A mismatching loaded role is replaced by a key-only stub; with no role loaded
                // only the key changes.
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

                // Changing the key while a different permission is loaded replaces it with a stub
                // holding only that key, so the entity key and navigation cannot disagree.
                if (this.__secPermission != null && this.__secPermission.GuidPermission != value)
                {
                	this.__secPermission = new secPermission() { GuidPermission = value };
                }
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
		public Nullable<Guid> UpdatedBy
        {
            get { return this.__UpdatedBy; }

            set
            {
                this.__UpdatedBy = value;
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
        public static readonly string EntityName = "secRoleModuleObjectPermission";

        /// <summary>
        /// Entity set name constant
        /// </summary>
        public static readonly string EntitySetName = "secRoleModuleObjectPermissions";

        /// <summary>
        /// The structure containing field names constants
        /// </summary>
        public struct PropertyNames
        {
		    /// <summary>
            /// IsAllowed field name constant
            /// </summary>
            public static readonly string IsAllowed = "IsAllowed";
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
            /// GuidBusinessObject field name constant
            /// </summary>
            public static readonly string GuidBusinessObject = "GuidBusinessObject";
		    /// <summary>
            /// GuidRole field name constant
            /// </summary>
            public static readonly string GuidRole = "GuidRole";
		    /// <summary>
            /// GuidPermission field name constant
            /// </summary>
            public static readonly string GuidPermission = "GuidPermission";
		    /// <summary>
            /// CreatedBy field name constant
            /// </summary>
            public static readonly string CreatedBy = "CreatedBy";
		    /// <summary>
            /// UpdatedBy field name constant
            /// </summary>
            public static readonly string UpdatedBy = "UpdatedBy";
		    /// <summary>
            /// Bytes field name constant
            /// </summary>
            public static readonly string Bytes = "Bytes";
		
            /// <summary>
            /// secBusinessObject field name constant
            /// </summary>
            public static readonly string secBusinessObject = "secBusinessObject" ;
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
            private Guid _GuidBusinessObject;
            private Guid _GuidRole;
            private Guid _GuidPermission;
            /// <summary>
            /// Arguments are taken in the same order as the string Key: module, business object,
            /// role, permission.
            /// </summary>
            public CompositeKey(
                Guid guidModule, 
                Guid guidBusinessObject, 
                Guid guidRole, 
                Guid guidPermission)
            {
                _GuidModule = guidModule;
                _GuidBusinessObject = guidBusinessObject;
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
            public Guid GuidBusinessObject
            {
                get { return _GuidBusinessObject; }
                set { _GuidBusinessObject = value;}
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
