/*
 * Represents a row in dbo.secMembershipModule that joins a secModule to a secMembershipLevel,
 * carrying its own names, prices, DaysFree and RequireCardFree values. Each relation is stored
 * twice, as a navigation object and as a nullable GUID foreign key, and four setters keep each
 * pair consistent. Assigning an object copies its GUID, and clearing a GUID drops the object.
 * Changing a GUID to one the loaded object does not hold swaps in a bare stub carrying only that
 * GUID. Each setter writes the other side's backing field directly, so the paired setters never
 * call each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects {
    /// <summary>
    /// Names CreatedBy and UpdatedBy as audit properties, as secMembershipLevel does. The key is
    /// GuidMembershipModule, not either foreign key.
    /// </summary>
    [EntityInfo(PropertyKeyName = "GuidMembershipModule", PropertyDefaultText = "Name", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secMembershipModule", Schema = "dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqTypeAttribute]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Serializable]
    public class secMembershipModule : ITrackable, IMyEntity
    {
        /// <summary>
        /// Paired fields: __secMembershipLevel goes with __GuidMembershipLevel, and __secModule
        /// with __GuidModule. Only the property setters keep each pair aligned; writing one of
        /// these fields directly would skip that.
        /// </summary>
        private  secMembershipLevel __secMembershipLevel;
        private  secModule __secModule;
        private  Guid? __GuidModule;
        private  Guid? __GuidMembershipLevel;
        private  string __Name;
        private  string __Name_ES;
        private  string __Name_EN;
        private  decimal? __Price;
        private  int? __DaysFree;
        private  bool? __RequireCardFree;
        private  Guid __GuidMembershipModule;
        private  DateTime? __UpdatedDate;
        private  DateTime? __CreatedDate;
        private  Guid? __UpdatedBy;
        private  Guid? __CreatedBy;
        private  decimal? __Price_USD;
        private  decimal? __Price_MXN;
        private  int? __Bytes;

	    /// <summary>
	    /// Only a non-null GUID sets the key and name; the secMemberModuleComps collection and
	    /// ModifiedProperties are still created on this path.
	    /// </summary>
	    public secMembershipModule(Guid? guidMembershipModule, string name) : this()
        {
            if (guidMembershipModule != null)
            {
                GuidMembershipModule = guidMembershipModule.Value;
                Name = name;
            }
        }

        /// <summary>
        /// Text form of GuidMembershipModule only; the foreign keys play no part. Guid.Parse throws
        /// on null or malformed text.
        /// </summary>
        [NotMapped]
        public string Key {
            get {
                var keyBuilder = new StringBuilder();
                keyBuilder.Append(GuidMembershipModule.ToString());
                return keyBuilder.ToString();
            }
            set {
                GuidMembershipModule = System.Guid.Parse(value);
            }
        }
        /// <summary>
        /// Seconds since the Unix epoch, or null without a date; a Kind of Local is not converted
        /// before subtracting.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS 
        {
            get 
            {
                if(UpdatedDate.HasValue)
                {
                    return (UpdatedDate.Value - (new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                }
                else
                {
                    return null;
                }
            }
        }
        [NotMapped]
        public double? _CreatedDateTS 
        {
            get 
            {
                if(CreatedDate.HasValue)
                {
                    return (CreatedDate.Value - (new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                }
                else
                {
                    return null;
                }
            }
        }
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
            if(Name != null) return Name.ToString();
            else return string.Empty;
        }

        /// <summary>
        /// Both navigation objects and both foreign keys start null, so a new link refers to no
        /// tier or module until one is assigned.
        /// </summary>
        public secMembershipModule()
        {
			this.ModifiedProperties = new List<string>();
					this.secMemberModuleComps = new HashSet<secMemberModuleComp>();
                }

        public virtual ICollection<secMemberModuleComp> secMemberModuleComps { get; set; }

		/// <summary>
		/// Setting the tier also copies its GUID into the foreign key, and setting null keeps the
		/// key.
		/// </summary>
		[DataMember]
		public virtual secMembershipLevel secMembershipLevel
		{
			get
			{
				return __secMembershipLevel;
			}
			set
			{
				// The object is stored first and its GUID is then written straight into the key
				// field, bypassing the GuidMembershipLevel setter and its stub logic. Example:
				// assigning a tier whose key is G1 makes GuidMembershipLevel return G1.
				__secMembershipLevel = value;
				if (value != null)
				{
					__GuidMembershipLevel = value.GuidMembershipLevel;
				}
			}
		}

		/// <summary>
		/// Keeps GuidModule in step with the module object: a new object copies its GUID, and null
		/// keeps it.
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
				// Same as the tier setter: the module's GuidModule is copied into __GuidModule
				// without going through the GuidModule setter.
				__secModule = value;
				if (value != null)
				{
					__GuidModule = value.GuidModule;
				}
			}
		}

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
				// Clearing the key also clears the object, so the two can never disagree with the
				// key null.
				if (value == null)
				{
					__secModule = null;
				}
				else
				{
					// Three cases for a non-null key. With no object loaded, it stays null; a
					// loaded object with the same GUID is kept; a different GUID replaces it with
					// a new secModule holding only that GUID. Example: object G1, set G2 gives a
					// stub G2; setting G1 again gives a fresh stub, and the first object is not
					// restored.
					if (__secModule != null && __secModule.GuidModule != value.Value)
					{
						__secModule = new secModule() { GuidModule = value.Value };
					}
				}
			}
		}

		[DataMember]
		public Guid? GuidMembershipLevel
		{
			get
			{
				return __GuidMembershipLevel;
			}
			// Whichever of the pair is assigned last decides, since an object assignment
			// overwrites the key and a differing key assignment discards the object; this matters
			// when a serializer or mapper sets both.
			set
			{
				// Mirrors GuidModule: null drops the tier, and a differing GUID swaps a loaded
				// tier for a new secMembershipLevel from its parameterless constructor, with empty
				// child sets and only the key set.
				__GuidMembershipLevel = value;
				if (value == null)
				{
					__secMembershipLevel = null;
				}
				else
				{
					if (__secMembershipLevel != null && __secMembershipLevel.GuidMembershipLevel != value.Value)
					{
						__secMembershipLevel = new secMembershipLevel() { GuidMembershipLevel = value.Value };
					}
				}
			}
		}

		[DataMember]
		public string Name
		{
			get
			{
				return __Name;
			}
			set
			{
				__Name = value;
			}
		}

		[DataMember]
		public string Name_ES
		{
			get
			{
				return __Name_ES;
			}
			set
			{
				__Name_ES = value;
			}
		}

		[DataMember]
		public string Name_EN
		{
			get
			{
				return __Name_EN;
			}
			set
			{
				__Name_EN = value;
			}
		}

		/// <summary>
		/// Price, Price_USD and Price_MXN are stored independently; none is computed from another
		/// or from the linked tier's prices.
		/// </summary>
		[DataMember]
		public decimal? Price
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
		public int? DaysFree
		{
			get
			{
				return __DaysFree;
			}
			set
			{
				__DaysFree = value;
			}
		}

		[DataMember]
		public bool? RequireCardFree
		{
			get
			{
				return __RequireCardFree;
			}
			set
			{
				__RequireCardFree = value;
			}
		}

		[DataMember]
		public Guid GuidMembershipModule
		{
			get
			{
				return __GuidMembershipModule;
			}
			set
			{
				__GuidMembershipModule = value;
			}
		}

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

		[DataMember]
		public decimal? Price_USD
		{
			get
			{
				return __Price_USD;
			}
			set
			{
				__Price_USD = value;
			}
		}

		[DataMember]
		public decimal? Price_MXN
		{
			get
			{
				return __Price_MXN;
			}
			set
			{
				__Price_MXN = value;
			}
		}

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

        [NotMapped]
        public TrackingState TrackingState { get; set; }

        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		public static readonly string EntityName = "secMembershipModule";
		public static readonly string EntitySetName = "secMembershipModules";

		/// <summary>
		/// Lists the foreign keys and the two navigation objects as separate entries, so code
		/// working by name can target either side of each pair.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string GuidModule = "GuidModule";
			public static readonly string GuidMembershipLevel = "GuidMembershipLevel";
			public static readonly string Name = "Name";
			public static readonly string Name_ES = "Name_ES";
			public static readonly string Name_EN = "Name_EN";
			public static readonly string Price = "Price";
			public static readonly string DaysFree = "DaysFree";
			public static readonly string RequireCardFree = "RequireCardFree";
			public static readonly string GuidMembershipModule = "GuidMembershipModule";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedBy = "UpdatedBy";
			public static readonly string CreatedBy = "CreatedBy";
			public static readonly string Price_USD = "Price_USD";
			public static readonly string Price_MXN = "Price_MXN";
			public static readonly string Bytes = "Bytes";
			public static readonly string secMembershipLevel = "secMembershipLevel";
			public static readonly string secModule = "secModule";
			public static readonly string secMemberModuleComps = "secMemberModuleComps";
		}
	}
}
