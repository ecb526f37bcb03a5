/*
 * Defines an entity for one row of the dbo.secCompAppHistory table: a dated set of nullable
 * counters and sizes, optionally linked to a company module. Entity Framework builds it through
 * the empty constructor, which also creates the change-tracking list. The pair of setters for
 * secCompanyModule and GuidCompanyModule keep the navigation and its foreign key in step. Key and
 * the two timestamp properties are computed on read and are not stored. The same object can be
 * written by Json.NET and by DataContract serializers, both set to preserve references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.GlobalObjects;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using SOLLAVO.Core.Common.Entities.Metadata;
using Newtonsoft.Json;
using System.Runtime.Serialization;

 


namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// EntityInfo tells shared code which property is the key, which gives display text and which
    /// hold the audit dates. IsReference on both serializer attributes means an instance reached
    /// twice is written once and then referenced.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName="GuidCompAppHistory", PropertyDefaultText = "TotalCreated", RequiredProperties = "StatDate", CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate")]
	[Table("secCompAppHistory", Schema = "dbo")]
	[DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secCompAppHistory : ITrackable, IMyEntity // POCO entity class 
	{

		#region Private Fields

        /// <summary>
        /// Backing field for the navigation. It is changed only through the two setters that also
        /// touch __GuidCompanyModule.
        /// </summary>
        private secCompanyModule __secCompanyModule;
		private System.Guid __GuidCompAppHistory;
		private System.Nullable<System.Guid> __GuidCompanyModule;
		private System.DateTime __StatDate;
		private System.Nullable<double> __TotalBytes;
		private System.Nullable<int> __TotalCreated;
		private System.Nullable<int> __TotalDeleted;
		private System.Nullable<int> __TotalUpdated;
		private System.Nullable<int> __TotalMessages;
		private System.Nullable<double> __TotalSumBytes;
		private System.Nullable<double> __TotalSumKbytes;
		private System.Nullable<double> __TotalSumMb;
		private System.Nullable<int> __TotalUsers;
		private System.Nullable<int> __TotalCustomRoles;
		private System.Nullable<double> __TotalFilesGb;
		private System.Nullable<int> __Bytes;
		private System.Nullable<System.DateTime> __CreatedDate;
		private System.Nullable<System.DateTime> __UpdatedDate;
		private System.Nullable<double> __TotalNowGlobalBytes;
		private System.Nullable<int> __TotalErrors;

		#endregion Private Fields

        /// <summary>
        /// A null guid drops totalCreated as well. For example, (null, 5) leaves the default key,
        /// TotalCreated stays null and ToString returns an empty string.
        /// </summary>
        public secCompAppHistory(System.Nullable<System.Guid> guidCompAppHistory, int totalCreated) : this()
        {
            if (guidCompAppHistory.HasValue)
            {
                GuidCompAppHistory = guidCompAppHistory.Value;
                TotalCreated = totalCreated;
            }
        }

		/// <summary>
		/// The key Guid as text, so callers can handle keys as strings. Not mapped to a column.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				var sb = new StringBuilder();
				// Guid.ToString uses the default hyphenated lowercase form, so the getter returns
				// the same text as GuidCompAppHistory.ToString().
				sb.Append(GuidCompAppHistory.ToString());
				return sb.ToString();
			}
			set
			{
				// Guid.Parse throws on a null or malformed string, and the key then stays as it
				// was.
				GuidCompAppHistory = Guid.Parse(value);
			}
		}

        /// <summary>
        /// Seconds since the Unix epoch as a double, or null when UpdatedDate is null. DateTime
        /// subtraction ignores Kind, so a local or unspecified value is read as if it were UTC. One
        /// day and 30 minutes past the epoch gives 86400 + 1800 = 88200.
        /// </summary>
        [NotMapped]
        public System.Nullable<double> _UpdatedDateTS
        {
            get
            {
                return this.UpdatedDate == null ? null : (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }
        }

        /// <summary>
        /// Same conversion for CreatedDate. Fractions of a second survive in the fractional part of
        /// the result.
        /// </summary>
        [NotMapped]
        public System.Nullable<double> _CreatedDateTS
        {
            get
            {
                return this.CreatedDate == null ? null : (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }
        }

        /// <summary>
        /// Not mapped, and nothing in this class fills it, so it stays null unless a caller sets
        /// it.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }


        /// <summary>
        /// Uses TotalCreated, the property named as default text in EntityInfo. A null count yields
        /// an empty string rather than null.
        /// </summary>
        public override string ToString()
        {
            if (this.TotalCreated != null)
                return this.TotalCreated.ToString();
            else
                return string.Empty;
        }

        // Empty constructor is required for EF.
        public secCompAppHistory()
        {
            // Only this constructor sets ModifiedProperties; the parameterized one chains to it.
            this.ModifiedProperties = new List<string>();
        }

		// Reference properties 
		[DataMember]
		public virtual secCompanyModule secCompanyModule
        {
            get
            {
                return this.__secCompanyModule;
            }
            // Assigning a module copies its key into __GuidCompanyModule. Assigning null clears
            // only the navigation, so the foreign key keeps its old value.
            set
            {
                this.__secCompanyModule = value;
                if (value != null)
                {
                    this.__GuidCompanyModule = value.GuidCompanyModule;
                }
            }
        }

		// Primitive properties 
		[DataMember]
		public System.Guid GuidCompAppHistory
		{
			get
			{
				return this.__GuidCompAppHistory;
			}
			set
			{
				this.__GuidCompAppHistory = value;
			}
		}

		[DataMember]
		public System.Nullable<System.Guid> GuidCompanyModule
		{
			get
			{
				return this.__GuidCompanyModule;
			}
			// A null key also drops the navigation. A different key replaces a loaded module with
			// a new one holding only that key. If no module is loaded, or the key is the same, the
			// navigation is left alone.
			set
			{
				this.__GuidCompanyModule = value;
                if (!value.HasValue)
                {
                    this.__secCompanyModule = null;
                }
                else
                {
                    if (this.__secCompanyModule != null && this.__secCompanyModule.GuidCompanyModule != value.Value){
                        // The replacement module has only its key set. Its other data is not
                        // loaded here.
                        this.__secCompanyModule = new secCompanyModule { GuidCompanyModule = value.Value };
                    }
                }
			}
		}

		/// <summary>
		/// StatDate is the one non-nullable date and is listed in RequiredProperties. If it is
		/// never set it holds default(DateTime).
		/// </summary>
		[DataMember]
		public System.DateTime StatDate
		{
			get
			{
				return this.__StatDate;
			}
			set
			{
				this.__StatDate = value;
			}
		}

		/// <summary>
		/// Each counter and size below is a plain store with no range or unit check. No property
		/// here is derived from another, for example TotalSumKbytes is not computed from
		/// TotalSumBytes.
		/// </summary>
		[DataMember]
		public System.Nullable<double> TotalBytes
		{
			get
			{
				return this.__TotalBytes;
			}
			set
			{
				this.__TotalBytes = value;
			}
		}

		[DataMember]
		public System.Nullable<int> TotalCreated
		{
			get
			{
				return this.__TotalCreated;
			}
			set
			{
				this.__TotalCreated = value;
			}
		}

		[DataMember]
		public System.Nullable<int> TotalDeleted
		{
			get
			{
				return this.__TotalDeleted;
			}
			set
			{
				this.__TotalDeleted = value;
			}
		}

		[DataMember]
		public System.Nullable<int> TotalUpdated
		{
			get
			{
				return this.__TotalUpdated;
			}
			set
			{
				this.__TotalUpdated = value;
			}
		}

		[DataMember]
		public System.Nullable<int> TotalMessages
		{
			get
			{
				return this.__TotalMessages;
			}
			set
			{
				this.__TotalMessages = value;
			}
		}

		[DataMember]
		public System.Nullable<double> TotalSumBytes
		{
			get
			{
				return this.__TotalSumBytes;
			}
			set
			{
				this.__TotalSumBytes = value;
			}
		}

		[DataMember]
		public System.Nullable<double> TotalSumKbytes
		{
			get
			{
				return this.__TotalSumKbytes;
			}
			set
			{
				this.__TotalSumKbytes = value;
			}
		}

		[DataMember]
		public System.Nullable<double> TotalSumMb
		{
			get
			{
				return this.__TotalSumMb;
			}
			set
			{
				this.__TotalSumMb = value;
			}
		}

		[DataMember]
		public System.Nullable<int> TotalUsers
		{
			get
			{
				return this.__TotalUsers;
			}
			set
			{
				this.__TotalUsers = value;
			}
		}

		[DataMember]
		public System.Nullable<int> TotalCustomRoles
		{
			get
			{
				return this.__TotalCustomRoles;
			}
			set
			{
				this.__TotalCustomRoles = value;
			}
		}

		[DataMember]
		public System.Nullable<double> TotalFilesGb
		{
			get
			{
				return this.__TotalFilesGb;
			}
			set
			{
				this.__TotalFilesGb = value;
			}
		}

		[DataMember]
		public System.Nullable<int> Bytes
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

		/// <summary>
		/// CreatedDate is named in EntityInfo, but nothing in this class stamps it. It is the input
		/// for _CreatedDateTS.
		/// </summary>
		[DataMember]
		public System.Nullable<System.DateTime> CreatedDate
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
		public System.Nullable<System.DateTime> UpdatedDate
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
		public System.Nullable<double> TotalNowGlobalBytes
		{
			get
			{
				return this.__TotalNowGlobalBytes;
			}
			set
			{
				this.__TotalNowGlobalBytes = value;
			}
		}

		[DataMember]
		public System.Nullable<int> TotalErrors
		{
			get
			{
				return this.__TotalErrors;
			}
			set
			{
				this.__TotalErrors = value;
			}
		}


		#region Tracking Properties

        /// <summary>
        /// Not mapped. It starts at the enum's default value until a caller sets it.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Starts as an empty list from the empty constructor. None of the setters here add names
        /// to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		#endregion Tracking Properties
        /// <summary>
        /// Entity name and set name kept as plain strings for callers that look the entity up by
        /// name.
        /// </summary>
        public static readonly string EntityName = @"secCompAppHistory";
        public static readonly string EntitySetName = @"secCompAppHistories";
        /// <summary>
        /// Property names as string constants, including the secCompanyModule navigation but not
        /// the computed Key or timestamp properties. Nothing checks them against the real
        /// properties, so a renamed property needs its entry renamed too.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidCompAppHistory = "GuidCompAppHistory";
            public static readonly string GuidCompanyModule = "GuidCompanyModule";
            public static readonly string StatDate = "StatDate";
            public static readonly string TotalBytes = "TotalBytes";
            public static readonly string TotalCreated = "TotalCreated";
            public static readonly string TotalDeleted = "TotalDeleted";
            public static readonly string TotalUpdated = "TotalUpdated";
            public static readonly string TotalMessages = "TotalMessages";
            public static readonly string TotalSumBytes = "TotalSumBytes";
            public static readonly string TotalSumKbytes = "TotalSumKbytes";
            public static readonly string TotalSumMb = "TotalSumMb";
            public static readonly string TotalUsers = "TotalUsers";
            public static readonly string TotalCustomRoles = "TotalCustomRoles";
            public static readonly string TotalFilesGb = "TotalFilesGb";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string TotalNowGlobalBytes = "TotalNowGlobalBytes";
            public static readonly string TotalErrors = "TotalErrors";
            public static readonly string secCompanyModule = "secCompanyModule";
        }
    }

}
