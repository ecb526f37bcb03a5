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
    /// Assigns a permission to a data column for a role
    /// </summary>
    [EntityInfo(PropertyKeyName = "GuidPermission", PropertyDefaultText = "Bytes", RequiredProperties = "secDataColumn,secRole",
        CreatedDatePropertyName = "CreatedDate",
        UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secRoleDataPermission", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable()]
    public  class secRoleDataPermission: ITrackable, IMyEntity
    {
		private secDataColumn __secDataColumn;
		private secRole __secRole;
		private Guid __GuidRole;
		private Guid __GuidDataColumn;
		private Guid __GuidPermission;
		private Nullable<int> __Bytes;
		private Nullable<DateTime> __CreatedDate;
		private Nullable<DateTime> __UpdatedDate;

        /// <summary>
        /// Creates a new instance of this entity, initializing the primary key and the Bytes value.
        /// </summary>
        public secRoleDataPermission(Nullable<Guid> guidPermission,
			Int32 bytes) : this()
        {
            // When guidPermission is null, the key is not set.
            if (guidPermission.HasValue)
            {
                this.GuidPermission = guidPermission.Value;
            }
            this.Bytes = bytes;
        }


        /// <summary>
        /// Gets a composite key built from the role, data column and permission keys; setting it assigns the keys it contains.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                // The key joins role, data column and permission keys with "|", for example
                // "r|c|p" with each part a 36-character Guid string, 110 characters in all.
                StringBuilder ret = new StringBuilder();
                ret.Append(this.GuidRole.ToString());
                ret.Append("|");
                ret.Append(this.GuidDataColumn.ToString());
                ret.Append("|");
                ret.Append(this.GuidPermission.ToString());
                return ret.ToString();
            }
            set
            {
                // A composite string sets the role, data column and permission keys; a single Guid
                // sets GuidPermission only.
                string[] parts = value.Split('|');
                if (parts.Length == 3)
                {
                    this.GuidRole = Guid.Parse(parts[0]);
                    this.GuidDataColumn = Guid.Parse(parts[1]);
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
                // Subtracting DateTime values ignores Kind, so a local or unspecified UpdatedDate
                // is treated as if it were UTC; one day after the epoch gives 86400.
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
                // Same rule as the updated timestamp: the result is fractional seconds, and dates
                // before 1970 give negative values.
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
            // Bytes is the entity's default display text, so an instance without Bytes prints as
            // an empty string rather than a type name.
            if (this.Bytes != null) return this.Bytes.ToString();
            else return string.Empty;
        }

		

        /// <summary>
		/// Member entity class constructor
		/// </summary>
		public secRoleDataPermission()
        {
            // The keyed constructor chains here for the ModifiedProperties list.
            ModifiedProperties = new List<string>();
        }

		[DataMember]
		public virtual secDataColumn secDataColumn
        {
            get
            {
                return this.__secDataColumn;
            }

            set
            {
                // Setting the navigation also copies its key into the foreign key field, so the
                // two stay in step; clearing it keeps GuidDataColumn.
                this.__secDataColumn = value;
                
                if (value != null)
                {
                    this.__GuidDataColumn = value.GuidDataColumn;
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
                // Setting the role overwrites GuidRole, and null keeps it, so assigning a null
                // navigation after setting GuidRole leaves the key.
                this.__secRole = value;
                
                if (value != null)
                {
                    this.__GuidRole = value.GuidRole;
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

                // A loaded role whose key differs is replaced by a stub holding only the new key,
                // so other role data is lost rather than the foreign key and navigation
                // disagreeing; with no role loaded, only the key changes.
                if (this.__secRole != null && this.__secRole.GuidRole != value)
                {
                	this.__secRole = new secRole() { GuidRole = value };
                }
            }
        }
		[DataMember]
		public Guid GuidDataColumn
        {
            get { return this.__GuidDataColumn; }

            set
            {
                this.__GuidDataColumn = value;

                // As for GuidRole: a mismatching loaded data column becomes a new stub with just
                // the key, and an equal key leaves the loaded instance in place.
                if (this.__secDataColumn != null && this.__secDataColumn.GuidDataColumn != value)
                {
                	this.__secDataColumn = new secDataColumn() { GuidDataColumn = value };
                }
            }
        }
		[DataMember]
		public Guid GuidPermission
        {
            get { return this.__GuidPermission; }

            set
            {
                // GuidPermission has no navigation here, so nothing else is kept in step when it
                // changes.
                this.__GuidPermission = value;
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
		public Nullable<DateTime> UpdatedDate
        {
            get { return this.__UpdatedDate; }

            set
            {
                this.__UpdatedDate = value;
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
        public static readonly string EntityName = "secRoleDataPermission";

        /// <summary>
        /// Entity set name constant
        /// </summary>
        public static readonly string EntitySetName = "secRoleDataPermissions";

        /// <summary>
        /// The structure containing field names constants
        /// </summary>
        public struct PropertyNames
        {
		    /// <summary>
            /// GuidRole field name constant
            /// </summary>
            public static readonly string GuidRole = "GuidRole";
		    /// <summary>
            /// GuidDataColumn field name constant
            /// </summary>
            public static readonly string GuidDataColumn = "GuidDataColumn";
		    /// <summary>
            /// GuidPermission field name constant
            /// </summary>
            public static readonly string GuidPermission = "GuidPermission";
		    /// <summary>
            /// Bytes field name constant
            /// </summary>
            public static readonly string Bytes = "Bytes";
		    /// <summary>
            /// CreatedDate field name constant
            /// </summary>
            public static readonly string CreatedDate = "CreatedDate";
		    /// <summary>
            /// UpdatedDate field name constant
            /// </summary>
            public static readonly string UpdatedDate = "UpdatedDate";
		
            /// <summary>
            /// secDataColumn field name constant
            /// </summary>
            public static readonly string secDataColumn = "secDataColumn" ;
            /// <summary>
            /// secRole field name constant
            /// </summary>
            public static readonly string secRole = "secRole" ;
		}
	}
}
