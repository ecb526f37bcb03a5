/*
 * Holds one row of the module-level permission table, linking a module, a business object and a
 * permission through three Guid keys that together form the composite Key string. Each navigation
 * property and its key property stay in step in both directions. Assigning an object copies its
 * Guid into the backing key field. Assigning a Guid that differs from a loaded object replaces
 * that object with a stub that carries only the new Guid. CreatedDate and UpdatedDate are also
 * given as seconds since the Unix epoch, and no setter here changes the ITrackable members.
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
    /// strong type of: secModuleObjectPermission<br />
    /// Permissions to access Business Objects at Module level<br />
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidPermission", PropertyDefaultText = "Bytes", 
        RequiredProperties = "secBusinessObject,secModule,secPermission",
        CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secModuleObjectPermission", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secModuleObjectPermission : ITrackable, IMyEntity
    {
        /// <summary>
        /// EntityName is the singular class name and EntitySetName its plural form; neither is read
        /// anywhere in this class.
        /// </summary>
        public static readonly string EntityName = "secModuleObjectPermission";
        public static readonly string EntitySetName = "secModuleObjectPermissions";
    
        /// <summary>
        /// Only a non-null guidPermission sets GuidPermission and Bytes; a null key leaves both at
        /// defaults. This constructor chains to the parameterless one, so ModifiedProperties starts
        /// empty.
        /// </summary>
        public secModuleObjectPermission(Guid? guidPermission, int bytes) : this()
        {
            //if Primary Key has been provided, new item based on Primary Key constructor being called
            if (guidPermission != null)
            {
                GuidPermission = guidPermission.Value;
                Bytes = bytes;
            }
        }
    
        public secModuleObjectPermission()
        {
            // Only the parameterless constructor creates the ModifiedProperties list; the keyed
            // constructor chains to it.
            ModifiedProperties = new List<string>();
        }
    
        /// <summary>
        /// NotMapped keeps the composite Key out of the table; it is built from the three Guid key
        /// properties and parsed back into them.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                // Joins the keys in the order module, business object, permission, with '|'
                // between them and each in Guid's default hyphenated form, so a key is 110
                // characters: 3 × 36 plus two separators.
                StringBuilder sb = new StringBuilder();
                sb.Append(GuidModule.ToString());
                sb.Append("|");
                sb.Append(GuidBusinessObject.ToString());
                sb.Append("|");
                sb.Append(GuidPermission.ToString());
                return sb.ToString();
            }
            set
            {
                // A null value skips the Split and falls to the else branch, where Guid.Parse
                // throws ArgumentNullException.
                string[] parts = value != null ? value.Split('|') : null;
                // Exactly three parts fill all keys in getter order, so a getter value
                // round-trips; they are assigned through the properties, so a loaded navigation
                // object whose Guid differs is swapped for a stub.
                if (parts != null && parts.Length == 3)
                {
                    GuidModule = Guid.Parse(parts[0]);
                    GuidBusinessObject = Guid.Parse(parts[1]);
                    GuidPermission = Guid.Parse(parts[2]);
                }
                else
                {
                    // Any other part count is parsed as one Guid into GuidPermission only, leaving
                    // the other two keys unchanged; text that splits into two, four or more parts
                    // fails here with FormatException.
                    GuidPermission = Guid.Parse(value);
                }
            }
        }
    
        #region -- Navigation Properties --
    
        [DataMember]
        public virtual secBusinessObject secBusinessObject
        {
            get { return __secBusinessObject; }
            // Assigning the navigation writes the backing foreign-key field directly, bypassing
            // the GuidBusinessObject setter and its stub logic. Null keeps the key.
            set
            {
                __secBusinessObject = value;
                if(value != null)
                {
                        __GuidBusinessObject = value.GuidBusinessObject;
                }
            }
        }
        /// <summary>
        /// The GuidBusinessObject setter reads this field to decide whether the loaded object still
        /// matches the key.
        /// </summary>
        private secBusinessObject __secBusinessObject;
        
        [DataMember]
        public virtual secModule secModule
        {
            get { return __secModule; }
            // Same pattern as secBusinessObject: the key follows the object, and null keeps it.
            set
            {
                __secModule = value;
                if(value != null)
                {
                        __GuidModule = value.GuidModule;
                }
            }
        }
        /// <summary>
        /// The GuidModule setter reads this field in the same way for its mismatch check.
        /// </summary>
        private secModule __secModule;
        
        [DataMember]
        public virtual secPermission secPermission
        {
            get { return __secPermission; }
            // Same pattern: the key follows the object, and null keeps it.
            set
            {
                __secPermission = value;
                if(value != null)
                {
                        __GuidPermission = value.GuidPermission;
                }
            }
        }
        private secPermission __secPermission;
        #endregion 
        #region -- Properties --
    
        [DataMember]
        public Guid GuidModule
        {
            get { return __GuidModule; }
            set { 
                __GuidModule = value;

                // Only a loaded secModule with a different Guid is replaced, and the new stub has
                // only GuidModule set, so the old object's other data is no longer reachable
                // through this entity; a null navigation stays null and a matching one is kept.
                if(__secModule != null && __secModule.GuidModule != value)
                {
                    var item = new secModule();
                    item.GuidModule = value;
                    __secModule = item;
                }
            }
        }
        private Guid __GuidModule;
        
        [DataMember]
        public Guid GuidBusinessObject
        {
            get { return __GuidBusinessObject; }
            set { 
                __GuidBusinessObject = value;

                // Same rule for the business object: a mismatch swaps in a stub that carries only
                // the new GuidBusinessObject.
                if(__secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value)
                {
                    var item = new secBusinessObject();
                    item.GuidBusinessObject = value;
                    __secBusinessObject = item;
                }
            }
        }
        private Guid __GuidBusinessObject;
        
        [DataMember]
        public Guid GuidPermission
        {
            get { return __GuidPermission; }
            set { 
                __GuidPermission = value;

                // Same rule for the permission; it also runs from the keyed constructor and from
                // the Key setter, since both assign GuidPermission.
                if(__secPermission != null && __secPermission.GuidPermission != value)
                {
                    var item = new secPermission();
                    item.GuidPermission = value;
                    __secPermission = item;
                }
            }
        }
        private Guid __GuidPermission;
        
        /// <summary>
        /// Bytes is the PropertyDefaultText; it stays null unless set, and the keyed constructor
        /// stores its int argument here only when the key is non-null.
        /// </summary>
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
                  // Subtracts the Unix epoch and returns seconds with their fraction; DateTime
                  // subtraction ignores Kind, so the stored value is counted as if it were UTC,
                  // and a value one day after the epoch gives 86400.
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
                  // Same conversion for CreatedDate; a null CreatedDate gives null rather than
                  // zero.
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
        /// NotMapped keeps CreatedByUser in memory only, not stored with the row.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }
        
        #endregion 
    
        #region -- ITrackable Properties --
    
        /// <summary>
        /// TrackingState starts at its default value, and no member of this class changes it.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        
        /// <summary>
        /// The parameterless constructor creates this list empty; the property stays settable, so a
        /// caller or serializer can replace it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        
        #endregion 
    
        #region -- ToString --
        
        public override string ToString()
        {
            // Prints Bytes, the PropertyDefaultText in EntityInfo, so a Bytes of 0 gives "0" and a
            // null Bytes gives an empty string.
            if (Bytes != null)
                return Bytes.ToString();
            else
                return System.String.Empty; 
        }
        #endregion
    
        #region -- Property Names --
    
        /// <summary>
        /// Each constant equals its own field name and covers a stored or navigation property; Key,
        /// the epoch-second values and the tracking members have no entry.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidModule = "GuidModule";
            public static readonly string GuidBusinessObject = "GuidBusinessObject";
            public static readonly string GuidPermission = "GuidPermission";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secBusinessObject = "secBusinessObject";
            public static readonly string secModule = "secModule";
            public static readonly string secPermission = "secPermission";
        }
        #endregion
    }
}
