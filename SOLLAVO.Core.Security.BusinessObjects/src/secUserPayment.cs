/*
 * Holds one payment record as a mapped, serializable entity identified by a single Guid, which Key
 * returns as text and parses back. Beside the amount and comments, it carries nullable ids for a
 * company, a payment method and a user, each paired with a navigation object, plus creator and
 * updater ids with no object attached. Assigning a non-null navigation object copies its id into
 * the matching field. Assigning an id clears the object when the id is null, and swaps a
 * mismatched loaded object for an id-only stub. A set of money movements hangs off each payment,
 * and both dates are also exposed as epoch seconds.
 */
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

// Automatically Generated Code
namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Payment record for a user. The EntityInfo attribute also names the company and the
    /// CreatedBy/UpdatedBy audit columns. Navigation objects and their nullable Guid foreign keys
    /// are kept in step by the setters.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = nameof(secUserPayment.GuidUserPayment), PropertyDefaultText = nameof(secUserPayment.Comments), CompanyPropertyName = nameof(secUserPayment.GuidCompany), CreatedByPropertyName = nameof(secUserPayment.CreatedBy), UpdatedByPropertyName = nameof(secUserPayment.UpdatedBy), CreatedDatePropertyName = nameof(secUserPayment.CreatedDate), UpdatedDatePropertyName = nameof(secUserPayment.UpdatedDate))]
    [Table("secUserPayments", Schema = "dbo")]
    [DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secUserPayment : ITrackable, IMyEntity
    {
        /// <summary>
        /// Backing fields. The navigation setters write __GuidCompany, __GuidPaymentMethod and
        /// __GuidUser directly, so copying an id from an object does not run the clearing or stub
        /// logic of the matching key property.
        /// </summary>
        private secPaymentMethod __secPaymentMethod;
        private secUser __secUser;
        private secCompany __secCompany;
        private Guid __GuidUserPayment;
        private decimal? __Amount;
        private DateTime? __UpdatedDate;
        private DateTime? __CreatedDate;
        private string __Comments;
        private Guid? __GuidCompany;
        private Guid? __GuidPaymentMethod;
        private Guid? __GuidUser;
        private Guid? __CreatedBy;
        private Guid? __UpdatedBy;
        private int? __Bytes;

        /// <summary>
        /// A null guidUserPayment leaves both GuidUserPayment and Comments unset, while
        /// ModifiedProperties and secMoneyMovements are created because the parameterless
        /// constructor is called.
        /// </summary>
        public secUserPayment(Guid? guidUserPayment, string comments) : this()
        {
            if (guidUserPayment.HasValue)
            {
                this.GuidUserPayment = guidUserPayment.Value;
                this.Comments = comments;
            }
        }

        /// <summary>
        /// Key is the payment id alone, in the hyphenated 36-character Guid form. The setter uses
        /// Guid.Parse, which throws on null or on text not in a Guid format, so Key accepts what
        /// its getter returns.
        /// </summary>
        [NotMapped]
        public string Key { 
            get {
                StringBuilder compositePrimaryKeys = new StringBuilder();
                compositePrimaryKeys.Append(this.GuidUserPayment.ToString());
                
                return compositePrimaryKeys.ToString();
            } 
            set { 
                this.GuidUserPayment = Guid.Parse(value);
            } 
        }				
        /// <summary>
        /// Gives seconds since the Unix epoch as a double: an UpdatedDate two hours past the epoch
        /// gives 7200. The subtraction ignores DateTimeKind, so a local value is read as if it were
        /// UTC.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS { 
            get { 
                if ( this.UpdatedDate.HasValue ) {
                    return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                } else {
                    return null;
                }
            }
        }		
        /// <summary>
        /// Same conversion for CreatedDate, and null when CreatedDate is unset.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS { 
            get { 
                if ( this.CreatedDate.HasValue ) {
                    return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Not mapped, and nothing in this class fills it from CreatedBy. It is null on a new
        /// instance.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Create a string representation of this model
        /// </summary>
        /// <returns>String representation of the model</returns>
        public override string ToString()
        {
            // An empty string stands in for null Comments, so the display text is never null.
            if (this.Comments != null)
                return this.Comments.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// EntityName and EntitySetName give the singular and plural names, and the plural matches
        /// the Table attribute.
        /// </summary>
        public static readonly string EntityName = "secUserPayment";
        public static readonly string EntitySetName = "secUserPayments";
        /// <summary>
        /// One constant per member name, including the money movements collection and the three
        /// navigation properties.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidUserPayment = "GuidUserPayment";
            public static readonly string Amount = "Amount";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string Comments = "Comments";
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string GuidPaymentMethod = "GuidPaymentMethod";
            public static readonly string GuidUser = "GuidUser";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string Bytes = "Bytes";
            public static readonly string secPaymentMethod = "secPaymentMethod";
            public static readonly string secMoneyMovements = "secMoneyMovements";
            public static readonly string secUser = "secUser";
            public static readonly string secCompany = "secCompany";
        }

        /// <summary>
        /// The collection and the change list are created on this path; the
        /// other constructor chains to this one.
        /// </summary>
        public secUserPayment()
        {
            this.ModifiedProperties = new List<string>();
            // As a HashSet, the collection ignores an add of an item it already holds, judged by
            // the element type's equality.
            this.secMoneyMovements = new HashSet<secMoneyMovement>();
        }
		
        #region Navigation Properties
		
        /// <summary>
        /// Not marked [DataMember], so under the DataContract this collection is not part of the
        /// serialized contract, unlike the single references below.
        /// </summary>
        public virtual ICollection<secMoneyMovement> secMoneyMovements { get; set; }
		
        [DataMember]
        public virtual secPaymentMethod secPaymentMethod
        {
            get
            {
                return this.__secPaymentMethod;
            }
            set
            {
                // The key follows the object; assigning null keeps GuidPaymentMethod.
                this.__secPaymentMethod = value;
                if (value != null)
                {
                    this.__GuidPaymentMethod = value.GuidPaymentMethod;
                }
            }
        }

        [DataMember]
        public virtual secUser secUser
        {
            get
            {
                return this.__secUser;
            }
            set
            {
                // A non-null user overwrites GuidUser through the field, so the GuidUser setter's
                // stub logic does not run. Assigning null keeps the id.
                this.__secUser = value;
                if (value != null)
                {
                    this.__GuidUser = value.GuidUser;
                }
            }
        }

        [DataMember]
        public virtual secCompany secCompany
        {
            get
            {
                return this.__secCompany;
            }
            set
            {
                // Same for the company: a non-null object's GuidCompany is copied, and null leaves
                // the id in place.
                this.__secCompany = value;
                if (value != null)
                {
                    this.__GuidCompany = value.GuidCompany;
                }
            }
        }

        #endregion
		
        #region Base Properties - Direct mapping with the database physical entity			
		
        [DataMember]
        public Guid GuidUserPayment
        {
            get
            {
                return this.__GuidUserPayment;
            }
            set
            {
                // No navigation object depends on this id, so the setter stores it with no further
                // checks.
                this.__GuidUserPayment = value;
            }
        }
        [DataMember]
        public decimal? Amount
        {
            get
            {
                return this.__Amount;
            }
            set
            {
                // Nullable decimal with no range check, so zero, negative or null amounts are
                // stored as given.
                this.__Amount = value;
            }
        }
        [DataMember]
        public DateTime? UpdatedDate
        {
            get
            {
                return this.__UpdatedDate;
            }
            set
            {
                this.__UpdatedDate = value;
            }
        }
        [DataMember]
        public DateTime? CreatedDate
        {
            get
            {
                return this.__CreatedDate;
            }
            set
            {
                this.__CreatedDate = value;
            }
        }
        [DataMember]
        public string Comments
        {
            get
            {
                return this.__Comments;
            }
            set
            {
                this.__Comments = value;
            }
        }
        [DataMember]
        public Guid? GuidCompany
        {
            get
            {
                return this.__GuidCompany;
            }
            set
            {
                // Clearing the id clears secCompany. A different id replaces a loaded company with
                // a stub that carries only GuidCompany, and an equal id keeps the loaded object.
                this.__GuidCompany = value;
                if (!value.HasValue)
                {
                    this.__secCompany = null;
                }
                else
                {
                    if (this.__secCompany != null && this.__secCompany.GuidCompany != value.Value)
                    {
                        // The stub is a new secCompany with only GuidCompany set, so other company
                        // data read through secCompany after a change comes from that fresh
                        // instance.
                        this.__secCompany = new secCompany
                        {
                            GuidCompany = value.Value
                        };
                    }
                }
            }
        }
        [DataMember]
        public Guid? GuidPaymentMethod
        {
            get
            {
                return this.__GuidPaymentMethod;
            }
            set
            {
                // Same rule as GuidCompany, applied to secPaymentMethod.
                this.__GuidPaymentMethod = value;
                if (!value.HasValue)
                {
                    this.__secPaymentMethod = null;
                }
                else
                {
                    // Example: with a loaded method of id A, setting A keeps it, and setting B
                    // swaps in a stub holding B. Setting null drops it and leaves
                    // GuidPaymentMethod null.
                    if (this.__secPaymentMethod != null && this.__secPaymentMethod.GuidPaymentMethod != value.Value)
                    {
                        this.__secPaymentMethod = new secPaymentMethod
                        {
                            GuidPaymentMethod = value.Value
                        };
                    }
                }
            }
        }
        [DataMember]
        public Guid? GuidUser
        {
            get
            {
                return this.__GuidUser;
            }
            set
            {
                // Same rule as GuidCompany, applied to secUser.
                this.__GuidUser = value;
                // Unlike the non-nullable GuidUser in secUserConfiguration, this id can be null,
                // and null clears secUser instead of installing a stub.
                if (!value.HasValue)
                {
                    this.__secUser = null;
                }
                else
                {
                    if (this.__secUser != null && this.__secUser.GuidUser != value.Value)
                    {
                        this.__secUser = new secUser
                        {
                            GuidUser = value.Value
                        };
                    }
                }
            }
        }
        /// <summary>
        /// A plain value with no navigation object, so there is nothing to keep in step.
        /// </summary>
        [DataMember]
        public Guid? CreatedBy
        {
            get
            {
                return this.__CreatedBy;
            }
            set
            {
                this.__CreatedBy = value;
            }
        }
        [DataMember]
        public Guid? UpdatedBy
        {
            get
            {
                return this.__UpdatedBy;
            }
            set
            {
                // Like CreatedBy, this is a plain nullable id with no navigation object to update.
                this.__UpdatedBy = value;
            }
        }
        [DataMember]
        public int? Bytes
        {
            get
            {
                return this.__Bytes;
            }
            set
            {
                this.__Bytes = value;
            }
        }
		
        #endregion
		
        #region ITrackable and IMyEntity Implementation
		
        /// <summary>
        /// Not mapped. No constructor sets it, so a new instance holds the enum's default value.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Both constructors leave this as an empty List, because the parameterized one chains to
        /// the parameterless one. The public setter can replace it afterwards.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		
        #endregion ITrackable and IMyEntity Implementation
	}
	
}
