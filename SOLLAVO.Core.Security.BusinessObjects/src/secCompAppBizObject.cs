/*
 * Maps one table row that links a company module to a business object through two nullable keys,
 * holding item counts, byte totals and timestamps for that pairing. Each key and its navigation
 * property are kept in step through their setters. Assigning an entity copies its key; assigning a
 * key clears the entity or swaps it for a key-only stub. Key, the epoch-second timestamps and
 * ToString are computed on each read from the stored fields and are never persisted. The
 * parameterless constructor must run, directly or by chaining, for ModifiedProperties to be
 * non-null.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Reflection.Metadata;
using System.Linq;
using System.Linq.Dynamic.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
	/// <summary>
	/// DataContractSerializer includes only [DataMember] members, so unmarked properties such as
	/// Key, SizeText and the tracking members are left out. IsReference = true writes shared
	/// objects once and refers back to them. That lets the two-way link with
	/// secCompanyModule.secCompAppBizObjects serialize without endless recursion.
	/// </summary>
	[Serializable]
	[EntityInfo(PropertyKeyName = "GuidCompAppBizObject", PropertyDefaultText = "TotalDeleted",CreatedDatePropertyName = "CreatedDate",UpdatedDatePropertyName = "UpdatedDate")]
	[Table("secCompAppBizObject", Schema = "dbo")]
	[System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secCompAppBizObject : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity
	{
		/// <summary>
		/// Each navigation field and its key field are written directly by the other's setter, so
		/// assigning one never re-enters the other's setter.
		/// </summary>
		secBusinessObject __secBusinessObject;
		secCompanyModule __secCompanyModule;
		Guid __GuidCompAppBizObject;
		Guid? __GuidCompanyModule;
		Guid? __GuidBusinessObject;
		double? __TotalBytes;
		int? __TotalDeleted;
		int? __TotalItems;
		DateTime? __TotalsUpdated;
		DateTime? __UpdatedDateTotals;
		int? __Bytes;
		DateTime? __CreatedDate;
		DateTime? __UpdatedDate;
		double? __TotalBytesDeleted;


		public static readonly string EntityName = "secCompAppBizObject";
		public static readonly string EntitySetName = "secCompAppBizObjects";

		/// <summary>
		/// Chains to the parameterless constructor so ModifiedProperties is initialised. When the
		/// guid is null, totalDeleted is dropped too, leaving GuidCompAppBizObject as Guid.Empty
		/// and TotalDeleted as null.
		/// </summary>
		public secCompAppBizObject(Guid? guidCompAppBizObject, int totalDeleted) : this()
		{
			if (guidCompAppBizObject.HasValue)
			{
				this.GuidCompAppBizObject = guidCompAppBizObject.Value;
				this.TotalDeleted = totalDeleted;
			}
		}


		/// <summary>
		/// Key (dynamically built for the active instance based on item primary keys)
		/// </summary>
		[NotMapped]
		public string Key
		{
			get 
			{
				// Guid.ToString() uses the default hyphenated 36-character form. The setter
				// reverses it with Guid.Parse, which throws on null or malformed text, so a key
				// read here can always be written back.
				StringBuilder str = new StringBuilder();
					str.Append(this.GuidCompAppBizObject.ToString());	
				
				return str.ToString();
			}
			set
			{
				this.GuidCompAppBizObject = Guid.Parse(value);
			}
		}


		/// <summary>
		/// Returns seconds since 1970-01-01 UTC as a double, fractions kept: an UpdatedDate of
		/// 1970-01-02 12:00 gives 129600.0. DateTime subtraction ignores Kind, so a Local or
		/// Unspecified value is counted as if it were UTC. A null date gives null, and
		/// _CreatedDateTS below does the same for CreatedDate.
		/// </summary>
		[NotMapped]
		public double? _UpdatedDateTS
		{
			get {
					if (UpdatedDate.HasValue) {
						return (UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
					} else {
					    return null;	
					}
					}
		}


		[NotMapped]
		public double? _CreatedDateTS
		{
			get {
					if (CreatedDate.HasValue) {
						return (CreatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
					} else {
					    return null;	
					}
					}
		}


		[NotMapped]
		public UserInfo CreatedByUser { get; set; }


		/// <summary>
		/// Each entry's text equals a property name, including navigation and unmapped properties,
		/// for code that refers to properties by string; renaming a property needs its entry
		/// renamed to match.
		/// </summary>
		public struct PropertyNames
			{
			public static readonly string GuidCompAppBizObject ="GuidCompAppBizObject";
			public static readonly string GuidCompanyModule ="GuidCompanyModule";
			public static readonly string GuidBusinessObject ="GuidBusinessObject";
			public static readonly string TotalBytes ="TotalBytes";
			public static readonly string TotalDeleted ="TotalDeleted";
			public static readonly string TotalItems ="TotalItems";
			public static readonly string TotalsUpdated ="TotalsUpdated";
			public static readonly string UpdatedDateTotals ="UpdatedDateTotals";
			public static readonly string Bytes ="Bytes";
			public static readonly string CreatedDate ="CreatedDate";
			public static readonly string UpdatedDate ="UpdatedDate";
			public static readonly string TotalBytesDeleted ="TotalBytesDeleted";
			public static readonly string secBusinessObject ="secBusinessObject";
			public static readonly string secCompanyModule ="secCompanyModule";
			public static readonly string PluralName ="PluralName";
			public static readonly string ModuleComputed ="ModuleComputed";
			public static readonly string SizeText ="SizeText";
			public static readonly string SizeDeletedText ="SizeDeletedText";
		}
		 
		/// <summary>
		/// Gives the TotalDeleted count as text, so 7 yields "7", and an empty string when it is
		/// null; this is the same property EntityInfo names as the default text.
		/// </summary>
		public override string ToString()
		{
			if (this.TotalDeleted.HasValue)
                return this.TotalDeleted.ToString();
			else
                return string.Empty;
		}			

		/// <summary>
		/// Only ModifiedProperties is set here; every other member keeps its default until
		/// assigned.
		/// </summary>
		public secCompAppBizObject()
		{
			ModifiedProperties = new List<string>();
		}

		/// <summary>
		/// Assigning the related entity copies its key into the foreign key field, and null keeps
		/// it. secCompanyModule follows the same pattern.
		/// </summary>
		[DataMember]
		public virtual secBusinessObject secBusinessObject
		{
			get { return __secBusinessObject; }
			set
			{
					__secBusinessObject = value;
					if (value != null) {
						__GuidBusinessObject = value.GuidBusinessObject;
					}
			}
		}

		[DataMember]
		public virtual secCompanyModule secCompanyModule
		{
			get { return __secCompanyModule; }
			set
			{
					__secCompanyModule = value;
					if (value != null) {
						__GuidCompanyModule = value.GuidCompanyModule;
					}
			}
		}

		[DataMember]
		public Guid GuidCompAppBizObject
		{
			get { return __GuidCompAppBizObject; }
			set
			{
					__GuidCompAppBizObject = value;
			}
		}

		[DataMember]
		public Guid? GuidCompanyModule
		{
			get { return __GuidCompanyModule; }
			set
			{
					__GuidCompanyModule = value;

					// A null key also drops the navigation, so the two never disagree about "no
					// related row".
					if (!value.HasValue) {
						__secCompanyModule = null;
					}
					else {
						// A different key replaces a loaded module with a new stub carrying only
						// that key, so the old entity's other values are no longer reachable from
						// here. The same key, or no loaded module, leaves the navigation
						// untouched. Example: loaded module with key A, set B gives a stub with B;
						// setting A again while A is loaded changes nothing.
						if(__secCompanyModule != null && __secCompanyModule.GuidCompanyModule != value.Value)
						{
							__secCompanyModule = new secCompanyModule { GuidCompanyModule = value.Value};
						}
					}
			}
		}

		[DataMember]
		public Guid? GuidBusinessObject
		{
			get { return __GuidBusinessObject; }
			set
			{
					__GuidBusinessObject = value;

					// Same rules as GuidCompanyModule above, applied to the business object
					// navigation.
					if (!value.HasValue) {
						__secBusinessObject = null;
					}
					else {
						if(__secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value.Value)
						{
							__secBusinessObject = new secBusinessObject { GuidBusinessObject = value.Value};
						}
					}
			}
		}

		[DataMember]
		public double? TotalBytes
		{
			get { return __TotalBytes; }
			set
			{
					__TotalBytes = value;
			}
		}

		[DataMember]
		public int? TotalDeleted
		{
			get { return __TotalDeleted; }
			set
			{
					__TotalDeleted = value;
			}
		}

		[DataMember]
		public int? TotalItems
		{
			get { return __TotalItems; }
			set
			{
					__TotalItems = value;
			}
		}

		[DataMember]
		public DateTime? TotalsUpdated
		{
			get { return __TotalsUpdated; }
			set
			{
					__TotalsUpdated = value;
			}
		}

		[DataMember]
		public DateTime? UpdatedDateTotals
		{
			get { return __UpdatedDateTotals; }
			set
			{
					__UpdatedDateTotals = value;
			}
		}

		[DataMember]
		public int? Bytes
		{
			get { return __Bytes; }
			set
			{
					__Bytes = value;
			}
		}

		[DataMember]
		public DateTime? CreatedDate
		{
			get { return __CreatedDate; }
			set
			{
					__CreatedDate = value;
			}
		}

		[DataMember]
		public DateTime? UpdatedDate
		{
			get { return __UpdatedDate; }
			set
			{
					__UpdatedDate = value;
			}
		}

		[DataMember]
		public double? TotalBytesDeleted
		{
			get { return __TotalBytesDeleted; }
			set
			{
					__TotalBytesDeleted = value;
			}
		}

		/// <summary>
		/// PluralName and ModuleComputed are not table columns, but as [DataMember] they still
		/// travel in the serialized form. SizeText and SizeDeletedText are neither stored nor
		/// serialized and must be filled each time they are needed.
		/// </summary>
		[NotMapped]
		[DataMember]
		public string PluralName { get; set; }

		[NotMapped]
		[DataMember]
		public string ModuleComputed { get; set; }

		[NotMapped]
		public string SizeText { get; set; }

		[NotMapped]
		public string SizeDeletedText { get; set; }

		#region Trackable Entity

		/// <summary>
		/// Neither tracking member is a column or a [DataMember]. ModifiedProperties starts as an
		/// empty list but its setter accepts null.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }

		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }

		#endregion Trackable Entity

	}
}
