/*
 * Holds one row of dbo.secMemberModuleCompCover: a start date, a month count and an end date tied
 * to a parent secMemberModuleComp and to a secMoneyMovement. As in the other entities, each link
 * pairs a key with a navigation object, and the setters keep the two in step. GuidMovement is a
 * plain Guid, so it has no null case and only swaps a loaded movement for a stub when the key
 * changes. EntityInfo lists GuidMovement, CreatedDate and secMoneyMovement as required, and
 * ToString shows the parent's key.
 */
namespace SOLLAVO.Core.Security.BusinessObjects
{
	using System;
	using System.Collections.Generic;
	using System.Text;
    using System.Linq;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Newtonsoft.Json;
    using System.Runtime.Serialization;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Data.Common;
    using System.Linq.Dynamic.Core;
    using SOLLAVO.Core.Common.Entities;
    using SOLLAVO.Core.Common.Entities.Metadata;
    using SOLLAVO.Core.Common.GlobalObjects;
	/// <summary>
	/// secMemberModuleCompCover
	/// </summary>
	[EntityInfo(
		PropertyKeyName="GuidMemModuleCompCover",
		RequiredProperties="GuidMovement,CreatedDate,secMoneyMovement",
		CreatedByPropertyName="CreatedBy",
		UpdatedByPropertyName="UpdatedBy",
		CreatedDatePropertyName="CreatedDate",
		UpdatedDatePropertyName="UpdatedDate"
		)
	]
	[Serializable]
    [Table("secMemberModuleCompCover", Schema="dbo")]
    [global::System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secMemberModuleCompCover : ITrackable, IMyEntity
    {
        #region Members
        /// <summary>
        /// Shared by the secMemberModuleComp and GuidMemberModuleComp setters, which write each
        /// other's fields directly.
        /// </summary>
        private secMemberModuleComp __secMemberModuleComp;

        private secMoneyMovement __secMoneyMovement;
        private Guid __GuidMemModuleCompCover;
        private Nullable<Guid> __GuidMemberModuleComp;
        private Nullable<DateTime> __StartDate;
        private Nullable<int> __Months;
        private Nullable<DateTime> __EndDate;
        private Guid __GuidMovement;
        private Nullable<DateTime> __UpdatedDate;
        private DateTime __CreatedDate;
        private Nullable<Guid> __UpdatedBy;
        private Nullable<Guid> __CreatedBy;
        private Nullable<int> __Bytes;
        #endregion Members

        #region Constructors

        /// <summary>
        /// guidMemberModuleComp goes through its property setter, but no parent is loaded yet, so
        /// no stub is made. A null first argument leaves both keys unset.
        /// </summary>
        public secMemberModuleCompCover(Nullable<Guid> guidMemModuleCompCover, Guid guidMemberModuleComp) : this()
        {
             if (guidMemModuleCompCover.HasValue) { 
                this.GuidMemModuleCompCover = guidMemModuleCompCover.Value;
                this.GuidMemberModuleComp = guidMemberModuleComp;
                
             }
        }




        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(GuidMemModuleCompCover.ToString());
                return key.ToString();
            }
            set
            {
                // Guid.Parse throws on null or malformed text, so the key is either a parsed Guid
                // or left unchanged.
                GuidMemModuleCompCover = Guid.Parse(value);
            }
        }


        [NotMapped]
        public Double? _UpdatedDateTS
        {
            get
            {
                // Seconds from the Unix epoch, with Kind ignored. For example, UpdatedDate
                // 1970-01-01 00:01 gives 60, and null gives null.
                if (this.UpdatedDate.HasValue) return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else return null;
            }
        }

        
        [NotMapped]
        public Double? _CreatedDateTS
        {
            get
            {
                // CreatedDate is a plain DateTime, so this gives its seconds from the epoch. A
                // default CreatedDate of 0001-01-01 yields -62135596800, which is 719162 days
                // times 86400.
                if (this.CreatedDate != null) return (this.CreatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else return null;
            }
        }

        
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }


        public override string ToString()
        {
            // There is no PropertyDefaultText for this entity, so the parent's key in default Guid
            // format serves as display text. It is empty when the row is unlinked.
            if (GuidMemberModuleComp.HasValue) return GuidMemberModuleComp.ToString();
            else return string.Empty;
        }


		#endregion Constructors

		#region Navigation Properties

		public secMemberModuleCompCover()
        {
			// Only ModifiedProperties needs starting here, because this entity has no child
			// collection.
			ModifiedProperties = new List<string>();

		}

		
		


