/*
 * Defines a stored entity that ties a company and a match definition together through two nullable
 * foreign keys, each paired with a navigation property. The setters keep each pair in step.
 * Assigning a navigation object copies its key into the paired key field. Assigning a key either
 * clears the navigation on null, or replaces a cached navigation whose key differs with a new
 * object that carries only the new key. It also offers the primary key as text, the two dates as
 * Unix seconds, and change-tracking members that are left out of database mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

namespace SOLLAVO.Core.Security.BusinessObjects {
    /// <summary>
    /// The type is mapped to the dbo.secSyncIntegrator table. DynamicLinqType lets
    /// System.Linq.Dynamic.Core string expressions use it. The DataContract with IsReference keeps
    /// shared and cyclic references and serializes only members marked DataMember, so the
    /// collection and the NotMapped helpers are not sent.
    /// </summary>
    [Serializable]
    [SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute(PropertyKeyName = "GuidSyncIntegrator", PropertyDefaultText = "Bytes", CreatedByPropertyName = "CreatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secSyncIntegrator", Schema = "dbo")]
    [DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secSyncIntegrator : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity {

        #region Construct/Validate/Dispose

        /// <summary>
        /// This constructor chains to the default one. ModifiedProperties and secSyncItems
        /// start empty here, and with a null guid bytes is ignored too.
        /// </summary>
        public secSyncIntegrator(Guid? guidSyncIntegrator, int bytes) : this()
        {
            if (guidSyncIntegrator != null)
            {
                    GuidSyncIntegrator = guidSyncIntegrator.Value;
                    // The plain int argument is stored into the nullable Bytes, so Bytes is never
                    // null after this constructor has been given a guid.
                    Bytes = bytes;
            }
        }
        #endregion


        #region Ancillary Properties
        /// <summary>
        /// Key is GuidSyncIntegrator in Guid's default hyphenated text form. The setter runs
        /// Guid.Parse first, so null or malformed text throws before the key is touched. Reading
        /// Key and assigning it straight back leaves the key unchanged.
        /// </summary>
        [NotMapped]
        public string Key {
          get {
            var keys = new StringBuilder();
            keys.Append(this.GuidSyncIntegrator.ToString());
            return keys.ToString();
          }
          set
          {
            this.GuidSyncIntegrator = Guid.Parse(value);
          }
        }
        /// <summary>
        /// Gives seconds since the Unix epoch as a double with a fractional part, or null when
        /// UpdatedDate is null. DateTime subtraction compares ticks only, so the stored value
        /// counts as UTC whatever its Kind. For example, a value one day and thirty seconds after
        /// the epoch yields 86430.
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
        /// This NotMapped attribute belongs to CreatedByUser, which is neither stored nor a
        /// DataMember, so it only holds what code assigns in memory.
        /// </summary>
        [NotMapped]

        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// Display text is Bytes in decimal, so 2048 gives "2048". A null Bytes gives an empty
        /// string, never null.
        /// </summary>
        public override string ToString()
        {
            if (Bytes != null)
                return Bytes.ToString();
            return string.Empty;
        }
        #endregion
        #region Navigation Properties


        /// <summary>
        /// Default constructor
        /// </summary>
        public secSyncIntegrator()
        {
            // Both members are created here and the parameterised constructor chains here, so
            // every constructed instance starts with an empty list and an empty set.
            this.ModifiedProperties = new List<string>();
                        
            this.secSyncItems = new HashSet<secSyncItem>();
        }

        public virtual ICollection<secSyncItem> secSyncItems { get; set; }

        private secCompany __secCompany;
        [DataMember]
        public virtual secCompany secCompany
        {
            get
            {
                return this.__secCompany;
            }
            set
            {
                // Assigning the company also copies its key into OwnerCompany, which it keeps when
                // the company is cleared.
                this.__secCompany = value;
                // Only a non-null value updates the key. The key's backing field is written
                // directly, so the OwnerCompany setter's replacement logic does not run.
                if (value != null)
                {
                    this.__OwnerCompany = value.GuidCompany;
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
                // Assigning the definition also copies its key into GuidSyncMatchDef, which it keeps
                // when the definition is cleared.
                this.__secSyncMatchDef = value;
                // As with secCompany, the key field is written directly, so no new secSyncMatchDef
                // is built on this path.
                if (value != null)
                {
                    this.__GuidSyncMatchDef = value.GuidSyncMatchDef;
                }
            }
        }

        #endregion
        #region Primitive Properties

        private Guid __GuidSyncIntegrator;
        [DataMember]
        public Guid GuidSyncIntegrator
        {
            get
            {
                return this.__GuidSyncIntegrator;
            }
            set
            {
                this.__GuidSyncIntegrator = value;
            }
        }	
        /// <summary>
        /// This nullable foreign key is kept consistent with the secSyncMatchDef navigation by its
        /// setter.
        /// </summary>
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
                if (value == null)
                {
                    this.__secSyncMatchDef = null;
                }
                else
                {
                    // A cached definition with a different key is swapped for a new
                    // secSyncMatchDef holding only the new key, with all other members at their
                    // defaults. If no definition is cached, none is created, and a matching one is
                    // kept. For example, with key A cached and B assigned, the navigation becomes
                    // a fresh object whose GuidSyncMatchDef is B.
                    if (this.__secSyncMatchDef != null && this.__secSyncMatchDef.GuidSyncMatchDef != value.Value)
                    {
                        this.__secSyncMatchDef = new secSyncMatchDef() { GuidSyncMatchDef = value.Value };
                    }
                }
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
        private Guid? __CreatedBy;
        [DataMember]
        public Guid? CreatedBy
        {
            get
            {
                return this.__CreatedBy;
            }
            set
            {
                this.__CreatedBy = value;
            }
        }	
        private Guid? __OwnerCompany;
        [DataMember]
        public Guid? OwnerCompany
        {
            get
            {
                return this.__OwnerCompany;
            }
            set
            {
                this.__OwnerCompany = value;
                // Follows the same rules as GuidSyncMatchDef: null clears secCompany, a cached
                // company with another key is replaced by a new secCompany carrying only this key,
                // and an absent company stays absent.
                if (value == null)
                {
                    this.__secCompany = null;
                }
                else
                {
                    if (this.__secCompany != null && this.__secCompany.GuidCompany != value.Value)
                    {
                        this.__secCompany = new secCompany() { GuidCompany = value.Value };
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
        /// This starts as the empty list made by the default constructor. None of the setters in
        /// this class add to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        #endregion

        #region EntityType Name and Property Names
        /// <summary>
        /// The name of this EntityType.
        /// </summary>
        public static readonly string EntityName = "secSyncIntegrator";
        /// <summary>
        /// The EntitySetName of this EntityType.
        /// </summary>
        public static readonly string EntitySetName = "secSyncIntegrators";
        /// <summary>
        /// Names of all the properties of this EntityType, for Dynamic support.
        /// </summary>
        public struct PropertyNames  
        {
                        /// <summary>
                        /// Each constant equals its member's name, for code that needs property
                        /// names as strings. Navigation properties are included. Key, the timestamp
                        /// helpers, CreatedByUser and the tracking members are not.
                        /// </summary>
                        public static readonly string GuidSyncIntegrator = "GuidSyncIntegrator";
            public static readonly string GuidSyncMatchDef = "GuidSyncMatchDef";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string OwnerCompany = "OwnerCompany";
            public static readonly string Bytes = "Bytes";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secCompany = "secCompany";
            public static readonly string secSyncMatchDef = "secSyncMatchDef";
            public static readonly string secSyncItems = "secSyncItems";
        };
        #endregion


        
    }
}
