/*
 * Holds one time zone row mapped to dbo.secTimeZone, marked for data contract and JSON
 * serialization with reference preservation. The row has a Guid key, a country code used as
 * display text, a name, a nullable integer ZoneID, nullable integer offsets, a DST flag with start
 * and end dates, and creation and update audit fields. It has no navigation properties, so every
 * setter just stores its value. Key converts the Guid to and from text, and two get-only
 * properties expose the audit dates as Unix epoch seconds.
 */
using SOLLAVO.Core.Common.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities.Metadata;


namespace SOLLAVO.Core.Security.BusinessObjects {

    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidTimeZone", PropertyDefaultText = "CountryCode", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
	[Table("secTimeZone", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public  partial class secTimeZone : ITrackable, IMyEntity
	{
		#region Navigation Properties

		/// <summary>
		/// Literal names for the entity and its set, unaffected by renaming the class.
		/// </summary>
		public static readonly string EntityName = "secTimeZone";
		public static readonly string EntitySetName = "secTimeZones";
		
		/// <summary>
		/// A null guidTimeZone leaves both GuidTimeZone and CountryCode unset, and the country code
		/// passed in is dropped. ModifiedProperties is initialised through the parameterless one.
		/// </summary>
		public secTimeZone(Guid? guidTimeZone, string countryCode) : this()
		{
			if (guidTimeZone != null)
			{
				GuidTimeZone = guidTimeZone.Value;
                CountryCode = countryCode;
            }
		}

		#endregion Navigation Properties


		/// <summary>
		/// Identity Helper
		/// </summary>
		public struct PropertyNames
		{
						/// <summary>
						/// No navigation names appear here because this entity has no
						/// relationships.
						/// </summary>
						public static readonly string GuidTimeZone = "GuidTimeZone";							public static readonly string CountryCode = "CountryCode";							public static readonly string Name = "Name";							public static readonly string ZoneID = "ZoneID";							public static readonly string CreatedDate = "CreatedDate";							public static readonly string CreatedBy = "CreatedBy";							public static readonly string UpdatedDate = "UpdatedDate";							public static readonly string UpdatedBy = "UpdatedBy";							public static readonly string UseDST = "UseDST";							public static readonly string StartDST = "StartDST";							public static readonly string EndDST = "EndDST";							public static readonly string HrsOffsetDST = "HrsOffsetDST";							public static readonly string HrsOffset = "HrsOffset";						}
				#region Properties

				/// <summary>
				/// Primary key field. It holds the default Guid until a constructor, the property
				/// or Key assigns it.
				/// </summary>
				private System.Guid __GuidTimeZone;
		
		[DataMember]		
		public  System.Guid GuidTimeZone
		{
			get
			{
				return __GuidTimeZone;
			}
			set
			{
				__GuidTimeZone = value;
			}
		}
			
		private string __CountryCode;
		
		[DataMember]		
		public  string CountryCode
		{
			get
			{
				return __CountryCode;
			}
			set
			{
				__CountryCode = value;

			}
		}
			
		private string __Name;
		
		[DataMember]		
		public  string Name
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
			
		private System.Int32? __ZoneID;
		
		[DataMember]		
		public  System.Int32? ZoneID
		{
			get
			{
				return __ZoneID;
			}
			set
			{
				__ZoneID = value;

			}
		}
			
		private System.DateTime? __CreatedDate;
		
		[DataMember]		
		public  System.DateTime? CreatedDate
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
			
		private System.Guid? __CreatedBy;
		
		[DataMember]		
		public  System.Guid? CreatedBy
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
			
		private System.DateTime? __UpdatedDate;
		
		[DataMember]		
		public  System.DateTime? UpdatedDate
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
			
		private System.Guid? __UpdatedBy;
		
		[DataMember]		
		public  System.Guid? UpdatedBy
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
			
		/// <summary>
		/// UseDST, StartDST, EndDST and the offset fields are stored independently, and this class
		/// does not check them against each other.
		/// </summary>
		private System.Boolean? __UseDST;
		
		[DataMember]		
		public  System.Boolean? UseDST
		{
			get
			{
				return __UseDST;
			}
			set
			{
				__UseDST = value;

			}
		}
			
		private System.DateTime? __StartDST;
		
		[DataMember]		
		public  System.DateTime? StartDST
		{
			get
			{
				return __StartDST;
			}
			set
			{
				__StartDST = value;

			}
		}
			
		private System.DateTime? __EndDST;
		
		[DataMember]		
		public  System.DateTime? EndDST
		{
			get
			{
				return __EndDST;
			}
			set
			{
				__EndDST = value;

			}
		}
			
		/// <summary>
		/// Nullable whole numbers, so null is kept distinct from zero.
		/// </summary>
		private System.Int32? __HrsOffsetDST;
		
		[DataMember]		
		public  System.Int32? HrsOffsetDST
		{
			get
			{
				return __HrsOffsetDST;
			}
			set
			{
				__HrsOffsetDST = value;

			}
		}
			
		private System.Int32? __HrsOffset;
		
		[DataMember]		
		public  System.Int32? HrsOffset
		{
			get
			{
				return __HrsOffset;
			}
			set
			{
				__HrsOffset = value;

			}
		}

		#endregion Properties



		#region Tracking Properties
		
		[NotMapped]
		public string Key
		{
			get
			{
				var sb = new StringBuilder();
				// Key is the Guid text of GuidTimeZone, and the setter parses it back with
				// Guid.Parse, which throws on bad input.
				sb.Append(GuidTimeZone.ToString());
				return sb.ToString();
			}
			set
			{
				// Key's setter goes through GuidTimeZone, so parsing the getter's text back
				// restores the same Guid.
				GuidTimeZone = Guid.Parse(value) ;
			}
		}

		[NotMapped]
		public System.Nullable<double> _UpdatedDateTS
		{
			get
			{
				// A missing date gives null, not zero, so it is not confused with the epoch.
				if(UpdatedDate == null)
				{
					return null;
				}
				else
				{
					// Seconds since 1970-01-01, so 1970-01-01 01:00 gives 3600. The value is
					// treated as UTC whatever its DateTimeKind, and null dates yield null.
					return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
			}
		}



		/// <summary>
		/// Get-only and recomputed from CreatedDate on every read.
		/// </summary>
		[NotMapped]
		public System.Nullable<double> _CreatedDateTS
		{
			get
			{
				if(CreatedDate == null)
				{
					return null;
				}
				else
				{
					// Same epoch conversion as _UpdatedDateTS, applied to CreatedDate.
					return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
			}
		}



		/// <summary>
		/// Neither mapped nor a DataMember. It is set only by callers and is not derived from
		/// CreatedBy here.
		/// </summary>
		[NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
		

		public override string ToString()
		{
			// CountryCode serves as the display text, and a null code prints as an empty string.
			if (CountryCode != null)
				return CountryCode.ToString();
			else
				return string.Empty;
		}

		#endregion Tracking Properties


		#region Constructors
		public secTimeZone() {
					// Only this constructor prepares ModifiedProperties for change tracking.
					ModifiedProperties = new List<string>();
					
		}
		#endregion Constructors


			/// <summary>
			/// Not mapped and not serialized as a DataMember. It starts at its type's default until
			/// a caller sets it.
			/// </summary>
			[NotMapped]	
			public TrackingState TrackingState { get; set; }
			/// <summary>
			/// The Guid and country code constructor chains to the parameterless one, so both
			/// constructors fill this list. DataContractSerializer skips constructors, so a
			/// deserialized instance can hold null here.
			/// </summary>
			[NotMapped]	
			public ICollection<string> ModifiedProperties { get; set; }
	}
}
