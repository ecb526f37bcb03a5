/*
 * Defines the secGeoCountry entity, which Entity Framework maps to table dbo.secGeoCountries. It
 * holds codes, names, capital, area, continent, currency, phone code, languages, a sync date, a
 * zip code, audit dates and three related collections under a Guid id. Every stored value is a
 * plain property over a private field. Key, the two Unix-time getters and ToString compute their
 * results on each call from GuidCountry, the audit dates and ISO_CODE. The two-argument
 * constructor chains to the parameterless one, so secProfiles, secProfiles1, secGeoStates and
 * ModifiedProperties are created before the id and code are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SOLLAVO.Core;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.Entities;
using Convert = System.Convert;
using System.Xml.Serialization;
using System.Dynamic;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// With IsReference set on both DataContract and JsonObject, a country reached several times in
    /// one serialized graph is written once and then referenced.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidCountry", PropertyDefaultText = "ISO_CODE"
        , CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secGeoCountries", Schema = "dbo")]
    [DynamicLinqType]
    public class secGeoCountry : ITrackable, IMyEntity
    {
         /// <summary>
         /// Backing fields read and written directly by the matching properties below, so values
         /// pass through unchanged. The numeric and date fields are nullable and start as null.
         /// </summary>
         private string __ISO_CODE;
         private string __Name;
         private string __OtherNames;
         private Guid __GuidCountry;
         private string __ISO_CODE3;
         private int? __ISO_NUMERIC;
         private string __fips;
         private string __Capital;
         private decimal? __Area;
         private string __Continent;
         private int? __GeonameId;
         private string __CurrencyCode;
         private string __CurrencyName;
         private string __PhoneCode;
         private string __Languages;
         private DateTime? __SyncDate;
         private int? __Bytes;
         private DateTime? __CreatedDate;
         private DateTime? __UpdatedDate;
         private string __ZipCode;
         public static readonly string EntityName = "secGeoCountry";
         public static readonly string EntitySetName = "secGeoCountries";
         /// <summary>
         /// Member names as strings, including the three navigation collections. secProfiles and
         /// secProfiles1 are separate collections of the same type, so the exact name picks which
         /// one is meant.
         /// </summary>
         public struct PropertyNames
         {
            public static readonly string ISO_CODE = "ISO_CODE";
            public static readonly string Name = "Name";
            public static readonly string OtherNames = "OtherNames";
            public static readonly string GuidCountry = "GuidCountry";
            public static readonly string ISO_CODE3 = "ISO_CODE3";
            public static readonly string ISO_NUMERIC = "ISO_NUMERIC";
            public static readonly string fips = "fips";
            public static readonly string Capital = "Capital";
            public static readonly string Area = "Area";
            public static readonly string Continent = "Continent";
            public static readonly string GeonameId = "GeonameId";
            public static readonly string CurrencyCode = "CurrencyCode";
            public static readonly string CurrencyName = "CurrencyName";
            public static readonly string PhoneCode = "PhoneCode";
            public static readonly string Languages = "Languages";
            public static readonly string SyncDate = "SyncDate";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string ZipCode = "ZipCode";
            public static readonly string secProfiles = "secProfiles";
            public static readonly string secProfiles1 = "secProfiles1";
            public static readonly string secGeoStates = "secGeoStates";
         }

        /// <summary>
        /// Constructor for secGeoCountry.
        /// </summary>
        public secGeoCountry(Guid? guidCountry, string iSO_CODE) : this()
        {
            // A null id leaves ISO_CODE unset as well. Collections and ModifiedProperties are
            // created by the default constructor.
            if (guidCountry != null)
            {
                // The guard checks for null only, so any Guid value becomes the id and ISO_CODE is
                // set at the same time.
                this.GuidCountry = (Guid)guidCountry;
                    this.ISO_CODE = iSO_CODE;
            }
        }
        /// <summary>
        /// Get and set the key of this secGeoCountry.
        /// </summary>
        [NotMapped]
        public string Key
        {
                // Produces GuidCountry in the standard hyphenated 36-character form, whatever
                // format was used to set it.
                get
                {
                    var builder = new System.Text.StringBuilder();
                    builder.Append(this.GuidCountry.ToString());
                    return builder.ToString();
                }
                set
                {
                        // Text that Guid.Parse cannot read, including null, throws, and
                        // GuidCountry stays unchanged.
                        this.GuidCountry = Guid.Parse(value);
                }
        }

        /// <summary>
        /// Gets the updated date in Unix time.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                // Seconds since the Unix epoch as a double; for example, 1970-01-01 00:00:30.5
                // gives 30.5. The subtraction does not look at DateTimeKind, and a null
                // UpdatedDate gives null.
                if (UpdatedDate.HasValue)
                    return (UpdatedDate.Value - (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                else
                    return new Nullable<double>();
            }
        }

        /// <summary>
        /// Gets the created date in Unix time.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                // The same conversion applied to CreatedDate; a date before 1970 gives a negative
                // result.
                if (CreatedDate.HasValue)
                    return (CreatedDate.Value - (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                else
                    return new Nullable<double>();
            }
        }

        /// <summary>
        /// Gets the CreatedByUser. This property links to a UserInfo object
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Converts this secGeoCountry to a string representation.
        /// </summary>
        public override string ToString()
        {
            // Returns ISO_CODE, which EntityInfo also names as default text, and falls back to the
            // empty string when it is null.
            if (this.ISO_CODE != null)
                return this.ISO_CODE.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Constructor for secGeoCountry.
        /// </summary>
        public secGeoCountry()
        {
            // The two secProfile collections are separate sets that start empty, as does
            // secGeoStates, so items added to one appear in no other.
            this.ModifiedProperties = new List<string>();
            this.secProfiles = new HashSet<secProfile>();
            this.secProfiles1 = new HashSet<secProfile>();
            this.secGeoStates = new HashSet<secGeoState>();
        }


        /// <summary>
        /// Gets or sets the secProfiles for this secGeoCountry.
        /// </summary>
        public virtual ICollection<secProfile> secProfiles { get; set; }
        /// <summary>
        /// Gets or sets the secProfiles1 for this secGeoCountry.
        /// </summary>
        public virtual ICollection<secProfile> secProfiles1 { get; set; }
        /// <summary>
        /// Gets or sets the secGeoStates for this secGeoCountry.
        /// </summary>
        public virtual ICollection<secGeoState> secGeoStates { get; set; }


        /// <summary>
        /// ISO_CODE is the default text and the value taken by the two-argument constructor. It is
        /// stored as given, with no check on length or case.
        /// </summary>
        [DataMember]
        public string ISO_CODE
        {
            get => __ISO_CODE;
            set => __ISO_CODE = value;
        }

        [DataMember]
        public string Name
        {
            get => __Name;
            set => __Name = value;
        }

        [DataMember]
        public string OtherNames
        {
            get => __OtherNames;
            set => __OtherNames = value;
        }

        [DataMember]
        public Guid GuidCountry
        {
            get => __GuidCountry;
            set => __GuidCountry = value;
        }

        [DataMember]
        public string ISO_CODE3
        {
            get => __ISO_CODE3;
            set => __ISO_CODE3 = value;
        }

        /// <summary>
        /// Stored as an int, this value keeps no leading zeros, so one written as 004 reads back as
        /// 4.
        /// </summary>
        [DataMember]
        public int? ISO_NUMERIC
        {
            get => __ISO_NUMERIC;
            set => __ISO_NUMERIC = value;
        }

        [DataMember]
        public string fips
        {
            get => __fips;
            set => __fips = value;
        }

        [DataMember]
        public string Capital
        {
            get => __Capital;
            set => __Capital = value;
        }

        /// <summary>
        /// Area is a nullable decimal, so an area that was never set reads as null rather than
        /// zero.
        /// </summary>
        [DataMember]
        public decimal? Area
        {
            get => __Area;
            set => __Area = value;
        }

        [DataMember]
        public string Continent
        {
            get => __Continent;
            set => __Continent = value;
        }

        [DataMember]
        public int? GeonameId
        {
            get => __GeonameId;
            set => __GeonameId = value;
        }

        [DataMember]
        public string CurrencyCode
        {
            get => __CurrencyCode;
            set => __CurrencyCode = value;
        }

        [DataMember]
        public string CurrencyName
        {
            get => __CurrencyName;
            set => __CurrencyName = value;
        }

        [DataMember]
        public string PhoneCode
        {
            get => __PhoneCode;
            set => __PhoneCode = value;
        }

        [DataMember]
        public string Languages
        {
            get => __Languages;
            set => __Languages = value;
        }

        /// <summary>
        /// SyncDate is a separate date that neither Unix-time getter reads, and EntityInfo does not
        /// name it.
        /// </summary>
        [DataMember]
        public DateTime? SyncDate
        {
            get => __SyncDate;
            set => __SyncDate = value;
        }

        [DataMember]
        public int? Bytes
        {
            get => __Bytes;
            set => __Bytes = value;
        }

        [DataMember]
        public DateTime? CreatedDate
        {
            get => __CreatedDate;
            set => __CreatedDate = value;
        }

        [DataMember]
        public DateTime? UpdatedDate
        {
            get => __UpdatedDate;
            set => __UpdatedDate = value;
        }

        /// <summary>
        /// ZipCode is held as a string, so any leading zeros or letters it contains are kept as
        /// given.
        /// </summary>
        [DataMember]
        public string ZipCode
        {
            get => __ZipCode;
            set => __ZipCode = value;
        }

        /// <summary>
        /// Gets or sets the state of this TrackableEntity.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Gets or sets modified properties of this TrackableEntity.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

    }
}
