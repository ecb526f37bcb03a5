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
    /// There are no comments for secInvoice in the schema.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfo(PropertyKeyName = "GuidInvoice", PropertyDefaultText = "CurrencyCode", CompanyPropertyName = "GuidCompany", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secInvoice", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    public class secInvoice : ITrackable, IMyEntity
    {
        private secCompany __secCompany;
        private secModule __secModule;
        private secCompanyModule __secCompanyModule;
        private Guid __GuidInvoice;
        private Guid? __GuidCompany;
        private int? __InvoiceNum;
        private DateTime? __InvoiceDate;
        private DateTime? __ServicesFrom;
        private DateTime? __ServicesTo;
        private decimal? __PreTotal;
        private decimal? __Taxes;
        private decimal? __Total;
        private string __CurrencyCode;
        private Guid? __GuidCompanyModule;
        private bool? __Calculated;
        private Guid? __GuidModule;
        private int? __Bytes;
        private DateTime? __CreatedDate;
        private DateTime? __UpdatedDate;
        private decimal? __TotalDiscount;

        /// <summary>
        /// Sets the key and currency only when a key is given. This constructor also creates
        /// ModifiedProperties and both child collections through the parameterless one.
        /// </summary>
        public secInvoice(Guid? guidInvoice, string currencyCode) : this()
        {
            if (guidInvoice.HasValue)
            {
                GuidInvoice = guidInvoice.Value;
                CurrencyCode = currencyCode;
            }
        }

        /// <summary>
        /// Text form of GuidInvoice. Setting it parses the text with Guid.Parse, which throws on
        /// bad input.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder strKey = new StringBuilder();
                strKey.Append(GuidInvoice.ToString());

                return strKey.ToString();
            }
            set { GuidInvoice = Guid.Parse(value); }
        }

        /// <summary>
        /// UpdatedDate as Unix seconds, read as if UTC. For example, 1970-01-01 00:01 gives 60. It
        /// is null when UpdatedDate is null.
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
        /// Shows CurrencyCode, the field named as PropertyDefaultText. It returns an empty string
        /// when CurrencyCode is null.
        /// </summary>
        public override string ToString()
        {
            if (CurrencyCode != null)
                return CurrencyCode.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Creates empty child sets so that callers can add lines and payments without a null
        /// check.
        /// </summary>
        public secInvoice()
        {
            ModifiedProperties = new List<string>();
            secInvoiceDetails = new HashSet<secInvoiceDetail>();
            secInvoicePayments = new HashSet<secInvoicePayment>();
        }

        /// <summary>
        /// Lines and payments point back to this invoice, and IsReference on the contract and the
        /// JSON object lets that cycle serialize.
        /// </summary>
        public virtual ICollection<secInvoiceDetail> secInvoiceDetails { get; set; }
        public virtual ICollection<secInvoicePayment> secInvoicePayments { get; set; }

        /// <summary>
        /// Parent Company.
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany
        {
            get { return __secCompany; }
            // Copies the company key into GuidCompany, or keeps it when the company is set to
            // null.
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
        /// Parent Module.
        /// </summary>
        [DataMember]
        public virtual secModule secModule
        {
            get { return __secModule; }
            // Copies the module key into GuidModule, or keeps it when the module is set to null.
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
            // Copies the company-module key into GuidCompanyModule, or keeps it when it is set to
            // null.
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
        /// There are no comments for GuidInvoice in the schema.
        /// </summary>
        [DataMember]
        public Guid GuidInvoice
        {
            get { return __GuidInvoice; }
            set
            {
                __GuidInvoice = value;
            }
        }

        /// <summary>
        /// There are no comments for GuidCompany in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidCompany
        {
            get { return __GuidCompany; }
            // Null drops the loaded company. A loaded company with another key becomes a stub
            // holding only the new key.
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
        /// There are no comments for InvoiceNum in the schema.
        /// </summary>
        [DataMember]
        public int? InvoiceNum
        {
            get { return __InvoiceNum; }
            set
            {
                __InvoiceNum = value;
            }
        }

        /// <summary>
        /// There are no comments for InvoiceDate in the schema.
        /// </summary>
        [DataMember]
        public DateTime? InvoiceDate
        {
            get { return __InvoiceDate; }
            set
            {
                __InvoiceDate = value;
            }
        }

        /// <summary>
        /// There are no comments for ServicesFrom in the schema.
        /// </summary>
        [DataMember]
        public DateTime? ServicesFrom
        {
            get { return __ServicesFrom; }
            set
            {
                __ServicesFrom = value;
            }
        }

        /// <summary>
        /// There are no comments for ServicesTo in the schema.
        /// </summary>
        [DataMember]
        public DateTime? ServicesTo
        {
            get { return __ServicesTo; }
            set
            {
                __ServicesTo = value;
            }
        }

        /// <summary>
        /// There are no comments for PreTotal in the schema.
        /// </summary>
        [DataMember]
        public decimal? PreTotal
        {
            get { return __PreTotal; }
            set
            {
                __PreTotal = value;
            }
        }

        /// <summary>
        /// There are no comments for Taxes in the schema.
        /// </summary>
        [DataMember]
        public decimal? Taxes
        {
            get { return __Taxes; }
            set
            {
                __Taxes = value;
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
        /// There are no comments for CurrencyCode in the schema.
        /// </summary>
        [DataMember]
        public string CurrencyCode
        {
            get { return __CurrencyCode; }
            set
            {
                __CurrencyCode = value;
            }
        }

        /// <summary>
        /// There are no comments for GuidCompanyModule in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidCompanyModule
        {
            get { return __GuidCompanyModule; }
            // Null drops the loaded company module. A different key replaces a loaded one with a
            // stub holding only that key.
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
        /// There are no comments for Calculated in the schema.
        /// </summary>
        [DataMember]
        public bool? Calculated
        {
            get { return __Calculated; }
            set
            {
                __Calculated = value;
            }
        }

        /// <summary>
        /// There are no comments for GuidModule in the schema.
        /// </summary>
        [DataMember]
        public Guid? GuidModule
        {
            get { return __GuidModule; }
            // Null drops the loaded module. A different key replaces a loaded one with a stub
            // holding only that key.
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
        /// There are no comments for TotalDiscount in the schema.
        /// </summary>
        [DataMember]
        public decimal? TotalDiscount
        {
            get { return __TotalDiscount; }
            set
            {
                __TotalDiscount = value;
            }
        }

        /// <summary>
        /// TitleDesc.
        /// </summary>
        [NotMapped]
        public string TitleDesc { get; set; }

        /// <summary>
        /// Tracking state and modified names are not stored as columns.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        /// <summary>
        /// Full table name.
        /// </summary>
        public static readonly string EntityName = "secInvoice";

        /// <summary>
        /// Full table set name.
        /// </summary>
        public static readonly string EntitySetName = "secInvoices";

        /// <summary>
        /// These strings must match the property names exactly, including the navigation and
        /// unmapped ones.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidInvoice = "GuidInvoice";
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string InvoiceNum = "InvoiceNum";
            public static readonly string InvoiceDate = "InvoiceDate";
            public static readonly string ServicesFrom = "ServicesFrom";
            public static readonly string ServicesTo = "ServicesTo";
            public static readonly string PreTotal = "PreTotal";
            public static readonly string Taxes = "Taxes";
            public static readonly string Total = "Total";
            public static readonly string CurrencyCode = "CurrencyCode";
            public static readonly string GuidCompanyModule = "GuidCompanyModule";
            public static readonly string Calculated = "Calculated";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string TotalDiscount = "TotalDiscount";

            public static readonly string secCompany = "secCompany";
            public static readonly string secInvoiceDetails = "secInvoiceDetails";
            public static readonly string secModule = "secModule";
            public static readonly string secCompanyModule = "secCompanyModule";
            public static readonly string secInvoicePayments = "secInvoicePayments";
            /// <summary>
            /// TitleDesc is not mapped and is not a DataMember either, so it is neither stored nor
            /// part of the data contract.
            /// </summary>
            public static readonly string TitleDesc = "TitleDesc";
        }
    }
}
