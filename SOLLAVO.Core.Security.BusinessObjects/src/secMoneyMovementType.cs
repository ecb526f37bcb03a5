/*
 * Represents a money movement type row in table secMoneyMovementTypes, identified by a single Guid
 * and shown by its NameKey. The Key string is that Guid in text form, and parsing it back sets the
 * Guid directly. The parameterless constructor, which the keyed one chains to, gives every
 * instance an empty ModifiedProperties list and an empty secMoneyMovements set. The two timestamps
 * are also offered as seconds since the Unix epoch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    
    /// <summary>
    /// strong type of: secMoneyMovementType<br />
    /// MoneyMovement Types<br />
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidMoneyMovementType", PropertyDefaultText = "NameKey", 
        RequiredProperties = "Name",
        CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secMoneyMovementTypes", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secMoneyMovementType : ITrackable, IMyEntity
    {
        /// <summary>
        /// EntityName is singular; EntitySetName equals the table name in the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secMoneyMovementType";
        public static readonly string EntitySetName = "secMoneyMovementTypes";
    
        /// <summary>
        /// Only a non-null guid sets the key and NameKey. ModifiedProperties and secMoneyMovements
        /// come from the parameterless constructor, which this one chains to.
        /// </summary>
        public secMoneyMovementType(Guid? guidMoneyMovementType, string nameKey) : this()
        {
            //if Primary Key has been provided, new item based on Primary Key constructor being called
            if (guidMoneyMovementType != null)
            {
                GuidMoneyMovementType = guidMoneyMovementType.Value;
                NameKey = nameKey;
            }
        }
    
        public secMoneyMovementType()
        {
            ModifiedProperties = new List<string>();
            // Starting the collection as an empty HashSet lets callers add movements to a new
            // instance without a null check.
            secMoneyMovements = new HashSet<secMoneyMovement>();
        }
    
        /// <summary>
        /// With one key column the StringBuilder yields the same text as
        /// GuidMoneyMovementType.ToString(), a 36-character hyphenated Guid.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(GuidMoneyMovementType.ToString());
                return sb.ToString();
            }
            set
            {
                // Guid.Parse throws ArgumentNullException for null and FormatException for text
                // that is not a Guid, such as a composite key containing '|'; on failure the key
                // keeps its old value.
                GuidMoneyMovementType = Guid.Parse(value);
            }
        }
    
        #region -- Navigation Properties --
    
        /// <summary>
        /// Collection of object type: secMoneyMovement<br />
        /// 
        /// This reference is to table: <br />
        /// a) secMoneyMovements<br />
        /// 
        /// through property: <br />
        /// a) GuidMoneyMovementType<br />
        /// </summary>
        public virtual System.Collections.Generic.ICollection<secMoneyMovement> secMoneyMovements { get; set; }
        #endregion 
        #region -- Properties --
    
        /// <summary>
        /// NameKey is the PropertyDefaultText and feeds ToString, while Name is the property listed
        /// in RequiredProperties.
        /// </summary>
        [DataMember]
        public string NameKey
        {
            get { return __NameKey; }
            set { 
                __NameKey = value;
            }
        }
        private string __NameKey;
        
        [DataMember]
        public string Name
        {
            get { return __Name; }
            set { 
                __Name = value;
            }
        }
        private string __Name;
        
        [DataMember]
        public Guid GuidMoneyMovementType
        {
            get { return __GuidMoneyMovementType; }
            set { 
                // The key setter only stores the value; changing it does not touch the
                // secMoneyMovements collection.
                __GuidMoneyMovementType = value;
            }
        }
        private Guid __GuidMoneyMovementType;
        
        [DataMember]
        public int? Bytes
        {
            get { return __Bytes; }
            set { 
                __Bytes = value;
            }
        }
        private int? __Bytes;
        
        [DataMember]
        public DateTime? CreatedDate
        {
            get { return __CreatedDate; }
            set { 
                __CreatedDate = value;
            }
        }
        private DateTime? __CreatedDate;
        
        [DataMember]
        public DateTime? UpdatedDate
        {
            get { return __UpdatedDate; }
            set { 
                __UpdatedDate = value;
            }
        }
        private DateTime? __UpdatedDate;
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            { 
                  // Returns seconds since the Unix epoch, fraction kept, and null when UpdatedDate
                  // is null; Kind is not considered, so a local value is read as UTC, and ten
                  // seconds past the epoch yields 10.0.
                  if (this.UpdatedDate != null) 
                  { 
                      TimeSpan ts = (TimeSpan)(this.UpdatedDate - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)); 
                 	  return ts.TotalSeconds;
                  }
                 else  return null;
            }
        }
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            { 
                  // CreatedDate counterpart; a value before the epoch gives a negative result.
                  if (this.CreatedDate != null) 
                  { 
                      TimeSpan ts = (TimeSpan)(this.CreatedDate - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)); 
                 	  return ts.TotalSeconds;
                  }
                 else  return null;
            }
        }
        #endregion
        
        #region -- IMyEntity Properties --
    
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }
        
        #endregion 
    
        #region -- ITrackable Properties --
    
        /// <summary>
        /// TrackingState and ModifiedProperties are excluded from mapping, and no member of this
        /// class writes them after construction.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        
        #endregion 
    
        #region -- ToString --
        
        public override string ToString()
        {
            // Falls back to an empty string, so an entity with only its Guid set prints nothing.
            if (NameKey != null)
                return NameKey.ToString();
            else
                return System.String.Empty; 
        }
        #endregion
    
        #region -- Property Names --
    
        /// <summary>
        /// Names of the stored and navigation properties as strings; Key and the epoch-second
        /// properties have no entry.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string NameKey = "NameKey";
            public static readonly string Name = "Name";
            public static readonly string GuidMoneyMovementType = "GuidMoneyMovementType";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secMoneyMovements = "secMoneyMovements";
        }
        #endregion
    }
}
