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
Tabella:          secBizPropertyDescriptions
*/
    /// <summary>
    /// secBizPropertyDescription
    /// </summary>
    [JsonObject(IsReference = true)]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [System.Serializable]
    [Table(name: "secBizPropertyDescriptions", Schema = "dbo")]
    [EntityInfoAttribute(PropertyKeyName = "GuidBizPropertyDescription", PropertyDefaultText = "Name", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    public class secBizPropertyDescription : ITrackable, IMyEntity
    {
        /// <summary>
        /// String name for this entity type. EntitySetName below is the plural set name, which here
        /// matches the table name.
        /// </summary>
        public static readonly string EntityName = "secBizPropertyDescription";
        public static readonly string EntitySetName = "secBizPropertyDescriptions";

        #region "Properties"
#pragma warning disable 0109 //il warning e' : remove the unnecessary 'new' keyword
        public new struct PropertyNames
        {
            public static readonly string GuidBizPropertyDescription = "GuidBizPropertyDescription";
            public static readonly string GuidBizObjProperty = "GuidBizObjProperty";
            public static readonly string UICulture = "UICulture";
            public static readonly string Name = "Name";
            public static readonly string ShortDescription = "ShortDescription";
            public static readonly string ShortWarning = "ShortWarning";
            public static readonly string LongDescription = "LongDescription";
            public static readonly string GuidBusinessObject = "GuidBusinessObject";
            public static readonly string OwnerComptany = "OwnerComptany";
            public static readonly string ResourceKey = "ResourceKey";
            public static readonly string PluralName = "PluralName";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string Bytes = "Bytes";
            public static readonly string PlaceHolder = "PlaceHolder";
            public static readonly string secBizObjProperty = "secBizObjProperty";
            public static readonly string secBusinessObject = "secBusinessObject";
            public static readonly string secCompany = "secCompany";
        }
#pragma warning restore 0109

        #endregion
        #region "Constructors"
        public secBizPropertyDescription(

                    Guid? guidBizPropertyDescription,
                    string name
         ) : this()
        {
            // Key and name are set together only when a key is given. With a null key both
            // arguments are ignored, leaving the default Guid and a null Name.
            if (guidBizPropertyDescription != null)
            {
                this.GuidBizPropertyDescription = guidBizPropertyDescription.Value;
                this.Name = name;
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
            // The key string is the Guid in its default form: 32 hex digits in 8-4-4-4-12 groups,
            // 36 characters. The trailing Append("") adds nothing.
            get
            {
                System.Text.StringBuilder chiave = new System.Text.StringBuilder();
                chiave.Append(GuidBizPropertyDescription.ToString()).Append("");
                return chiave.ToString();
            }
            // Inverse of the getter. Guid.Parse throws ArgumentNullException on null and
            // FormatException on text that is not a Guid.
            set
            {
                GuidBizPropertyDescription = Guid.Parse(value);
            }
        }



        /// <summary>
        /// Seconds since the Unix epoch as a Double, with fractions kept. A value one and a half
        /// days after the epoch gives 129600. DateTime subtraction ignores Kind, so a local time is
        /// measured as if it were UTC. Null when UpdatedDate is null.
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
        /// Same conversion as _UpdatedDateTS, applied to CreatedDate. Null when CreatedDate is
        /// null.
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
        /// Never returns null. A missing Name, the PropertyDefaultText property, gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            if (this.Name != null) return this.Name.ToString();
            else return string.Empty;
        }


        #region "Costruttori"
        /// <summary>
        /// Starts with an empty list so changed property names can be added without a null check.
        /// </summary>
        public secBizPropertyDescription()
        {
            ModifiedProperties = new List<string>();
        }

        #endregion
        /// <summary>
        /// Assigning a related object copies its key into GuidBizObjProperty, and null keeps the
        /// key. The backing field is written directly so the key setter's own sync does not run and
        /// replace this object with a stub.
        /// </summary>
        [DataMember]
        public virtual secBizObjProperty secBizObjProperty { get { return __secBizObjProperty; } set { __secBizObjProperty = value; if (value != null) { __GuidBizObjProperty = value.GuidBizObjProperty; } } }
        private secBizObjProperty __secBizObjProperty;
        /// <summary>
        /// Same sync for secBusinessObject: its key goes into GuidBusinessObject, and null keeps
        /// it.
        /// </summary>
        [DataMember]
        public virtual secBusinessObject secBusinessObject { get { return __secBusinessObject; } set { __secBusinessObject = value; if (value != null) { __GuidBusinessObject = value.GuidBusinessObject; } } }
        private secBusinessObject __secBusinessObject;
        /// <summary>
        /// Same sync for secCompany, but its GuidCompany goes into OwnerComptany, a field with a
        /// different name.
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany { get { return __secCompany; } set { __secCompany = value; if (value != null) { __OwnerComptany = value.GuidCompany; } } }
        private secCompany __secCompany;
        private Guid __GuidBizPropertyDescription;
        [DataMember]
        ///<summary>
        ///PK GuidBizPropertyDescription Guid
        ///NN, WK: secBizPropertyDescriptions_PK, secBizPropertyDescriptions_UniqueConstraint
        ///Chiave primaria di tabella
        ///</summary> 
        public System.Guid GuidBizPropertyDescription { get { return __GuidBizPropertyDescription; } set { __GuidBizPropertyDescription = value; } }
        private Guid? __GuidBizObjProperty;
        [DataMember]
        ///<summary>
        ///FK GuidBizObjProperty Guid
        /// REFERENCES: secBizObjProperty.id_chk_PropChiave
        ///NN: secBizPropertyDescriptions_secBizObjProperty
        ///Chiave Pripria di priprietà
        ///</summary> 
        public System.Guid? GuidBizObjProperty
        {
            get
            { return __GuidBizObjProperty; }
            set
            {
                // Keeps the navigation in step with the key. Null drops the related object. A
                // different key replaces a loaded object with a new stub that holds only that key.
                // The same key keeps the loaded object. If no object is loaded, none is created.
                __GuidBizObjProperty = value; if (value == null) { __secBizObjProperty = null; } else if (__secBizObjProperty != null && (__secBizObjProperty.GuidBizObjProperty != value.Value)) { __secBizObjProperty = new secBizObjProperty() { GuidBizObjProperty = value.Value }; }
            }
        }
        private string __UICulture;
        [DataMember]
        ///<summary>
        ///PK UICulture nvarchar(50)
        ///NN: secBizPropertyDescriptions_UICulture
        ///Lingua di presentazione
        /// Common: 0..50: Descrizione in lingua contenuta in BizPropertyDescriptionText
        /// nvarchar(50)
        ///</summary> 
        public string UICulture { get { return __UICulture; } set { __UICulture = value; } }
        private string __Name;
        [DataMember]
        ///<summary>
        ///Name nvarchar(64)
        ///Nome dellla Proprietà
        ///Nome cella proprietà
        /// Common: 0..64: Descrizione in lingua contenuta in BizPropertyDescriptionText
        /// nvarchar(64)
        ///</summary> 
        public string Name { get { return __Name; } set { __Name = value; } }
        private string __ShortDescription;
        [DataMember]
        ///<summary>
        ///ShortDescription nvarchar(80)
        ///Corta descrizioen  Proprietà 
        ///Descrizione in tempo reale
        /// Common: 0..80: Descrizione in lingua contenuta in BizPropertyDescriptionText
        /// nvarchar(80)
        ///</summary> 
        public string ShortDescription { get { return __ShortDescription; } set { __ShortDescription = value; } }
        private string __ShortWarning;
        [DataMember]
        ///<summary>
        ///ShortWarning nvarchar(80)
        ///Corta descrizioen  di warning
        ///Descrizione di warning in tempo reale
        /// Common: 0..140: Descrizione in lingua contenuta in BizPropertyDescriptionText
        /// nvarchar(140)
        ///</summary> 
        public string ShortWarning { get { return __ShortWarning; } set { __ShortWarning = value; } }
        private string __LongDescription;
        [DataMember]
        ///<summary>
        ///LongDescription nvarchar(250)
        ///Lunga descrizioen  Proprietà 
        ///Extras: l=4
        /// Common: 0..250: Descrizione in lingua contenuta in BizPropertyDescriptionText
        /// nvarchar(250)
        ///</summary> 
        public string LongDescription { get { return __LongDescription; } set { __LongDescription = value; } }
        private Guid? __GuidBusinessObject;
        [DataMember]
        ///<summary>
        ///FK GuidBusinessObject GuidBusinessObject
        /// REFERENCES: secBusinessObject.GuidBusinessObject
        /// Guid
        ///NN: secBizPropertyDescriptions_secBusinessObject
        ///FK Business Object associato alla BizPropertyDescription
        ///
        ///</summary> 
        public System.Guid? GuidBusinessObject
        {
            get
            { return __GuidBusinessObject; }
            set
            {
                // Same rule as GuidBizObjProperty, applied to secBusinessObject.
                __GuidBusinessObject = value; if (value == null) { __secBusinessObject = null; } else if (__secBusinessObject != null && (__secBusinessObject.GuidBusinessObject != value.Value)) { __secBusinessObject = new secBusinessObject() { GuidBusinessObject = value.Value }; }
            }
        }
        private Guid? __OwnerComptany;
        [DataMember]
        ///<summary>
        ///FK OwnerComptany OwnerComptany
        /// REFERENCES: secCompany.id_cod_customer
        /// Guid
        /// NN
        ///FK Società/Cliente 
        ///Cliente proprietario dell’oggetto
        ///Di Default l’Owner Company è SelreTor,
        ///quindi un oggetto reso disponibile da SelreTor
        ///sarà visibile a tutti, se creato da un cliente
        ///sarà visibile soltanto alla società cliente.
        ///È un presupposto necessario per la gestione
        ///della multi-tenant.
        ///</summary> 
        public System.Guid? OwnerComptany
        {
            get
            { return __OwnerComptany; }
            set
            {
                // Same rule, applied to secCompany matched on its GuidCompany.
                __OwnerComptany = value; if (value == null) { __secCompany = null; } else if (__secCompany != null && (__secCompany.GuidCompany != value.Value)) { __secCompany = new secCompany() { GuidCompany = value.Value }; }
            }
        }
        private string __ResourceKey;
        [DataMember]
        ///<summary>
        ///ResourceKey nvarchar(50)
        ///Chiave di risorsa per le traduzioni nell'applicazione
        ///nvarchar(50)
        ///</summary> 
        public string ResourceKey { get { return __ResourceKey; } set { __ResourceKey = value; } }
        private string __PluralName;
        [DataMember]
        ///<summary>
        ///PluralName nvarchar(64)
        ///Nome  della Proprietà al plurale
        ///Nome cella proprietà
        /// Common: 0..64: Descrizione in lingua contenuta in BizPropertyDescriptionText
        /// nvarchar(64)
        ///</summary> 
        public string PluralName { get { return __PluralName; } set { __PluralName = value; } }
        private DateTime? __CreatedDate;
        [DataMember]
        ///<summary>
        ///CreatedDate Datetime
        ///NN: secBizPropertyDescriptions_CreatedDate
        ///Data di creazione 
        ///
        ///</summary> 
        public System.DateTime? CreatedDate { get { return __CreatedDate; } set { __CreatedDate = value; } }
        private DateTime? __UpdatedDate;
        [DataMember]
        ///<summary>
        ///UpdatedDate Datetime
        ///NN: secBizPropertyDescriptions_UpdatedDate
        ///Data di aggiornamento
        ///</summary> 
        public System.DateTime? UpdatedDate { get { return __UpdatedDate; } set { __UpdatedDate = value; } }
        private Guid? __UpdatedBy;
        [DataMember]
        ///<summary>
        ///UpdatedBy UpdatedBy
        /// Guid
        /// NN
        ///Utente Ultimo Aggiornamento 
        ///Riferimento all’utente che ha eseguito l’ultimo aggiornamento del dato
        ///</summary> 
        public System.Guid? UpdatedBy { get { return __UpdatedBy; } set { __UpdatedBy = value; } }
        private int? __Bytes;
        [DataMember]
        ///<summary>
        ///Bytes int
        ///NN: secBizPropertyDescriptions_Bytes
        ///Bytes 
        ///Versioning Optimistic Concurrency
        ///</summary> 
        public System.Int32? Bytes { get { return __Bytes; } set { __Bytes = value; } }
        private string __PlaceHolder;
        [DataMember]
        ///<summary>
        ///PlaceHolder nvarchar(140)
        ///Descrizione in tempo reale
        ///Descrizione di DefaultValue
        /// Common: 0..140: Descrizione in lingua contenuta in BizPropertyDescriptionText
        ///nvarchar(140)
        ///</summary> 
        public string PlaceHolder { get { return __PlaceHolder; } set { __PlaceHolder = value; } }

        /// <summary>
        /// Not mapped to a column, so the tracking state is never stored in the table.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Names of changed properties, not stored. Only the parameterless constructor sets this to
        /// an empty list.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }


    }
}
