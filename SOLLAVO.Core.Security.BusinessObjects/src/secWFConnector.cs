/*
 * Represents a directed link between two workflow activities, keyed by GuidWFConnector, with
 * optional source and target activity ids. Each id is mirrored by a navigation object. Each id and
 * navigation pair syncs both ways: assigning an activity copies its GuidWFActivity into the id,
 * and setting the id to null drops the activity. Setting a different id replaces a loaded activity
 * with a new secWFActivity that carries only that id. Key exposes GuidWFConnector as a string, and
 * the constructor starts ModifiedProperties as an empty list.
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
    [EntityInfo(PropertyKeyName = "GuidWFConnector")]
	[Table("secWFConnector", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public  partial class secWFConnector : ITrackable, IMyEntity
	{
		#region Navigation Properties

		public static readonly string EntityName = "secWFConnector";
		public static readonly string EntitySetName = "secWFConnectors";
		
		private secWFActivity __secWFActivityFrom;

		// Many to One [dbo].[secWFConnector] -> [secWFActivity] (Source)
		// Source property
		[DataMember]		
		public virtual secWFActivity secWFActivityFrom
		{
			get
			{
				return __secWFActivityFrom;
			}
			set
			{
				// Assigning a navigation object also overwrites the foreign key field directly, so
				// GuidWFActivityFrom always matches the attached activity; a null activity keeps
				// the key.
				__secWFActivityFrom = value;
				if (value != null)
				{
					__GuidWFActivityFrom = value.GuidWFActivity;
				}
			}
		}
		
		private secWFActivity __secWFActivityTo;

		// Many to One [dbo].[secWFConnector] -> [secWFActivity] (Target)
		// Target property
		[DataMember]		
		public virtual secWFActivity secWFActivityTo
		{
			get
			{
				return __secWFActivityTo;
			}
			set
			{
				__secWFActivityTo = value;
				if (value != null)
				{
					// The target end follows the same rule as secWFActivityFrom.
					__GuidWFActivityTo = value.GuidWFActivity;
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
						/// The names cover the navigation properties as well as the three key
						/// columns.
						/// </summary>
						public static readonly string GuidWFConnector = "GuidWFConnector";							public static readonly string GuidWFActivityFrom = "GuidWFActivityFrom";							public static readonly string GuidWFActivityTo = "GuidWFActivityTo";							public static readonly string secWFActivityFrom = "secWFActivityFrom";							public static readonly string secWFActivityTo = "secWFActivityTo";						}
				#region Properties

				private System.Guid __GuidWFConnector;
		
		[DataMember]		
		public  System.Guid GuidWFConnector
		{
			get
			{
				return __GuidWFConnector;
			}
			set
			{
				__GuidWFConnector = value;
			}
		}
			
		private System.Guid? __GuidWFActivityFrom;
		
		[DataMember]		
		public  System.Guid? GuidWFActivityFrom
		{
			get
			{
				return __GuidWFActivityFrom;
			}
			set
			{
				__GuidWFActivityFrom = value;

				// Clearing the id also clears the navigation, whereas a null navigation keeps the
				// id. So GuidWFActivityFrom = null leaves both null, but secWFActivityFrom = null
				// leaves the id set.
				if (value == null)
				{
					__secWFActivityFrom = null;
				}
				else
				{
					// An activity whose id already equals the new value stays attached, and with
					// no activity attached only the id is stored. For example, with activity X
					// attached, setting the id to Y replaces the navigation with a fresh
					// secWFActivity whose only data is GuidWFActivity = Y.
					if (__secWFActivityFrom != null && __secWFActivityFrom.GuidWFActivity != value.Value)
					{
						__secWFActivityFrom = new secWFActivity {GuidWFActivity = value.Value};
					}
				}
			}
		}
			
		private System.Guid? __GuidWFActivityTo;
		
		[DataMember]		
		public  System.Guid? GuidWFActivityTo
		{
			get
			{
				return __GuidWFActivityTo;
			}
			set
			{
				__GuidWFActivityTo = value;

				// The target id applies the same null and mismatch rules as GuidWFActivityFrom.
				if (value == null)
				{
					__secWFActivityTo = null;
				}
				else
				{
					if (__secWFActivityTo != null && __secWFActivityTo.GuidWFActivity != value.Value)
					{
						__secWFActivityTo = new secWFActivity {GuidWFActivity = value.Value};
					}
				}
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
				// The key string is the connector's GUID in its default hyphenated form.
				sb.Append(GuidWFConnector.ToString());
				return sb.ToString();
			}
			set
			{
				// Text that is null or not a GUID makes Guid.Parse throw, and GuidWFConnector
				// keeps its old value.
				GuidWFConnector = Guid.Parse(value) ;
			}
		}



		[NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
		

		public override string ToString()
		{

			// object.ToString returns the type's full name, so every connector prints the same
			// text whatever its ids.
			return base.ToString();
		}

		#endregion Tracking Properties


		#region Constructors
		public secWFConnector() {
					// ModifiedProperties starts as an empty list, so change tracking can add names
					// without a null check.
					ModifiedProperties = new List<string>();
					
		}
		#endregion Constructors


			[NotMapped]	
			public TrackingState TrackingState { get; set; }
			[NotMapped]	
			public ICollection<string> ModifiedProperties { get; set; }
	}
}
