/*
 * Defines a stored property entry of a match definition: a property name, a nullable foreign key
 * GuidSyncMatchDef with its secSyncMatchDef navigation, audit dates and a child collection. The
 * key and the navigation are kept in step. Assigning the parent copies its key. Assigning the key
 * clears the parent on null, or replaces a cached parent with another key by a new object that
 * holds only that key. Key, Unix-second date helpers, ToString and change-tracking members
 * complete the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

namespace SOLLAVO.Core.Security.BusinessObjects {
    /// <summary>
    /// The type is mapped to dbo.secSyncMatchDefProps and registered for Dynamic LINQ. Only
    /// DataMember members enter the data contract, so secSyncMatchProperties and the NotMapped
    /// helpers are left out.
    /// </summary>
    [Serializable]
    [SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute(PropertyKeyName = "GuidSyncMacthDefProp", PropertyDefaultText = "PropertyMacthName", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secSyncMatchDefProps", Schema = "dbo")]
    [DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secSyncMatchDefProp : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity {

        #region Construct/Validate/Dispose

        /// <summary>
        /// This constructor chains to the default one. ModifiedProperties and
        /// secSyncMatchProperties start empty here, and with a null guid propertyMacthName is also
        /// ignored.
        /// </summary>
        public secSyncMatchDefProp(Guid? guidSyncMacthDefProp, string propertyMacthName) : this()
        {
            if (guidSyncMacthDefProp != null)
            {
                    // Both values pass through plain setters with no side effects. The name may
                    // still be null.
                    GuidSyncMacthDefProp = guidSyncMacthDefProp.Value;
                    PropertyMacthName = propertyMacthName;
            }
        }
        #endregion


        #region Ancillary Properties
        /// <summary>
        /// Key is GuidSyncMacthDefProp as text. Guid.Parse runs before the assignment, so rejected
        /// text throws and the key stays as it was.
        /// </summary>
        [NotMapped]
        public string Key {
          get {
            var keys = new StringBuilder();
            keys.Append(this.GuidSyncMacthDefProp.ToString());
            return keys.ToString();
          }
          set
          {
            this.GuidSyncMacthDefProp = Guid.Parse(value);
          }
        }
        /// <summary>
        /// Gives seconds since the Unix epoch, or null when UpdatedDate is null. Only ticks are
        /// compared, so the value's Kind is ignored. For example, a value ninety seconds after the
        /// epoch gives 90.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS {
            get
            {
                if (this.UpdatedDate != null)
                {
            		return (this.UpdatedDate.Value - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            	}
            	else {
            		return null;
            	}
            }
        }
        /// <summary>
        /// Same conversion as _UpdatedDateTS, applied to CreatedDate.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS {
            get
            {
                if (this.CreatedDate != null)
                {
            		return (this.CreatedDate.Value - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            	}
            	else {
            		return null;
            	}
            }
        }
        /// <summary>
        /// CreatedByUser is unmapped and not a DataMember, so it exists only in memory.
        /// </summary>
        [NotMapped]

        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// Returns PropertyMacthName, or an empty string when it is null.
        /// </summary>
        public override string ToString()
        {
            if (PropertyMacthName != null)
                return PropertyMacthName.ToString();
            return string.Empty;
        }
        #endregion
        #region Navigation Properties


        /// <summary>
        /// Default constructor
        /// </summary>
        public secSyncMatchDefProp()
        {
            // Every constructed instance starts with an empty change list and an empty set. The
            // HashSet keeps a given child only once.
            this.ModifiedProperties = new List<string>();
                        
            this.secSyncMatchProperties = new HashSet<secSyncMatchProperty>();
        }

        public virtual ICollection<secSyncMatchProperty> secSyncMatchProperties { get; set; }

        private secSyncMatchDef __secSyncMatchDef;
        [DataMember]
        public virtual secSyncMatchDef secSyncMatchDef
        {
            get
            {
                return this.__secSyncMatchDef;
            }
            set
            {
                // Assigning the parent also copies its key into GuidSyncMatchDef, which it keeps
                // when the parent is cleared.
                this.__secSyncMatchDef = value;
                // Only a non-null parent updates the key. The field is written directly, so the
                // GuidSyncMatchDef setter's replacement step does not run.
                if (value != null)
                {
                    this.__GuidSyncMatchDef = value.GuidSyncMatchDef;
                }
            }
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// The primary key is a non-nullable Guid, so it keeps its default until a constructor, Key
        /// or this setter assigns it.
        /// </summary>
        private Guid __GuidSyncMacthDefProp;
        [DataMember]
        public Guid GuidSyncMacthDefProp
        {
            get
            {
                return this.__GuidSyncMacthDefProp;
            }
            set
            {
                this.__GuidSyncMacthDefProp = value;
            }
        }	
        private string __PropertyMacthName;
        [DataMember]
        public string PropertyMacthName
        {
            get
            {
                return this.__PropertyMacthName;
            }
            set
            {
                this.__PropertyMacthName = value;
            }
        }	
        private Guid? __GuidSyncMatchDef;
        [DataMember]
        public Guid? GuidSyncMatchDef
        {
            get
            {
                return this.__GuidSyncMatchDef;
            }
            set
            {
                this.__GuidSyncMatchDef = value;
                // Clearing the key drops the cached parent too.
                if (value == null)
                {
                    this.__secSyncMatchDef = null;
                }
                else
                {
                    // For example, with a parent whose key is M cached and N assigned, the
                    // navigation becomes a new secSyncMatchDef holding only N. With no parent
                    // cached, it stays null, and a matching parent is kept.
                    if (this.__secSyncMatchDef != null && this.__secSyncMatchDef.GuidSyncMatchDef != value.Value)
                    {
                        this.__secSyncMatchDef = new secSyncMatchDef() { GuidSyncMatchDef = value.Value };
                    }
                }
            }
        }	
        private int? __Bytes;
        [DataMember]
        public int? Bytes
        {
            get
            {
                return this.__Bytes;
            }
            set
            {
                this.__Bytes = value;
            }
        }	
        private DateTime? __CreatedDate;
        [DataMember]
        public DateTime? CreatedDate
        {
            get
            {
                return this.__CreatedDate;
            }
            set
            {
                this.__CreatedDate = value;
            }
        }	
        private DateTime? __UpdatedDate;
        [DataMember]
        public DateTime? UpdatedDate
        {
            get
            {
                return this.__UpdatedDate;
            }
            set
            {
                this.__UpdatedDate = value;
            }
        }	

		#endregion
        #region Change-Tracking
        [NotMapped]
        public SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }
        /// <summary>
        /// This starts as the empty list from the default constructor. No setter here adds to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        #endregion

        #region EntityType Name and Property Names
        /// <summary>
        /// The name of this EntityType.
        /// </summary>
        public static readonly string EntityName = "secSyncMatchDefProp";
        /// <summary>
        /// The EntitySetName of this EntityType.
        /// </summary>
        public static readonly string EntitySetName = "secSyncMatchDefProps";
        /// <summary>
        /// Names of all the properties of this EntityType, for Dynamic support.
        /// </summary>
        public struct PropertyNames  
        {
                        /// <summary>
                        /// Each constant equals its member's name, including both navigation
                        /// properties. Key, the timestamp helpers and the tracking members are not
                        /// listed.
                        /// </summary>
                        public static readonly string GuidSyncMacthDefProp = "GuidSyncMacthDefProp";
            public static readonly string PropertyMacthName = "PropertyMacthName";
            public static readonly string GuidSyncMatchDef = "GuidSyncMatchDef";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secSyncMatchProperties = "secSyncMatchProperties";
            public static readonly string secSyncMatchDef = "secSyncMatchDef";
        };
        #endregion


        
    }
}
