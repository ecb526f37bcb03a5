/*
 * Represents a payment method row in table secPaymentMethods, keyed by GuidPaymentMethod and
 * displayed by Name. The user payments that refer to it are held in secUserPayments. Both
 * constructors end up in the parameterless one, so every instance starts with an empty
 * ModifiedProperties list and an empty payment set. Key converts the single Guid to and from text,
 * and the epoch-second properties expose CreatedDate and UpdatedDate as numbers.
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
    /// strong type of: secPaymentMethod<br />
    /// Payment Methods
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidPaymentMethod", PropertyDefaultText = "Name", 
        RequiredProperties = "NameKey",
        CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secPaymentMethods", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secPaymentMethod : ITrackable, IMyEntity
    {
        /// <summary>
        /// EntityName and EntitySetName are the singular and plural names; EntitySetName matches
        /// the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secPaymentMethod";
        public static readonly string EntitySetName = "secPaymentMethods";
    
        /// <summary>
        /// Only a non-null guid sets GuidPaymentMethod and Name. ModifiedProperties and
        /// secUserPayments are still created on this path.
        /// </summary>
        public secPaymentMethod(Guid? guidPaymentMethod, string name) : this()
        {
            //if Primary Key has been provided, new item based on Primary Key constructor being called
            if (guidPaymentMethod != null)
            {
                // Name is assigned only inside this branch, so secPaymentMethod(null, "x") leaves
                // Name null as well as the key at its default.
                GuidPaymentMethod = guidPaymentMethod.Value;
                Name = name;
            }
        }
    
        public secPaymentMethod()
        {
            ModifiedProperties = new List<string>();
            // An empty HashSet means secUserPayments is not null on a newly constructed instance,
            // so payments can be added at once.
            secUserPayments = new HashSet<secUserPayment>();
        }
    
        /// <summary>
        /// The single Append makes Key equal to GuidPaymentMethod.ToString(); the setter is the
        /// inverse and throws for null or malformed text without changing the key.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(GuidPaymentMethod.ToString());
                return sb.ToString();
            }
            set
            {
                GuidPaymentMethod = Guid.Parse(value);
            }
        }
    
        #region -- Navigation Properties --
    
        /// <summary>
        /// Collection of object type: secUserPayment<br />
        /// 
        /// This reference is to table: <br />
        /// a) secUserPayments<br />
        /// 
        /// through property: <br />
        /// a) GuidPaymentMethod<br />
        /// </summary>
        public virtual System.Collections.Generic.ICollection<secUserPayment> secUserPayments { get; set; }
        #endregion 
        #region -- Properties --
    
        [DataMember]
        public string Name
        {
            get { return __Name; }
            set { 
                __Name = value;
            }
        }
        private string __Name;
        
        /// <summary>
        /// NameKey is listed in RequiredProperties, but neither constructor sets it.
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
        public Guid GuidPaymentMethod
        {
            get { return __GuidPaymentMethod; }
            set { 
                // Setting the key does not touch secUserPayments; entries there keep whatever key
                // they already hold.
                __GuidPaymentMethod = value;
            }
        }
        private Guid __GuidPaymentMethod;
        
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
                  // UpdatedDate minus the Unix epoch in seconds; one hour after the epoch gives
                  // 3600, and a null UpdatedDate yields null.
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
                  // The CreatedDate version; the null check is what lets the TimeSpan? result be
                  // cast without throwing InvalidOperationException.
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
    
        /// <summary>
        /// CreatedByUser is kept only in memory; NotMapped keeps it out of the table.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }
        
        #endregion 
    
        #region -- ITrackable Properties --
    
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        
        #endregion 
    
        #region -- ToString --
        
        public override string ToString()
        {
            // Returns Name as it is, or an empty string when it is null.
            if (Name != null)
                return Name.ToString();
            else
                return System.String.Empty; 
        }
        #endregion
    
        #region -- Property Names --
    
        /// <summary>
        /// One constant for each stored or navigation property, each equal to its own field name.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string Name = "Name";
            public static readonly string NameKey = "NameKey";
            public static readonly string GuidPaymentMethod = "GuidPaymentMethod";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secUserPayments = "secUserPayments";
        }
        #endregion
    }
}
