/*
 * Defines a stored object entry of a match definition with two nullable foreign keys,
 * GuidSyncMatchDef and GuidBusinessObject, each paired with a navigation property. Setting a
 * navigation object copies its key. Setting a key clears the navigation on null, or replaces a
 * cached navigation with another key by a new object holding only that key. NameComputed is
 * carried in the data contract but has no database column, and ToString shows it. Key, Unix-second
 * date helpers, three child collections and change-tracking members complete the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

namespace SOLLAVO.Core.Security.BusinessObjects {
    /// <summary>
    /// The type is mapped to dbo.secSyncMatchDefObjects and registered for Dynamic LINQ. The data
    /// contract serializes only DataMember members, which includes NameComputed but not the
    /// collections.
    /// </summary>
    [Serializable]
    [SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute(PropertyKeyName = "GuidSyncMatchDefObject", PropertyDefaultText = "NameComputed", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secSyncMatchDefObjects", Schema = "dbo")]
    [DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secSyncMatchDefObject : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity {

        #region Construct/Validate/Dispose

        /// <summary>
        /// This constructor chains to the default one. ModifiedProperties and the three
        /// collections start empty here, and when the guid is null nothing is set at all, so
        /// nameComputed is dropped as well.
        /// </summary>
        public secSyncMatchDefObject(Guid? guidSyncMatchDefObject, string nameComputed) : this()
        {
            if (guidSyncMatchDefObject != null)
            {
                    // Both values go through plain setters, so assigning them has no further
                    // effect.
                    GuidSyncMatchDefObject = guidSyncMatchDefObject.Value;
                    NameComputed = nameComputed;
            }
        }
        #endregion


        #region Ancillary Properties
        /// <summary>
        /// Key is GuidSyncMatchDefObject as text. Guid.Parse runs before the assignment, so invalid
        /// or null text throws and the key is left unchanged.
        /// </summary>
        [NotMapped]
        public string Key {
          get {
            var keys = new StringBuilder();
            keys.Append(this.GuidSyncMatchDefObject.ToString());
            return keys.ToString();
          }
          set
          {
            this.GuidSyncMatchDefObject = Guid.Parse(value);
          }
        }
        /// <summary>
        /// Gives seconds since the Unix epoch, or null when UpdatedDate is null. Only ticks are
        /// compared, so the stored value's Kind is ignored. For example, a value one hour after the
        /// epoch gives 3600.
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
        /// CreatedByUser is unmapped and not a DataMember, so it holds only what code assigns in
        /// memory.
        /// </summary>
        [NotMapped]

        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// The display text is NameComputed, or an empty string when it is null.
        /// </summary>
        public override string ToString()
        {
            if (NameComputed != null)
                return NameComputed.ToString();
            return string.Empty;
        }
        #endregion
        #region Navigation Properties


        /// <summary>
        /// Default constructor
        /// </summary>
        public secSyncMatchDefObject()
        {
            // Only the parameterless constructor sets up these members; the other constructor
            // chains to it.
            this.ModifiedProperties = new List<string>();
                        
            // HashSets keep each instance at most once, so adding the same child twice leaves a
            // single entry.
            this.secSyncItems = new HashSet<secSyncItem>();
            this.secSyncMatchProperties = new HashSet<secSyncMatchProperty>();
            this.secSyncMatchDefs = new HashSet<secSyncMatchDef>();
        }

        /// <summary>
        /// These collections have no DataMember, so data-contract serialization leaves them out,
        /// and their public setters allow them to be replaced.
        /// </summary>
        public virtual ICollection<secSyncItem> secSyncItems { get; set; }
        public virtual ICollection<secSyncMatchProperty> secSyncMatchProperties { get; set; }
        public virtual ICollection<secSyncMatchDef> secSyncMatchDefs { get; set; }

        private secBusinessObject __secBusinessObject;
        [DataMember]
        public virtual secBusinessObject secBusinessObject
        {
            get
            {
                return this.__secBusinessObject;
            }
            set
            {
                this.__secBusinessObject = value;
                // Only a non-null object updates the key. The backing field is written directly,
                // so the GuidBusinessObject setter's replacement logic does not run.
                if (value != null)
                {
                    this.__GuidBusinessObject = value.GuidBusinessObject;
                }
            }
        }        private secSyncMatchDef __secSyncMatchDef;
        [DataMember]
        public virtual secSyncMatchDef secSyncMatchDef
        {
            get
            {
                return this.__secSyncMatchDef;
            }
            set
            {
                this.__secSyncMatchDef = value;
                // Likewise, the definition's key is copied straight into the field, and clearing
                // the definition keeps the old key.
                if (value != null)
                {
                    this.__GuidSyncMatchDef = value.GuidSyncMatchDef;
                }
            }
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// The primary key is a non-nullable Guid, so it keeps its default until assigned.
        /// </summary>
        private Guid __GuidSyncMatchDefObject;
        [DataMember]
        public Guid GuidSyncMatchDefObject
        {
            get
            {
                return this.__GuidSyncMatchDefObject;
            }
            set
            {
                this.__GuidSyncMatchDefObject = value;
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
                // A null key also drops the cached definition.
                if (value == null)
                {
                    this.__secSyncMatchDef = null;
                }
                else
                {
                    // A cached definition with another key is replaced by a new secSyncMatchDef
                    // that carries only the new key. With none cached, none is built, and a
                    // matching one is kept.
                    if (this.__secSyncMatchDef != null && this.__secSyncMatchDef.GuidSyncMatchDef != value.Value)
                    {
                        this.__secSyncMatchDef = new secSyncMatchDef() { GuidSyncMatchDef = value.Value };
                    }
                }
            }
        }	
        private Guid? __GuidBusinessObject;
        [DataMember]
        public Guid? GuidBusinessObject
        {
            get
            {
                return this.__GuidBusinessObject;
            }
            set
            {
                this.__GuidBusinessObject = value;
                // Clearing the key clears secBusinessObject as well.
                if (value == null)
                {
                    this.__secBusinessObject = null;
                }
                else
                {
                    // For example, if a business object with key P is cached and Q is assigned,
                    // the navigation becomes a new secBusinessObject whose GuidBusinessObject is Q
                    // and whose other members are defaults. Assigning P again keeps the cached
                    // object.
                    if (this.__secBusinessObject != null && this.__secBusinessObject.GuidBusinessObject != value.Value)
                    {
                        this.__secBusinessObject = new secBusinessObject() { GuidBusinessObject = value.Value };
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
        /// <summary>
        /// NameComputed is NotMapped but still a DataMember, so it is serialized with the object
        /// but never read from or written to a table column.
        /// </summary>
        [NotMapped()]
        [DataMember]
        public string NameComputed { get; set; }

		#endregion
        #region Change-Tracking
        [NotMapped]
        public SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }
        /// <summary>
        /// This starts as the empty list from the default constructor. The setters in this class
        /// never add to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        #endregion

        #region EntityType Name and Property Names
        /// <summary>
        /// The name of this EntityType.
        /// </summary>
        public static readonly string EntityName = "secSyncMatchDefObject";
        /// <summary>
        /// The EntitySetName of this EntityType.
        /// </summary>
        public static readonly string EntitySetName = "secSyncMatchDefObjects";
        /// <summary>
        /// Names of all the properties of this EntityType, for Dynamic support.
        /// </summary>
        public struct PropertyNames  
        {
                        /// <summary>
                        /// Each constant equals its member's name. Unlike the other lists, the
                        /// unmapped NameComputed is included, while Key and the tracking members
                        /// are not.
                        /// </summary>
                        public static readonly string GuidSyncMatchDefObject = "GuidSyncMatchDefObject";
            public static readonly string GuidSyncMatchDef = "GuidSyncMatchDef";
            public static readonly string GuidBusinessObject = "GuidBusinessObject";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secBusinessObject = "secBusinessObject";
            public static readonly string secSyncItems = "secSyncItems";
            public static readonly string secSyncMatchProperties = "secSyncMatchProperties";
            public static readonly string secSyncMatchDef = "secSyncMatchDef";
            public static readonly string secSyncMatchDefs = "secSyncMatchDefs";
        public static readonly string NameComputed = "NameComputed";
        };
        #endregion


        
    }
}
