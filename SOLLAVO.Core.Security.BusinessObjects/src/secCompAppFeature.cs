using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Text;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// There are no comments for secCompAppFeature in the schema.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfo(PropertyKeyName = "GuidCompAppFeature", PropertyDefaultText = "Bytes", CompanyPropertyName = "GuidCompany", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secCompAppFeature", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    public class secCompAppFeature : ITrackable, IMyEntity
    {
        private secCompany __secCompany;
        private secFeatureConcept __secFeatureConcept;
        private secModule __secModule;
        private secCompanyModule __secCompanyModule;
        private Guid __GuidCompAppFeature;
        private Guid? __GuidFeatureConcept;
        private Guid? __GuidCompanyModule;
        private Guid? __GuidCompany;
        private Guid? __GuidModule;
        private decimal? __DiscountPrecent;
        private DateTime? __FromDateTime;
        private int? __Bytes;
        private DateTime? __CreatedDate;
        private DateTime? __UpdatedDate;

        /// <summary>
        /// Sets the key and Bytes only when a key is given; with null, every field keeps its
        /// default. This constructor chains to the parameterless one, so ModifiedProperties is
        /// created there.
        /// </summary>
        public secCompAppFeature(Guid? guidCompAppFeature, int bytes) : this()
        {
            if (guidCompAppFeature.HasValue)
            {
                GuidCompAppFeature = guidCompAppFeature.Value;
                Bytes = bytes;
            }
        }

        /// <summary>
        /// Text form of the primary key. It is not stored as a column.
        /// </summary>
        [NotMapped]
        public string Key
        {
            // Returns GuidCompAppFeature in the default Guid format, for example
            // "00000000-0000-0000-0000-000000000000" when no key has been set.
            get
            {
                StringBuilder strKey = new StringBuilder();
                strKey.Append(GuidCompAppFeature.ToString());

                return strKey.ToString();
            }
            // Guid.Parse throws FormatException on malformed text and ArgumentNullException on
            // null, so callers must pass a valid Guid string.
            set { GuidCompAppFeature = Guid.Parse(value); }
        }

        /// <summary>
        /// UpdatedDate as seconds since 1970-01-01, for clients that expect Unix time. It is null
        /// when UpdatedDate is null.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate.HasValue)
                {
                    // DateTime subtraction ignores Kind, so the stored value is read as UTC
                    // whatever its Kind. For example, 1970-01-02 00:00 gives 86400.
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    return default(double?);
                }
            }
        }

        /// <summary>
        /// CreatedDate as seconds since 1970-01-01, computed the same way as _UpdatedDateTS.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate.HasValue)
                {
                    return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    return default(double?);
                }
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Shows Bytes, the field named as PropertyDefaultText in EntityInfo. It returns an empty
        /// string when Bytes is null.
        /// </summary>
        public override string ToString()
        {
            if (Bytes.HasValue)
                return Bytes.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Tracking needs ModifiedProperties to be a list, so entities created through this
        /// constructor start with an empty one.
        /// </summary>
        public secCompAppFeature()
        {
            ModifiedProperties = new List<string>();
        }

        /// <summary>
        /// Parent Company.
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany
        {
            get { return __secCompany; }
            // Assigning the parent also copies its key into the GuidCompany field, so the object
            // and the id stay in step. Assigning null keeps the id.
            set
            {
                __secCompany = value;

                if (value != null)
                {
                    __GuidCompany = value.GuidCompany;
                }
            }
        }

        /// <summary>
        /// Parent FeatureConcept.
        /// </summary>
        [DataMember]
        public virtual secFeatureConcept secFeatureConcept
        {
            get { return __secFeatureConcept; }
            // Keeps GuidFeatureConcept equal to the parent's key, and keeps it when the parent
            // is null.
            set
            {
                __secFeatureConcept = value;

                if (value != null)
                {
                    __GuidFeatureConcept = value.GuidFeatureConcept;
                }
            }
        }

        /// <summary>
        /// Parent Module.
        /// </summary>
        [DataMember]
        public virtual secModule secModule
        {
            get { return __secModule; }
            // Keeps GuidModule equal to the parent's key, and keeps it when the parent is null.
            set
            {
                __secModule = value;

                if (value != null)
                {
                    __GuidModule = value.GuidModule;
                }
            }
        }

        /// <summary>
        /// Parent CompanyModule.
        /// </summary>
        [DataMember]
        public virtual secCompanyModule secCompanyModule
        {
            get { return __secCompanyModule; }
            // Keeps GuidCompanyModule equal to the parent's key, and keeps it when the parent is null.
            set
            {
                __secCompanyModule = value;

                if (value != null)
                {
                    __GuidCompanyModule = value.GuidCompanyModule;
                }
            }
        }

        /// <summary>
        /// There are no comments for GuidCompAppFeature in the schema.
        /// </summary>
        [DataMember]
        public Guid GuidCompAppFeature
        {
            get { return __GuidCompAppFeature; }
            set
            {
                __GuidCompAppFeature = value;
            }
        }

        /// <summary>
        /// There are no comments for GuidFeatureConcept in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidFeatureConcept
        {
            get { return __GuidFeatureConcept; }
            // Writes the backing fields directly, not the navigation property, so the two setters
            // never call each other.
            set
            {
                __GuidFeatureConcept = value;
                // A null id drops the loaded parent.
                if (!value.HasValue)
                {
                    __secFeatureConcept = null;
                }
                else
                {
                    // A loaded parent with another key is replaced by a stub that holds only the
                    // new key. No parent stays no parent, and a matching parent is kept.
                    if (__secFeatureConcept != null && __secFeatureConcept.GuidFeatureConcept != value.Value)
                    {
                        __secFeatureConcept = new secFeatureConcept { GuidFeatureConcept = value.Value };
                    }
                }
            }
        }

        /// <summary>
        /// There are no comments for GuidCompanyModule in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidCompanyModule
        {
            get { return __GuidCompanyModule; }
            // Same sync rule as GuidFeatureConcept. Null drops the parent, and a different key
            // swaps in a stub holding only that key.
            set
            {
                __GuidCompanyModule = value;
                if (!value.HasValue)
                {
                    __secCompanyModule = null;
                }
                else
                {
                    if (__secCompanyModule != null && __secCompanyModule.GuidCompanyModule != value.Value)
                    {
                        __secCompanyModule = new secCompanyModule { GuidCompanyModule = value.Value };
                    }
                }
            }
        }

        /// <summary>
        /// There are no comments for GuidCompany in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidCompany
        {
            get { return __GuidCompany; }
            // Same sync rule for the company. Null drops the parent, and a different key swaps in
            // a stub holding only that key.
            set
            {
                __GuidCompany = value;
                if (!value.HasValue)
                {
                    __secCompany = null;
                }
                else
                {
                    if (__secCompany != null && __secCompany.GuidCompany != value.Value)
                    {
                        __secCompany = new secCompany { GuidCompany = value.Value };
                    }
                }
            }
        }

        /// <summary>
        /// There are no comments for GuidModule in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidModule
        {
            get { return __GuidModule; }
            // Same sync rule for the module. Null drops the parent, and a different key swaps in a
            // stub holding only that key.
            set
            {
                __GuidModule = value;
                if (!value.HasValue)
                {
                    __secModule = null;
                }
                else
                {
                    if (__secModule != null && __secModule.GuidModule != value.Value)
                    {
                        __secModule = new secModule { GuidModule = value.Value };
                    }
                }
            }
        }

        /// <summary>
        /// There are no comments for DiscountPrecent in the schema.
        /// </summary>
        [DataMember]
        public decimal? DiscountPrecent
        {
            // The name DiscountPrecent is the mapped column and contract name, so renaming it
            // changes both.
            get { return __DiscountPrecent; }
            set
            {
                __DiscountPrecent = value;
            }
        }

        /// <summary>
        /// There are no comments for FromDateTime in the schema.
        /// </summary>
        [DataMember]
        public DateTime? FromDateTime
        {
            get { return __FromDateTime; }
            set
            {
                __FromDateTime = value;
            }
        }

        /// <summary>
        /// There are no comments for Bytes in the schema.
        /// </summary>
        [DataMember]
        public int? Bytes
        {
            // The display value used by ToString.
            get { return __Bytes; }
            set
            {
                __Bytes = value;
            }
        }

        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        /// </summary>
        [DataMember]
        public DateTime? CreatedDate
        {
            get { return __CreatedDate; }
            set
            {
                __CreatedDate = value;
            }
        }

        /// <summary>
        /// There are no comments for UpdatedDate in the schema.
        /// </summary>
        [DataMember]
        public DateTime? UpdatedDate
        {
            get { return __UpdatedDate; }
            set
            {
                __UpdatedDate = value;
            }
        }

        /// <summary>
        /// Price.
        /// </summary>
        [NotMapped]
        [DataMember]
        public decimal? Price { get; set; }

        /// <summary>
        /// TotalPrice.
        /// </summary>
        [NotMapped]
        [DataMember]
        public decimal? TotalPrice { get; set; }

        /// <summary>
        /// Tracking state is kept off the table. It travels only as part of the object.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        /// <summary>
        /// Full table name.
        /// </summary>
        public static readonly string EntityName = "secCompAppFeature";

        /// <summary>
        /// Full table set name.
        /// </summary>
        public static readonly string EntitySetName = "secCompAppFeatures";

        /// <summary>
        /// These strings must match the property names exactly, because they are used where members
        /// are looked up by name.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidCompAppFeature = "GuidCompAppFeature";
            public static readonly string GuidFeatureConcept = "GuidFeatureConcept";
            public static readonly string GuidCompanyModule = "GuidCompanyModule";
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string DiscountPrecent = "DiscountPrecent";
            public static readonly string FromDateTime = "FromDateTime";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";

            public static readonly string secCompany = "secCompany";
            public static readonly string secFeatureConcept = "secFeatureConcept";
            public static readonly string secModule = "secModule";
            public static readonly string secCompanyModule = "secCompanyModule";
            /// <summary>
            /// Price and TotalPrice are serialized but not mapped, so they are never stored.
            /// </summary>
            public static readonly string Price = "Price";
            public static readonly string TotalPrice = "TotalPrice";
        }
    }
}
