/*
 * Defines a stored sync match definition: a name, a sync type string, a same-id flag, audit
 * fields, three child collections and a nullable link to one secSyncMatchDefObject. That link is
 * held twice, as the UniqueDirectionObject key and as the secSyncMatchDefObject navigation, and
 * each setter updates the other. Assigning the object copies its key. Assigning the key clears the
 * object on null, or swaps a cached object with a different key for a new one carrying only the
 * key. Key gives the primary key as text, two helpers turn the dates into Unix seconds, and
 * ToString shows Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

namespace SOLLAVO.Core.Security.BusinessObjects {
    /// <summary>
    /// The type is mapped to dbo.secSyncMatchDef and registered for Dynamic LINQ. Under the
    /// DataContract only DataMember members are serialized, so the three collections and the
    /// NotMapped helpers are not.
    /// </summary>
    [Serializable]
    [SOLLAVO.Core.Common.Entities.Metadata.EntityInfoAttribute(PropertyKeyName = "GuidSyncMatchDef", PropertyDefaultText = "Name", RequiredProperties = "Name,UseSameId", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secSyncMatchDef", Schema = "dbo")]
    [DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secSyncMatchDef : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity {

        #region Construct/Validate/Dispose

        /// <summary>
        /// This constructor chains to the default one, so ModifiedProperties and the three
        /// collections are set up here; with a null guid name is ignored.
        /// </summary>
        public secSyncMatchDef(Guid? guidSyncMatchDef, string name) : this()
        {
            if (guidSyncMatchDef != null)
            {
                    // Both assignments go through plain setters, so nothing else changes. Name can
                    // still be null here, because the argument is not checked.
                    GuidSyncMatchDef = guidSyncMatchDef.Value;
                    Name = name;
            }
        }
        #endregion


        #region Ancillary Properties
        /// <summary>
        /// Key is GuidSyncMatchDef in Guid's default text form. Guid.Parse runs before the
        /// assignment, so text it rejects throws and leaves the key as it was.
        /// </summary>
        [NotMapped]
        public string Key {
          get {
            var keys = new StringBuilder();
            keys.Append(this.GuidSyncMatchDef.ToString());
            return keys.ToString();
          }
          set
          {
            this.GuidSyncMatchDef = Guid.Parse(value);
          }
        }
        /// <summary>
        /// Gives seconds since the Unix epoch, or null when UpdatedDate is null. Only ticks are
        /// compared, so the stored value's Kind is not taken into account. For example, a value two
        /// minutes after the epoch gives 120.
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
        /// The attribute marks CreatedByUser as unmapped. It is not a DataMember either, so it
        /// lives only in memory.
        /// </summary>
        [NotMapped]

        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// Returns Name itself when set, otherwise an empty string, so the display text is never
        /// null.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
                return Name.ToString();
            return string.Empty;
        }
        #endregion
        #region Navigation Properties


        /// <summary>
        /// Default constructor
        /// </summary>
        public secSyncMatchDef()
        {
            // Every constructed instance gets an empty change list and three empty sets. The
            // HashSets keep a given instance only once, however often it is added.
            this.ModifiedProperties = new List<string>();
                        
            this.secSyncIntegrators = new HashSet<secSyncIntegrator>();
            this.secSyncMatchDefObjects = new HashSet<secSyncMatchDefObject>();
            this.secSyncMatchDefProps = new HashSet<secSyncMatchDefProp>();
        }

        /// <summary>
        /// These collections have public setters, so code that replaces one can leave it null, and
        /// the default constructor does not guard against that later.
        /// </summary>
        public virtual ICollection<secSyncIntegrator> secSyncIntegrators { get; set; }
        public virtual ICollection<secSyncMatchDefObject> secSyncMatchDefObjects { get; set; }
        public virtual ICollection<secSyncMatchDefProp> secSyncMatchDefProps { get; set; }

        private secSyncMatchDefObject __secSyncMatchDefObject;
        [DataMember]
        public virtual secSyncMatchDefObject secSyncMatchDefObject
        {
            get
            {
                return this.__secSyncMatchDefObject;
            }
            set
            {
                // Assigning the object also copies its key into UniqueDirectionObject, which it
                // keeps when the object is cleared.
                this.__secSyncMatchDefObject = value;
                // Only a non-null object updates the key. The field is written directly, bypassing
                // the UniqueDirectionObject setter, so no replacement object is made.
                if (value != null)
                {
                    this.__UniqueDirectionObject = value.GuidSyncMatchDefObject;
                }
            }
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// The primary key is a non-nullable Guid. It keeps its default until a constructor, Key or
        /// this setter assigns it.
        /// </summary>
        private Guid __GuidSyncMatchDef;
        [DataMember]
        public Guid GuidSyncMatchDef
        {
            get
            {
                return this.__GuidSyncMatchDef;
            }
            set
            {
                this.__GuidSyncMatchDef = value;
            }
        }	
        private string __Name;
        [DataMember]
        public string Name
        {
            get
            {
                return this.__Name;
            }
            set
            {
                this.__Name = value;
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
        private Guid? __UpdatedBy;
        [DataMember]
        public Guid? UpdatedBy
        {
            get
            {
                return this.__UpdatedBy;
            }
            set
            {
                this.__UpdatedBy = value;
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
        /// TypeSync is a plain string. Nothing in this class checks or restricts its value.
        /// </summary>
        private string __TypeSync;
        [DataMember]
        public string TypeSync
        {
            get
            {
                return this.__TypeSync;
            }
            set
            {
                this.__TypeSync = value;
            }
        }	
        /// <summary>
        /// This nullable key points to the single secSyncMatchDefObject held in the navigation
        /// property. It is separate from the secSyncMatchDefObjects collection.
        /// </summary>
        private Guid? __UniqueDirectionObject;
        [DataMember]
        public Guid? UniqueDirectionObject
        {
            get
            {
                return this.__UniqueDirectionObject;
            }
            set
            {
                this.__UniqueDirectionObject = value;
                if (value == null)
                {
                    this.__secSyncMatchDefObject = null;
                }
                else
                {
                    // A cached object whose key differs is replaced by a new secSyncMatchDefObject
                    // carrying only the new key. With nothing cached, nothing is created. For
                    // example, with X cached and Y assigned, the navigation becomes a fresh object
                    // whose GuidSyncMatchDefObject is Y and whose other members are defaults.
                    if (this.__secSyncMatchDefObject != null && this.__secSyncMatchDefObject.GuidSyncMatchDefObject != value.Value)
                    {
                        this.__secSyncMatchDefObject = new secSyncMatchDefObject() { GuidSyncMatchDefObject = value.Value };
                    }
                }
            }
        }	
        /// <summary>
        /// Being a non-nullable bool, UseSameId reads false until it is set.
        /// </summary>
        private bool __UseSameId;
        [DataMember]
        public bool UseSameId
        {
            get
            {
                return this.__UseSameId;
            }
            set
            {
                this.__UseSameId = value;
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

		#endregion
        #region Change-Tracking
        [NotMapped]
        public SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }
        /// <summary>
        /// This is the empty list from the default constructor. No setter here records names in it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        #endregion

        #region EntityType Name and Property Names
        /// <summary>
        /// The name of this EntityType.
        /// </summary>
        public static readonly string EntityName = "secSyncMatchDef";
        /// <summary>
        /// The EntitySetName of this EntityType.
        /// </summary>
        public static readonly string EntitySetName = "secSyncMatchDefs";
        /// <summary>
        /// Names of all the properties of this EntityType, for Dynamic support.
        /// </summary>
        public struct PropertyNames  
        {
                        /// <summary>
                        /// Each constant equals its member's name. Both the secSyncMatchDefObjects
                        /// collection and the single secSyncMatchDefObject navigation are listed,
                        /// while Key, the timestamp helpers and the tracking members are not.
                        /// </summary>
                        public static readonly string GuidSyncMatchDef = "GuidSyncMatchDef";
            public static readonly string Name = "Name";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string TypeSync = "TypeSync";
            public static readonly string UniqueDirectionObject = "UniqueDirectionObject";
            public static readonly string UseSameId = "UseSameId";
            public static readonly string Bytes = "Bytes";
            public static readonly string secSyncIntegrators = "secSyncIntegrators";
            public static readonly string secSyncMatchDefObjects = "secSyncMatchDefObjects";
            public static readonly string secSyncMatchDefProps = "secSyncMatchDefProps";
            public static readonly string secSyncMatchDefObject = "secSyncMatchDefObject";
        };
        #endregion


        
    }
}
