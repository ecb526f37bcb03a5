using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;


namespace SOLLAVO.Core.Security.BusinessObjects
{
    /*
Tabella:          secInvoicePayment
*/
    /// <summary>
    /// Tabella Pagamenti Invoice
    /// </summary>
    [JsonObject(IsReference = true)]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [System.Serializable]
    [Table(name: "secInvoicePayment", Schema = "dbo")]
    [EntityInfoAttribute(PropertyKeyName = "GuidInvoicePayment", PropertyDefaultText = "Bytes", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
    public class secInvoicePayment : ITrackable, IMyEntity
    {
        /// <summary>
        /// The set name is plural while the table name is singular, so neither can be derived from
        /// the other.
        /// </summary>
        public static readonly string EntityName = "secInvoicePayment";
        public static readonly string EntitySetName = "secInvoicePayments";

        #region "Properties"
#pragma warning disable 0109 //il warning e' : remove the unnecessary 'new' keyword
        public new struct PropertyNames
        {
            public static readonly string GuidInvoicePayment = "GuidInvoicePayment";
            public static readonly string PaymentDate = "PaymentDate";
            public static readonly string Verified = "Verified";
            public static readonly string GuidInvoice = "GuidInvoice";
            public static readonly string Amount = "Amount";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string CompanyPayment = "CompanyPayment";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string Bytes = "Bytes";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string secInvoice = "secInvoice";
            public static readonly string secInvPaymentFiles = "secInvPaymentFiles";
        }
#pragma warning restore 0109

        #endregion
        #region "Constructors"
        public secInvoicePayment(

                    Guid? guidInvoicePayment,
                    int bytes
         ) : this()
        {
            // Key and Bytes are set only when a key is given. With a null key the bytes argument
            // is ignored.
            if (guidInvoicePayment != null)
            {
                this.GuidInvoicePayment = guidInvoicePayment.Value;
                this.Bytes = bytes;
            }
        }


        #endregion

        #region "Extended Properties"

        /// <summary>
        /// Key a stringa, di tutti i campi chiave
        /// </summary>
        [NotMapped]
        public String Key
        {
            // The key string is the Guid in its default 36-character hyphenated form, and
            // Append("") adds nothing. The setter throws on null or non-Guid text.
            get
            {
                System.Text.StringBuilder chiave = new System.Text.StringBuilder();
                chiave.Append(GuidInvoicePayment.ToString()).Append("");
                return chiave.ToString();
            }
            set
            {
                GuidInvoicePayment = Guid.Parse(value);
            }
        }



        /// <summary>
        /// Seconds since the Unix epoch as a Double. One day after the epoch gives 86400. Kind is
        /// ignored, so local times are treated as UTC. Null when UpdatedDate is null.
        /// </summary>
        [NotMapped]
        public Double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate != null)
                    return (Double)((DateTime)UpdatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }
        }


        /// <summary>
        /// Same conversion for CreatedDate.
        /// </summary>
        [NotMapped]
        public Double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate != null)
                    return (Double)((DateTime)CreatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }
        }



        /// <summary>
        /// contiene l'utente creatore del documento
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }


        #endregion

        public override string ToString()
        {
            // The default text is the Bytes number: a value of 3 gives "3", and null gives an
            // empty string, never null.
            if (this.Bytes != null) return this.Bytes.ToString();
            else return string.Empty;
        }


        #region "Costruttori"
        /// <summary>
        /// Both collections start empty. secInvPaymentFiles is a HashSet and secInvPaymentFile does
        /// not override Equals, so adding the same instance twice keeps a single entry.
        /// </summary>
        public secInvoicePayment()
        {
            ModifiedProperties = new List<string>();
            secInvPaymentFiles = new HashSet<secInvPaymentFile>();
        }

        #endregion
        //FK_IDInv_IDInvPaym.
        public virtual ICollection<secInvPaymentFile> secInvPaymentFiles { get; set; }
        /// <summary>
        /// Assigning an invoice copies its GuidInvoice, and null keeps the key. The backing field
        /// is written directly so GuidInvoice's setter does not swap this object for a stub.
        /// </summary>
        [DataMember]
        public virtual secInvoice secInvoice { get { return __secInvoice; } set { __secInvoice = value; if (value != null) { __GuidInvoice = value.GuidInvoice; } } }
        private secInvoice __secInvoice;
        private Guid __GuidInvoicePayment;
        [DataMember]
        ///<summary>
        ///PK GuidInvoicePayment Guid
        ///NN, WK: secInvoicePayment_PK, secInvoicePayment_UniqueConstraint
        ///Chiave primaria di tabella
        ///</summary> 
        public System.Guid GuidInvoicePayment { get { return __GuidInvoicePayment; } set { __GuidInvoicePayment = value; } }
        private DateTime? __PaymentDate;
        [DataMember]
        ///<summary>
        ///PaymentDate Datetime
        ///NN: secInvoicePayment_PaymentDate
        ///Data del pagamento
        /// null=('0')
        ///</summary> 
        public System.DateTime? PaymentDate { get { return __PaymentDate; } set { __PaymentDate = value; } }
        private bool? __Verified;
        [DataMember]
        ///<summary>
        ///Verified bit
        ///NN: secInvoicePayment_Verified
        ///Verificato
        /// null=('1')
        ///</summary> 
        public System.Boolean? Verified { get { return __Verified; } set { __Verified = value; } }
        private Guid? __GuidInvoice;
        [DataMember]
        ///<summary>
        ///FK GuidInvoice GuidInvoice
        /// REFERENCES: secInvoice.GuidInvoice
        /// Guid
        ///NN: secInvoicePayment_secInvoice
        ///Chiave della Fattura (invoice )
        ///</summary> 
        public System.Guid? GuidInvoice
        {
            get
            { return __GuidInvoice; }
            set
            {
                // Null drops the loaded invoice. A different key replaces a loaded invoice with a
                // stub holding only that key. The same key keeps it. If no invoice is loaded, none
                // is created.
                __GuidInvoice = value; if (value == null) { __secInvoice = null; } else if (__secInvoice != null && (__secInvoice.GuidInvoice != value.Value)) { __secInvoice = new secInvoice() { GuidInvoice = value.Value }; }
            }
        }
        private decimal? __Amount;
        [DataMember]
        ///<summary>
        ///Amount decimal
        ///NN: secInvoicePayment_Amount
        ///Importo Totale
        /// null=('0') (18/2)
        ///</summary> 
        public System.Decimal? Amount { get { return __Amount; } set { __Amount = value; } }
        private Guid? __CreatedBy;
        [DataMember]
        ///<summary>
        ///CreatedBy CreatedBy
        /// Guid
        ///Utente Aggiornamento 
        ///Riferimento all'utente inserisce il pagamento
        ///</summary> 
        public System.Guid? CreatedBy { get { return __CreatedBy; } set { __CreatedBy = value; } }
        private DateTime? __CreatedDate;
        [DataMember]
        ///<summary>
        ///CreatedDate Datetime
        ///NN: secInvoicePayment_CreatedDate
        ///Data di Creazione 
        /// null=(getdate())
        ///</summary> 
        public System.DateTime? CreatedDate { get { return __CreatedDate; } set { __CreatedDate = value; } }
        private Guid? __CompanyPayment;
        [DataMember]
        ///<summary>
        ///CompanyPayment CompanyPayment
        /// Guid
        ///Società MIRIRIO
        ///Cliente titolare del pagamento
        ///</summary> 
        public System.Guid? CompanyPayment { get { return __CompanyPayment; } set { __CompanyPayment = value; } }
        private DateTime? __UpdatedDate;
        [DataMember]
        ///<summary>
        ///UpdatedDate Datetime
        ///NN: secInvoicePayment_UpdatedDate
        ///Data di Aggiornamento
        /// null=(getdate()) UpdatedDate DateTime Enabled Trigger Update
        ///</summary> 
        public System.DateTime? UpdatedDate { get { return __UpdatedDate; } set { __UpdatedDate = value; } }
        private Guid? __UpdatedBy;
        [DataMember]
        ///<summary>
        ///UpdatedBy UpdatedBy
        /// Guid
        ///Utente Ultimo Aggiornamento 
        ///Riferimento all’utente che ha eseguito l’ultimo aggiornamento del dato
        ///</summary> 
        public System.Guid? UpdatedBy { get { return __UpdatedBy; } set { __UpdatedBy = value; } }
        private int? __Bytes;
        [DataMember]
        ///<summary>
        ///Bytes int
        ///NN: secInvoicePayment_Bytes
        ///Bytes 
        ///Versioning Optimistic Concurrency
        ///</summary> 
        public System.Int32? Bytes { get { return __Bytes; } set { __Bytes = value; } }
        private bool? __IsDeleted;
        [DataMember]
        ///<summary>
        ///IsDeleted bit
        ///NN: secInvoicePayment_IsDeleted
        ///Eliminato Logicamente
        /// null=('0')
        ///</summary> 
        public System.Boolean? IsDeleted { get { return __IsDeleted; } set { __IsDeleted = value; } }

        /// <summary>
        /// Not mapped, so the tracking state is never stored in the table.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Not stored. Only the parameterless constructor sets this to an empty list.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }


    }
}
