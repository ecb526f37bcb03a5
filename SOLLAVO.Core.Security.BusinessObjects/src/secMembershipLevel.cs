/*
 * Represents a membership tier row in dbo.secMembershipLevel, with Name_ES and Name_EN variants,
 * short descriptions, a numeric MembershipLevel, three price fields and audit columns for creator
 * and updater. It uses the same layout as the other entities here: backing fields behind
 * [DataMember] properties, NotMapped helpers for a string key, epoch timestamps and change
 * tracking, plus two child collections. The tier holds secMembershipModules and
 * secMemLevelFeatures. Each secMembershipModule points back at a tier through a navigation
 * property and a GUID, which its setters keep in step.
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
    /// Unlike secLoginProvider, this attribute also names CreatedBy and UpdatedBy. These are
    /// nullable GUIDs with no navigation to a user object in this class.
    /// </summary>
    [EntityInfo(PropertyKeyName = "GuidMembershipLevel", PropertyDefaultText = "Name", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secMembershipLevel", Schema = "dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqTypeAttribute]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Serializable]
    public class secMembershipLevel : ITrackable, IMyEntity
    {
        private  Guid __GuidMembershipLevel;
        private  string __Name;
        private  string __NameKey;
        /// <summary>
        /// A nullable number kept apart from the GUID key; nothing in this class orders, ranges or
        /// validates it.
        /// </summary>
        private  int? __MembershipLevel;
        private  string __Name_ES;
        private  string __Name_EN;
        private  DateTime? __UpdatedDate;
        private  DateTime? __CreatedDate;
        private  Guid? __UpdatedBy;
        private  Guid? __CreatedBy;
        private  string __DescriptionShort;
        private  string __DescriptionShort_ES;
        private  string __DescriptionShort_EN;
        /// <summary>
        /// Price, Price_USD and Price_MXN are independent nullable decimals; no setter converts
        /// between them or derives one from another.
        /// </summary>
        private  decimal? __Price;
        private  decimal? __Price_USD;
        private  decimal? __Price_MXN;
        private  int? __Bytes;

	    /// <summary>
	    /// Sets the key and name only for a non-null GUID. Either way, this constructor chains to the
	    /// parameterless one, which creates the module and feature collections and ModifiedProperties.
	    /// </summary>
	    public secMembershipLevel(Guid? guidMembershipLevel, string name) : this()
        {
            if (guidMembershipLevel != null)
            {
                GuidMembershipLevel = guidMembershipLevel.Value;
                Name = name;
            }
        }

        /// <summary>
        /// String form of GuidMembershipLevel. Assigning text parses it with Guid.Parse, which
        /// throws FormatException on malformed input and ArgumentNullException on null.
        /// </summary>
        [NotMapped]
        public string Key {
            get {
                var keyBuilder = new StringBuilder();
                keyBuilder.Append(GuidMembershipLevel.ToString());
                return keyBuilder.ToString();
            }
            set {
                GuidMembershipLevel = System.Guid.Parse(value);
            }
        }
        /// <summary>
        /// Unix time in seconds with fractions kept; for example an UpdatedDate of 1970-01-01
        /// 00:01:30.5 gives 90.5. The subtraction ignores Kind, so local values are read as UTC.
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
        /// <summary>
        /// Mirrors _UpdatedDateTS for CreatedDate and returns null when no creation date is set.
        /// </summary>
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
        /// <summary>
        /// Not stored and never filled by this class; it only carries whatever a caller assigns.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Falls back to an empty string, so display code never receives null.
        /// </summary>
        public override string ToString()
        {
            if(Name != null) return Name.ToString();
            else return string.Empty;
        }

        /// <summary>
        /// The child classes shown do not override Equals, so these HashSets compare children by
        /// reference: adding the same object twice keeps one entry, while two distinct objects with
        /// equal keys both stay.
        /// </summary>
        public secMembershipLevel()
        {
			this.ModifiedProperties = new List<string>();
					this.secMembershipModules = new HashSet<secMembershipModule>();
					this.secMemLevelFeatures = new HashSet<secMemLevelFeature>();
                }

        /// <summary>
        /// Being virtual lets EF wrap these in lazy-loading proxies. Each secMembershipModule in
        /// the set can point back at this tier through its own secMembershipLevel property, which
        /// is why the reference-preserving serializer settings matter.
        /// </summary>
        public virtual ICollection<secMembershipModule> secMembershipModules { get; set; }
        public virtual ICollection<secMemLevelFeature> secMemLevelFeatures { get; set; }

		[DataMember]
		public Guid GuidMembershipLevel
		{
			get
			{
				return __GuidMembershipLevel;
			}
			set
			{
				__GuidMembershipLevel = value;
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
		public string NameKey
		{
			get
			{
				return __NameKey;
			}
			set
			{
				__NameKey = value;
			}
		}

		[DataMember]
		public int? MembershipLevel
		{
			get
			{
				return __MembershipLevel;
			}
			set
			{
				__MembershipLevel = value;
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
		public string DescriptionShort
		{
			get
			{
				return __DescriptionShort;
			}
			set
			{
				__DescriptionShort = value;
			}
		}

		[DataMember]
		public string DescriptionShort_ES
		{
			get
			{
				return __DescriptionShort_ES;
			}
			set
			{
				__DescriptionShort_ES = value;
			}
		}

		[DataMember]
		public string DescriptionShort_EN
		{
			get
			{
				return __DescriptionShort_EN;
			}
			set
			{
				__DescriptionShort_EN = value;
			}
		}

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

		/// <summary>
		/// EntitySetName is the plural set name and differs from the singular table name given in
		/// the Table attribute, so the two cannot be used in place of each other.
		/// </summary>
		public static readonly string EntityName = "secMembershipLevel";
		public static readonly string EntitySetName = "secMembershipLevels";

		/// <summary>
		/// Literal copies of every property and navigation name. A rename needs a matching edit
		/// here, since nothing links these strings to the members.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string GuidMembershipLevel = "GuidMembershipLevel";
			public static readonly string Name = "Name";
			public static readonly string NameKey = "NameKey";
			public static readonly string MembershipLevel = "MembershipLevel";
			public static readonly string Name_ES = "Name_ES";
			public static readonly string Name_EN = "Name_EN";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedBy = "UpdatedBy";
			public static readonly string CreatedBy = "CreatedBy";
			public static readonly string DescriptionShort = "DescriptionShort";
			public static readonly string DescriptionShort_ES = "DescriptionShort_ES";
			public static readonly string DescriptionShort_EN = "DescriptionShort_EN";
			public static readonly string Price = "Price";
			public static readonly string Price_USD = "Price_USD";
			public static readonly string Price_MXN = "Price_MXN";
			public static readonly string Bytes = "Bytes";
			public static readonly string secMembershipModules = "secMembershipModules";
			public static readonly string secMemLevelFeatures = "secMemLevelFeatures";
		}
	}
}
