/*
 * Maps one postal code row: the code itself, its country code, an optional link to a country
 * record, and a sync date. Entity Framework maps it to the table named in the Table attribute,
 * EntityInfo names GuidGeoZipCodeItem as its key, and the tracking members are kept out of the
 * mapping.
 */
using System;
using System.Collections.Generic;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// A postal code of a country, as secGeoZipCodeItemsBR stores and searches it.
    /// </summary>
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secGeoZipCodeItem", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidGeoZipCodeItem", PropertyDefaultText = "ZipCode")]
    [Serializable()]
    public class secGeoZipCodeItem : ITrackable, IMyEntity
    {
        /// <summary>
        /// Names for code that refers to the entity and its set as text.
        /// </summary>
        public static readonly string EntityName = "secGeoZipCodeItem";
        public static readonly string EntitySetName = "secGeoZipCodeItems";

        [DataMember]
        public System.Guid GuidGeoZipCodeItem { get; set; }
        [DataMember]
        public string ZipCode { get; set; }
        [DataMember]
        public System.DateTime? SyncDate { get; set; }
        [DataMember]
        public string CountryCode { get; set; }
        [DataMember]
        public System.Guid? GuidCountry { get; set; }

        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        [NotMapped]
        public string Key
        {
            get { return this.GuidGeoZipCodeItem.ToString(); }
            // Guid.Parse throws on null or non-GUID text, so Key accepts only a GUID string, and a
            // valid one replaces the key.
            set { this.GuidGeoZipCodeItem = Guid.Parse(value); }
        }

        public struct PropertyNames
        {
            public static readonly string GuidGeoZipCodeItem = "GuidGeoZipCodeItem";
            public static readonly string ZipCode = "ZipCode";
            public static readonly string SyncDate = "SyncDate";
            public static readonly string CountryCode = "CountryCode";
            public static readonly string GuidCountry = "GuidCountry";
            /// <summary>
            /// Lists the navigation property's name as well as the columns.
            /// </summary>
            public static readonly string secGeoCountry = "secGeoCountry";
        }

        /// <summary>
        /// GuidCountry is the foreign key; because it is nullable, a code can exist without a
        /// country.
        /// </summary>
        [ForeignKey("GuidCountry")]
        public virtual secGeoCountry secGeoCountry { get; set; }

        public override string ToString()
        {
            // A null ZipCode gives an empty string rather than null.
            return ZipCode ?? string.Empty;
        }

        public secGeoZipCodeItem()
        {
            // Tracking starts with no changed properties.
            this.ModifiedProperties = new List<string>();
        }

        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
    }
}
