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
Tabella:          secInvPaymentFile
*/
    /// <summary>
    /// Tabella associazione tra secInvoicePayment - secFile
    /// </summary>
    [JsonObject(IsReference = true)]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [System.Serializable]
    [Table(name: "secInvPaymentFile", Schema = "dbo")]
    [EntityInfoAttribute(PropertyKeyName = "GuidInvPaymentFile", PropertyDefaultText = "Description", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
    public class secInvPaymentFile : ITrackable, IMyEntity
    {
        /// <summary>
        /// Set name is plural, table name singular. They must be kept separately.
        /// </summary>
        public static readonly string EntityName = "secInvPaymentFile";
        public static readonly string EntitySetName = "secInvPaymentFiles";

        #region "Properties"
#pragma warning disable 0109 //il warning e' : remove the unnecessary 'new' keyword
        public new struct PropertyNames
        {
            public static readonly string GuidInvPaymentFile = "GuidInvPaymentFile";
            public static readonly string GuidInvoicePayment = "GuidInvoicePayment";
            public static readonly string GuidFile = "GuidFile";
            public static readonly string Description = "Description";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string Bytes = "Bytes";
            public static readonly string secFile = "secFile";
            public static readonly string secInvoicePayment = "secInvoicePayment";
        }
#pragma warning restore 0109

        #endregion
        #region "Constructors"
        public secInvPaymentFile(

                    Guid? guidInvPaymentFile,
                    string description
         ) : this()
        {
            // Key and Description are set only when a key is given. With a null key the
            // description argument is ignored.
            if (guidInvPaymentFile != null)
            {
                this.GuidInvPaymentFile = guidInvPaymentFile.Value;
                this.Description = description;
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
            // The key string is the Guid in its default 36-character hyphenated form. Setting it
            // parses that form back and throws on null or malformed text.
            get
            {
                System.Text.StringBuilder chiave = new System.Text.StringBuilder();
                chiave.Append(GuidInvPaymentFile.ToString()).Append("");
                return chiave.ToString();
            }
            set
            {
                GuidInvPaymentFile = Guid.Parse(value);
            }
        }



        /// <summary>
        /// Seconds since the Unix epoch as a Double. Half a day after the epoch gives 43200. Kind
        /// is ignored, so local times count as UTC. Null when UpdatedDate is null.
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

        /// <summary>
        /// Returns Description, the default text, or an empty string, never null.
        /// </summary>
        public override string ToString()
        {
            if (this.Description != null) return this.Description.ToString();
            else return string.Empty;
        }


        #region "Costruttori"
        /// <summary>
        /// Starts with an empty list so changed names can be added without a null check.
        /// </summary>
        public secInvPaymentFile()
        {
            ModifiedProperties = new List<string>();
        }

        #endregion
        /// <summary>
        /// Assigning a file copies its GuidFile, and null keeps the key. The backing field is
        /// written directly so the key setter does not replace this object with a stub.
        /// </summary>
        [DataMember]
        public virtual secFile secFile { get { return __secFile; } set { __secFile = value; if (value != null) { __GuidFile = value.GuidFile; } } }
        private secFile __secFile;
        /// <summary>
        /// Assigning a payment copies its GuidInvoicePayment, and null keeps the key. This does
        /// not add this record to the payment's secInvPaymentFiles, so both sides must be set
        /// separately.
        /// </summary>
        [DataMember]
        public virtual secInvoicePayment secInvoicePayment { get { return __secInvoicePayment; } set { __secInvoicePayment = value; if (value != null) { __GuidInvoicePayment = value.GuidInvoicePayment; } } }
        private secInvoicePayment __secInvoicePayment;
        private Guid __GuidInvPaymentFile;
        [DataMember]
        ///<summary>
        ///PK GuidInvPaymentFile Guid
        ///NN, WK: secInvPaymentFile_PK, secInvPaymentFile_UniqueConstraint
        ///Chiave primaria di tabella
        ///</summary> 
        public System.Guid GuidInvPaymentFile { get { return __GuidInvPaymentFile; } set { __GuidInvPaymentFile = value; } }
        private Guid? __GuidInvoicePayment;
        [DataMember]
        ///<summary>
        ///FK GuidInvoicePayment GuidInvoicePayment
        /// REFERENCES: secInvoicePayment.GuidInvoicePayment
        /// Guid
        ///NN: secInvPaymentFile_secInvoicePayment
        ///Chiave della Tabella Pagamenti (secInvoicePayment )
        ///</summary> 
        public System.Guid? GuidInvoicePayment
        {
            get
            { return __GuidInvoicePayment; }
            set
            {
                // Null drops the loaded payment. A different key replaces a loaded payment with a
                // stub holding only that key. The same key keeps it. If no payment is loaded, none
                // is created.
                __GuidInvoicePayment = value; if (value == null) { __secInvoicePayment = null; } else if (__secInvoicePayment != null && (__secInvoicePayment.GuidInvoicePayment != value.Value)) { __secInvoicePayment = new secInvoicePayment() { GuidInvoicePayment = value.Value }; }
            }
        }
        private Guid? __GuidFile;
        [DataMember]
        ///<summary>
        ///FK GuidFile GuidFile
        /// REFERENCES: secFile.id_dct_document
        /// Guid
        ///NN: secInvPaymentFile_secFile
        ///Chiave del file nella tabella secFile
        ///</summary> 
        public System.Guid? GuidFile
        {
            get
            { return __GuidFile; }
            set
            {
                // Same rule as GuidInvoicePayment, applied to secFile matched on its GuidFile.
                __GuidFile = value; if (value == null) { __secFile = null; } else if (__secFile != null && (__secFile.GuidFile != value.Value)) { __secFile = new secFile() { GuidFile = value.Value }; }
            }
        }
        private string __Description;
        [DataMember]
        ///<summary>
        ///Description nvarchar(255)
        ///Descrizione dell'immagine (tag immagine)
        /// nvarchar(255)
        ///</summary> 
        public string Description { get { return __Description; } set { __Description = value; } }
        private DateTime? __CreatedDate;
        [DataMember]
        ///<summary>
        ///CreatedDate Datetime
        ///NN: secInvPaymentFile_CreatedDate
        ///Data di creazione 
        ///
        ///</summary> 
        public System.DateTime? CreatedDate { get { return __CreatedDate; } set { __CreatedDate = value; } }
        private Guid? __CreatedBy;
        [DataMember]
        ///<summary>
        ///CreatedBy CreatedBy
        /// Guid
        ///Utente Aggiornamento 
        ///Riferimento all'utene che ha effettuato l'upload il pagamento
        ///</summary> 
        public System.Guid? CreatedBy { get { return __CreatedBy; } set { __CreatedBy = value; } }
        private DateTime? __UpdatedDate;
        [DataMember]
        ///<summary>
        ///UpdatedDate Datetime
        ///NN: secInvPaymentFile_UpdatedDate
        ///Data di Aggiornamento
        ///null=(getdate()) UpdatedDate DateTime Enabled Trigger Update
        ///</summary> 
        public System.DateTime? UpdatedDate { get { return __UpdatedDate; } set { __UpdatedDate = value; } }
        private Guid? __UpdatedBy;
        [DataMember]
        ///<summary>
        ///UpdatedBy UpdatedBy
        /// Guid
        ///Utente Ultimo Aggiornamento 
        ///UpdatedBy tmp
        ///UpdatedBy tmp
        ///</summary> 
        public System.Guid? UpdatedBy { get { return __UpdatedBy; } set { __UpdatedBy = value; } }
        private bool? __IsDeleted;
        [DataMember]
        ///<summary>
        ///IsDeleted bit
        ///NN: secInvPaymentFile_IsDeleted
        ///Eliminato Logicamete
        ///0
        ///</summary> 
        public System.Boolean? IsDeleted { get { return __IsDeleted; } set { __IsDeleted = value; } }
        private int? __Bytes;
        [DataMember]
        ///<summary>
        ///Bytes int
        ///NN: secInvPaymentFile_Bytes
        ///Bytes 
        ///0
        ///</summary> 
        public System.Int32? Bytes { get { return __Bytes; } set { __Bytes = value; } }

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
