/*
 * Holds one row of dbo.secMemberModuleComp, which ties a membership module to the company that
 * uses it, with start dates, discounts, audit stamps and a soft-delete flag. Each foreign key has
 * a paired navigation object: GuidMembershipModule goes with secMembershipModule, and
 * GuidCompanyUse goes with secCompany. The company's own GuidCompany is what gets copied into
 * GuidCompanyUse. Setting an object copies its key, nulling a key drops the object, and a
 * differing key replaces a loaded object with a stub. Bytes is the display text, and
 * secMemberModuleCompCovers holds the related cover rows.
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
	/// secMemberModuleComp
	/// </summary>
	[EntityInfo(
		PropertyKeyName="GuidMemberModuleComp",
		PropertyDefaultText="Bytes",
		RequiredProperties="TrialOption,AcceptAgreement",
		CreatedByPropertyName="CreatedBy",
		UpdatedByPropertyName="UpdatedBy",
		CreatedDatePropertyName="CreatedDate",
		UpdatedDatePropertyName="UpdatedDate",
		DeletedPropertyName="IsDeleted"
		)
	]
	[Serializable]
    [Table("secMemberModuleComp", Schema="dbo")]
    [global::System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secMemberModuleComp : ITrackable, IMyEntity
    {
        #region Members
        /// <summary>
        /// Shared by the secMembershipModule and GuidMembershipModule setters, which write each
        /// other's fields directly rather than through the properties.
        /// </summary>
        private secMembershipModule __secMembershipModule;

        private secCompany __secCompany;
        private Guid __GuidMemberModuleComp;
        private Nullable<Guid> __GuidCompanyUse;
        private Nullable<DateTime> __StartDate;
        private Nullable<DateTime> __StartDateFree;
        private Nullable<decimal> __DiscountAmount;
        private Nullable<decimal> __DiscountPercent;
        private Nullable<DateTime> __UpdatedDate;
        private Nullable<DateTime> __CreatedDate;
        private Nullable<Guid> __UpdatedBy;
        private Nullable<Guid> __CreatedBy;
        private Nullable<bool> __IsDeleted;
        private Nullable<Guid> __GuidMembershipModule;
        private Nullable<int> __Bytes;
        #endregion Members

        #region Constructors

        /// <summary>
        /// Chains to the parameterless constructor, then sets the key and Bytes only when the key
        /// has a value. For example, new secMemberModuleComp(null, 5) leaves Bytes null.
        /// </summary>
        public secMemberModuleComp(Nullable<Guid> guidMemberModuleComp, int bytes) : this()
        {
             if (guidMemberModuleComp.HasValue) { 
                this.GuidMemberModuleComp = guidMemberModuleComp.Value;
                this.Bytes = bytes;
                
             }
        }




        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(GuidMemberModuleComp.ToString());
                return key.ToString();
            }
            set
            {
                // Guid.Parse throws on null or non-Guid text, so GuidMemberModuleComp is never set
                // from a malformed key.
                GuidMemberModuleComp = Guid.Parse(value);
            }
        }


        [NotMapped]
        public Double? _UpdatedDateTS
        {
            get
            {
                // Seconds from the Unix epoch; Kind is ignored by the subtraction, so a local
                // UpdatedDate is read as UTC. For example, 1970-01-01 01:00 gives 3600.
                if (this.UpdatedDate.HasValue) return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else return null;
            }
        }

        
        [NotMapped]
        public Double? _CreatedDateTS
        {
            get
            {
                if (this.CreatedDate.HasValue) return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else return null;
            }
        }

        
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }


        public override string ToString()
        {
            // Bytes is the PropertyDefaultText in EntityInfo. A value of 42 gives "42", and null
            // gives an empty string rather than null.
            if (Bytes.HasValue) return Bytes.ToString();
            else return string.Empty;
        }


		#endregion Constructors

		#region Navigation Properties

		public secMemberModuleComp()
        {
			// Starting both collections empty lets callers add covers without null checks.
			ModifiedProperties = new List<string>();
            secMemberModuleCompCovers = new HashSet<secMemberModuleCompCover>();
                
		}

		
		
		/// <summary>
		/// Has no DataMember, so the cover rows stay out of the data contract.
		/// </summary>
		public virtual ICollection<secMemberModuleCompCover> secMemberModuleCompCovers { get; set; }


		[DataMember]
		public virtual secMembershipModule secMembershipModule
        {
			get { return __secMembershipModule; }
			// Setting the company object also rewrites GuidCompanyUse; setting null keeps the key
			// as well.
			set { 
				__secMembershipModule = value;
                
			    if (value != null) {
				    // Writes the module's key straight into the field and skips the
				    // GuidMembershipModule setter, so the object just assigned is never swapped
				    // for a stub.
				    __GuidMembershipModule = value.GuidMembershipModule;
			    }
                
			}
		}

		[DataMember]
		public virtual secCompany secCompany
        {
			get { return __secCompany; }
			set { 
				__secCompany = value;
                
			    if (value != null) {
				    // The company's GuidCompany lands in GuidCompanyUse. EntityInfo names no
				    // CompanyPropertyName for this entity, so this key is not its company scope.
				    __GuidCompanyUse = value.GuidCompany;
			    }
                
			}
		}
		#endregion Navigation Properties

		#region Properties

		
		[DataMember]
		public Guid GuidMemberModuleComp { get { return __GuidMemberModuleComp; } 
			set{ __GuidMemberModuleComp = value; }
		}




		[DataMember]
		public Nullable<Guid> GuidCompanyUse { get { return __GuidCompanyUse; } 
			set{ 
				 __GuidCompanyUse = value;

 
				// A null key drops the loaded company, so secCompany never points at a company the
				// key no longer names.
				if (!value.HasValue) {
					__secCompany = null;
				} else {
					// Only a loaded company with a different key is replaced, by a stub with just
					// the new key. For example, with company A loaded, setting key B gives a fresh
					// secCompany holding only B. With none loaded, nothing is created.
					if (__secCompany != null && __secCompany.GuidCompany != (Guid)value) {
						__secCompany = new secCompany {GuidCompany = (Guid)value};
					}
				}

			}
		}




		[DataMember]
		public Nullable<DateTime> StartDate { get { return __StartDate; } 
			set{ __StartDate = value; }
		}




		[DataMember]
		public Nullable<DateTime> StartDateFree { get { return __StartDateFree; } 
			set{ __StartDateFree = value; }
		}




		[DataMember]
		public Nullable<decimal> DiscountAmount { get { return __DiscountAmount; } 
			set{ __DiscountAmount = value; }
		}




		[DataMember]
		public Nullable<decimal> DiscountPercent { get { return __DiscountPercent; } 
			set{ __DiscountPercent = value; }
		}




		[DataMember]
		public Nullable<DateTime> UpdatedDate { get { return __UpdatedDate; } 
			set{ __UpdatedDate = value; }
		}




		[DataMember]
		public Nullable<DateTime> CreatedDate { get { return __CreatedDate; } 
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




		/// <summary>
		/// Named as DeletedPropertyName in EntityInfo. Because it is nullable, null is a third
		/// state beside true and false.
		/// </summary>
		[DataMember]
		public Nullable<bool> IsDeleted { get { return __IsDeleted; } 
			set{ __IsDeleted = value; }
		}




		[DataMember]
		public Nullable<Guid> GuidMembershipModule { get { return __GuidMembershipModule; } 
			set{ 
				 __GuidMembershipModule = value;

 
				// Same pairing as GuidCompanyUse: null drops secMembershipModule, and a differing
				// key turns a loaded module into a stub carrying only that key.
				if (!value.HasValue) {
					__secMembershipModule = null;
				} else {
					if (__secMembershipModule != null && __secMembershipModule.GuidMembershipModule != (Guid)value) {
						__secMembershipModule = new secMembershipModule {GuidMembershipModule = (Guid)value};
					}
				}

			}
		}




		[DataMember]
		public Nullable<int> Bytes { get { return __Bytes; } 
			set{ __Bytes = value; }
		}



        /// <summary>
        /// Neither stored nor a DataMember, so it lives only in memory.
        /// </summary>
        [NotMapped]
		public Nullable<decimal> Credits {get;set;}
		
		#endregion Properties

		#region Tracking Properties
		[NotMapped]
        public TrackingState TrackingState { get; set; }

		[NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		#endregion Tracking Properties

		#region Team Properties


		public static readonly string EntityName = @"secMemberModuleComp";
		public static readonly string EntitySetName = @"secMemberModuleComps";
		/// <summary>
		/// Besides the mapped properties, this lists Credits, plus TrialOption and AcceptAgreement,
		/// which EntityInfo names as required properties.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string GuidMemberModuleComp = @"GuidMemberModuleComp";
			public static readonly string GuidCompanyUse = @"GuidCompanyUse";
			public static readonly string StartDate = @"StartDate";
			public static readonly string StartDateFree = @"StartDateFree";
			public static readonly string DiscountAmount = @"DiscountAmount";
			public static readonly string DiscountPercent = @"DiscountPercent";
			public static readonly string UpdatedDate = @"UpdatedDate";
			public static readonly string CreatedDate = @"CreatedDate";
			public static readonly string UpdatedBy = @"UpdatedBy";
			public static readonly string CreatedBy = @"CreatedBy";
			public static readonly string IsDeleted = @"IsDeleted";
			public static readonly string GuidMembershipModule = @"GuidMembershipModule";
			public static readonly string Bytes = @"Bytes";

			public static readonly string secMembershipModule = @"secMembershipModule";
			public static readonly string secMemberModuleCompCovers = @"secMemberModuleCompCovers";
			public static readonly string secCompany = @"secCompany";
			public static readonly string TrialOption = @"TrialOption";
			public static readonly string Credits = @"Credits";
			public static readonly string AcceptAgreement = @"AcceptAgreement";
			
		}

		#endregion Team Properties
	}  
}
