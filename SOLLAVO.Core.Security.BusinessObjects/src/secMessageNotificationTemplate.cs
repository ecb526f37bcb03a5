/*
 * Defines the notification-template entity mapped to dbo.secMessageNotificationTemplates, keyed by
 * GuidMessageTemplate and labelled by FromEmail. It holds sender details, subject, CC, an HTML
 * body and localized title and description text. Its one link, to a secMessageNotification, is
 * held both as the nullable GuidMessageNotification and as an object, and the two setters keep
 * them consistent through a shared backing field. Beyond the dates, EntityInfo also names a
 * company column, creator and updater columns and a deleted flag, which are plain nullable values
 * here. Not-mapped members add a text key, Unix-second timestamps and change tracking for
 * ITrackable.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel.DataAnnotations;
using global::System.ComponentModel.DataAnnotations.Schema;
using global::System.Linq;
using global::System.Text;
using global::System.Threading.Tasks;

namespace SOLLAVO.Core.Security.BusinessObjects
{

#region secMessageNotificationTemplate

/// <summary>
/// EntityInfo refers to GuidCompany, CreatedBy, UpdatedBy and IsDeleted by name, so renaming any of
/// them means updating the attribute too. The IsReference settings let a template and its
/// notification, which lists templates, be serialized without repeating either.
/// </summary>
[global::System.Serializable]
	[global::SOLLAVO.Core.Common.Entities.Metadata.EntityInfo(PropertyKeyName= "GuidMessageTemplate", PropertyDefaultText = "FromEmail", CompanyPropertyName = "GuidCompany", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
	[global::System.ComponentModel.DataAnnotations.Schema.Table("secMessageNotificationTemplates", Schema = "dbo")]
	[global::System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [global::System.Runtime.Serialization.DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]

public class secMessageNotificationTemplate : global::SOLLAVO.Core.Common.Entities.ITrackable
    	, global::SOLLAVO.Core.Common.Entities.IMyEntity
	{ 
		public static readonly string EntityName = "secMessageNotificationTemplate";
		public static readonly string EntitySetName = "secMessageNotificationTemplates";
		/// <summary>
		/// Member names as strings; secMessageNotification is the only navigation listed.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string GuidMessageTemplate = "GuidMessageTemplate";
			public static readonly string FromEmail = "FromEmail";
			public static readonly string TemplateHtml = "TemplateHtml";
			public static readonly string FromName = "FromName";
			public static readonly string GuidMessageNotification = "GuidMessageNotification";
			public static readonly string IsBase = "IsBase";
			public static readonly string GuidCompany = "GuidCompany";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string CreatedBy = "CreatedBy";
			public static readonly string UpdatedBy = "UpdatedBy";
			public static readonly string IsDeleted = "IsDeleted";
			public static readonly string ActionGroupKey = "ActionGroupKey";
			public static readonly string Title = "Title";
			public static readonly string MessageSubject = "MessageSubject";
			public static readonly string ToCC = "ToCC";
			public static readonly string Description_RU = "Description_RU";
			public static readonly string Description_EN = "Description_EN";
			public static readonly string TitleMessage_EN = "TitleMessage_EN";
			public static readonly string TitleMessage_RU = "TitleMessage_RU";
			public static readonly string Bytes = "Bytes";
			public static readonly string secMessageNotification = "secMessageNotification";
		}

		#region Primitive Properties
 
		/// <summary>
		/// Shared by the GuidMessageNotification setter and the secMessageNotification navigation
		/// setter.
		/// </summary>
		private secMessageNotification __secMessageNotification;
		private Guid __GuidMessageTemplate;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid GuidMessageTemplate
		{
			get
			{
				return __GuidMessageTemplate;
			}
			set
			{
				__GuidMessageTemplate = value;
			}
		}

 
		private string __FromEmail;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string FromEmail
		{
			get
			{
				return __FromEmail;
			}
			set
			{
				__FromEmail = value;
			}
		}

 
		private string __TemplateHtml;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string TemplateHtml
		{
			get
			{
				return __TemplateHtml;
			}
			set
			{
				__TemplateHtml = value;
			}
		}

 
		private string __FromName;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string FromName
		{
			get
			{
				return __FromName;
			}
			set
			{
				__FromName = value;
			}
		}

 
		private Guid? __GuidMessageNotification;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? GuidMessageNotification
		{
			get
			{
				return __GuidMessageNotification;
			}
			// Null drops the held notification. A non-null value that differs from a held
			// notification's key replaces it with a new secMessageNotification holding only that
			// key. Its constructor gives it an empty template collection that does not include
			// this template. With no notification held, nothing is created.
			set
			{
				__GuidMessageNotification = value;
				if (!value.HasValue)
					__secMessageNotification = null;
				else
				{
					if ( __secMessageNotification != null && __secMessageNotification.GuidMessageNotification != value.Value )
						__secMessageNotification = new secMessageNotification(){ GuidMessageNotification = value.Value};
				} 					
			}
		}

 
		/// <summary>
		/// Nullable, so null is a third state besides true and false, and nothing here maps null to
		/// either.
		/// </summary>
		private bool? __IsBase;
		 
		[global::System.Runtime.Serialization.DataMember]
		public bool? IsBase
		{
			get
			{
				return __IsBase;
			}
			set
			{
				__IsBase = value;
			}
		}

 
		/// <summary>
		/// A plain nullable value with no navigation. EntityInfo refers to it by name as the
		/// company property.
		/// </summary>
		private Guid? __GuidCompany;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? GuidCompany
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

 
		private DateTime? __CreatedDate;
		 
		[global::System.Runtime.Serialization.DataMember]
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

 
		private DateTime? __UpdatedDate;
		 
		[global::System.Runtime.Serialization.DataMember]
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

 
		/// <summary>
		/// Named as CreatedByPropertyName in EntityInfo. Nothing here links it to the NotMapped
		/// CreatedByUser.
		/// </summary>
		private Guid? __CreatedBy;
		 
		[global::System.Runtime.Serialization.DataMember]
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

 
		private Guid? __UpdatedBy;
		 
		[global::System.Runtime.Serialization.DataMember]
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

 
		/// <summary>
		/// Named as DeletedPropertyName in EntityInfo. Setting it removes nothing from this object
		/// or from its notification.
		/// </summary>
		private bool? __IsDeleted;
		 
		[global::System.Runtime.Serialization.DataMember]
		public bool? IsDeleted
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

 
		private string __ActionGroupKey;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string ActionGroupKey
		{
			get
			{
				return __ActionGroupKey;
			}
			set
			{
				__ActionGroupKey = value;
			}
		}

 
		private string __Title;
		 
		[global::System.Runtime.Serialization.DataMember]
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

 
		private string __MessageSubject;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string MessageSubject
		{
			get
			{
				return __MessageSubject;
			}
			set
			{
				__MessageSubject = value;
			}
		}

 
		private string __ToCC;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string ToCC
		{
			get
			{
				return __ToCC;
			}
			set
			{
				__ToCC = value;
			}
		}

 
		private string __Description_RU;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string Description_RU
		{
			get
			{
				return __Description_RU;
			}
			set
			{
				__Description_RU = value;
			}
		}

 
		private string __Description_EN;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string Description_EN
		{
			get
			{
				return __Description_EN;
			}
			set
			{
				__Description_EN = value;
			}
		}

 
		private string __TitleMessage_EN;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string TitleMessage_EN
		{
			get
			{
				return __TitleMessage_EN;
			}
			set
			{
				__TitleMessage_EN = value;
			}
		}

 
		private string __TitleMessage_RU;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string TitleMessage_RU
		{
			get
			{
				return __TitleMessage_RU;
			}
			set
			{
				__TitleMessage_RU = value;
			}
		}

 
		private int? __Bytes;
		 
		[global::System.Runtime.Serialization.DataMember]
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

		#endregion Primitive Properties


		#region Navigation Properties

		/// <summary>
		/// Assigning a notification copies its key into the backing field directly, so the object
		/// is kept as assigned. Null clears only the object, and GuidMessageNotification keeps its
		/// value. The template is not added to that notification's secMessageNotificationTemplates.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public virtual secMessageNotification secMessageNotification
		{
			get
			{
				return __secMessageNotification;
			}
			set
			{
				__secMessageNotification = value;
				if (value != null)
				{
					__GuidMessageNotification = value.GuidMessageNotification;
				}
			}
		}


		#endregion Navigation Properties

		#region Constructors

		/// <summary>
		/// Runs the parameterless constructor first. If guidMessageTemplate is null, fromEmail is
		/// ignored and both stay unset.
		/// </summary>
		public secMessageNotificationTemplate(Guid? guidMessageTemplate, string fromEmail) : this()
		{
 			if(guidMessageTemplate != null)
			{
				this.GuidMessageTemplate = guidMessageTemplate.Value;
				this.FromEmail = fromEmail;

			}
		}

		/// <summary>
		/// Only ModifiedProperties needs creating, since this entity has no collection navigation.
		/// </summary>
		public secMessageNotificationTemplate() 
		{ 
			ModifiedProperties = new List<string>();
 		}

		#endregion Constructors

		#region Other Properties

 
		/// <summary>
		/// The NotMapped text of GuidMessageTemplate. The setter's Guid.Parse throws on null or
		/// malformed input, leaving the key unchanged.
		/// </summary>
		[NotMapped] 
		public string Key 
		{ 
			get 
			{ 
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidMessageTemplate.ToString());
				
 

				return key.ToString(); 
			}
			set 
			{ 
				GuidMessageTemplate = Guid.Parse(value); 
			}
		}

		/// <summary>
		/// Seconds since the Unix epoch as a double, or null if UpdatedDate is null. Example: two
		/// hours after the epoch gives 7200, and a date before the epoch gives a negative value.
		/// </summary>
		[NotMapped] 
		public Double? _UpdatedDateTS 
		{ 
			get 
			{ 
					if (UpdatedDate == null)
						return null;
				
									
				return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; 
			} 
		}
		
		/// <summary>
		/// The CreatedDate counterpart, with the same handling of DateTimeKind: the value is read
		/// as UTC whatever its kind.
		/// </summary>
		[NotMapped] 
		public Double? _CreatedDateTS 
		{ 
			get 
			{ 
					if (CreatedDate == null)
						return null;
				
									
				return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; 
			} 
		}


 
		#endregion Other Properties

		#region Annotations
 
		/// <summary>
		/// NotMapped tracking annotations, which are never stored in the table.
		/// </summary>
		[NotMapped] 
		public global::SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; } 
 		[NotMapped] 
		public global::SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }

		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }
		#endregion Annotations

		#region ToString()
		/// <summary>
		/// Shows FromEmail, the display property named in EntityInfo, or an empty string when it is
		/// null.
		/// </summary>
		public override string ToString()
		{
			if(this.FromEmail != null)
				return this.FromEmail.ToString();
			else
				return String.Empty;
		}


		#endregion ToString()
	}
	#endregion secMessageNotificationTemplate
}
