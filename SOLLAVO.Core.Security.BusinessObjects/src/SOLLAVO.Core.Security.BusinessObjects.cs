/*
 * Defines three persisted record types: a process-queue entry, a business partner and a coupon.
 * Each is mapped by attributes to a table in the dbo schema and keeps its values in private
 * backing fields behind public properties. Each also exposes its key as a string through Key and
 * its audit dates as Unix seconds. secBizPartner and secCoupon hold foreign-key ids beside
 * navigation objects: assigning a navigation copies its id into the key field, and assigning the
 * id clears or replaces a loaded navigation that no longer matches. A coupon points to one
 * partner, and a partner holds a set of coupons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;
using console = System.Diagnostics.Debug;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common;
using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// EntityInfo names, as strings, the key, display-text, required, company, audit and
    /// soft-delete properties of this class, and each string matches a property declared below, so
    /// renaming a property means changing the string here too. Table maps the class to
    /// dbo.secProcessQueue, and DynamicLinqType lets System.Linq.Dynamic.Core expressions refer to
    /// the type. IsReference on both serializer attributes writes a shared object once and refers
    /// to it afterwards.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidsecProcessQueue"
															, PropertyDefaultText = "Description"
															, RequiredProperties = "StartDateTime,Finished"
															, CompanyPropertyName = "GuidCompany"
															, CreatedByPropertyName = "CreatedBy"
															, UpdatedByPropertyName = "UpdatedBy"
															, CreatedDatePropertyName = "CreatedDate"
															, UpdatedDatePropertyName = "UpdatedDate"
															, DeletedPropertyName = "IsDeleted")]
	  [Table("secProcessQueue", Schema="dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secProcessQueue : ITrackable, IMyEntity
    {

        /// <summary>
        /// Backing fields for the properties below. The setters store values without checks, so the
        /// non-nullable StartDateTime and Finished hold DateTime.MinValue and false until assigned,
        /// even though EntityInfo lists them as required.
        /// </summary>
        private Guid __GuidsecProcessQueue;
        private Nullable<Guid> __CreatedBy;
        private Nullable<Guid> __UpdatedBy;
        private Nullable<System.DateTime> __CreatedDate;
        private Nullable<System.DateTime> __UpdatedDate;
        private Nullable<Guid> __GuidCompany;
        private Nullable<bool> __IsDeleted;
        private System.DateTime __StartDateTime;
        private Nullable<System.DateTime> __EndDateTime;
        private string __Description;
        private string __IdProcess;
        private Nullable<int> __PercentCompleted;
        private string __Title;
        private bool __Finished;
        private string __TypeResult;
        private string __ExtraValues;
        private Nullable<bool> __FinishedUI;
        private Nullable<int> __Bytes;

		/// <summary>
		/// Create a new secProcessQueue object.
		/// </summary>
		/// <param name="guidsecProcessQueue">Initial value of GuidsecProcessQueue.</param>
		/// <param name="description">Initial value of Description.</param>
        public secProcessQueue(Nullable<Guid> guidsecProcessQueue, string description) : this()
        {
            // Without an id the description is dropped as well, leaving only the defaults from the
            // parameterless constructor, which this() has already run, so ModifiedProperties is
            // not null either way.
            if (guidsecProcessQueue.HasValue)
            {
                this.GuidsecProcessQueue = guidsecProcessQueue.Value;
                this.Description = description;
            }
        }

        /// <summary>
        /// NotMapped keeps this and the other computed or helper properties out of the table
        /// mapping, so they have no column.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                // With a single Guid appended, the result equals GuidsecProcessQueue.ToString(),
                // the hyphenated 36-character form.
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidsecProcessQueue.ToString());
                return sb.ToString();
            }
            set
            {
                // Guid.Parse throws ArgumentNullException on null and FormatException on text that
                // is not a Guid, and the key is then left unchanged. Text produced by the getter
                // parses back to the same value.
                GuidsecProcessQueue = Guid.Parse(value);
            }
        }
        [NotMapped]
        public Double? _UpdatedDateTS
        {
            get
            {
                // The result is seconds since the Unix epoch, with fractions kept. For example, an
                // UpdatedDate of 1970-01-02 12:00 gives 86400 + 43200 = 129600. DateTime
                // subtraction ignores Kind, so a local or unspecified value is measured as if it
                // were UTC.
                if (this.UpdatedDate.HasValue)
                {
                    return (this.UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                // A missing date yields null rather than zero, so a caller can tell an unset date
                // apart from the epoch itself.
                return null;
            }
        }
        [NotMapped]
        public Double? _CreatedDateTS
        {
            get
            {
                // Same computation as _UpdatedDateTS, applied to CreatedDate, so a CreatedDate of
                // 1970-01-01 00:01 gives 60.
                if (this.CreatedDate.HasValue)
                {
                    return (this.CreatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                return null;
            }
        }
        /// <summary>
        /// Nothing in this class fills this property; it stays null until a caller assigns it.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser  { get; set; } 


       
        public override string ToString()
        {
            // Returns the description, or an empty string when it is null, so code that displays
            // the record never receives null.
            if (Description != null)
                return Description.ToString();
            return string.Empty;
        }


        /// <summary>
        /// Runs for object initializers and also, through this(), before the two-argument
        /// constructor sets anything.
        /// </summary>
        public secProcessQueue()
        { 
			
            // ModifiedProperties starts as an empty list, so code that records changed property
            // names can add to it without a null check.
            ModifiedProperties = new List<string>();
        }

        [DataMember]
        public Guid GuidsecProcessQueue
        {
            get
            {
                return __GuidsecProcessQueue;
            }
            set
            {
                __GuidsecProcessQueue = value;
            }
        }
        [DataMember]
        public Nullable<Guid> CreatedBy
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
        [DataMember]
        public Nullable<Guid> UpdatedBy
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
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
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
        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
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
        [DataMember]
        public Nullable<Guid> GuidCompany
        {
            get
            {
                return __GuidCompany;
            }
            set
            {
                __GuidCompany = value;
            }
        }
        [DataMember]
        public Nullable<bool> IsDeleted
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
        [DataMember]
        public System.DateTime StartDateTime
        {
            get
            {
                return __StartDateTime;
            }
            set
            {
                __StartDateTime = value;
            }
        }
        [DataMember]
        public Nullable<System.DateTime> EndDateTime
        {
            get
            {
                return __EndDateTime;
            }
            set
            {
                __EndDateTime = value;
            }
        }
        [DataMember]
        public string Description
        {
            get
            {
                return __Description;
            }
            set
            {
                __Description = value;
            }
        }
        [DataMember]
        public string IdProcess
        {
            get
            {
                return __IdProcess;
            }
            set
            {
                __IdProcess = value;
            }
        }
        /// <summary>
        /// Stored as given; nothing here keeps the value within 0 to 100 or ties it to Finished.
        /// </summary>
        [DataMember]
        public Nullable<int> PercentCompleted
        {
            get
            {
                return __PercentCompleted;
            }
            set
            {
                __PercentCompleted = value;
            }
        }
        [DataMember]
        public string Title
        {
            get
            {
                return __Title;
            }
            set
            {
                __Title = value;
            }
        }
        [DataMember]
        public bool Finished
        {
            get
            {
                return __Finished;
            }
            set
            {
                __Finished = value;
            }
        }
        [DataMember]
        public string TypeResult
        {
            get
            {
                return __TypeResult;
            }
            set
            {
                __TypeResult = value;
            }
        }
        [DataMember]
        public string ExtraValues
        {
            get
            {
                return __ExtraValues;
            }
            set
            {
                __ExtraValues = value;
            }
        }
        [DataMember]
        public Nullable<bool> FinishedUI
        {
            get
            {
                return __FinishedUI;
            }
            set
            {
                __FinishedUI = value;
            }
        }
        [DataMember]
        public Nullable<int> Bytes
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

		/// <summary>
		/// TrackingState and ModifiedProperties implement ITrackable and are NotMapped, so they are
		/// held on the object but never written to table columns.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }

        /// <summary>
        /// EntityName, PropertyNames and EntitySetName supply the entity and property names as
        /// values, so other code can use them instead of string literals. Each value equals the
        /// member it is named after, so a property rename has to be repeated here.
        /// </summary>
        public static readonly string EntityName = "secProcessQueue";
        /// <summary>
        /// A struct holding only static strings, used purely as a group of name constants.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidsecProcessQueue = "GuidsecProcessQueue";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string StartDateTime = "StartDateTime";
            public static readonly string EndDateTime = "EndDateTime";
            public static readonly string Description = "Description";
            public static readonly string IdProcess = "IdProcess";
            public static readonly string PercentCompleted = "PercentCompleted";
            public static readonly string Title = "Title";
            public static readonly string Finished = "Finished";
            public static readonly string TypeResult = "TypeResult";
            public static readonly string ExtraValues = "ExtraValues";
            public static readonly string FinishedUI = "FinishedUI";
            public static readonly string Bytes = "Bytes";
        }
		public static readonly string EntitySetName = "secProcessQueues";
    }

    /// <summary>
    /// Unlike secProcessQueue, EntityInfo here lists no required or company property, and the
    /// display text is Bytes, which ToString also returns.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidBizPartner"
															, PropertyDefaultText = "Bytes"
															, CreatedByPropertyName = "CreatedBy"
															, UpdatedByPropertyName = "UpdatedBy"
															, CreatedDatePropertyName = "CreatedDate"
															, UpdatedDatePropertyName = "UpdatedDate"
															, DeletedPropertyName = "IsDeleted")]
	  [Table("secBizPartner", Schema="dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secBizPartner : ITrackable, IMyEntity
    {

        /// <summary>
        /// __secUser and __GuidUser describe the same link and are kept in step by the secUser and
        /// GuidUser setters. Writing either field directly skips that step.
        /// </summary>
        private secUser __secUser;
        private Guid __GuidBizPartner;
        private Nullable<Guid> __CreatedBy;
        private Nullable<Guid> __UpdatedBy;
        private Nullable<System.DateTime> __CreatedDate;
        private Nullable<System.DateTime> __UpdatedDate;
        private Nullable<bool> __IsDeleted;
        private Nullable<Guid> __GuidUser;
        private Nullable<bool> __Authorized;
        private Nullable<int> __Bytes;

		/// <summary>
		/// Create a new secBizPartner object.
		/// </summary>
		/// <param name="guidBizPartner">Initial value of GuidBizPartner.</param>
		/// <param name="bytes">Initial value of Bytes.</param>
        public secBizPartner(Nullable<Guid> guidBizPartner, int bytes) : this()
        {
            // bytes is stored only when an id is given; otherwise Bytes stays null.
            if (guidBizPartner.HasValue)
            {
                this.GuidBizPartner = guidBizPartner.Value;
                this.Bytes = bytes;
            }
        }

        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidBizPartner.ToString());
                return sb.ToString();
            }
            set
            {
                GuidBizPartner = Guid.Parse(value);
            }
        }
        [NotMapped]
        public Double? _UpdatedDateTS
        {
            get
            {
                if (this.UpdatedDate.HasValue)
                {
                    return (this.UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                return null;
            }
        }
        [NotMapped]
        public Double? _CreatedDateTS
        {
            get
            {
                if (this.CreatedDate.HasValue)
                {
                    return (this.CreatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                return null;
            }
        }
        [NotMapped]
        public UserInfo CreatedByUser  { get; set; } 


       
        public override string ToString()
        {
            // Bytes is a nullable int, so the check skips an unset value; a Bytes of 512 yields
            // "512".
            if (Bytes != null)
                return Bytes.ToString();
            return string.Empty;
        }


        public secBizPartner()
        { 
			            // secCoupons starts as an empty HashSet, so a coupon can be added before
			            // anything loads the collection. secCoupon does not override Equals, so
			            // the set rejects only the same instance twice, not two objects with equal
			            // GuidCoupon.
			            secCoupons = new HashSet<secCoupon>();
			
            ModifiedProperties = new List<string>();
        }

		/// <summary>
		/// Has no backing field and no DataMember, and nothing here sets a coupon's GuidBizPartner
		/// or secBizPartner when it is added to this set.
		/// </summary>
		public virtual ICollection<secCoupon> secCoupons
		{ get; set; }


		/// <summary>
		/// Setting the user also copies its id into GuidUser, and clearing it keeps the id. Both
		/// go through the fields, so the GuidUser setter logic does not run again.
		/// </summary>
		[DataMember]
		public virtual secUser secUser
		{
			get { return __secUser; }
			set
			{
				__secUser = value;
                if (value != null)
                {
                    __GuidUser = value.GuidUser;
                }
			}
		}

        [DataMember]
        public Guid GuidBizPartner
        {
            get
            {
                return __GuidBizPartner;
            }
            set
            {
                __GuidBizPartner = value;
            }
        }
        [DataMember]
        public Nullable<Guid> CreatedBy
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
        [DataMember]
        public Nullable<Guid> UpdatedBy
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
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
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
        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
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
        [DataMember]
        public Nullable<bool> IsDeleted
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
        [DataMember]
        public Nullable<Guid> GuidUser
        {
            get
            {
                return __GuidUser;
            }
            set
            {
                // The id is stored first, so the getter already returns the new value while the
                // navigation is being adjusted below.
                __GuidUser = value;
                    // Null drops the loaded user, so no object with a stale id remains. A value
                    // keeps a loaded user whose id matches and otherwise swaps it for a new
                    // secUser on which only GuidUser is set. For example, with a user of id A
                    // loaded, setting B yields a new object with id B and loses the old object's
                    // data. With no user loaded, setting B leaves secUser null.
                    if (!value.HasValue)
                    {
                        __secUser = null;
                    }
                    else
                    {
                        if (__secUser != null && __secUser.GuidUser != value.Value)
                        {
                            __secUser = new secUser { GuidUser = value.Value };
                        }
                    }
            }
        }
        [DataMember]
        public Nullable<bool> Authorized
        {
            get
            {
                return __Authorized;
            }
            set
            {
                __Authorized = value;
            }
        }
        [DataMember]
        public Nullable<int> Bytes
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

		/// <summary>
		/// The same in-memory ITrackable members as in secProcessQueue, kept out of the table by
		/// NotMapped.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }

        public static readonly string EntityName = "secBizPartner";
        /// <summary>
        /// Besides the column properties, lists the two navigation names, secCoupons and secUser.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidBizPartner = "GuidBizPartner";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string GuidUser = "GuidUser";
            public static readonly string Authorized = "Authorized";
            public static readonly string Bytes = "Bytes";
            public static readonly string secCoupons = "secCoupons";
            public static readonly string secUser = "secUser";
        }
		public static readonly string EntitySetName = "secBizPartners";
    }

    /// <summary>
    /// CouponCode is both the required property and the display text, matching ToString. The two
    /// navigations, secBizPartner and secReusableCatalogValue, pair with the GuidBizPartner and
    /// GuidCouponType keys.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidCoupon"
															, PropertyDefaultText = "CouponCode"
															, RequiredProperties = "CouponCode"
															, CreatedByPropertyName = "CreatedBy"
															, UpdatedByPropertyName = "UpdatedBy"
															, CreatedDatePropertyName = "CreatedDate"
															, UpdatedDatePropertyName = "UpdatedDate"
															, DeletedPropertyName = "IsDeleted")]
	  [Table("secCoupon", Schema="dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secCoupon : ITrackable, IMyEntity
    {

        /// <summary>
        /// Each navigation field pairs with a key field: __secBizPartner with __GuidBizPartner, and
        /// __secReusableCatalogValue with __GuidCouponType.
        /// </summary>
        private secBizPartner __secBizPartner;
        private secReusableCatalogValue __secReusableCatalogValue;
        private Guid __GuidCoupon;
        private Nullable<Guid> __CreatedBy;
        private Nullable<Guid> __UpdatedBy;
        private Nullable<System.DateTime> __CreatedDate;
        private Nullable<System.DateTime> __UpdatedDate;
        private Nullable<bool> __IsDeleted;
        private Nullable<Guid> __GuidBizPartner;
        private Nullable<System.DateTime> __ExpirationDate;
        private string __CouponCode;
        private Nullable<bool> __IsReusable;
        private Nullable<int> __UseLimit;
        private Nullable<decimal> __Price;
        private Nullable<decimal> __FreeCredits;
        private Nullable<decimal> __PercentDiscount;
        private Nullable<Guid> __GuidCouponType;
        private Nullable<int> __Bytes;

		/// <summary>
		/// Create a new secCoupon object.
		/// </summary>
		/// <param name="guidCoupon">Initial value of GuidCoupon.</param>
		/// <param name="couponCode">Initial value of CouponCode.</param>
        public secCoupon(Nullable<Guid> guidCoupon, string couponCode) : this()
        {
            // Without an id the coupon code is not set either, so a coupon built that way has no
            // CouponCode although EntityInfo marks it required.
            if (guidCoupon.HasValue)
            {
                this.GuidCoupon = guidCoupon.Value;
                this.CouponCode = couponCode;
            }
        }

        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidCoupon.ToString());
                return sb.ToString();
            }
            set
            {
                GuidCoupon = Guid.Parse(value);
            }
        }
        [NotMapped]
        public Double? _UpdatedDateTS
        {
            get
            {
                if (this.UpdatedDate.HasValue)
                {
                    return (this.UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                return null;
            }
        }
        [NotMapped]
        public Double? _CreatedDateTS
        {
            get
            {
                if (this.CreatedDate.HasValue)
                {
                    return (this.CreatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                return null;
            }
        }
        [NotMapped]
        public UserInfo CreatedByUser  { get; set; } 


       
        public override string ToString()
        {
            // A null CouponCode yields an empty string instead of null.
            if (CouponCode != null)
                return CouponCode.ToString();
            return string.Empty;
        }


        public secCoupon()
        { 
			
            // Unlike secBizPartner, no collection is created here; a coupon refers to a single
            // partner rather than holding a set.
            ModifiedProperties = new List<string>();
        }

		/// <summary>
		/// Assigning the partner keeps GuidBizPartner in step, and null keeps it.
		/// </summary>
		[DataMember]
		public virtual secBizPartner secBizPartner
		{
			get { return __secBizPartner; }
			set
			{
				__secBizPartner = value;
                if (value != null)
                {
                    // The field is written directly, so the GuidBizPartner setter's comparison
                    // does not run and cannot replace the partner that was just stored.
                    __GuidBizPartner = value.GuidBizPartner;
                }
			}
		}


		/// <summary>
		/// Assigning a catalog value copies its GuidReusableCatalogValue into GuidCouponType.
		/// Assigning null leaves GuidCouponType as it was, so clearing the link needs
		/// GuidCouponType set to null.
		/// </summary>
		[DataMember]
		public virtual secReusableCatalogValue secReusableCatalogValue
		{
			get { return __secReusableCatalogValue; }
			set
			{
				__secReusableCatalogValue = value;
                if (value != null)
                {
                    // Written through the field for the same reason as in the partner setter:
                    // going through GuidCouponType would compare against the object just stored.
                    __GuidCouponType = value.GuidReusableCatalogValue;
                }
			}
		}

        [DataMember]
        public Guid GuidCoupon
        {
            get
            {
                return __GuidCoupon;
            }
            set
            {
                __GuidCoupon = value;
            }
        }
        [DataMember]
        public Nullable<Guid> CreatedBy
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
        [DataMember]
        public Nullable<Guid> UpdatedBy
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
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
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
        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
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
        [DataMember]
        public Nullable<bool> IsDeleted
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
        [DataMember]
        public Nullable<Guid> GuidBizPartner
        {
            get
            {
                return __GuidBizPartner;
            }
            set
            {
                __GuidBizPartner = value;
                    // Mirrors GuidUser in secBizPartner. Null drops the partner, and an id that
                    // differs from a loaded partner replaces it with a new secBizPartner carrying
                    // that id. That object's parameterless constructor gives it an empty
                    // secCoupons set. For example, with partner A loaded, assigning B leaves this
                    // coupon pointing at a fresh object with id B, and A's data is no longer
                    // reachable from it.
                    if (!value.HasValue)
                    {
                        __secBizPartner = null;
                    }
                    else
                    {
                        // A replacement is made only when a partner is already loaded; with none
                        // loaded, only the id changes and the navigation stays null.
                        if (__secBizPartner != null && __secBizPartner.GuidBizPartner != value.Value)
                        {
                            __secBizPartner = new secBizPartner { GuidBizPartner = value.Value };
                        }
                    }
            }
        }
        [DataMember]
        public Nullable<System.DateTime> ExpirationDate
        {
            get
            {
                return __ExpirationDate;
            }
            set
            {
                __ExpirationDate = value;
            }
        }
        [DataMember]
        public string CouponCode
        {
            get
            {
                return __CouponCode;
            }
            set
            {
                __CouponCode = value;
            }
        }
        [DataMember]
        public Nullable<bool> IsReusable
        {
            get
            {
                return __IsReusable;
            }
            set
            {
                __IsReusable = value;
            }
        }
        /// <summary>
        /// Stored as given; no count of uses is kept or compared with this limit in this class.
        /// </summary>
        [DataMember]
        public Nullable<int> UseLimit
        {
            get
            {
                return __UseLimit;
            }
            set
            {
                __UseLimit = value;
            }
        }
        /// <summary>
        /// Price, FreeCredits and PercentDiscount take any decimal, including negatives. Nothing
        /// here relates them to one another or checks a range.
        /// </summary>
        [DataMember]
        public Nullable<decimal> Price
        {
            get
            {
                return __Price;
            }
            set
            {
                __Price = value;
            }
        }
        [DataMember]
        public Nullable<decimal> FreeCredits
        {
            get
            {
                return __FreeCredits;
            }
            set
            {
                __FreeCredits = value;
            }
        }
        [DataMember]
        public Nullable<decimal> PercentDiscount
        {
            get
            {
                return __PercentDiscount;
            }
            set
            {
                __PercentDiscount = value;
            }
        }
        [DataMember]
        public Nullable<Guid> GuidCouponType
        {
            get
            {
                return __GuidCouponType;
            }
            set
            {
                __GuidCouponType = value;
                    // Same rule for the coupon type. Null clears secReusableCatalogValue, and an
                    // id that differs from a loaded catalog value replaces it with a new
                    // secReusableCatalogValue on which only GuidReusableCatalogValue is set.
                    if (!value.HasValue)
                    {
                        __secReusableCatalogValue = null;
                    }
                    else
                    {
                        if (__secReusableCatalogValue != null && __secReusableCatalogValue.GuidReusableCatalogValue != value.Value)
                        {
                            __secReusableCatalogValue = new secReusableCatalogValue { GuidReusableCatalogValue = value.Value };
                        }
                    }
            }
        }
        [DataMember]
        public Nullable<int> Bytes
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

		/// <summary>
		/// The same NotMapped ITrackable members as in the other two classes; ModifiedProperties is
		/// created by the parameterless constructor.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }

        public static readonly string EntityName = "secCoupon";
        /// <summary>
        /// Besides the column properties, lists the navigation names secBizPartner and
        /// secReusableCatalogValue.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidCoupon = "GuidCoupon";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string GuidBizPartner = "GuidBizPartner";
            public static readonly string ExpirationDate = "ExpirationDate";
            public static readonly string CouponCode = "CouponCode";
            public static readonly string IsReusable = "IsReusable";
            public static readonly string UseLimit = "UseLimit";
            public static readonly string Price = "Price";
            public static readonly string FreeCredits = "FreeCredits";
            public static readonly string PercentDiscount = "PercentDiscount";
            public static readonly string GuidCouponType = "GuidCouponType";
            public static readonly string Bytes = "Bytes";
            public static readonly string secBizPartner = "secBizPartner";
            public static readonly string secReusableCatalogValue = "secReusableCatalogValue";
        }
		/// <summary>
		/// Plural set name used alongside EntityName, as in the other two classes.
		/// </summary>
		public static readonly string EntitySetName = "secCoupons";
    }
}
