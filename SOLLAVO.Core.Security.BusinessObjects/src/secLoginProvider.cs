/*
 * Describes one row of dbo.secLoginProviders as an entity that EF maps through its data
 * annotations and that both the data-contract serializer and Json.NET can serialize. Stored values
 * sit in private backing fields behind plain properties. The NotMapped members add a string key,
 * Unix-epoch timestamps and change-tracking state, none of which reaches a column. The
 * parameterless constructor must run, directly or through the chained one, so that
 * ModifiedProperties and secUser_LoginProviders are never null.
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
    /// The attribute names GuidLoginProvider as key and Name as display text. It lists only the two
    /// date properties because this class has no CreatedBy or UpdatedBy members. IsReference on
    /// both serializers keeps object identity, so one instance reached twice is written once and
    /// referenced afterwards.
    /// </summary>
    [EntityInfo(PropertyKeyName = "GuidLoginProvider", PropertyDefaultText = "Name", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secLoginProviders", Schema = "dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqTypeAttribute]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Serializable]
    public class secLoginProvider : ITrackable, IMyEntity
    {
        private  string __Name;
        private  string __Url;
        private  string __Description;
        private  Guid __GuidLoginProvider;
        private  int? __Bytes;
        private  DateTime? __CreatedDate;
        private  DateTime? __UpdatedDate;

	    /// <summary>
	    /// Sets the key and name only when a GUID is given. With null, the key stays Guid.Empty and
	    /// Name stays null, and the collections set up by the parameterless constructor are
	    /// created here too.
	    /// </summary>
	    public secLoginProvider(Guid? guidLoginProvider, string name) : this()
        {
            if (guidLoginProvider != null)
            {
                GuidLoginProvider = guidLoginProvider.Value;
                Name = name;
            }
        }

        /// <summary>
        /// Text form of the GUID key, 36 characters with hyphens. The setter goes through
        /// Guid.Parse, which throws on null or malformed text before the key is touched.
        /// </summary>
        [NotMapped]
        public string Key {
            get {
                var keyBuilder = new StringBuilder();
                keyBuilder.Append(GuidLoginProvider.ToString());
                return keyBuilder.ToString();
            }
            set {
                GuidLoginProvider = System.Guid.Parse(value);
            }
        }
        /// <summary>
        /// Seconds since 1970-01-01 as a double, or null when there is no date. DateTime
        /// subtraction ignores Kind, so a local time is counted as if it were UTC; for example
        /// 1970-01-02 00:00:30 gives 86430.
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
        /// Same epoch arithmetic as _UpdatedDateTS, applied to CreatedDate.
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
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Returns an empty string rather than null when Name is unset, so callers that display or
        /// concatenate it never receive null.
        /// </summary>
        public override string ToString()
        {
            if(Name != null) return Name.ToString();
            else return string.Empty;
        }

        /// <summary>
        /// A fresh entity keeps Guid.Empty as key and null in every string, date and Bytes until
        /// they are assigned.
        /// </summary>
        public secLoginProvider()
        {
			this.ModifiedProperties = new List<string>();
					this.secUser_LoginProviders = new HashSet<secUser_LoginProviders>();
                }

        /// <summary>
        /// Being virtual lets EF substitute a lazy-loading proxy. The empty HashSet from the
        /// constructor means Add works before anything is loaded.
        /// </summary>
        public virtual ICollection<secUser_LoginProviders> secUser_LoginProviders { get; set; }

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
		public string Url
		{
			get
			{
				return __Url;
			}
			set
			{
				__Url = value;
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
		public Guid GuidLoginProvider
		{
			get
			{
				return __GuidLoginProvider;
			}
			set
			{
				__GuidLoginProvider = value;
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

        [NotMapped]
        public TrackingState TrackingState { get; set; }

        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		public static readonly string EntityName = "secLoginProvider";
		public static readonly string EntitySetName = "secLoginProviders";

		/// <summary>
		/// Literal copies of each property and navigation name. The compiler does not tie them to
		/// the properties, so renaming a property needs a matching hand edit here.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string Name = "Name";
			public static readonly string Url = "Url";
			public static readonly string Description = "Description";
			public static readonly string GuidLoginProvider = "GuidLoginProvider";
			public static readonly string Bytes = "Bytes";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string secUser_LoginProviders = "secUser_LoginProviders";
		}
	}
}
