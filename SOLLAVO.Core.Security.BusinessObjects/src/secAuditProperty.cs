/*
 * Holds one audited property record: its name, type, display text and a value stored in one of
 * several typed fields (int, text, GUID, binary or string), keyed by GuidProperty and linked to
 * its parent audit through AuditId. AuditId and the secAudit navigation are kept in step from both
 * sides. Assigning the navigation copies its id, and setting a different id replaces a loaded
 * audit with a new instance that holds only that id. Key exposes GuidProperty as a string, and the
 * parameterless constructor prepares an empty ModifiedProperties list.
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
    [EntityInfo(PropertyKeyName = "GuidProperty", PropertyDefaultText = "PropertyName", RequiredProperties = "AuditId,PropertyName,secAudit")]
	[Table("secAuditProperty", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public  partial class secAuditProperty : ITrackable, IMyEntity
	{
		#region Navigation Properties

		public static readonly string EntityName = "secAuditProperty";
		public static readonly string EntitySetName = "secAuditProperties";
		
		/// <summary>
		/// A null guidProperty skips both assignments, so propertyName is discarded and
		/// GuidProperty stays empty. ModifiedProperties is still created on this path.
		/// </summary>
		public secAuditProperty(Guid? guidProperty, string propertyName) : this()
		{
			if (guidProperty != null)
			{
				GuidProperty = guidProperty.Value;
                PropertyName = propertyName;
            }
		}
		
		private secAudit __secAudit;

		// Many to One [dbo].[secAuditProperty] -> [secAudit] (Operation)
		// Target property
		[DataMember]		
		public virtual secAudit secAudit
		{
			get
			{
				return __secAudit;
			}
			set
			{
				// Detaching the audit (null, as when it is not loaded) keeps AuditId as it is.
				__secAudit = value;
				if (value != null)
				{
					// The backing field is written directly, so the AuditId setter's replacement
					// check does not run here.
					__AuditId = value.AuditId;
				}
			}
		}

		#endregion Navigation Properties


		/// <summary>
		/// Identity Helper
		/// </summary>
		public struct PropertyNames
		{
						/// <summary>
						/// Each constant equals its member's name, keeping the exact casing, as in
						/// the lower-case propertyValueGuid and propertyValueBinary. Callers can
						/// use these to name a property without a hand-typed literal.
						/// </summary>
						public static readonly string AuditId = "AuditId";							public static readonly string PropertyName = "PropertyName";							public static readonly string PropertyValueInt = "PropertyValueInt";							public static readonly string PropertyValueText = "PropertyValueText";							public static readonly string propertyValueGuid = "propertyValueGuid";							public static readonly string propertyValueBinary = "propertyValueBinary";							public static readonly string PropertyType = "PropertyType";							public static readonly string PropertyDisplay = "PropertyDisplay";							public static readonly string PropertyValue = "PropertyValue";							public static readonly string GuidProperty = "GuidProperty";							public static readonly string secAudit = "secAudit";						}
				#region Properties

				private System.Guid __AuditId;
		
		[DataMember]		
		public  System.Guid AuditId
		{
			get
			{
				return __AuditId;
			}
			set
			{
				__AuditId = value;

				// A loaded audit with a different id is swapped for a bare secAudit that carries
				// only the new id, so the navigation never points at the wrong audit. For example,
				// with audit A loaded, setting AuditId to B leaves secAudit as a new object with
				// AuditId B and no other data. With no audit loaded, only the key changes.
				if (__secAudit != null && __secAudit.AuditId != value)
				{
					__secAudit = new secAudit {AuditId = value};
				}
			}
		}
			
		private string __PropertyName;
		
		[DataMember]		
		public  string PropertyName
		{
			get
			{
				return __PropertyName;
			}
			set
			{
				__PropertyName = value;

			}
		}
			
		private System.Int32? __PropertyValueInt;
		
		[DataMember]		
		public  System.Int32? PropertyValueInt
		{
			get
			{
				return __PropertyValueInt;
			}
			set
			{
				__PropertyValueInt = value;

			}
		}
			
		private string __PropertyValueText;
		
		[DataMember]		
		public  string PropertyValueText
		{
			get
			{
				return __PropertyValueText;
			}
			set
			{
				__PropertyValueText = value;

			}
		}
			
		private System.Guid? __propertyValueGuid;
		
		[DataMember]		
		public  System.Guid? propertyValueGuid
		{
			get
			{
				return __propertyValueGuid;
			}
			set
			{
				__propertyValueGuid = value;

			}
		}
			
		private System.Byte[] __propertyValueBinary;
		
		[DataMember]		
		public  System.Byte[] propertyValueBinary
		{
			get
			{
				return __propertyValueBinary;
			}
			set
			{
				__propertyValueBinary = value;

			}
		}
			
		private string __PropertyType;
		
		[DataMember]		
		public  string PropertyType
		{
			get
			{
				return __PropertyType;
			}
			set
			{
				__PropertyType = value;

			}
		}
			
		private string __PropertyDisplay;
		
		[DataMember]		
		public  string PropertyDisplay
		{
			get
			{
				return __PropertyDisplay;
			}
			set
			{
				__PropertyDisplay = value;

			}
		}
			
		private string __PropertyValue;
		
		[DataMember]		
		public  string PropertyValue
		{
			get
			{
				return __PropertyValue;
			}
			set
			{
				__PropertyValue = value;

			}
		}
			
		/// <summary>
		/// GuidProperty is the key named in EntityInfo, and Key reads and writes it.
		/// </summary>
		private System.Guid __GuidProperty;
		
		[DataMember]		
		public  System.Guid GuidProperty
		{
			get
			{
				return __GuidProperty;
			}
			set
			{
				__GuidProperty = value;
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
				// The Guid's default string form is the 36-character hyphenated format, and
				// Guid.Parse in the setter reads that format back.
				sb.Append(GuidProperty.ToString());
				return sb.ToString();
			}
			set
			{
				// Guid.Parse throws on null or on text that is not a GUID, and GuidProperty is
				// left unchanged in that case.
				GuidProperty = Guid.Parse(value) ;
			}
		}


		[NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
		

		public override string ToString()
		{
			// A missing name yields an empty string rather than null, so display code always gets
			// text.
			if (PropertyName != null)
				return PropertyName.ToString();
			else
				return string.Empty;
		}

		#endregion Tracking Properties


		#region Constructors
		public secAuditProperty() {
					// The list starts empty rather than null, so tracking code can add changed
					// property names without a null check.
					ModifiedProperties = new List<string>();
					
		}
		#endregion Constructors


			/// <summary>
			/// Neither tracking member is mapped to a table column; both exist only on the object.
			/// </summary>
			[NotMapped]	
			public TrackingState TrackingState { get; set; }
			[NotMapped]	
			public ICollection<string> ModifiedProperties { get; set; }
	}
}
