/*
 * Holds one per-user configuration entry as a mapped, serializable entity whose identity is the
 * pair of user and catalog Guids. Key combines the pair into one bar-separated string, and its
 * setter splits that string back into the two ids. The value can be carried as a string, an int or
 * a boolean, and ValueString also serves as the display text. Setting a non-null navigation object
 * copies its id into the matching Guid field. Setting a Guid that differs from a loaded object's
 * id swaps that object for an id-only stub, so the two never disagree.
 */
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

// Automatically Generated Code
namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Per-user configuration value keyed by the pair (user, reusable catalog entry). Unlike the
    /// other entities here, both foreign keys are non-nullable Guids, so "no reference" is
    /// represented as Guid.Empty.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = nameof(secUserConfiguration.GuidReusableCatalog), PropertyDefaultText = nameof(secUserConfiguration.ValueString), RequiredProperties = "secReusableCatalog,secUser", CreatedDatePropertyName = nameof(secUserConfiguration.CreatedDate), UpdatedDatePropertyName = nameof(secUserConfiguration.UpdatedDate))]
    [Table("secUserConfigurations", Schema = "dbo")]
    [DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secUserConfiguration : ITrackable, IMyEntity
    {
        /// <summary>
        /// Backing fields. The navigation setters write __GuidUser and __GuidReusableCatalog
        /// directly rather than through GuidUser and GuidReusableCatalog. Because of that, copying
        /// an id from a newly assigned object never runs the stub replacement in those key setters.
        /// </summary>
        private secReusableCatalog __secReusableCatalog;
        private secUser __secUser;
        private Guid __GuidUser;
        private Guid __GuidReusableCatalog;
        private string __ValueString;
        private int? __ValueInt;
        private bool? __ValueBoolean;
        private int? __Bytes;
        private DateTime? __CreatedDate;
        private DateTime? __UpdatedDate;

        /// <summary>
        /// When guidReusableCatalog is null nothing is assigned; ModifiedProperties starts empty;
        /// GuidUser is never set by this constructor.
        /// </summary>
        public secUserConfiguration(Guid? guidReusableCatalog, string valueString) : this()
        {
            // With a value, the catalog id goes through the GuidReusableCatalog setter. A new
            // instance has no navigation object yet, so that setter creates no stub here.
            if (guidReusableCatalog.HasValue)
            {
                this.GuidReusableCatalog = guidReusableCatalog.Value;
                this.ValueString = valueString;
            }
        }

        /// <summary>
        /// Key is derived from the two ids and is not stored or mapped. Each Guid renders in the
        /// default hyphenated 36-character form, so the result is always 73 characters: 36, the
        /// bar, then 36.
        /// </summary>
        [NotMapped]
        public string Key { 
            get {
                StringBuilder compositePrimaryKeys = new StringBuilder();
                compositePrimaryKeys.Append(this.GuidUser.ToString());
                compositePrimaryKeys.Append("|");
                compositePrimaryKeys.Append(this.GuidReusableCatalog.ToString());
                
                return compositePrimaryKeys.ToString();
            } 
            set { 
                // Exactly two parts sets both keys; any other count treats the whole string as a
                // catalog Guid. A string with extra '|' separators therefore reaches Guid.Parse
                // and throws, as does null through Split.
                string[] keyParts = value.Split('|');
                if (keyParts.Length == 2)
                {
                    this.GuidUser = Guid.Parse(keyParts[0]);
                    this.GuidReusableCatalog = Guid.Parse(keyParts[1]);
                }
                else
                {
                    // This branch leaves GuidUser as it was. Only a two-part string, such as one
                    // produced by the getter, restores both ids.
                    this.GuidReusableCatalog = Guid.Parse(value);
                }
            } 
        }				
        /// <summary>
        /// Gives seconds since the Unix epoch as a double and keeps any fraction: an UpdatedDate
        /// one day past the epoch gives 86400. DateTime subtraction compares ticks and ignores
        /// Kind, so a local-time value is measured as if it were UTC.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS { 
            get { 
                if ( this.UpdatedDate.HasValue ) {
                    return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                } else {
                    return null;
                }
            }
        }		
        /// <summary>
        /// Same conversion as _UpdatedDateTS, applied to CreatedDate, and null when CreatedDate has
        /// no value.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS { 
            get { 
                if ( this.CreatedDate.HasValue ) {
                    return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Not mapped to a column. Nothing in this class sets it, so it is null on a new instance.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Create a string representation of this model
        /// </summary>
        /// <returns>String representation of the model</returns>
        public override string ToString()
        {
            // A null ValueString yields an empty string, so the display text is never null.
            // ValueInt and ValueBoolean play no part in it.
            if (this.ValueString != null)
                return this.ValueString.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// EntitySetName matches the table name given in the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secUserConfiguration";
        public static readonly string EntitySetName = "secUserConfigurations";
        /// <summary>
        /// Each constant equals the name of its member, including the two navigation properties, so
        /// callers can refer to properties by string.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidUser = "GuidUser";
            public static readonly string GuidReusableCatalog = "GuidReusableCatalog";
            public static readonly string ValueString = "ValueString";
            public static readonly string ValueInt = "ValueInt";
            public static readonly string ValueBoolean = "ValueBoolean";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secReusableCatalog = "secReusableCatalog";
            public static readonly string secUser = "secUser";
        }

        /// <summary>
        /// The parameterless constructor is the only one that initializes ModifiedProperties.
        /// </summary>
        public secUserConfiguration()
        {
            this.ModifiedProperties = new List<string>();
        }
		
        #region Navigation Properties
		
        [DataMember]
        public virtual secReusableCatalog secReusableCatalog
        {
            get
            {
                return this.__secReusableCatalog;
            }
            set
            {
                // The object is stored first, and its id is copied only when the object is
                // non-null. Assigning null keeps GuidReusableCatalog, so the key can outlive the
                // object.
                this.__secReusableCatalog = value;
                if (value != null)
                {
                    this.__GuidReusableCatalog = value.GuidReusableCatalog;
                }
            }
        }

        [DataMember]
        public virtual secUser secUser
        {
            get
            {
                return this.__secUser;
            }
            set
            {
                // Same rule for secUser: a non-null user overwrites GuidUser, and null leaves it
                // as it was.
                this.__secUser = value;
                if (value != null)
                {
                    this.__GuidUser = value.GuidUser;
                }
            }
        }

        #endregion
		
        #region Base Properties - Direct mapping with the database physical entity			
		
        [DataMember]
        public Guid GuidUser
        {
            get
            {
                return this.__GuidUser;
            }
            set
            {
                // There is no null branch here: a loaded secUser is replaced with an id-only stub
                // only when the ids differ, so setting Guid.Empty while an object is loaded
                // installs a stub with an empty id.
                this.__GuidUser = value;
                if (this.__secUser != null && this.__secUser.GuidUser != value)
                {
                    // The stub carries only GuidUser, so any other data on the previously loaded
                    // user is no longer reachable from this entity.
                    this.__secUser = new secUser
                    {
                        GuidUser = value
                    };
                }
            }
        }
        [DataMember]
        public Guid GuidReusableCatalog
        {
            get
            {
                return this.__GuidReusableCatalog;
            }
            set
            {
                // Same rule as GuidUser, applied to secReusableCatalog.
                this.__GuidReusableCatalog = value;
                // Example: with a loaded catalog of id A, setting B puts a stub holding B in its
                // place. Setting B again then keeps that stub, because the ids now match.
                if (this.__secReusableCatalog != null && this.__secReusableCatalog.GuidReusableCatalog != value)
                {
                    this.__secReusableCatalog = new secReusableCatalog
                    {
                        GuidReusableCatalog = value
                    };
                }
            }
        }
        [DataMember]
        public string ValueString
        {
            get
            {
                return this.__ValueString;
            }
            set
            {
                this.__ValueString = value;
            }
        }
        /// <summary>
        /// ValueString, ValueInt and ValueBoolean are independent, and nothing here keeps only one
        /// of them set.
        /// </summary>
        [DataMember]
        public int? ValueInt
        {
            get
            {
                return this.__ValueInt;
            }
            set
            {
                this.__ValueInt = value;
            }
        }
        [DataMember]
        public bool? ValueBoolean
        {
            get
            {
                return this.__ValueBoolean;
            }
            set
            {
                this.__ValueBoolean = value;
            }
        }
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
		
        #region ITrackable and IMyEntity Implementation
		
        /// <summary>
        /// Not mapped. No constructor sets it, so a new instance starts with the enum's default
        /// value.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// The parameterless constructor creates it as an empty List, and the other constructor
        /// chains to that one, so it is non-null after either. The public setter can still replace
        /// it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		
        #endregion ITrackable and IMyEntity Implementation
	}
	
}
