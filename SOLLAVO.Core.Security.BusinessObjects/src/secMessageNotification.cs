/*
 * Defines the notification entity mapped to dbo.secMessageNotifications, keyed by
 * GuidMessageNotification and labelled by ActionKey. It holds base, English and Russian title and
 * description text. Optional links to a business object and a module are each held as a nullable
 * Guid plus an object, and the paired setters keep them consistent through shared backing fields.
 * The secMessageNotificationTemplates collection holds templates for this notification, but the
 * template side keeps its own key and object, and neither side fills in the other. Not-mapped
 * members add a text key, Unix-second timestamps and change tracking for ITrackable.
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

#region secMessageNotification

/// <summary>
/// EntityInfo names GuidMessageNotification as the key and ActionKey as the display text, and lists
/// no required property. Both IsReference settings let templates that point back here be serialized
/// as references rather than nested again.
/// </summary>
[global::System.Serializable]
	[global::SOLLAVO.Core.Common.Entities.Metadata.EntityInfo(PropertyKeyName= "GuidMessageNotification", PropertyDefaultText = "ActionKey", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
	[global::System.ComponentModel.DataAnnotations.Schema.Table("secMessageNotifications", Schema = "dbo")]
	[global::System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [global::System.Runtime.Serialization.DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]

public class secMessageNotification : global::SOLLAVO.Core.Common.Entities.ITrackable
    	, global::SOLLAVO.Core.Common.Entities.IMyEntity
	{ 
		public static readonly string EntityName = "secMessageNotification";
		public static readonly string EntitySetName = "secMessageNotifications";
		/// <summary>
		/// String names of every scalar and navigation member, kept in step with the properties by
		/// hand.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string GuidMessageNotification = "GuidMessageNotification";
			public static readonly string GuidBusinessObject = "GuidBusinessObject";
			public static readonly string ActionKey = "ActionKey";
			public static readonly string TitleMessage = "TitleMessage";
			public static readonly string Description = "Description";
			public static readonly string GuidModule = "GuidModule";
			public static readonly string TitleMessage_EN = "TitleMessage_EN";
			public static readonly string TitleMessage_RU = "TitleMessage_RU";
			public static readonly string Description_EN = "Description_EN";
			public static readonly string Description_RU = "Description_RU";
			public static readonly string Bytes = "Bytes";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string secBusinessObject = "secBusinessObject";
			public static readonly string secModule = "secModule";
			public static readonly string secMessageNotificationTemplates = "secMessageNotificationTemplates";
		}

		#region Primitive Properties
 
		/// <summary>
		/// Backing fields for the navigations, shared with the GuidBusinessObject and GuidModule
		/// setters.
		/// </summary>
		private secBusinessObject __secBusinessObject;
		private secModule __secModule;
		private Guid __GuidMessageNotification;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid GuidMessageNotification
		{
			get
			{
				return __GuidMessageNotification;
			}
			set
			{
				__GuidMessageNotification = value;
			}
		}

 
		private Guid? __GuidBusinessObject;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? GuidBusinessObject
		{
			get
			{
				return __GuidBusinessObject;
			}
			// Null clears the held business object. A new key that differs from a held object's
			// key swaps in a secBusinessObject carrying only that key, and with no object held
			// nothing is created. Example: if the held key is A and A is assigned, the held object
			// stays.
			set
			{
				__GuidBusinessObject = value;
				if (!value.HasValue)
					__secBusinessObject = null;
				else
				{
					if ( __secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value.Value )
						__secBusinessObject = new secBusinessObject(){ GuidBusinessObject = value.Value};
				} 					
			}
		}

 
		private string __ActionKey;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string ActionKey
		{
			get
			{
				return __ActionKey;
			}
			set
			{
				__ActionKey = value;
			}
		}

 
		private string __TitleMessage;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string TitleMessage
		{
			get
			{
				return __TitleMessage;
			}
			set
			{
				__TitleMessage = value;
			}
		}

 
		private string __Description;
		 
		[global::System.Runtime.Serialization.DataMember]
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

 
		private Guid? __GuidModule;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? GuidModule
		{
			get
			{
				return __GuidModule;
			}
			// Same rule for the module link: only a held secModule whose GuidModule equals the new
			// value survives.
			set
			{
				__GuidModule = value;
				if (!value.HasValue)
					__secModule = null;
				else
				{
					if ( __secModule != null && __secModule.GuidModule != value.Value )
						__secModule = new secModule(){ GuidModule = value.Value};
				} 					
			}
		}

 
		/// <summary>
		/// The _EN and _RU members are separate columns, and nothing here falls back to
		/// TitleMessage or Description when they are null.
		/// </summary>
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

		#endregion Primitive Properties

		#region Navigation Properties

		
		/// <summary>
		/// Not a DataMember, so DataContractSerializer skips it. Adding a template here sets
		/// neither its GuidMessageNotification nor its secMessageNotification.
		/// </summary>
		public virtual global::System.Collections.Generic.ICollection<secMessageNotificationTemplate> secMessageNotificationTemplates { get; set; } 

		[global::System.Runtime.Serialization.DataMember]
		public virtual secBusinessObject secBusinessObject
		{
			get
			{
				return __secBusinessObject;
			}
			set
			{
				// The foreign key follows the assigned object. Null keeps GuidBusinessObject.
				__secBusinessObject = value;
				if (value != null)
				{
					__GuidBusinessObject = value.GuidBusinessObject;
				}
			}
		}
 
 

		[global::System.Runtime.Serialization.DataMember]
		public virtual secModule secModule
		{
			get
			{
				return __secModule;
			}
			set
			{
				// The foreign key follows the assigned module. Null keeps GuidModule.
				__secModule = value;
				if (value != null)
				{
					__GuidModule = value.GuidModule;
				}
			}
		}


		#endregion Navigation Properties

		#region Constructors

		/// <summary>
		/// Runs the parameterless constructor first. A null guidMessageNotification skips both
		/// assignments, so actionKey is dropped as well.
		/// </summary>
		public secMessageNotification(Guid? guidMessageNotification, string actionKey) : this()
		{
 			if(guidMessageNotification != null)
			{
				this.GuidMessageNotification = guidMessageNotification.Value;
				this.ActionKey = actionKey;

			}
		}

		/// <summary>
		/// Starts ModifiedProperties and the template collection empty, so neither is null on a new
		/// object.
		/// </summary>
		public secMessageNotification() 
		{ 
			ModifiedProperties = new List<string>();
 			this.secMessageNotificationTemplates = new HashSet<secMessageNotificationTemplate>(); 
 		}

		#endregion Constructors

		#region Other Properties

 
		/// <summary>
		/// The NotMapped text form of GuidMessageNotification. Setting it parses with Guid.Parse,
		/// which throws on null or malformed text and leaves the key as it was.
		/// </summary>
		[NotMapped] 
		public string Key 
		{ 
			get 
			{ 
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidMessageNotification.ToString());
				
 

				return key.ToString(); 
			}
			set 
			{ 
				GuidMessageNotification = Guid.Parse(value); 
			}
		}

		/// <summary>
		/// Seconds since the Unix epoch, or null. Example: an UpdatedDate ten minutes after the
		/// epoch gives 600. The subtraction ignores DateTimeKind, so any value is read as UTC.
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
		/// Same conversion, applied to CreatedDate.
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
		/// These live on the object only. NotMapped keeps them out of the table, and without
		/// DataMember, DataContractSerializer omits them.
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
		/// The display text is ActionKey, or an empty string when it is null.
		/// </summary>
		public override string ToString()
		{
			if(this.ActionKey != null)
				return this.ActionKey.ToString();
			else
				return String.Empty;
		}


		#endregion ToString()
	}
	#endregion secMessageNotification
}
