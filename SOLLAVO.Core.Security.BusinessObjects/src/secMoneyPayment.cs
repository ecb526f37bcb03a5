/*
 * Represents a payment row in table secMoneyPayments whose key property is GuidPaymentType, as
 * PropertyKeyName states. It has no navigation properties, so its state is only scalar fields plus
 * the ITrackable members. The parameterless constructor, also reached from the keyed one, only
 * creates the empty ModifiedProperties list. Key round-trips the Guid as text, ToString shows
 * Name, and the two timestamps are also given as seconds since the Unix epoch.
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
    /// strong type of: secMoneyPayment<br />
    /// MoneyPayments<br />
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidPaymentType", PropertyDefaultText = "Name", 
        RequiredProperties = "NameKey",
        CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secMoneyPayments", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secMoneyPayment : ITrackable, IMyEntity
    {
        /// <summary>
        /// EntitySetName equals the table name given in the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secMoneyPayment";
        public static readonly string EntitySetName = "secMoneyPayments";
    
        /// <summary>
        /// The key here is GuidPaymentType, matching PropertyKeyName in the EntityInfo attribute.
        /// Only a non-null guid sets the key and Name. ModifiedProperties is still created on this
        /// path.
        /// </summary>
        public secMoneyPayment(Guid? guidPaymentType, string name) : this()
        {
            //if Primary Key has been provided, new item based on Primary Key constructor being called
            if (guidPaymentType != null)
            {
                GuidPaymentType = guidPaymentType.Value;
                Name = name;
            }
        }
    
        public secMoneyPayment()
        {
            ModifiedProperties = new List<string>();
        }
    
        /// <summary>
        /// Key is the Guid in default hyphenated form; the setter parses it back and throws on null
        /// or non-Guid text, leaving GuidPaymentType as it was.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(GuidPaymentType.ToString());
                return sb.ToString();
            }
            set
            {
                GuidPaymentType = Guid.Parse(value);
            }
        }
    
        #region -- Properties --
    
        /// <summary>
        /// Name is both the keyed constructor's second argument and the PropertyDefaultText, while
        /// NameKey is the property listed in RequiredProperties, and the keyed constructor does not
        /// set NameKey.
        /// </summary>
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
        public string NameKey
        {
            get { return __NameKey; }
            set { 
                __NameKey = value;
            }
        }
        private string __NameKey;
        
        [DataMember]
        public Guid GuidPaymentType
        {
            get { return __GuidPaymentType; }
            // Assigning the key only stores it; no other field depends on GuidPaymentType.
            set { 
                __GuidPaymentType = value;
            }
        }
        private Guid __GuidPaymentType;
        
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
                  // Seconds since the Unix epoch, fraction included; an UpdatedDate of exactly the
                  // epoch gives 0, and null gives null.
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
                  // Same conversion for CreatedDate, which likewise ignores its DateTimeKind.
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
        /// The change-tracking members are NotMapped, and none is set here apart from the list the
        /// constructor creates.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        
        #endregion 
    
        #region -- ToString --
        
        public override string ToString()
        {
            // An instance without a Name prints an empty string rather than null.
            if (Name != null)
                return Name.ToString();
            else
                return System.String.Empty; 
        }
        #endregion
    
        #region -- Property Names --
    
        /// <summary>
        /// No navigation names appear here because this entity has no navigation properties.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string Name = "Name";
            public static readonly string NameKey = "NameKey";
            public static readonly string GuidPaymentType = "GuidPaymentType";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
        }
        #endregion
    }
}
