/*
 * Holds one user profile row: names, phones, email, address text and other plain fields, plus six
 * optional links to country, state and city records, three tied to the Guid ids named Actual and
 * three to those named Work. Each link is a pair of a reference and a nullable Guid id, and
 * setting either side writes the other's backing field directly, so the two stay in step without
 * the setters calling each other. Key and GuidUser are two views of the same id, ToString returns
 * FirstName, and two read-only helpers turn the created and updated dates into epoch seconds.
 * PropertyNames publishes the member names as strings.
 */
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using Newtonsoft.Json;
using System.Runtime.Serialization;
namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// IsReference on both the JSON and data contract attributes makes the serializers write a
    /// shared instance once and refer back to it, so a graph of profiles and geographic records
    /// does not repeat objects. The entity info names GuidUser as key and FirstName as default
    /// text, the same members Key and ToString use. Table maps the class to dbo.secProfile, and
    /// DynamicLinqType lets dynamic LINQ expression strings name the type.
    /// </summary>
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfoAttribute(PropertyKeyName = "GuidUser", PropertyDefaultText = "FirstName", CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate")]
    [Table("secProfile", Schema="dbo")]
    [DynamicLinqType]
    [Serializable]
    public class secProfile : ITrackable, IMyEntity
    {
        /// <summary>
        /// Static readonly rather than const, so these names can't be used where a compile-time
        /// constant is required, such as attribute arguments. EntityName matches the class name and
        /// EntitySetName is its plural.
        /// </summary>
        public static readonly string EntityName = "secProfile";
        public static readonly string EntitySetName = "secProfiles";
    
        /// <summary>
        /// The id and first name are set only when guidUser has a value. With null, both keep their
        /// defaults, and ModifiedProperties is created because this constructor calls the
        /// parameterless one.
        /// </summary>
        public secProfile(Guid? guidUser, string firstName) : this()
        {
            if ((guidUser.HasValue))
            {
                this.GuidUser = guidUser.Value;
                this.FirstName = firstName;
            }
        }
    
        /// <summary>
        /// Key is a string form of GuidUser and not a column of its own. The getter gives the
        /// standard 36-character hyphenated form. The setter goes through Guid.Parse, so null
        /// throws ArgumentNullException and text that is not a Guid throws FormatException, leaving
        /// GuidUser unchanged.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                var builder = new System.Text.StringBuilder();
                builder.Append(this.GuidUser.ToString());
                return  builder.ToString();
            }
            set
            {
                this.GuidUser = System.Guid.Parse(value);
            }
        }
        /// <summary>
        /// Seconds from the Unix epoch to UpdatedDate, with fractions kept, or null when there is
        /// no date. The subtraction ignores DateTimeKind, so a local or unspecified value is
        /// measured as though it were UTC. A value 90 seconds past the epoch gives 90.0, and an
        /// earlier value gives a negative number. It is NotMapped and has no DataMember, so it is
        /// neither stored nor part of the data contract.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (this.UpdatedDate.HasValue)
                {
                    return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else return null;
            }
        }
        /// <summary>
        /// Same calculation as _UpdatedDateTS, applied to CreatedDate: null stays null, and a value
        /// one day after the epoch gives 86400.0.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (this.CreatedDate.HasValue)
                {
                    return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else return null;
            }
        }
        /// <summary>
        /// Not mapped and not a data member. Nothing in this class sets or reads it.
        /// </summary>
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        
        /// <summary>
        /// Gives FirstName, or the empty string when it is null, so display code never receives
        /// null. Calling ToString on a string returns that same string.
        /// </summary>
        public override string ToString()
          {
              if (this.FirstName != null)
                  return this.FirstName.ToString();
              else
                  return string.Empty;
          }
    
        /// <summary>
        /// String names of every mapped primitive and navigation property, for code that refers to
        /// members as text. The NotMapped helpers such as Key and the timestamps have no entry.
        /// Renaming a property means changing its entry here too, since nothing ties the two
        /// together at compile time.
        /// </summary>
        public struct PropertyNames
        {
        	public static readonly string FirstName = "FirstName";
        	public static readonly string LastName = "LastName";
        	public static readonly string LastName2 = "LastName2";
        	public static readonly string ActualAddress = "ActualAddress";
        	public static readonly string BirthDay = "BirthDay";
        	public static readonly string HomePhone = "HomePhone";
        	public static readonly string WorkPhone = "WorkPhone";
        	public static readonly string MobilePhone = "MobilePhone";
        	public static readonly string Email = "Email";
        	public static readonly string WebAddress = "WebAddress";
        	public static readonly string IM_msn = "IM_msn";
        	public static readonly string IM_yahoo = "IM_yahoo";
        	public static readonly string IM_AIM = "IM_AIM";
        	public static readonly string IM_google = "IM_google";
        	public static readonly string Sex = "Sex";
        	public static readonly string ExtensibleInfo = "ExtensibleInfo";
        	public static readonly string IdCompanyFavorite = "IdCompanyFavorite";
        	public static readonly string LocalizacionFavorite = "LocalizacionFavorite";
        	public static readonly string GuidActualCountry = "GuidActualCountry";
        	public static readonly string GuidWorkCountry = "GuidWorkCountry";
        	public static readonly string GuidActualState = "GuidActualState";
        	public static readonly string GuidWorkState = "GuidWorkState";
        	public static readonly string GuidActualCity = "GuidActualCity";
        	public static readonly string GuidWorkCity = "GuidWorkCity";
        	public static readonly string GuidUser = "GuidUser";
        	public static readonly string Bytes = "Bytes";
        	public static readonly string CreatedDate = "CreatedDate";
        	public static readonly string UpdatedDate = "UpdatedDate";
        	public static readonly string secGeoCountry = "secGeoCountry";
        	public static readonly string secGeoCountry1 = "secGeoCountry1";
        	public static readonly string secGeoCity = "secGeoCity";
        	public static readonly string secGeoCity1 = "secGeoCity1";
        	public static readonly string secGeoState = "secGeoState";
        	public static readonly string secGeoState1 = "secGeoState1";
        }
        #region Navigation Properties
        /// <summary>
        /// Link to the actual country. Setting it also copies its GuidCountry into
        /// GuidActualCountry, and null keeps that id. The backing field is written directly, so
        /// the GuidActualCountry setter's own sync does not run.
        /// </summary>
        [DataMember]
        public virtual secGeoCountry secGeoCountry
        {
            get
            {
                return this.__secGeoCountry;
            }
            set
            {
                this.__secGeoCountry = value;
                if (value != null)
                {
                    this.__GuidActualCountry = value.GuidCountry;
                }
                }
        }
        /// <summary>
        /// Link to the work country. Setting it copies GuidCountry into the GuidWorkCountry backing
        /// field without running that property's setter. Setting null leaves GuidWorkCountry as it
        /// was, so clearing the link alone does not clear the id.
        /// </summary>
        [DataMember]
        public virtual secGeoCountry secGeoCountry1
        {
            get
            {
                return this.__secGeoCountry1;
            }
            set
            {
                this.__secGeoCountry1 = value;
                if (value != null)
                {
                    this.__GuidWorkCountry = value.GuidCountry;
                }
                }
        }
        /// <summary>
        /// Link to the actual city. It keeps GuidActualCity in step from GuidCity, and null keeps
        /// it.
        /// </summary>
        [DataMember]
        public virtual secGeoCity secGeoCity
        {
            get
            {
                return this.__secGeoCity;
            }
            set
            {
                this.__secGeoCity = value;
                if (value != null)
                {
                    this.__GuidActualCity = value.GuidCity;
                }
                }
        }
        /// <summary>
        /// Link to the work city. It keeps GuidWorkCity in step from GuidCity, and null keeps it.
        /// </summary>
        [DataMember]
        public virtual secGeoCity secGeoCity1
        {
            get
            {
                return this.__secGeoCity1;
            }
            set
            {
                this.__secGeoCity1 = value;
                if (value != null)
                {
                    this.__GuidWorkCity = value.GuidCity;
                }
                }
        }
        /// <summary>
        /// Link to the actual state. It keeps GuidActualState in step from GuidState, and null
        /// keeps it.
        /// </summary>
        [DataMember]
        public virtual secGeoState secGeoState
        {
            get
            {
                return this.__secGeoState;
            }
            set
            {
                this.__secGeoState = value;
                if (value != null)
                {
                    this.__GuidActualState = value.GuidState;
                }
                }
        }
        /// <summary>
        /// Link to the work state. It keeps GuidWorkState in step from GuidState, and null keeps
        /// it.
        /// </summary>
        [DataMember]
        public virtual secGeoState secGeoState1
        {
            get
            {
                return this.__secGeoState1;
            }
            set
            {
                this.__secGeoState1 = value;
                if (value != null)
                {
                    this.__GuidWorkState = value.GuidState;
                }
                }
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// From here on, each property stores into its backing field with no checks. The exceptions
        /// are the six geographic Guid properties, which also adjust their navigation link.
        /// </summary>
        [DataMember]
        public string FirstName
        {
            get
            {
                return this.__FirstName;
            }
            set
            {
                this.__FirstName = value;
            }
        }
        [DataMember]
        public string LastName
        {
            get
            {
                return this.__LastName;
            }
            set
            {
                this.__LastName = value;
            }
        }
        [DataMember]
        public string LastName2
        {
            get
            {
                return this.__LastName2;
            }
            set
            {
                this.__LastName2 = value;
            }
        }
        [DataMember]
        public string ActualAddress
        {
            get
            {
                return this.__ActualAddress;
            }
            set
            {
                this.__ActualAddress = value;
            }
        }
        [DataMember]
        public Nullable<System.DateTime> BirthDay
        {
            get
            {
                return this.__BirthDay;
            }
            set
            {
                this.__BirthDay = value;
            }
        }
        [DataMember]
        public string HomePhone
        {
            get
            {
                return this.__HomePhone;
            }
            set
            {
                this.__HomePhone = value;
            }
        }
        [DataMember]
        public string WorkPhone
        {
            get
            {
                return this.__WorkPhone;
            }
            set
            {
                this.__WorkPhone = value;
            }
        }
        [DataMember]
        public string MobilePhone
        {
            get
            {
                return this.__MobilePhone;
            }
            set
            {
                this.__MobilePhone = value;
            }
        }
        [DataMember]
        public string Email
        {
            get
            {
                return this.__Email;
            }
            set
            {
                this.__Email = value;
            }
        }
        [DataMember]
        public string WebAddress
        {
            get
            {
                return this.__WebAddress;
            }
            set
            {
                this.__WebAddress = value;
            }
        }
        [DataMember]
        public string IM_msn
        {
            get
            {
                return this.__IM_msn;
            }
            set
            {
                this.__IM_msn = value;
            }
        }
        [DataMember]
        public string IM_yahoo
        {
            get
            {
                return this.__IM_yahoo;
            }
            set
            {
                this.__IM_yahoo = value;
            }
        }
        [DataMember]
        public string IM_AIM
        {
            get
            {
                return this.__IM_AIM;
            }
            set
            {
                this.__IM_AIM = value;
            }
        }
        [DataMember]
        public string IM_google
        {
            get
            {
                return this.__IM_google;
            }
            set
            {
                this.__IM_google = value;
            }
        }
        [DataMember]
        public Nullable<int> Sex
        {
            get
            {
                return this.__Sex;
            }
            set
            {
                this.__Sex = value;
            }
        }
        [DataMember]
        public string ExtensibleInfo
        {
            get
            {
                return this.__ExtensibleInfo;
            }
            set
            {
                this.__ExtensibleInfo = value;
            }
        }
        [DataMember]
        public Nullable<int> IdCompanyFavorite
        {
            get
            {
                return this.__IdCompanyFavorite;
            }
            set
            {
                this.__IdCompanyFavorite = value;
            }
        }
        [DataMember]
        public string LocalizacionFavorite
        {
            get
            {
                return this.__LocalizacionFavorite;
            }
            set
            {
                this.__LocalizacionFavorite = value;
            }
        }
        /// <summary>
        /// Setting the id also reconciles secGeoCountry. Null drops the link, an id equal to the
        /// loaded country's keeps it, and a different id replaces it with a new secGeoCountry that
        /// carries only that GuidCountry. When no country is loaded, the link stays null, so
        /// setting an id never creates one from nothing. Example: with country A loaded, setting B
        /// leaves a stub for B whose other fields are at their defaults.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidActualCountry
        {
            get
            {
                return this.__GuidActualCountry;
            }
            set
            {
                this.__GuidActualCountry = value;
                if (!value.HasValue)
                    this.__secGeoCountry = null;
                else if (this.__secGeoCountry != null && this.__secGeoCountry.GuidCountry != value.Value) 
                    this.__secGeoCountry = new secGeoCountry{ GuidCountry = value.Value};
            }
        }
        /// <summary>
        /// Same rule as GuidActualCountry, applied to the work country link secGeoCountry1.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidWorkCountry
        {
            get
            {
                return this.__GuidWorkCountry;
            }
            set
            {
                this.__GuidWorkCountry = value;
                if (!value.HasValue)
                    this.__secGeoCountry1 = null;
                else if (this.__secGeoCountry1 != null && this.__secGeoCountry1.GuidCountry != value.Value) 
                    this.__secGeoCountry1 = new secGeoCountry{ GuidCountry = value.Value};
            }
        }
        /// <summary>
        /// Same rule for the actual state. Null clears secGeoState, a differing id swaps in a new
        /// secGeoState holding just that GuidState, and with no state loaded nothing is created.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidActualState
        {
            get
            {
                return this.__GuidActualState;
            }
            set
            {
                this.__GuidActualState = value;
                if (!value.HasValue)
                    this.__secGeoState = null;
                else if (this.__secGeoState != null && this.__secGeoState.GuidState != value.Value) 
                    this.__secGeoState = new secGeoState{ GuidState = value.Value};
            }
        }
        /// <summary>
        /// Same rule for the work state link secGeoState1, compared on GuidState.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidWorkState
        {
            get
            {
                return this.__GuidWorkState;
            }
            set
            {
                this.__GuidWorkState = value;
                if (!value.HasValue)
                    this.__secGeoState1 = null;
                else if (this.__secGeoState1 != null && this.__secGeoState1.GuidState != value.Value) 
                    this.__secGeoState1 = new secGeoState{ GuidState = value.Value};
            }
        }
        /// <summary>
        /// Same rule for the actual city link secGeoCity, compared on GuidCity.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidActualCity
        {
            get
            {
                return this.__GuidActualCity;
            }
            set
            {
                this.__GuidActualCity = value;
                if (!value.HasValue)
                    this.__secGeoCity = null;
                else if (this.__secGeoCity != null && this.__secGeoCity.GuidCity != value.Value) 
                    this.__secGeoCity = new secGeoCity{ GuidCity = value.Value};
            }
        }
        /// <summary>
        /// Same rule for the work city link secGeoCity1, compared on GuidCity.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidWorkCity
        {
            get
            {
                return this.__GuidWorkCity;
            }
            set
            {
                this.__GuidWorkCity = value;
                if (!value.HasValue)
                    this.__secGeoCity1 = null;
                else if (this.__secGeoCity1 != null && this.__secGeoCity1.GuidCity != value.Value) 
                    this.__secGeoCity1 = new secGeoCity{ GuidCity = value.Value};
            }
        }
        /// <summary>
        /// The primary key, also read and written as text through Key. Unlike the geographic ids,
        /// it has no navigation link to keep in step.
        /// </summary>
        [DataMember]
        public System.Guid GuidUser
        {
            get
            {
                return this.__GuidUser;
            }
            set
            {
                this.__GuidUser = value;
            }
        }
        [DataMember]
        public Nullable<int> Bytes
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
        /// <summary>
        /// Stored as given. The entity info attribute names this and UpdatedDate as the created and
        /// updated date properties, and nothing in this class fills them in.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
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
        public Nullable<System.DateTime> UpdatedDate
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
    	
        /// <summary>
        /// Not mapped to a column and not a data member. No member of this class changes it, so its
        /// value depends on whoever creates or handles the instance.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        /// <summary>
        /// Created as an empty list by the parameterless constructor, which the two-argument
        /// constructor also runs. None of the property setters add names to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        
        #region Private data members
        /// <summary>
        /// Backing fields. The navigation and geographic id fields are written from both sides of
        /// each link, so changing one setter without its partner breaks the sync.
        /// </summary>
        private secGeoCountry __secGeoCountry;
        private secGeoCountry __secGeoCountry1;
        private secGeoCity __secGeoCity;
        private secGeoCity __secGeoCity1;
        private secGeoState __secGeoState;
        private secGeoState __secGeoState1;
        private string __FirstName;
        private string __LastName;
        private string __LastName2;
        private string __ActualAddress;
        private Nullable<System.DateTime> __BirthDay;
        private string __HomePhone;
        private string __WorkPhone;
        private string __MobilePhone;
        private string __Email;
        private string __WebAddress;
        private string __IM_msn;
        private string __IM_yahoo;
        private string __IM_AIM;
        private string __IM_google;
        private Nullable<int> __Sex;
        private string __ExtensibleInfo;
        private Nullable<int> __IdCompanyFavorite;
        private string __LocalizacionFavorite;
        /// <summary>
        /// The six nullable geographic ids. Each is written by its own property and by the matching
        /// navigation setter.
        /// </summary>
        private Nullable<System.Guid> __GuidActualCountry;
        private Nullable<System.Guid> __GuidWorkCountry;
        private Nullable<System.Guid> __GuidActualState;
        private Nullable<System.Guid> __GuidWorkState;
        private Nullable<System.Guid> __GuidActualCity;
        private Nullable<System.Guid> __GuidWorkCity;
        private System.Guid __GuidUser;
        private Nullable<int> __Bytes;
        private Nullable<System.DateTime> __CreatedDate;
        private Nullable<System.DateTime> __UpdatedDate;
        #endregion
        #region ChangeTracking
        /// <summary>
        /// Runs before the body of the two-argument constructor. It only creates
        /// ModifiedProperties; every other field keeps its default, with all links and nullable
        /// fields null.
        /// </summary>
        public secProfile()
        {
            this.ModifiedProperties = new List<string>();
        }
        
    
        #endregion
    }
}