		[DataMember]
		public virtual secMemberModuleComp secMemberModuleComp
        {
			get { return __secMemberModuleComp; }
			set { 
				__secMemberModuleComp = value;
                
			    if (value != null) {
				    // Copies the parent's key straight into the field, skipping the
				    // GuidMemberModuleComp setter, so the assigned parent is kept as is.
				    __GuidMemberModuleComp = value.GuidMemberModuleComp;
			    }
                
			}
		}

		[DataMember]
		public virtual secMoneyMovement secMoneyMovement
        {
			get { return __secMoneyMovement; }
			// Clearing the movement keeps GuidMovement.
			set { 
				__secMoneyMovement = value;
                
			    if (value != null) {
				    // A non-null movement writes its key directly, bypassing the GuidMovement
				    // setter and its stub swap.
				    __GuidMovement = value.GuidMovement;
			    }
                
			}
		}
		#endregion Navigation Properties

		#region Properties

		
		[DataMember]
		public Guid GuidMemModuleCompCover { get { return __GuidMemModuleCompCover; } 
			set{ __GuidMemModuleCompCover = value; }
		}




		[DataMember]
		public Nullable<Guid> GuidMemberModuleComp { get { return __GuidMemberModuleComp; } 
			set{ 
				 __GuidMemberModuleComp = value;

 
				// A null key drops the loaded parent, so the navigation never outlives its key.
				if (!value.HasValue) {
					__secMemberModuleComp = null;
				} else {
					// A loaded parent with another key is replaced by a stub holding only the new
					// key. An equal key, or no loaded parent, leaves the navigation untouched.
					if (__secMemberModuleComp != null && __secMemberModuleComp.GuidMemberModuleComp != (Guid)value) {
						__secMemberModuleComp = new secMemberModuleComp {GuidMemberModuleComp = (Guid)value};
					}
				}

			}
		}




		[DataMember]
		public Nullable<DateTime> StartDate { get { return __StartDate; } 
			set{ __StartDate = value; }
		}




		[DataMember]
		public Nullable<int> Months { get { return __Months; } 
			set{ __Months = value; }
		}




		[DataMember]
		public Nullable<DateTime> EndDate { get { return __EndDate; } 
			set{ __EndDate = value; }
		}




		[DataMember]
		public Guid GuidMovement { get { return __GuidMovement; } 
			set{ 
				 __GuidMovement = value;




                // Only a loaded movement is checked: if its key differs, it becomes a stub with
                // just the new key. With none loaded, only the key is stored.
                if (__secMoneyMovement!=null) {
                    if (__secMoneyMovement.GuidMovement != value) __secMoneyMovement=new secMoneyMovement {GuidMovement = value};
                }

			}
		}




		[DataMember]
		public Nullable<DateTime> UpdatedDate { get { return __UpdatedDate; } 
			set{ __UpdatedDate = value; }
		}




		/// <summary>
		/// Non-nullable and listed as required in EntityInfo, so it always holds some date, even if
		/// that is the default value.
		/// </summary>
		[DataMember]
		public DateTime CreatedDate { get { return __CreatedDate; } 
			set{ __CreatedDate = value; }
		}




		[DataMember]
		public Nullable<Guid> UpdatedBy { get { return __UpdatedBy; } 
			set{ __UpdatedBy = value; }
		}




		[DataMember]
		public Nullable<Guid> CreatedBy { get { return __CreatedBy; } 
			set{ __CreatedBy = value; }
		}




		[DataMember]
		public Nullable<int> Bytes { get { return __Bytes; } 
			set{ __Bytes = value; }
		}



		#endregion Properties

		#region Tracking Properties
		[NotMapped]
        public TrackingState TrackingState { get; set; }

		[NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		#endregion Tracking Properties

		#region Team Properties


		public static readonly string EntityName = @"secMemberModuleCompCover";
		public static readonly string EntitySetName = @"secMemberModuleCompCovers";
		public struct PropertyNames
		{
			public static readonly string GuidMemModuleCompCover = @"GuidMemModuleCompCover";
			public static readonly string GuidMemberModuleComp = @"GuidMemberModuleComp";
			public static readonly string StartDate = @"StartDate";
			public static readonly string Months = @"Months";
			public static readonly string EndDate = @"EndDate";
			public static readonly string GuidMovement = @"GuidMovement";
			public static readonly string UpdatedDate = @"UpdatedDate";
			public static readonly string CreatedDate = @"CreatedDate";
			public static readonly string UpdatedBy = @"UpdatedBy";
			public static readonly string CreatedBy = @"CreatedBy";
			public static readonly string Bytes = @"Bytes";

			public static readonly string secMemberModuleComp = @"secMemberModuleComp";
			public static readonly string secMoneyMovement = @"secMoneyMovement";
			
		}

		#endregion Team Properties
	}  
}
