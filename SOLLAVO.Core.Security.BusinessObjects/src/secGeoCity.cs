/*
 * Holds one city record as a persisted, serializable entity keyed by a Guid, with two nullable
 * keys each paired with a loaded object: GuidState with secGeoState and GuidParent with
 * ParentCity. The navigation setters copy the related object's key into the field. The key setters
 * drop or replace a loaded object whose key no longer matches. SubCities and ParentCity both have
 * this class as their type, so cities can nest and refer to each other. Computed members give the
 * key as a string, the audit dates as Unix seconds and Name as display text.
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
    /// ParentCity and SubCities are typed as this same class, so a graph of cities can loop back on
    /// itself. Both serializers are set to preserve references, which makes them write each
    /// instance once and refer back to it instead of following such a loop.
    /// </summary>
    [Serializable]
       
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]

    [JsonObject(IsReference = true)]

    [EntityInfoAttribute(PropertyKeyName = "GuidCity", PropertyDefaultText = "Name",
        CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate")]


    [Table("secGeoCities", Schema = "dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]

    public class secGeoCity : ITrackable, IMyEntity
    {

        /// <summary>
        /// Entries match member names, including the geographic columns and the navigations
        /// SubCities and ParentCity; keep them in step with any rename.
        /// </summary>
        public struct PropertyNames
        {
                public static readonly string Name = "Name";
                public static readonly string OtherNames = "OtherNames";
                public static readonly string GuidState = "GuidState";
                public static readonly string GuidCity = "GuidCity";
                public static readonly string GeonameId = "GeonameId";
                public static readonly string Asciiname = "Asciiname";
                public static readonly string Latitude = "Latitude";
                public static readonly string Longitude = "Longitude";
                public static readonly string Timezone = "Timezone";
                public static readonly string SyncDate = "SyncDate";
                public static readonly string AdminCode1 = "AdminCode1";
                public static readonly string Fcode = "Fcode";
                public static readonly string CountryCode = "CountryCode";
                public static readonly string Children = "Children";
                public static readonly string ToponymName = "ToponymName";
                public static readonly string AdminName1 = "AdminName1";
                public static readonly string GuidParent = "GuidParent";
                public static readonly string Bytes = "Bytes";
                public static readonly string CreatedDate = "CreatedDate";
                public static readonly string UpdatedDate = "UpdatedDate";
                public static readonly string AdminCode2 = "AdminCode2";
                public static readonly string AdminCode3 = "AdminCode3";
                public static readonly string PostalCode = "PostalCode";
                public static readonly string Population = "Population";
                public static readonly string secGeoState = "secGeoState";
                public static readonly string secProfiles = "secProfiles";
                public static readonly string secProfiles1 = "secProfiles1";
                public static readonly string SubCities = "SubCities";
                public static readonly string ParentCity = "ParentCity";

        }; // PropertyNames

        /// <summary>
        /// EntitySetName here equals the table name given in the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secGeoCity";
        public static readonly string EntitySetName = "secGeoCities";



        /// <summary>
        /// Sets the key and name only when guidCity has a value. With null, both keep their
        /// defaults. This overload chains to the parameterless constructor, so it runs the
        /// collection setup there.
        /// </summary>
        public secGeoCity(Guid? guidCity, string name) : this()
        {
           // Example: new secGeoCity(null, "x") leaves GuidCity as Guid.Empty and Name null, so
           // the given name is dropped and ToString() returns an empty string.
           if(guidCity.HasValue)
           {
	           GuidCity = guidCity.Value;
	           Name = name;

           }
         
        }

        
        
        /// <summary>
        /// The string key is the Guid in its default hyphenated form, 36 characters. The setter
        /// parses through Guid.Parse into GuidCity, so a malformed string throws FormatException
        /// and null throws ArgumentNullException, leaving the key unchanged.
        /// </summary>
        [NotMapped]
        public string Key
        {
           get
           {
             StringBuilder key = new StringBuilder();
	         key.Append(GuidCity.ToString());
	         return key.ToString();
           }
           set
           {
             GuidCity = Guid.Parse(value);
           }
        }
        
        
        /// <summary>
        /// Seconds since the Unix epoch with the fraction kept. One and a half days after the epoch
        /// gives 129600, and earlier values give negatives. The subtraction ignores Kind, so a
        /// local or unspecified UpdatedDate is measured as if it were UTC.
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
		/// Same conversion for CreatedDate; a missing date yields null, not zero.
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
		/// Returns Name, the property EntityInfoAttribute names as default text, and maps null to
		/// an empty string.
		/// </summary>
		public override string ToString() 
        {
			if (Name != null)
               return Name.ToString();
           else
               return string.Empty;
        }

        /// <summary>
        /// Runs for every instance, including the stub parent the GuidParent setter creates. Each
        /// city therefore starts with three empty collections and an empty change list.
        /// </summary>
        public secGeoCity()
        {
        
            this.ModifiedProperties  = new List<string>();
              
            this.secProfiles = new HashSet<secProfile>();
            this.secProfiles1 = new HashSet<secProfile>();
            this.SubCities = new HashSet<secGeoCity>();
        }

        
        /// <summary>
        /// secProfiles and secProfiles1 are two distinct sets of the same element type; adding a
        /// profile to one does not add it to the other.
        /// </summary>
        public virtual ICollection<secProfile> secProfiles { get; set; }
        public virtual ICollection<secProfile> secProfiles1 { get; set; }
        /// <summary>
        /// Elements share this class, and the class does not override Equals or GetHashCode. The
        /// HashSet therefore compares cities by reference, so two instances with the same GuidCity
        /// can both be added.
        /// </summary>
        public virtual ICollection<secGeoCity> SubCities { get; set; }



        /// <summary>
        /// Backing field for the state navigation; the GuidState setter also clears it or swaps it
        /// for a stub.
        /// </summary>
        private secGeoState __secGeoState;

        /// <summary>
        /// Setting the navigation also rewrites the foreign key. It writes the GuidState field
        /// directly, so the GuidState setter's stub logic does not run. Null keeps the key.
        /// </summary>
        [DataMember]
        public virtual secGeoState secGeoState
        { 
             get { return __secGeoState; }
             set
             {
                 __secGeoState = value;
                  if (value != null)
                  {
                      __GuidState = value.GuidState;
                  }
                
             }
             
        }




        /// <summary>
        /// Backing field for the parent; the GuidParent setter clears it or replaces it with a stub
        /// city.
        /// </summary>
        private secGeoCity __ParentCity;

        /// <summary>
        /// Keeps GuidParent equal to the parent's GuidCity, and keeps it when the parent is set to
        /// null. Assigning the city itself makes it its own parent, and nothing here prevents that.
        /// </summary>
        [DataMember]
        public virtual secGeoCity ParentCity
        { 
             get { return __ParentCity; }
             set
             {
                 __ParentCity = value;
                  if (value != null)
                  {
                      __GuidParent = value.GuidCity;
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






        private Guid? __GuidState;

        [DataMember]
        public Guid? GuidState
        {
            get
            {
                return __GuidState;
            }
            set
            {
                // The key is stored first and the loaded state reconciled. Null drops it, and a
                // loaded state with another GuidState becomes a new secGeoState carrying only the
                // new key. A matching or absent state is kept. Example: with state S1 loaded,
                // setting GuidState to S2 gives a stub whose GuidState is S2 and whose other
                // fields hold defaults.
                __GuidState = value;
                if(!value.HasValue)
                {
                    __secGeoState = null;
                }
                else
                {
                    // No stub is made when nothing is loaded, so setting the key alone leaves
                    // secGeoState null.
                    if (__secGeoState != null && __secGeoState.GuidState != value.Value)
                    {
                        __secGeoState = new secGeoState()
                        {
                            GuidState = value.Value
                        };
                    }
                }              
            }
        }






        /// <summary>
        /// Non-nullable key: an unassigned city reads Guid.Empty, and both Key and the ParentCity
        /// setter of a child copy this value.
        /// </summary>
        private Guid __GuidCity;

        [DataMember]
        public Guid GuidCity
        {
            get
            {
                return __GuidCity;
            }
            set
            {
                __GuidCity = value;            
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






        /// <summary>
        /// The setter stores any double as given, with no range applied; Longitude below behaves
        /// the same way.
        /// </summary>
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






        private Guid? __GuidParent;

        [DataMember]
        public Guid? GuidParent
        {
            get
            {
                return __GuidParent;
            }
            set
            {
                // Same reconciliation as GuidState, applied to the parent. Null clears ParentCity,
                // and a loaded parent with a different GuidCity is replaced by new secGeoCity {
                // GuidCity = value }, which runs the parameterless constructor. Example: with
                // parent A loaded, setting B gives a stub parent B whose Name and coordinates are
                // null and whose collections are empty.
                __GuidParent = value;
                if(!value.HasValue)
                {
                    __ParentCity = null;
                }
                else
                {
                    // When no parent is loaded only the key changes, and ParentCity stays null
                    // until it is assigned.
                    if (__ParentCity != null && __ParentCity.GuidCity != value.Value)
                    {
                        __ParentCity = new secGeoCity()
                        {
                            GuidCity = value.Value
                        };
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
                return __Bytes;
            }
            set
            {
                __Bytes = value;            
            }
        }






        /// <summary>
        /// CreatedDate and UpdatedDate are the audit properties named in EntityInfoAttribute and
        /// the sources of the two timestamp helpers.
        /// </summary>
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






        private string __AdminCode2;

        [DataMember]
        public string AdminCode2
        {
            get
            {
                return __AdminCode2;
            }
            set
            {
                __AdminCode2 = value;            
            }
        }






        private string __AdminCode3;

        [DataMember]
        public string AdminCode3
        {
            get
            {
                return __AdminCode3;
            }
            set
            {
                __AdminCode3 = value;            
            }
        }






        private string __PostalCode;

        [DataMember]
        public string PostalCode
        {
            get
            {
                return __PostalCode;
            }
            set
            {
                __PostalCode = value;            
            }
        }






        /// <summary>
        /// Stored as long?, so populations above int.MaxValue (2,147,483,647) still fit.
        /// </summary>
        private long? __Population;

        [DataMember]
        public long? Population
        {
            get
            {
                return __Population;
            }
            set
            {
                __Population = value;            
            }
        }






 
        /// <summary>
        /// Not mapped to a column; holds this entity's tracking state as its ITrackable member.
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
