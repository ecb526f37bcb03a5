/*
 * Represents one workflow activity row of dbo.secWFActivity, with its key, title, audit stamps,
 * soft-delete flag, order and four nullable foreign keys: to a process, a "from" state, yes and no
 * decision states and an activity-type catalog value. Each foreign key is paired with a navigation
 * property and the two are kept in step from both sides. Setting a navigation copies its id into
 * the key field. Setting a key clears the navigation on null, or puts in an id-only stub when a
 * loaded navigation's id differs. Both setters write the other side's backing field directly, so
 * one assignment never loops back through the other setter.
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
	/// EntityInfo names the key, default-text, required, audit and deleted properties as plain
	/// strings, so these must be renamed together with the properties. IsReference on the JSON and
	/// DataContract attributes makes the serializers write repeated objects as references, which
	/// lets cyclic graphs such as activity to process to activities serialize.
	/// </summary>
	[Serializable, EntityInfo(PropertyKeyName = "GuidWFActivity", PropertyDefaultText = "Title", RequiredProperties = "Title", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted"), Table("secWFActivity", Schema = "dbo"), System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType, JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secWFActivity : ITrackable, IMyEntity {

		/// <summary>
		/// Without a value for guidWFActivity the title is ignored too, GuidWFActivity stays
		/// Guid.Empty, and the collections and ModifiedProperties are set up by
		/// the parameterless constructor, which this one chains to.
		/// </summary>
		public secWFActivity(Guid? guidWFActivity, string title) : this()
		{
			if(guidWFActivity.HasValue)
			{
				this.GuidWFActivity = guidWFActivity.Value;
				this.Title = title;
			}
		}

		[NotMapped]
		public string Key
		{
			get
			{
				// The key is only the Guid in its default hyphenated string form, so the
				// StringBuilder adds nothing beyond GuidWFActivity.ToString().
				StringBuilder sb = new StringBuilder();
				sb.Append(this.GuidWFActivity.ToString());
				return sb.ToString();
			}
			set
			{
				// Guid.Parse throws on null or on text that is not a Guid, so an assigned key must
				// be a Guid string such as the getter returns.
				this.GuidWFActivity = Guid.Parse(value);
			}
		}
		[NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
				// Seconds since 1970-01-01 UTC, with fractions kept; the subtraction ignores
				// DateTime.Kind, so a local-time value is measured as if it were UTC. For example,
				// UpdatedDate 1970-01-02 06:00 gives 86400 + 21600 = 108000, and dates before 1970
				// give negative numbers.
				return this.UpdatedDate == null ? (double?)null : (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}
		[NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
				// Same epoch-seconds rule as _UpdatedDateTS, applied to CreatedDate; null stays
				// null.
				return this.CreatedDate == null ? (double?)null : (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}
		[NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

		public override string ToString()
		{
			// Calling ToString on a string returns the string itself, so this yields Title, or an
			// empty string when Title is null.
			if (Title != null)
				return Title.ToString();
			else
				return string.Empty;
		}


		public static readonly string EntityName = "secWFActivity";
		public static readonly string EntitySetName = "secWFActivities";

		/// <summary>
		/// Both constructors run this one first, so every collection and ModifiedProperties start
		/// as empty sets and an empty list rather than null.
		/// </summary>
		public secWFActivity()
		{
			ModifiedProperties = new List<string>();
			secWFActivityUsers = new HashSet<secWFActivityUser>();
			secWFActivityUserLogs = new HashSet<secWFActivityUserLog>();
			secWFConnectors = new HashSet<secWFConnector>();
			// Two separate connector sets of the same element type, each with its own instance.
			secWFConnectors1 = new HashSet<secWFConnector>();
		}

		public virtual ICollection<secWFActivityUser> secWFActivityUsers { get; set; }
		public virtual ICollection<secWFActivityUserLog> secWFActivityUserLogs { get; set; }
		public virtual ICollection<secWFConnector> secWFConnectors { get; set; }
		public virtual ICollection<secWFConnector> secWFConnectors1 { get; set; }
		private secWFState __secDecisionNo_WFState;

		[DataMember]
		public virtual secWFState secDecisionNo_WFState
		{
			get { return __secDecisionNo_WFState; }
			set
			{
				__secDecisionNo_WFState = value;
				// Assigning null clears only the navigation; DecisionNo keeps its last id, so the
				// foreign key is not removed by dropping the object.
				if (value != null)
				{
					this.__DecisionNo = value.GuidWFState;
				}
				
			}
		}

		private secWFState __secDecisionYes_WFState;

		[DataMember]
		public virtual secWFState secDecisionYes_WFState
		{
			get { return __secDecisionYes_WFState; }
			set
			{
				__secDecisionYes_WFState = value;
				// Same one-way rule for DecisionYes: a null assignment leaves the stored id in
				// place.
				if (value != null)
				{
					this.__DecisionYes = value.GuidWFState;
				}
				
			}
		}

		private secWFState __secFromState_WFState;

		[DataMember]
		public virtual secWFState secFromState_WFState
		{
			get { return __secFromState_WFState; }
			set
			{
				__secFromState_WFState = value;
				if (value != null)
				{
					// This keeps GuidFromState equal to the assigned state's id, and keeps it when the
					// state is cleared.
					this.__GuidFromState = value.GuidWFState;
				}
				
			}
		}

		private secWFProcess __secWFProcess;

		[DataMember]
		public virtual secWFProcess secWFProcess
		{
			get { return __secWFProcess; }
			set
			{
				__secWFProcess = value;
				if (value != null)
				{
					// This keeps GuidProcess equal to the assigned process's id, and keeps it when the
					// process is cleared.
					this.__GuidProcess = value.GuidProcess;
				}
				
			}
		}

		private secReusableCatalogValue __secReusable_ActivityType;

		[DataMember]
		public virtual secReusableCatalogValue secReusable_ActivityType
		{
			get { return __secReusable_ActivityType; }
			set
			{
				__secReusable_ActivityType = value;
				if (value != null)
				{
					// This keeps the activity-type key equal to the catalog value's
					// GuidReusableCatalogValue, and keeps it when the value is cleared.
					this.__GuidReusable_ActivityType = value.GuidReusableCatalogValue;
				}
				
			}
		}

		// Primitive properties
		private Guid __GuidWFActivity;

		/// <summary>
		/// Key's setter and the two-argument constructor both write through here, and this is the
		/// property EntityInfo names as the entity key.
		/// </summary>
		[DataMember]
		public Guid GuidWFActivity
		{
			get
			{
				return __GuidWFActivity;
			}
			set
			{
				__GuidWFActivity = value;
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

		private Guid? __GuidProcess;

		[DataMember]
		public Guid? GuidProcess
		{
			get
			{
				return __GuidProcess;
			}
			set
			{
				__GuidProcess = value;
				// A null key always drops the loaded process, so key and navigation never disagree
				// about there being a process.
				if(value == null)
				{
					this.__secWFProcess = null;
				}
				else
				{
					// A loaded process with a different id is replaced by a stub that carries only
					// the new id. For example, a loaded process with id A and GuidProcess set to B
					// leaves a new secWFProcess whose GuidProcess is B and whose Title is null.
					// Setting A again while A is loaded changes nothing, and with no process
					// loaded the navigation stays null.
					if(this.__secWFProcess != null && this.__secWFProcess.GuidProcess != value.Value)
					{
						this.__secWFProcess = new secWFProcess(){ GuidProcess = value.Value};	
					}
				}
			}
		}

		private Guid? __DecisionYes;

		[DataMember]
		public Guid? DecisionYes
		{
			get
			{
				return __DecisionYes;
			}
			set
			{
				__DecisionYes = value;
				// Same null-clears, mismatch-stubs rule as GuidProcess, here for the yes-decision
				// state.
				if(value == null)
				{
					this.__secDecisionYes_WFState = null;
				}
				else
				{
					if(this.__secDecisionYes_WFState != null && this.__secDecisionYes_WFState.GuidWFState != value.Value)
					{
						this.__secDecisionYes_WFState = new secWFState(){ GuidWFState = value.Value};	
					}
				}
			}
		}

		private Guid? __DecisionNo;

		[DataMember]
		public Guid? DecisionNo
		{
			get
			{
				return __DecisionNo;
			}
			set
			{
				__DecisionNo = value;
				// Same rule as DecisionYes, applied to the no-decision state navigation.
				if(value == null)
				{
					this.__secDecisionNo_WFState = null;
				}
				else
				{
					if(this.__secDecisionNo_WFState != null && this.__secDecisionNo_WFState.GuidWFState != value.Value)
					{
						this.__secDecisionNo_WFState = new secWFState(){ GuidWFState = value.Value};	
					}
				}
			}
		}

		private Guid? __GuidFromState;

		[DataMember]
		public Guid? GuidFromState
		{
			get
			{
				return __GuidFromState;
			}
			set
			{
				__GuidFromState = value;
				// Same rule as GuidProcess; the stub is a secWFState that holds only GuidWFState.
				if(value == null)
				{
					this.__secFromState_WFState = null;
				}
				else
				{
					if(this.__secFromState_WFState != null && this.__secFromState_WFState.GuidWFState != value.Value)
					{
						this.__secFromState_WFState = new secWFState(){ GuidWFState = value.Value};	
					}
				}
			}
		}

		private Guid? __GuidReusable_ActivityType;

		[DataMember]
		public Guid? GuidReusable_ActivityType
		{
			get
			{
				return __GuidReusable_ActivityType;
			}
			set
			{
				__GuidReusable_ActivityType = value;
				// Same rule again; on a mismatch the catalog value is replaced by an instance that
				// sets only GuidReusableCatalogValue.
				if(value == null)
				{
					this.__secReusable_ActivityType = null;
				}
				else
				{
					if(this.__secReusable_ActivityType != null && this.__secReusable_ActivityType.GuidReusableCatalogValue != value.Value)
					{
						this.__secReusable_ActivityType = new secReusableCatalogValue(){ GuidReusableCatalogValue = value.Value};	
					}
				}
			}
		}

		private Int32? __OrderActivity;

		[DataMember]
		public Int32? OrderActivity
		{
			get
			{
				return __OrderActivity;
			}
			set
			{
				__OrderActivity = value;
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
		/// Users is NotMapped, so it is not stored as a column, and nothing in this class fills it.
		/// </summary>
		[NotMapped]
		public String Users { get; set; }
		[NotMapped]
		public TrackingState TrackingState { get; set; }
		/// <summary>
		/// Starts as the empty list from the parameterless constructor; no setter in this class
		/// adds names to it.
		/// </summary>
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }

		/// <summary>
		/// Holds static strings whose values match the property names exactly, navigations,
		/// collections and Users included, so code can name members without literal strings; each
		/// value must change when its property is renamed.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string GuidWFActivity = "GuidWFActivity";
			public static readonly string Title = "Title";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string CreatedBy = "CreatedBy";
			public static readonly string UpdatedBy = "UpdatedBy";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string IsDeleted = "IsDeleted";
			public static readonly string GuidProcess = "GuidProcess";
			public static readonly string DecisionYes = "DecisionYes";
			public static readonly string DecisionNo = "DecisionNo";
			public static readonly string GuidFromState = "GuidFromState";
			public static readonly string GuidReusable_ActivityType = "GuidReusable_ActivityType";
			public static readonly string OrderActivity = "OrderActivity";
			public static readonly string Bytes = "Bytes";
			public static readonly string secDecisionNo_WFState = "secDecisionNo_WFState";
			public static readonly string secDecisionYes_WFState = "secDecisionYes_WFState";
			public static readonly string secFromState_WFState = "secFromState_WFState";
			public static readonly string secWFProcess = "secWFProcess";
			public static readonly string secWFActivityUsers = "secWFActivityUsers";
			public static readonly string secWFActivityUserLogs = "secWFActivityUserLogs";
			public static readonly string secReusable_ActivityType = "secReusable_ActivityType";
			public static readonly string secWFConnectors = "secWFConnectors";
			public static readonly string secWFConnectors1 = "secWFConnectors1";
			public static readonly string Users = "Users";
		}



	}
}
