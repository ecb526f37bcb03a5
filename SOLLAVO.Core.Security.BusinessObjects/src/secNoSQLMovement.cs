/*
 * Represents one row of dbo.secNoSQLMovement: a movement record with batch and progress counters,
 * source and target storage GUIDs, created and updated dates, an optional business object, and a
 * set of log entries. The business-object key and its navigation are kept in step by their
 * setters. The two timestamp properties derive Unix-epoch seconds from the dates. Key gives
 * GuidNoSQLMovement as text, and ToString gives ItemsForBulk as text or an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// The attribute names CreatedDate and UpdatedDate as the date properties, and the same two
    /// properties feed the timestamp getters below.
    /// </summary>
    [Serializable()]
    [EntityInfo(PropertyKeyName = "GuidNoSQLMovement", PropertyDefaultText = "ItemsForBulk", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secNoSQLMovement", Schema="dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secNoSQLMovement : ITrackable, IMyEntity
    {
		private SOLLAVO.Core.Security.BusinessObjects.secBusinessObject __secBusinessObject;
		private System.Guid __GuidNoSQLMovement;
		private System.Nullable<System.Guid> __GuidBusinessObject;
		private System.Nullable<int> __ItemsForBulk;
		private System.Nullable<int> __PlaninglForMove;
		private System.Nullable<int> __TotalMove;
		private System.Nullable<System.DateTime> __UpdatedDate;
		private System.Nullable<System.DateTime> __CreatedDate;
		private System.Nullable<System.Guid> __GuidReusableStorageSource;
		private System.Nullable<System.Guid> __GuidReusableStorageTarget;
		
		/// <summary>
		/// Inicialize una nueva instancia de la clase
		/// </summary>
		/// <param name="guidNoSQLMovement">Inserte un valor para la propiedad 'GuidNoSQLMovement'</param>
		/// <param name="itemsForBulk">Inserte un valor para la propiedad 'ItemsForBulk'</param>
		public secNoSQLMovement(System.Nullable<System.Guid> guidNoSQLMovement, int itemsForBulk) : this()
        {
			// When no key is given, itemsForBulk is ignored as well. The parameterless
			// constructor, chained here, creates ModifiedProperties and the log set.
			if (guidNoSQLMovement.HasValue)
            {
				// itemsForBulk is a non-nullable int, so a movement built with a key always gets a
				// numeric ItemsForBulk, even when that value is 0.
				this.GuidNoSQLMovement = guidNoSQLMovement.Value;
				this.ItemsForBulk = itemsForBulk;
			}
        }
		
		[NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidNoSQLMovement.ToString());
                return sb.ToString();
            }
            set
            {
                this.GuidNoSQLMovement = Guid.Parse(value);
            }
        }
		
		[NotMapped]
		public double? _UpdatedDateTS
		{
			// Seconds since 1970-01-01 UTC, with fractions kept. For example, 1970-01-01 00:01:30
			// gives 90.0. DateTime subtraction ignores Kind, so a local-time value is counted as
			// if it were UTC, and earlier dates give negative numbers.
			get { return this.UpdatedDate.HasValue ? (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds : (double?)null; }
		}
		
		[NotMapped]
		public double? _CreatedDateTS
		{
			// Same calculation for CreatedDate. A null date gives null, not 0.
			get { return this.CreatedDate.HasValue ? (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds : (double?)null; }
		}
		
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
           
            // For a nullable int, comparing with null tests HasValue, so 500 gives "500" and an
            // unset value gives "".
            if (this.ItemsForBulk != null)
                return this.ItemsForBulk.ToString();
            else
				return "";
        }

        /// <summary>
        /// Inicialize una nueva instancia de la clase
        /// </summary>
        public secNoSQLMovement()
        {
			this.ModifiedProperties = new List<string>();
			// The log entries start as an empty HashSet, so the same secNoSQLLog object is stored
			// at most once.
			this.secNoSQLLogs = new HashSet<SOLLAVO.Core.Security.BusinessObjects.secNoSQLLog>();
        }

        /// <summary>
        /// This property has no DataMember attribute, so DataContract serialization leaves the logs
        /// out of this entity.
        /// </summary>
        public virtual ICollection<SOLLAVO.Core.Security.BusinessObjects.secNoSQLLog> secNoSQLLogs { get; set; }

        [DataMember]
		public virtual SOLLAVO.Core.Security.BusinessObjects.secBusinessObject secBusinessObject
		{
			get { return __secBusinessObject; }
			set
			{
				// Assigning the business object overwrites GuidBusinessObject with its key; null
				// keeps the key.
				__secBusinessObject = value;
				if(value != null)
				{
					// Writes the key field directly, so the replacement check in the
					// GuidBusinessObject setter is skipped.
					this.__GuidBusinessObject = value.GuidBusinessObject;
				}
			}
		}

        [DataMember]
        public System.Guid GuidNoSQLMovement
        {
            get { return __GuidNoSQLMovement; }
            set { __GuidNoSQLMovement = value; }
        }

        [DataMember]
		public Nullable<System.Guid> GuidBusinessObject
		{
			get { return __GuidBusinessObject; }
			set { 
                __GuidBusinessObject = value;
				if (value == null)
				{
                    this.__secBusinessObject = null;
				}
				else
				{
					// Null clears the navigation. A different key replaces a loaded business
					// object with a stub holding only that key, and a navigation that is not
					// loaded stays null.
					if(this.__secBusinessObject != null && this.__secBusinessObject.GuidBusinessObject != value.Value)
					{
						this.__secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject{ GuidBusinessObject = value.Value};
					}
				}
			}

		}
		
		[DataMember]
        public Nullable<int> ItemsForBulk
		{
			get { return __ItemsForBulk; }
			set { __ItemsForBulk = value; }
		}

        /// <summary>
        /// Nothing here relates PlaninglForMove, TotalMove and ItemsForBulk to one another.
        /// </summary>
        [DataMember]
        public Nullable<int> PlaninglForMove
        {
            get { return __PlaninglForMove; }
            set { __PlaninglForMove = value; }
        }

        [DataMember]
        public Nullable<int> TotalMove
        {
            get { return __TotalMove; }
            set { __TotalMove = value; }
        }

        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
        {
            get { return __UpdatedDate; }
            set { __UpdatedDate = value; }
        }

        [DataMember]
        public Nullable<System.DateTime> CreatedDate
        {
            get { return __CreatedDate; }
            set { __CreatedDate = value; }
        }

        /// <summary>
        /// Plain GUIDs with no navigation objects, so no synchronisation happens when they are set.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidReusableStorageSource
        {
            get { return __GuidReusableStorageSource; }
            set { __GuidReusableStorageSource = value; }
        }

        [DataMember]
        public Nullable<System.Guid> GuidReusableStorageTarget
        {
            get { return __GuidReusableStorageTarget; }
            set { __GuidReusableStorageTarget = value; }
        }

        #region Change-Tracking
		
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
       
        #endregion
		
		/// <summary>
		/// Name strings that match the properties, including the secNoSQLLogs collection.
		/// </summary>
		public struct PropertyNames
        {
			public static readonly string GuidNoSQLMovement = "GuidNoSQLMovement";
			public static readonly string GuidBusinessObject = "GuidBusinessObject";
			public static readonly string ItemsForBulk = "ItemsForBulk";
			public static readonly string PlaninglForMove = "PlaninglForMove";
			public static readonly string TotalMove = "TotalMove";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string GuidReusableStorageSource = "GuidReusableStorageSource";
			public static readonly string GuidReusableStorageTarget = "GuidReusableStorageTarget";
			public static readonly string secBusinessObject = "secBusinessObject";
			public static readonly string secNoSQLLogs = "secNoSQLLogs";
        }
		
		public static readonly string EntityName = "secNoSQLMovement";
		public static readonly string EntitySetName = "secNoSQLMovements";
    }
}
