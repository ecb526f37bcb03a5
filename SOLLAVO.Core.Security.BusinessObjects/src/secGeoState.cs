/*
 * Holds one geographic state record as a persisted, serializable entity keyed by a Guid, with a
 * nullable GuidCountry key paired with a loaded secGeoCountry. Assigning the country copies its
 * key, and clearing or changing the key drops or replaces the loaded country, so the two stay
 * consistent. The parameterless constructor creates the city and profile collections, and the
 * two-argument constructor chains to it. Computed members give the key as a string, CreatedDate
 * and UpdatedDate as Unix seconds and Name as display text.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;

using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;



namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Each city in secGeoCities has a secGeoState navigation that can point back to this instance.
    /// Both serializers are therefore set to preserve references, writing each instance once rather
    /// than following that loop.
    /// </summary>
    [Serializable]
       
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]

    [JsonObject(IsReference = true)]

    [EntityInfoAttribute(PropertyKeyName = "GuidState", PropertyDefaultText = "Name", RequiredProperties = "Name",
        CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate")]


    [Table("secGeoStates", Schema = "dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]

    public class secGeoState : ITrackable, IMyEntity
    {

        /// <summary>
        /// Entries match member names, including the collections secGeoCities, secProfiles and
        /// secProfiles1 and the secGeoCountry navigation; update an entry when its property is
        /// renamed.
        /// </summary>
        public struct PropertyNames
        {
                public static readonly string Name = "Name";
                public static readonly string OtherNames = "OtherNames";
                public static readonly string Code = "Code";
                public static readonly string GuidCountry = "GuidCountry";
                public static readonly string GuidState = "GuidState";
                public static readonly string GeonameId = "GeonameId";
                public static readonly string Asciiname = "Asciiname";
                public static readonly string Latitude = "Latitude";
                public static readonly string Longitude = "Longitude";
                public static readonly string Timezone = "Timezone";
                public static readonly string ModificationDate = "ModificationDate";
                public static readonly string SyncDate = "SyncDate";
                public static readonly string Children = "Children";
                public static readonly string ToponymName = "ToponymName";
                public static readonly string AdminName1 = "AdminName1";
                public static readonly string CountryCode = "CountryCode";
                public static readonly string AdminCode1 = "AdminCode1";
                public static readonly string Fcode = "Fcode";
                public static readonly string Bytes = "Bytes";
                public static readonly string CreatedDate = "CreatedDate";
                public static readonly string UpdatedDate = "UpdatedDate";
                public static readonly string secGeoCities = "secGeoCities";
                public static readonly string secGeoCountry = "secGeoCountry";
                public static readonly string secProfiles = "secProfiles";
                public static readonly string secProfiles1 = "secProfiles1";

        }; // PropertyNames

        /// <summary>
        /// EntitySetName here equals the table name given in the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secGeoState";
        public static readonly string EntitySetName = "secGeoStates";



        /// <summary>
        /// Assigns the key and name only when guidState has a value. This overload chains to the
        /// parameterless constructor, which sets up the collections and ModifiedProperties.
        /// </summary>
        public secGeoState(Guid? guidState, string name) : this()
        {
           // Example: new secGeoState(null, "x") leaves GuidState as Guid.Empty and Name null, so
           // ToString() returns an empty string.
           if(guidState.HasValue)
           {
	           GuidState = guidState.Value;
	           Name = name;

           }
         
        }

        
        
        /// <summary>
        /// The key is the Guid in its default hyphenated form, 36 characters. Setting it parses
        /// through Guid.Parse into GuidState, so bad input throws FormatException and null throws
        /// ArgumentNullException, with the key left as it was.
        /// </summary>
        [NotMapped]
        public string Key
        {
           get
           {
             StringBuilder key = new StringBuilder();
	         key.Append(GuidState.ToString());
	         return key.ToString();
           }
           set
           {
             GuidState = Guid.Parse(value);
           }
        }
        
        
        /// <summary>
        /// Seconds since the Unix epoch with the fraction kept. One and a half days after the epoch
        /// gives 129600, and earlier values give negatives. Kind is ignored by the subtraction, so
        /// a local or unspecified value counts as UTC.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
		{
			get
			{
			  if(UpdatedDate.HasValue)
			    {
				return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			    }
			  else 
			    {
				return null;
			    }
			}
		}
		
		/// <summary>
		/// Same conversion for CreatedDate; null stays null.
		/// </summary>
		[NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
			  if(CreatedDate.HasValue)
			    {
				return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			    }
			  else 
			    {
				return null;
			    }
			}
		}

        [NotMapped]
        public UserInfo CreatedByUser {get; set; } // Created by User Info
        
		/// <summary>
		/// Returns Name, the default-text property in EntityInfoAttribute, with null mapped to an
		/// empty string.
		/// </summary>
		public override string ToString() 
        {
			if (Name != null)
               return Name.ToString();
           else
               return string.Empty;
        }

        /// <summary>
        /// Also runs for the stub a secGeoCity builds when its GuidState changes, so such a stub
        /// has empty collections and an empty change list.
        /// </summary>
        public secGeoState()
        {
        
            this.ModifiedProperties  = new List<string>();
              
            // secGeoCity does not override Equals or GetHashCode, so this set compares cities by
            // reference. Two instances with the same GuidCity are therefore both kept.
            this.secGeoCities = new HashSet<secGeoCity>();
            this.secProfiles = new HashSet<secProfile>();
            this.secProfiles1 = new HashSet<secProfile>();
        }

        
        public virtual ICollection<secGeoCity> secGeoCities { get; set; }
        /// <summary>
        /// secProfiles and secProfiles1 are separate sets of the same element type; adding a
        /// profile to one leaves the other unchanged.
        /// </summary>
        public virtual ICollection<secProfile> secProfiles { get; set; }
        public virtual ICollection<secProfile> secProfiles1 { get; set; }



        /// <summary>
        /// Backing field for the country navigation; the GuidCountry setter also clears it or swaps
        /// it for a stub.
        /// </summary>
        private secGeoCountry __secGeoCountry;

        /// <summary>
        /// Assigning a country copies its GuidCountry into the key field directly, bypassing the
        /// GuidCountry setter. Null keeps the key.
        /// </summary>
        [DataMember]
        public virtual secGeoCountry secGeoCountry
        { 
             get { return __secGeoCountry; }
             set
             {
                 __secGeoCountry = value;
                  if (value != null)
                  {
                      __GuidCountry = value.GuidCountry;
                  }
                
             }
             
        }




        private string __Name;

        [DataMember]
        public string Name
        {
            get
            {
                return __Name;
            }
            // The setter stores null or empty values as given; the Name requirement declared in
            // EntityInfoAttribute is not checked here.
            set
            {
                __Name = value;            
            }
        }






        private string __OtherNames;

        [DataMember]
        public string OtherNames
        {
            get
            {
                return __OtherNames;
            }
            set
            {
                __OtherNames = value;            
            }
        }






        private string __Code;

        [DataMember]
        public string Code
        {
            get
            {
                return __Code;
            }
            set
            {
                __Code = value;            
            }
        }






        private Guid? __GuidCountry;

        [DataMember]
        public Guid? GuidCountry
        {
            get
            {
                return __GuidCountry;
            }
            set
            {
                // The key is stored first and the loaded country reconciled. Null drops it, and a
                // loaded country whose GuidCountry differs is replaced by a new secGeoCountry
                // carrying only the new key. A matching or absent country is kept. Example: with
                // country C1 loaded, setting C2 gives a stub whose GuidCountry is C2 and whose
                // other data is gone.
                __GuidCountry = value;
                if(!value.HasValue)
                {
                    __secGeoCountry = null;
                }
                else
                {
                    // With no country loaded nothing is created, so secGeoCountry stays null until
                    // assigned.
                    if (__secGeoCountry != null && __secGeoCountry.GuidCountry != value.Value)
                    {
                        __secGeoCountry = new secGeoCountry()
                        {
                            GuidCountry = value.Value
                        };
                    }
                }              
            }
        }






        /// <summary>
        /// Non-nullable key: an unassigned state reads Guid.Empty. This is the value the
        /// secGeoState setter on a city copies into that city's GuidState.
        /// </summary>
        private Guid __GuidState;

        [DataMember]
        public Guid GuidState
        {
            get
            {
                return __GuidState;
            }
            set
            {
                __GuidState = value;            
            }
        }






        private int? __GeonameId;

        [DataMember]
        public int? GeonameId
        {
            get
            {
                return __GeonameId;
            }
            set
            {
                __GeonameId = value;            
            }
        }






        private string __Asciiname;

        [DataMember]
        public string Asciiname
        {
            get
            {
                return __Asciiname;
            }
            set
            {
                __Asciiname = value;            
            }
        }






        private double? __Latitude;

        [DataMember]
        public double? Latitude
        {
            get
            {
                return __Latitude;
            }
            set
            {
                __Latitude = value;            
            }
        }






        private double? __Longitude;

        [DataMember]
        public double? Longitude
        {
            get
            {
                return __Longitude;
            }
            set
            {
                __Longitude = value;            
            }
        }






        private string __Timezone;

        [DataMember]
        public string Timezone
        {
            get
            {
                return __Timezone;
            }
            set
            {
                __Timezone = value;            
            }
        }






        /// <summary>
        /// Kept apart from UpdatedDate; the timestamp helpers read only CreatedDate and
        /// UpdatedDate, never this field.
        /// </summary>
        private DateTime? __ModificationDate;

        [DataMember]
        public DateTime? ModificationDate
        {
            get
            {
                return __ModificationDate;
            }
            set
            {
                __ModificationDate = value;            
            }
        }






        private DateTime? __SyncDate;

        [DataMember]
        public DateTime? SyncDate
        {
            get
            {
                return __SyncDate;
            }
            set
            {
                __SyncDate = value;            
            }
        }






        private int? __Children;

        [DataMember]
        public int? Children
        {
            get
            {
                return __Children;
            }
            set
            {
                __Children = value;            
            }
        }






        private string __ToponymName;

        [DataMember]
        public string ToponymName
        {
            get
            {
                return __ToponymName;
            }
            set
            {
                __ToponymName = value;            
            }
        }






        private string __AdminName1;

        [DataMember]
        public string AdminName1
        {
            get
            {
                return __AdminName1;
            }
            set
            {
                __AdminName1 = value;            
            }
        }






        private string __CountryCode;

        [DataMember]
        public string CountryCode
        {
            get
            {
                return __CountryCode;
            }
            set
            {
                __CountryCode = value;            
            }
        }






        private string __AdminCode1;

        [DataMember]
        public string AdminCode1
        {
            get
            {
                return __AdminCode1;
            }
            set
            {
                __AdminCode1 = value;            
            }
        }






        private string __Fcode;

        [DataMember]
        public string Fcode
        {
            get
            {
                return __Fcode;
            }
            set
            {
                __Fcode = value;            
            }
        }






        private int? __Bytes;

        [DataMember]
        public int? Bytes
        {
            get
            {
                return __Bytes;
            }
            set
            {
                __Bytes = value;            
            }
        }






        private DateTime? __CreatedDate;

        [DataMember]
        public DateTime? CreatedDate
        {
            get
            {
                return __CreatedDate;
            }
            set
            {
                __CreatedDate = value;            
            }
        }






        /// <summary>
        /// CreatedDate and UpdatedDate are the audit properties named in EntityInfoAttribute and
        /// feed _CreatedDateTS and _UpdatedDateTS.
        /// </summary>
        private DateTime? __UpdatedDate;

        [DataMember]
        public DateTime? UpdatedDate
        {
            get
            {
                return __UpdatedDate;
            }
            set
            {
                __UpdatedDate = value;            
            }
        }






 
        /// <summary>
        /// Not mapped to a column; holds the entity's tracking state as its ITrackable member.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get;  set; }

        /// <summary>
        /// Not mapped and starts empty; none of the setters in this class append to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

    
    }


    

}
