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
    /// There are no comments for secInvoiceDetail in the schema.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfo(PropertyKeyName = "GuidInvoiceDetail", PropertyDefaultText = "Bytes", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secInvoiceDetail", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    public class secInvoiceDetail : ITrackable, IMyEntity
    {
        private secFeatureConcept __secFeatureConcept;
        private secInvoice __secInvoice;
        private Guid __GuidInvoiceDetail;
        private Guid? __GuidInvoice;
        private Guid? __GuidFeatureConcept;
        private decimal? __UnitPrice;
        private decimal? __Discount;
        private decimal? __Qty;
        private decimal? __Total;
        private int? __Bytes;
        private DateTime? __CreatedDate;
        private DateTime? __UpdatedDate;
        private decimal? __DiscountPercent;

        /// <summary>
        /// Sets the key and Bytes only when a key is given. This constructor also creates
        /// ModifiedProperties through the parameterless one.
        /// </summary>
        public secInvoiceDetail(Guid? guidInvoiceDetail, int bytes) : this()
        {
            if (guidInvoiceDetail.HasValue)
            {
                GuidInvoiceDetail = guidInvoiceDetail.Value;
                Bytes = bytes;
            }
        }

        /// <summary>
        /// Text form of GuidInvoiceDetail. Setting it uses Guid.Parse, which throws on malformed or
        /// null text.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder strKey = new StringBuilder();
                strKey.Append(GuidInvoiceDetail.ToString());

                return strKey.ToString();
            }
            set { GuidInvoiceDetail = Guid.Parse(value); }
        }

        /// <summary>
        /// UpdatedDate as Unix seconds, read as if UTC. It is null when UpdatedDate is null.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate.HasValue)
                {
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    return default(double?);
                }
            }
        }

        /// <summary>
        /// CreatedDate as Unix seconds, computed the same way as _UpdatedDateTS.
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
        /// Shows Bytes, as named by PropertyDefaultText. It returns an empty string when Bytes is
        /// null.
        /// </summary>
        public override string ToString()
        {
            if (Bytes.HasValue)
                return Bytes.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Gives tracking an empty list of changed property names.
        /// </summary>
        public secInvoiceDetail()
        {
            ModifiedProperties = new List<string>();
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
        /// Parent Invoice.
        /// </summary>
        [DataMember]
        public virtual secInvoice secInvoice
        {
            get { return __secInvoice; }
            // Keeps GuidInvoice equal to the parent invoice's key, and keeps it when the invoice
            // is null.
            set
            {
                __secInvoice = value;

                if (value != null)
                {
                    __GuidInvoice = value.GuidInvoice;
                }
            }
        }

        /// <summary>
        /// There are no comments for GuidInvoiceDetail in the schema.
        /// </summary>
        [DataMember]
        public Guid GuidInvoiceDetail
        {
            get { return __GuidInvoiceDetail; }
            set
            {
                __GuidInvoiceDetail = value;
            }
        }

        /// <summary>
        /// There are no comments for GuidInvoice in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidInvoice
        {
            get { return __GuidInvoice; }
            // Null detaches the invoice object. A loaded invoice with another key becomes a stub
            // invoice that holds only that key.
            set
            {
                __GuidInvoice = value;
                if (!value.HasValue)
                {
                    __secInvoice = null;
                }
                else
                {
                    if (__secInvoice != null && __secInvoice.GuidInvoice != value.Value)
                    {
                        // The stub is built with the parameterless constructor, so it gets empty
                        // detail and payment sets but no other data.
                        __secInvoice = new secInvoice { GuidInvoice = value.Value };
                    }
                }
            }
        }

        /// <summary>
        /// There are no comments for GuidFeatureConcept in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidFeatureConcept
        {
            get { return __GuidFeatureConcept; }
            // Null drops the loaded concept. A different key replaces a loaded concept with a
            // stub.
            set
            {
                __GuidFeatureConcept = value;
                if (!value.HasValue)
                {
                    __secFeatureConcept = null;
                }
                else
                {
                    if (__secFeatureConcept != null && __secFeatureConcept.GuidFeatureConcept != value.Value)
                    {
                        __secFeatureConcept = new secFeatureConcept { GuidFeatureConcept = value.Value };
                    }
                }
            }
        }

        /// <summary>
        /// There are no comments for UnitPrice in the schema.
        /// </summary>
        [DataMember]
        public decimal? UnitPrice
        {
            // UnitPrice, Discount, Qty, Total and DiscountPercent are stored as given. Nothing
            // here computes Total from the others.
            get { return __UnitPrice; }
            set
            {
                __UnitPrice = value;
            }
        }

        /// <summary>
        /// There are no comments for Discount in the schema.
        /// </summary>
        [DataMember]
        public decimal? Discount
        {
            get { return __Discount; }
            set
            {
                __Discount = value;
            }
        }

        /// <summary>
        /// There are no comments for Qty in the schema.
        /// </summary>
        [DataMember]
        public decimal? Qty
        {
            get { return __Qty; }
            set
            {
                __Qty = value;
            }
        }

        /// <summary>
        /// There are no comments for Total in the schema.
        /// </summary>
        [DataMember]
        public decimal? Total
        {
            get { return __Total; }
            set
            {
                __Total = value;
            }
        }

        /// <summary>
        /// There are no comments for Bytes in the schema.
        /// </summary>
        [DataMember]
        public int? Bytes
        {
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
        /// There are no comments for DiscountPercent in the schema.
        /// </summary>
        [DataMember]
        public decimal? DiscountPercent
        {
            get { return __DiscountPercent; }
            set
            {
                __DiscountPercent = value;
            }
        }

        [NotMapped]
        public TrackingState TrackingState { get; set; }

        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        /// <summary>
        /// Full table name.
        /// </summary>
        public static readonly string EntityName = "secInvoiceDetail";

        /// <summary>
        /// Full table set name.
        /// </summary>
        public static readonly string EntitySetName = "secInvoiceDetails";

        /// <summary>
        /// These strings must match the property names exactly. The line has no company key, and
        /// its EntityInfo names no company property.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidInvoiceDetail = "GuidInvoiceDetail";
            public static readonly string GuidInvoice = "GuidInvoice";
            public static readonly string GuidFeatureConcept = "GuidFeatureConcept";
            public static readonly string UnitPrice = "UnitPrice";
            public static readonly string Discount = "Discount";
            public static readonly string Qty = "Qty";
            public static readonly string Total = "Total";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string DiscountPercent = "DiscountPercent";

            public static readonly string secFeatureConcept = "secFeatureConcept";
            public static readonly string secInvoice = "secInvoice";
        }
    }
}
