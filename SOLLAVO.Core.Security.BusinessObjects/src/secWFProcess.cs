/*
 * Represents a workflow process row of dbo.secWFProcess: its key, title, owning business object,
 * audit stamps, soft-delete flag, process key, auto-start flag and nullable links to
 * business-object properties, another business object and a default state. Seven navigation
 * properties are each paired with a foreign-key field. Setting a navigation copies its id into
 * that field. Setting a key clears the navigation on null, or replaces a loaded navigation whose
 * id differs with an id-only stub, and both sides write backing fields directly.
 * GuidBusinessObject is the one non-nullable key of the set, so its setter has no clearing branch.
 */
namespace SOLLAVO.Core.Security.BusinessObjects {
	using Common.Entities;
	using Common.Entities.Metadata;
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Text;
	using System.Xml.Serialization;

	/// <summary>
	/// RequiredProperties names Title, GuidBusinessObject, AutoStart and secBusinessObject by
	/// string, and these strings must follow any rename of those properties. IsReference makes the
	/// JSON and DataContract serializers write shared objects once, which cyclic process-activity
	/// graphs need.
	/// </summary>
	[Serializable, EntityInfo(PropertyKeyName = "GuidProcess", PropertyDefaultText = "Title", RequiredProperties = "Title,GuidBusinessObject,AutoStart,secBusinessObject", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted"), Table("secWFProcess", Schema = "dbo"), System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType, JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secWFProcess : ITrackable, IMyEntity {

		/// <summary>
		/// Without a value for guidProcess the title is ignored too, and the collections and
		/// ModifiedProperties come from the parameterless constructor, which this one chains to.
		/// </summary>
		public secWFProcess(Guid? guidProcess, string title) : this()
		{
			if(guidProcess.HasValue)
			{
				this.GuidProcess = guidProcess.Value;
				this.Title = title;
			}
		}

		[NotMapped]
		public string Key
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				// GuidProcess is a non-nullable Guid, so Key always returns a hyphenated Guid
				// string and is never null.
				sb.Append(this.GuidProcess.ToString());
				return sb.ToString();
			}
			set
			{
				// Guid.Parse throws on null or malformed text, so only Guid strings like the
				// getter's output can be assigned.
				this.GuidProcess = Guid.Parse(value);
			}
		}
		[NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
				// Epoch seconds from UpdatedDate, with the Kind ignored; for example, 1970-01-01
				// 00:01:30 gives 90, and a null date gives null.
				return this.UpdatedDate == null ? (double?)null : (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}
		[NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
				// Same epoch-seconds conversion for CreatedDate.
				return this.CreatedDate == null ? (double?)null : (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}
		[NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

		public override string ToString()
		{
			// Title's own ToString returns the same string, so the result is Title or an empty
			// string.
			if (Title != null)
				return Title.ToString();
			else
				return string.Empty;
		}


		public static readonly string EntityName = "secWFProcess";
		public static readonly string EntitySetName = "secWFProcesses";

		public secWFProcess()
		{
			// The two-argument constructor chains here, so both child collections and
			// ModifiedProperties start empty and non-null.
			ModifiedProperties = new List<string>();
			secWFActivities = new HashSet<secWFActivity>();
			secWFStates = new HashSet<secWFState>();
		}

		public virtual ICollection<secWFActivity> secWFActivities { get; set; }
		public virtual ICollection<secWFState> secWFStates { get; set; }
		private secBizObjProperty __secBizObjProperty;

		[DataMember]
		public virtual secBizObjProperty secBizObjProperty
		{
			get { return __secBizObjProperty; }
			set
			{
				__secBizObjProperty = value;
				// A null assignment clears only the navigation, and GuidBizObjProperty keeps its
				// previous id.
				if (value != null)
				{
					this.__GuidBizObjProperty = value.GuidBizObjProperty;
				}
				
			}
		}

		private secBusinessObject __secBusinessObject;

		[DataMember]
		public virtual secBusinessObject secBusinessObject
		{
			get { return __secBusinessObject; }
			set
			{
				__secBusinessObject = value;
				if (value != null)
				{
					this.__GuidBusinessObject = value.GuidBusinessObject;
				}
				
			}
		}

		private secWFState __secWFState;

		[DataMember]
		public virtual secWFState secWFState
		{
			get { return __secWFState; }
			set
			{
				__secWFState = value;
				// Despite the navigation's name, the key it writes is GuidDefaultState; a null
				// assignment leaves that key in place.
				if (value != null)
				{
					this.__GuidDefaultState = value.GuidWFState;
				}
				
			}
		}

		private secBizObjProperty __secPropertyUserWaiting;

		[DataMember]
		public virtual secBizObjProperty secPropertyUserWaiting
		{
			get { return __secPropertyUserWaiting; }
			set
			{
				__secPropertyUserWaiting = value;
				// Writes GuidPropertyUserWaiting, one of three links to secBizObjProperty, each
				// keyed by its own field.
				if (value != null)
				{
					this.__GuidPropertyUserWaiting = value.GuidBizObjProperty;
				}
				
			}
		}

		private secBusinessObject __secBizObjUsersWaiting;

		[DataMember]
		public virtual secBusinessObject secBizObjUsersWaiting
		{
			get { return __secBizObjUsersWaiting; }
			set
			{
				__secBizObjUsersWaiting = value;
				// Feeds GuiBusinessObjectUsersWaiting, a second business-object link kept apart
				// from GuidBusinessObject.
				if (value != null)
				{
					this.__GuiBusinessObjectUsersWaiting = value.GuidBusinessObject;
				}
				
			}
		}

		private secBizObjProperty __secPropertyUsersWaiting;

		[DataMember]
		public virtual secBizObjProperty secPropertyUsersWaiting
		{
			get { return __secPropertyUsersWaiting; }
			set
			{
				__secPropertyUsersWaiting = value;
				// Writes GuidPropertyUsersWaiting; with null the id stays as it was.
				if (value != null)
				{
					this.__GuidPropertyUsersWaiting = value.GuidBizObjProperty;
				}
				
			}
		}

		private secBizObjProperty __secAuthorProperty;

		[DataMember]
		public virtual secBizObjProperty secAuthorProperty
		{
			get { return __secAuthorProperty; }
			set
			{
				__secAuthorProperty = value;
				// Writes GuidPropertyAuthor; with null the id stays as it was.
				if (value != null)
				{
					this.__GuidPropertyAuthor = value.GuidBizObjProperty;
				}
				
			}
		}

		// Primitive properties
		private Guid __GuidProcess;

		[DataMember]
		public Guid GuidProcess
		{
			get
			{
				return __GuidProcess;
			}
			set
			{
				__GuidProcess = value;
			}
		}

		private String __Title;

		[DataMember]
		public String Title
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

		private Guid __GuidBusinessObject;

		[DataMember]
		public Guid GuidBusinessObject
		{
			get
			{
				return __GuidBusinessObject;
			}
			set
			{
				__GuidBusinessObject = value;
				// With no null branch, a loaded business object is never dropped here. Only a
				// loaded one with a different id is swapped for a stub carrying the new id, and
				// when none is loaded the navigation stays null.
				if(this.__secBusinessObject != null && this.__secBusinessObject.GuidBusinessObject != value)
				{
					this.__secBusinessObject = new secBusinessObject(){ GuidBusinessObject = value};	
				}
			}
		}

		private DateTime? __CreatedDate;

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

		private Guid? __CreatedBy;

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

		private Guid? __UpdatedBy;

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

		private DateTime? __UpdatedDate;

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

		private Boolean? __IsDeleted;

		[DataMember]
		public Boolean? IsDeleted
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

		private String __ProcessKey;

		[DataMember]
		public String ProcessKey
		{
			get
			{
				return __ProcessKey;
			}
			set
			{
				__ProcessKey = value;
			}
		}

		private Guid? __GuidBizObjProperty;

		[DataMember]
		public Guid? GuidBizObjProperty
		{
			get
			{
				return __GuidBizObjProperty;
			}
			set
			{
				__GuidBizObjProperty = value;
				// Null drops the loaded property object; a differing id replaces it with a stub
				// secBizObjProperty that holds only that id. Matching ids, or no loaded object,
				// leave it untouched.
				if(value == null)
				{
					this.__secBizObjProperty = null;
				}
				else
				{
					if(this.__secBizObjProperty != null && this.__secBizObjProperty.GuidBizObjProperty != value.Value)
					{
						this.__secBizObjProperty = new secBizObjProperty(){ GuidBizObjProperty = value.Value};	
					}
				}
			}
		}

		private Guid? __GuidDefaultState;

		[DataMember]
		public Guid? GuidDefaultState
		{
			get
			{
				return __GuidDefaultState;
			}
			set
			{
				__GuidDefaultState = value;
				// Same rule for the default state. For example, a loaded state with id S and a new
				// key T leave a stub secWFState whose GuidWFState is T.
				if(value == null)
				{
					this.__secWFState = null;
				}
				else
				{
					if(this.__secWFState != null && this.__secWFState.GuidWFState != value.Value)
					{
						this.__secWFState = new secWFState(){ GuidWFState = value.Value};	
					}
				}
			}
		}

		private Guid? __GuidPropertyUserWaiting;

		[DataMember]
		public Guid? GuidPropertyUserWaiting
		{
			get
			{
				return __GuidPropertyUserWaiting;
			}
			set
			{
				__GuidPropertyUserWaiting = value;
				// Same null-clears, mismatch-stubs rule, applied to secPropertyUserWaiting.
				if(value == null)
				{
					this.__secPropertyUserWaiting = null;
				}
				else
				{
					if(this.__secPropertyUserWaiting != null && this.__secPropertyUserWaiting.GuidBizObjProperty != value.Value)
					{
						this.__secPropertyUserWaiting = new secBizObjProperty(){ GuidBizObjProperty = value.Value};	
					}
				}
			}
		}

		private Guid? __GuiBusinessObjectUsersWaiting;

		[DataMember]
		public Guid? GuiBusinessObjectUsersWaiting
		{
			get
			{
				return __GuiBusinessObjectUsersWaiting;
			}
			set
			{
				__GuiBusinessObjectUsersWaiting = value;
				// Same rule, but the stub is a secBusinessObject that sets only
				// GuidBusinessObject.
				if(value == null)
				{
					this.__secBizObjUsersWaiting = null;
				}
				else
				{
					if(this.__secBizObjUsersWaiting != null && this.__secBizObjUsersWaiting.GuidBusinessObject != value.Value)
					{
						this.__secBizObjUsersWaiting = new secBusinessObject(){ GuidBusinessObject = value.Value};	
					}
				}
			}
		}

		/// <summary>
		/// A non-nullable flag, so a new process starts with false; EntityInfo lists it as
		/// required.
		/// </summary>
		private Boolean __AutoStart;

		[DataMember]
		public Boolean AutoStart
		{
			get
			{
				return __AutoStart;
			}
			set
			{
				__AutoStart = value;
			}
		}

		private Guid? __GuidPropertyUsersWaiting;

		[DataMember]
		public Guid? GuidPropertyUsersWaiting
		{
			get
			{
				return __GuidPropertyUsersWaiting;
			}
			set
			{
				__GuidPropertyUsersWaiting = value;
				// Same rule as GuidBizObjProperty, applied to secPropertyUsersWaiting.
				if(value == null)
				{
					this.__secPropertyUsersWaiting = null;
				}
				else
				{
					if(this.__secPropertyUsersWaiting != null && this.__secPropertyUsersWaiting.GuidBizObjProperty != value.Value)
					{
						this.__secPropertyUsersWaiting = new secBizObjProperty(){ GuidBizObjProperty = value.Value};	
					}
				}
			}
		}

		private Guid? __GuidPropertyAuthor;

		[DataMember]
		public Guid? GuidPropertyAuthor
		{
			get
			{
				return __GuidPropertyAuthor;
			}
			set
			{
				__GuidPropertyAuthor = value;
				// Same rule, applied to the author property navigation.
				if(value == null)
				{
					this.__secAuthorProperty = null;
				}
				else
				{
					if(this.__secAuthorProperty != null && this.__secAuthorProperty.GuidBizObjProperty != value.Value)
					{
						this.__secAuthorProperty = new secBizObjProperty(){ GuidBizObjProperty = value.Value};	
					}
				}
			}
		}

		private Int32? __Bytes;

		[DataMember]
		public Int32? Bytes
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

		/// <summary>
		/// Not mapped to a column, and no code in this class assigns it.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }
		/// <summary>
		/// Created empty by the parameterless constructor; nothing in this class records names in
		/// it.
		/// </summary>
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }

		/// <summary>
		/// Holds static strings equal to each member's name, navigations and collections included,
		/// for name-based lookups; each value must change with its property.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string GuidProcess = "GuidProcess";
			public static readonly string Title = "Title";
			public static readonly string GuidBusinessObject = "GuidBusinessObject";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string CreatedBy = "CreatedBy";
			public static readonly string UpdatedBy = "UpdatedBy";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string IsDeleted = "IsDeleted";
			public static readonly string ProcessKey = "ProcessKey";
			public static readonly string GuidBizObjProperty = "GuidBizObjProperty";
			public static readonly string GuidDefaultState = "GuidDefaultState";
			public static readonly string GuidPropertyUserWaiting = "GuidPropertyUserWaiting";
			public static readonly string GuiBusinessObjectUsersWaiting = "GuiBusinessObjectUsersWaiting";
			public static readonly string AutoStart = "AutoStart";
			public static readonly string GuidPropertyUsersWaiting = "GuidPropertyUsersWaiting";
			public static readonly string GuidPropertyAuthor = "GuidPropertyAuthor";
			public static readonly string Bytes = "Bytes";
			public static readonly string secBizObjProperty = "secBizObjProperty";
			public static readonly string secBusinessObject = "secBusinessObject";
			public static readonly string secWFActivities = "secWFActivities";
			public static readonly string secWFState = "secWFState";
			public static readonly string secWFStates = "secWFStates";
			public static readonly string secPropertyUserWaiting = "secPropertyUserWaiting";
			public static readonly string secBizObjUsersWaiting = "secBizObjUsersWaiting";
			public static readonly string secPropertyUsersWaiting = "secPropertyUsersWaiting";
			public static readonly string secAuthorProperty = "secAuthorProperty";
		}



	}
}
