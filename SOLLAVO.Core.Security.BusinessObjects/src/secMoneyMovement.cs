/*
 * Defines two entity classes mapped to the tables secMoneyMovements and secUserCompanies. Each
 * keeps its column values in private backing fields and holds single references to related
 * entities, keeping each foreign-key id and its reference in step. Setting a reference copies the
 * related entity's key into the id field. Setting a nullable id to null clears the reference.
 * Setting an id that differs from the loaded reference replaces it with a new object that carries
 * only that key. Members marked NotMapped add a string key, Unix-epoch timestamps, change-tracking
 * state and extra request data that are never stored as columns.
 */
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    //MoneyMovements
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [SOLLAVO.Core.Common.Entities.Metadata.EntityInfo(PropertyKeyName="GuidMovement", PropertyDefaultText="Comments", RequiredProperties="Amount,Comments,DateMovement",CreatedByPropertyName="CreatedBy",UpdatedByPropertyName="UpdatedBy",CreatedDatePropertyName="CreatedDate",UpdatedDatePropertyName="UpdatedDate")]
    [Serializable]
    [Table("secMoneyMovements", Schema = "dbo")]
    public class secMoneyMovement : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity
    {
        #region Primitive Properties
        /// <summary>
        /// The string form of GuidMovement, in the default Guid format (lowercase hex with
        /// hyphens). The setter uses Guid.Parse, so a null value throws ArgumentNullException and a
        /// malformed string throws FormatException; in both cases GuidMovement keeps its old value.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder keyBuilder = new StringBuilder();
                keyBuilder.Append(GuidMovement.ToString());
                return keyBuilder.ToString();
            }
            set
            {
                GuidMovement = Guid.Parse(value);
            }
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC as a double, with fractional seconds kept. DateTime
        /// subtraction ignores Kind, so a local-time UpdatedDate is treated as if it were UTC.
        /// Example: 1970-01-02 00:00:30 gives 86430.0. Returns null while UpdatedDate is unset.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate.HasValue)
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }
        }

        /// <summary>
        /// Same epoch-seconds conversion as _UpdatedDateTS, applied to CreatedDate. It is null when
        /// CreatedDate is null, and read-only because it has no setter.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate.HasValue)
                    return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }
        }

        /// <summary>
        /// Not mapped to a column, so it is neither loaded nor saved with the row. It stays null
        /// unless a caller sets it.
        /// </summary>
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }        

        /// <summary>
        /// Returns Comments, or an empty string when Comments is null, so the result is never null.
        /// Comments is also the PropertyDefaultText named in EntityInfo.
        /// </summary>
        public override string ToString()
        {
            if (Comments != null)
                return Comments.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Entity and set names as plain strings. The set name is the same text as the table name
        /// in the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secMoneyMovement";
        public static readonly string EntitySetName = "secMoneyMovements";

        /// <summary>
        /// Names of the defined properties of the secMoneyMovement class.
        /// </summary>
        public struct PropertyNames
        {
            /// <summary>
            /// String constants equal to the member names, for use where a property must be named
            /// as text. The list also has entries that are not columns: ChargeOrPayment is
            /// NotMapped, and the last seven name navigation members.
            /// </summary>
            public const string ChargeOrPayment = "ChargeOrPayment";

            public const string Amount = "Amount";
            public const string Comments = "Comments";
            public const string GuidMovement = "GuidMovement";
            public const string DateMovement = "DateMovement";
            public const string UpdatedDate = "UpdatedDate";
            public const string UpdatedBy = "UpdatedBy";
            public const string CreatedBy = "CreatedBy";
            public const string CreatedDate = "CreatedDate";
            public const string GuidUserPayment = "GuidUserPayment";
            public const string GuidCompanyAdd = "GuidCompanyAdd";
            public const string GuidCompanyCharge = "GuidCompanyCharge";
            public const string GuidUserCharge = "GuidUserCharge";
            public const string GuidUserAdd = "GuidUserAdd";
            public const string GuidMoneyMovementType = "GuidMoneyMovementType";
            public const string Bytes = "Bytes";
            public const string secMemberModuleCompCovers = "secMemberModuleCompCovers";
            public const string secMoneyMovementType = "secMoneyMovementType";
            public const string secUserPayment = "secUserPayment";
            public const string secUser = "secUser";
            public const string secUser1 = "secUser1";
            public const string secCompany = "secCompany";
            public const string secCompany1 = "secCompany1";
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the secMoneyMovement class.
        /// </summary>
        public secMoneyMovement()
        {
            // A newly built instance starts with an empty change list and an empty collection, so
            // callers can add to either without a null check. Nothing stops a later setter from
            // assigning null.
            ModifiedProperties = new List<string>();
            secMemberModuleCompCovers = new HashSet<secMemberModuleCompCover>();
        }

        /// <summary>
        /// When guidMovement is null, comments is ignored as well. GuidMovement then stays
        /// Guid.Empty and Comments stays null.
        /// </summary>
        public secMoneyMovement(Guid? guidMovement, string comments) : this()
        {
            if (guidMovement.HasValue)
            {
                GuidMovement = guidMovement.Value;
                Comments = comments;
            }
        }
        #endregion

        #region Navigation Properties

        /// <summary>
        /// A plain auto-property. Unlike the single references below, it has no backing field and
        /// no id synchronisation.
        /// </summary>
        public virtual ICollection<secMemberModuleCompCover> secMemberModuleCompCovers { get; set; }
        
        /// <summary>
        /// Setting the movement type copies its GuidMoneyMovementType into the id field. Setting
        /// null keeps the id. The private field is written directly, so the id setter's own logic
        /// is not run again.
        /// </summary>
        [DataMember]
        public virtual secMoneyMovementType secMoneyMovementType 
        { 
            get
            {
                return __secMoneyMovementType;
            }
            set
            {
                __secMoneyMovementType = value;
                // To unlink both the id and the reference, set GuidMoneyMovementType to null; its
                // setter also clears this reference.
                if(value != null)
                {
                    __GuidMoneyMovementType = value.GuidMoneyMovementType;
                }
            }
        }

        /// <summary>
        /// Setting the payment copies its GuidUserPayment into the id field. Setting null keeps
        /// the id.
        /// </summary>
        [DataMember]
        public virtual secUserPayment secUserPayment 
        { 
            get
            {
                return __secUserPayment;
            }
            set
            {
                __secUserPayment = value;
                if(value != null)
                {
                    __GuidUserPayment = value.GuidUserPayment;
                }
            }
        }

        /// <summary>
        /// secUser is paired with GuidUserCharge, not GuidUserAdd. Its GuidUser is copied into that
        /// id, and null keeps it.
        /// </summary>
        [DataMember]
        public virtual secUser secUser 
        { 
            get
            {
                return __secUser;
            }
            set
            {
                __secUser = value;
                if(value != null)
                {
                    __GuidUserCharge = value.GuidUser;
                }
            }
        }

        /// <summary>
        /// Paired with GuidUserAdd: a non-null user's GuidUser is copied into that id, and
        /// assigning null leaves the id as it was.
        /// </summary>
        [DataMember]
        public virtual secUser secUser1 
        { 
            get
            {
                return __secUser1;
            }
            set
            {
                __secUser1 = value;
                if(value != null)
                {
                    __GuidUserAdd = value.GuidUser;
                }
            }
        }

        /// <summary>
        /// Paired with GuidCompanyAdd: a non-null company's GuidCompany is copied into that id, and
        /// null leaves the id unchanged.
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany 
        { 
            get
            {
                return __secCompany;
            }
            set
            {
                __secCompany = value;
                if(value != null)
                {
                    __GuidCompanyAdd = value.GuidCompany;
                }
            }
        }

        /// <summary>
        /// Paired with GuidCompanyCharge, not GuidCompanyAdd. A non-null company's GuidCompany is
        /// copied there, and null keeps the id.
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany1 
        { 
            get
            {
                return __secCompany1;
            }
            set
            {
                __secCompany1 = value;
                if(value != null)
                {
                    __GuidCompanyCharge = value.GuidCompany;
                }
            }
        }

        /// <summary>
        /// Backing fields for the references. Both the reference setters and the id setters write
        /// them, and they write the other side's field directly rather than its property, so the
        /// two setters never call each other in a loop.
        /// </summary>
        private secMoneyMovementType __secMoneyMovementType;
        private secUserPayment __secUserPayment;
        private secUser __secUser;
        private secUser __secUser1;
        private secCompany __secCompany;
        private secCompany __secCompany1;
        #endregion

        #region Foreign Keys

        /// <summary>
        /// Amount is one of the RequiredProperties listed in EntityInfo, together with Comments and
        /// DateMovement. Being a decimal, it defaults to 0 when it is never set.
        /// </summary>
        private decimal __Amount;
        [DataMember]
        public decimal Amount
        {
            get
            {
                return __Amount;
            }
            set
            {
                __Amount = value;
            }
        }

        private string __Comments;
        [DataMember]
        public string Comments
        {
            get
            {
                return __Comments;
            }
            set
            {
                __Comments = value;
            }
        }

        /// <summary>
        /// Primary key, named PropertyKeyName in EntityInfo. Key reads and writes it as a string.
        /// </summary>
        private Guid __GuidMovement;
        [DataMember]
        public Guid GuidMovement
        {
            get
            {
                return __GuidMovement;
            }
            set
            {
                __GuidMovement = value;
            }
        }

        /// <summary>
        /// Non-nullable, so an instance whose date was never set holds DateTime.MinValue.
        /// </summary>
        private DateTime __DateMovement;
        [DataMember]
        public DateTime DateMovement
        {
            get
            {
                return __DateMovement;
            }
            set
            {
                __DateMovement = value;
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

        private Guid? __UpdatedBy;
        [DataMember]
        public Guid? UpdatedBy
        {
            get
            {
                return __UpdatedBy;
            }
            set
            {
                __UpdatedBy = value;
            }
        }

        private Guid? __CreatedBy;
        [DataMember]
        public Guid? CreatedBy
        {
            get
            {
                return __CreatedBy;
            }
            set
            {
                __CreatedBy = value;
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
        /// The setter keeps the payment reference consistent in three cases. If the loaded payment
        /// has id A, setting B replaces it with a new secUserPayment holding only B, with every
        /// other field at its default. Setting A again keeps the loaded object. Setting null drops
        /// it. If no payment was loaded, no stub is created and the reference stays null.
        /// </summary>
        private Guid? __GuidUserPayment;
        [DataMember]
        public Guid? GuidUserPayment
        {
            get
            {
                return __GuidUserPayment;
            }
            set
            {
                __GuidUserPayment = value;
                // A null id means there is no related payment, so the reference is cleared too.
                if(!value.HasValue){
                    __secUserPayment = null;
                }
                else
                {
                    // The reference is replaced only when one is loaded and its key disagrees.
                    // That keeps a fully loaded object whenever the id matches it.
                    if(__secUserPayment != null && __secUserPayment.GuidUserPayment != value.Value)
                    {
                        __secUserPayment = new secUserPayment {GuidUserPayment = value.Value};
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as GuidUserPayment, applied to secCompany: null clears it, and a differing id
        /// swaps in a stub that carries only GuidCompany.
        /// </summary>
        private Guid? __GuidCompanyAdd;
        [DataMember]
        public Guid? GuidCompanyAdd
        {
            get
            {
                return __GuidCompanyAdd;
            }
            set
            {
                __GuidCompanyAdd = value;
                if(!value.HasValue){
                    __secCompany = null;
                }
                else
                {
                    if(__secCompany != null && __secCompany.GuidCompany != value.Value)
                    {
                        __secCompany = new secCompany {GuidCompany = value.Value};
                    }
                }
            }
        }

        /// <summary>
        /// Same rules, applied to secCompany1. This id is the one secCompany1's setter writes.
        /// </summary>
        private Guid? __GuidCompanyCharge;
        [DataMember]
        public Guid? GuidCompanyCharge
        {
            get
            {
                return __GuidCompanyCharge;
            }
            set
            {
                __GuidCompanyCharge = value;
                if(!value.HasValue){
                    __secCompany1 = null;
                }
                else
                {
                    if(__secCompany1 != null && __secCompany1.GuidCompany != value.Value)
                    {
                        __secCompany1 = new secCompany {GuidCompany = value.Value};
                    }
                }
            }
        }

        /// <summary>
        /// Same rules, applied to secUser, which is the reference paired with this charge id.
        /// </summary>
        private Guid? __GuidUserCharge;
        [DataMember]
        public Guid? GuidUserCharge
        {
            get
            {
                return __GuidUserCharge;
            }
            set
            {
                __GuidUserCharge = value;
                if(!value.HasValue){
                    __secUser = null;
                }
                else
                {
                    if(__secUser != null && __secUser.GuidUser != value.Value)
                    {
                        __secUser = new secUser {GuidUser = value.Value};
                    }
                }
            }
        }

        /// <summary>
        /// Same rules, applied to secUser1. Setting a new id while secUser1 holds a different user
        /// replaces it with a stub that has only GuidUser set.
        /// </summary>
        private Guid? __GuidUserAdd;
        [DataMember]
        public Guid? GuidUserAdd
        {
            get
            {
                return __GuidUserAdd;
            }
            set
            {
                __GuidUserAdd = value;
                if(!value.HasValue){
                    __secUser1 = null;
                }
                else
                {
                    if(__secUser1 != null && __secUser1.GuidUser != value.Value)
                    {
                        __secUser1 = new secUser {GuidUser = value.Value};
                    }
                }
            }
        }

        /// <summary>
        /// Same rules, applied to secMoneyMovementType. Setting null here is the way to clear both
        /// the type id and its reference.
        /// </summary>
        private Guid? __GuidMoneyMovementType;
        [DataMember]
        public Guid? GuidMoneyMovementType
        {
            get
            {
                return __GuidMoneyMovementType;
            }
            set
            {
                __GuidMoneyMovementType = value;
                if(!value.HasValue){
                    __secMoneyMovementType = null;
                }
                else
                {
                    if(__secMoneyMovementType != null && __secMoneyMovementType.GuidMoneyMovementType != value.Value)
                    {
                        __secMoneyMovementType = new secMoneyMovementType {GuidMoneyMovementType = value.Value};
                    }
                }
            }
        }

        /// <summary>
        /// A plain nullable column with no link to any other member.
        /// </summary>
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
        #endregion

        /// <summary>
        /// NotMapped but a DataMember, so it travels in the data contract but is never read from or
        /// written to the table.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string ChargeOrPayment { get; set; }
        /// <summary>
        /// Neither mapped nor a DataMember, so it is not stored and DataContractSerializer does not
        /// write it. It is held only on the in-memory instance.
        /// </summary>
        [NotMapped]
        public SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }
        /// <summary>
        /// Names of changed properties. The constructor sets it to an empty list, and no setter in
        /// this class adds to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
    }
    //UserCompanies
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [SOLLAVO.Core.Common.Entities.Metadata.EntityInfo(PropertyKeyName = "GuidUserCompany", PropertyDefaultText = "TotalItems", RequiredProperties = "GuidCompany,secCompany", CompanyPropertyName = "GuidCompany", CreatedByPropertyName = "CreatedBy",CreatedDatePropertyName="CreatedDate",UpdatedDatePropertyName="UpdatedDate",DeletedPropertyName="IsDeleted")]
    [Serializable]
    [Table("secUserCompanies", Schema = "dbo")]
    public class secUserCompany : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity
    {
        #region Primitive Properties
        /// <summary>
        /// The string form of GuidUserCompany. The setter parses with Guid.Parse, so null or
        /// malformed text throws and the key is left unchanged.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder keyBuilder = new StringBuilder();
                keyBuilder.Append(GuidUserCompany.ToString());
                return keyBuilder.ToString();
            }
            set
            {
                GuidUserCompany = Guid.Parse(value);
            }
        }

        /// <summary>
        /// Epoch seconds for UpdatedDate, using the same conversion as secMoneyMovement. The value
        /// is null when the date is null, and Kind is ignored.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate.HasValue)
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }
        }

        /// <summary>
        /// Epoch seconds for CreatedDate. Example: 1970-01-01 00:01:00 gives 60.0, and a null date
        /// gives null.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate.HasValue)
                    return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }
        }

        /// <summary>
        /// Not mapped, so it is never filled from the table. It stays null unless set by a caller.
        /// </summary>
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// NotMapped but a DataMember, so it is carried in the data contract and not stored as a
        /// column.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string UserOwner { get; set; }


        /// <summary>
        /// The test flags are neither mapped nor DataMembers. They are not columns, and
        /// DataContractSerializer does not write them.
        /// </summary>
        [NotMapped]
        public bool? IsForTest { get; set; }
        [NotMapped]
        public string ForTestPattern { get; set; }
        [NotMapped]
        public int? ForTestNumber { get; set; }


        /// <summary>
        /// UserGuidFile, Email and CompanyGuidFile are DataMembers without columns. They exist only
        /// in the contract and in memory.
        /// </summary>
        [NotMapped]
        [DataMember]
        public Guid? UserGuidFile { get; set; }
        [NotMapped]
        [DataMember]
        public string Email { get; set; }

        [NotMapped]
        [DataMember]
        public Guid? CompanyGuidFile { get; set; }

        /// <summary>
        /// Neither mapped nor DataMembers, so DataContractSerializer omits them and none of them is
        /// saved with this row.
        /// </summary>
        [NotMapped]
        public bool? SetInitialData { get; set; }
        [NotMapped]
        public string FirstName { get; set; }
        [NotMapped]
        public string LastName { get; set; }
        /// <summary>
        /// Held only on the in-memory instance. It is NotMapped, so it is never written to this
        /// table, and it is not a DataMember.
        /// </summary>
        [NotMapped]
        public string Password { get; set; }
        [NotMapped]
        public string AppNameKey { get; set; }

        /// <summary>
        /// Shows TotalItems as text, for example 5 gives "5", and an empty string when it is null.
        /// TotalItems is also the PropertyDefaultText in EntityInfo.
        /// </summary>
        public override string ToString()
        {
            if (TotalItems.HasValue)
                return TotalItems.ToString();
            else
                return string.Empty;
        }

        public static readonly string EntityName = "secUserCompany";
        public static readonly string EntitySetName = "secUserCompanies";

        /// <summary>
        /// Names of the defined properties of the secUserCompany class.
        /// </summary>
        public struct PropertyNames
        {
            /// <summary>
            /// These are static readonly fields, not const as in secMoneyMovement, so they cannot
            /// be used as switch case labels or attribute arguments. The list includes NotMapped
            /// names such as Password and AppNameKey.
            /// </summary>
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string GuidUser = "GuidUser";
            public static readonly string GuidUserCompany = "GuidUserCompany";
            public static readonly string CompanyAccepted = "CompanyAccepted";
            public static readonly string Useraccepted = "Useraccepted";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string CompanyUser = "CompanyUser";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string Disabled = "Disabled";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string GuidRole = "GuidRole";
            public static readonly string LastSelectedDate = "LastSelectedDate";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string ENewsLetterSync = "ENewsLetterSync";
            public static readonly string TotalItems = "TotalItems";
            public static readonly string UpdatedDateTotalItems = "UpdatedDateTotalItems";
            public static readonly string Bytes = "Bytes";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string NewNotifications = "NewNotifications";
            public static readonly string TotalNotifications = "TotalNotifications";
            public static readonly string secModule = "secModule";
            public static readonly string secUser = "secUser";
            public static readonly string secCompany = "secCompany";
            public static readonly string secChatGroups = "secChatGroups";
            public static readonly string secRole = "secRole";
            public static readonly string UserOwner = "UserOwner";
            public static readonly string IsForTest = "IsForTest";
            public static readonly string ForTestPattern = "ForTestPattern";
            public static readonly string ForTestNumber = "ForTestNumber";
            public static readonly string UserGuidFile = "UserGuidFile";
            public static readonly string Email = "Email";
            public static readonly string CompanyGuidFile = "CompanyGuidFile";
            public static readonly string SetInitialData = "SetInitialData";
            public static readonly string FirstName = "FirstName";
            public static readonly string LastName = "LastName";
            public static readonly string Password = "Password";
            public static readonly string AppNameKey = "AppNameKey";
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the secUserCompany class.
        /// </summary>
        public secUserCompany()
        {
            // Both lists start empty on a newly built instance, so callers can add without a null
            // check.
            ModifiedProperties = new List<string>();
            secChatGroups = new HashSet<secChatGroup>();
        }

        /// <summary>
        /// totalItems is applied only when guidUserCompany has a value. Otherwise both stay at
        /// their defaults, Guid.Empty and null.
        /// </summary>
        public secUserCompany(Guid? guidUserCompany, int totalItems) : this()
        {
            if (guidUserCompany.HasValue)
            {
                GuidUserCompany = guidUserCompany.Value;
                TotalItems = totalItems;
            }
        }
        #endregion

        #region Navigation Properties

        /// <summary>
        /// A plain auto-property with no key synchronisation.
        /// </summary>
        public virtual ICollection<secChatGroup> secChatGroups { get; set; }
        
        /// <summary>
        /// Setting the module copies its GuidModule into the id field. Setting null keeps the id.
        /// </summary>
        [DataMember]
        public virtual secModule secModule 
        { 
            get
            {
                return __secModule;
            }
            set
            {
                __secModule = value;
                if(value != null)
                {
                    __GuidModule = value.GuidModule;
                }
            }
        }

        /// <summary>
        /// Setting the user copies its GuidUser into the id field. Setting null keeps the id.
        /// </summary>
        [DataMember]
        public virtual secUser secUser 
        { 
            get
            {
                return __secUser;
            }
            set
            {
                __secUser = value;
                if(value != null)
                {
                    __GuidUser = value.GuidUser;
                }
            }
        }

        /// <summary>
        /// Clearing the company keeps GuidCompany.
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany 
        { 
            get
            {
                return __secCompany;
            }
            set
            {
                // GuidCompany is non-nullable, so its setter has no branch that clears this
                // reference. Once set, a company object is only ever replaced, never dropped,
                // through the id.
                __secCompany = value;
                if(value != null)
                {
                    __GuidCompany = value.GuidCompany;
                }
            }
        }

        /// <summary>
        /// Setting the role copies its GuidRole into the id field. Setting null keeps the id.
        /// </summary>
        [DataMember]
        public virtual secRole secRole 
        { 
            get
            {
                return __secRole;
            }
            set
            {
                __secRole = value;
                if(value != null)
                {
                    __GuidRole = value.GuidRole;
                }
            }
        }

        private secModule __secModule;
        private secUser __secUser;
        private secCompany __secCompany;
        private secRole __secRole;
        #endregion

        #region Foreign Keys

        /// <summary>
        /// Required together with secCompany, and named as CompanyPropertyName in EntityInfo. It
        /// cannot be null, so the setter only checks for a key mismatch.
        /// </summary>
        private Guid __GuidCompany;
        [DataMember]
        public Guid GuidCompany
        {
            get
            {
                return __GuidCompany;
            }
            set
            {
                __GuidCompany = value;
                // Example: if the loaded company has key A and the value is B, the reference
                // becomes a new secCompany holding only B. If the value is A, or no company is
                // loaded, the reference is left unchanged.
                if(__secCompany != null && __secCompany.GuidCompany != value)
                {
                    __secCompany = new secCompany {GuidCompany = value};
                }
            }
        }

        /// <summary>
        /// A null id clears secUser. A differing id replaces a loaded user with a stub that has
        /// only GuidUser set. A matching id keeps the loaded object.
        /// </summary>
        private Guid? __GuidUser;
        [DataMember]
        public Guid? GuidUser
        {
            get
            {
                return __GuidUser;
            }
            set
            {
                __GuidUser = value;
                if(!value.HasValue){
                    __secUser = null;
                }
                else
                {
                    if(__secUser != null && __secUser.GuidUser != value.Value)
                    {
                        __secUser = new secUser {GuidUser = value.Value};
                    }
                }
            }
        }

        /// <summary>
        /// Primary key named in EntityInfo and used by Key. It has no reference to keep in step.
        /// </summary>
        private Guid __GuidUserCompany;
        [DataMember]
        public Guid GuidUserCompany
        {
            get
            {
                return __GuidUserCompany;
            }
            set
            {
                __GuidUserCompany = value;
            }
        }

        private bool? __CompanyAccepted;
        [DataMember]
        public bool? CompanyAccepted
        {
            get
            {
                return __CompanyAccepted;
            }
            set
            {
                __CompanyAccepted = value;
            }
        }

        private bool? __Useraccepted;
        [DataMember]
        public bool? Useraccepted
        {
            get
            {
                return __Useraccepted;
            }
            set
            {
                __Useraccepted = value;
            }
        }

        private Guid? __CreatedBy;
        [DataMember]
        public Guid? CreatedBy
        {
            get
            {
                return __CreatedBy;
            }
            set
            {
                __CreatedBy = value;
            }
        }

        private Guid? __CompanyUser;
        [DataMember]
        public Guid? CompanyUser
        {
            get
            {
                return __CompanyUser;
            }
            set
            {
                __CompanyUser = value;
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

        private bool? __Disabled;
        [DataMember]
        public bool? Disabled
        {
            get
            {
                return __Disabled;
            }
            set
            {
                __Disabled = value;
            }
        }

        /// <summary>
        /// Named as DeletedPropertyName in EntityInfo. It is nullable, so a row may hold neither
        /// true nor false.
        /// </summary>
        private bool? __IsDeleted;
        [DataMember]
        public bool? IsDeleted
        {
            get
            {
                return __IsDeleted;
            }
            set
            {
                __IsDeleted = value;
            }
        }

        /// <summary>
        /// Same rules as GuidUser, applied to secRole: null clears it, and a differing id swaps in
        /// a stub with only GuidRole set.
        /// </summary>
        private Guid? __GuidRole;
        [DataMember]
        public Guid? GuidRole
        {
            get
            {
                return __GuidRole;
            }
            set
            {
                __GuidRole = value;
                if(!value.HasValue){
                    __secRole = null;
                }
                else
                {
                    if(__secRole != null && __secRole.GuidRole != value.Value)
                    {
                        __secRole = new secRole {GuidRole = value.Value};
                    }
                }
            }
        }

        private DateTime? __LastSelectedDate;
        [DataMember]
        public DateTime? LastSelectedDate
        {
            get
            {
                return __LastSelectedDate;
            }
            set
            {
                __LastSelectedDate = value;
            }
        }

        /// <summary>
        /// Same rules, applied to secModule. A loaded module is kept only while its GuidModule
        /// equals the new value.
        /// </summary>
        private Guid? __GuidModule;
        [DataMember]
        public Guid? GuidModule
        {
            get
            {
                return __GuidModule;
            }
            set
            {
                __GuidModule = value;
                if(!value.HasValue){
                    __secModule = null;
                }
                else
                {
                    if(__secModule != null && __secModule.GuidModule != value.Value)
                    {
                        __secModule = new secModule {GuidModule = value.Value};
                    }
                }
            }
        }

        private bool? __ENewsLetterSync;
        [DataMember]
        public bool? ENewsLetterSync
        {
            get
            {
                return __ENewsLetterSync;
            }
            set
            {
                __ENewsLetterSync = value;
            }
        }

        /// <summary>
        /// Also the default display text through ToString.
        /// </summary>
        private int? __TotalItems;
        [DataMember]
        public int? TotalItems
        {
            get
            {
                return __TotalItems;
            }
            set
            {
                __TotalItems = value;
            }
        }

        /// <summary>
        /// Setting TotalItems does not change this date. Any caller that updates the count must set
        /// this field separately.
        /// </summary>
        private DateTime? __UpdatedDateTotalItems;
        [DataMember]
        public DateTime? UpdatedDateTotalItems
        {
            get
            {
                return __UpdatedDateTotalItems;
            }
            set
            {
                __UpdatedDateTotalItems = value;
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

        private int? __NewNotifications;
        [DataMember]
        public int? NewNotifications
        {
            get
            {
                return __NewNotifications;
            }
            set
            {
                __NewNotifications = value;
            }
        }

        private int? __TotalNotifications;
        [DataMember]
        public int? TotalNotifications
        {
            get
            {
                return __TotalNotifications;
            }
            set
            {
                __TotalNotifications = value;
            }
        }
        #endregion

        /// <summary>
        /// Neither mapped nor a DataMember, so it lives only on the in-memory instance.
        /// </summary>
        [NotMapped]
        public SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
    }
}
