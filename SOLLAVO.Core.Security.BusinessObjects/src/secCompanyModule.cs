/*
 * Maps one row of dbo.secCompanyModules, the record tying a company to a module, with optional
 * links to an app template. It holds usage totals, public-visibility flags, a custom domain,
 * sign-in provider credentials and a deleted flag. Each key and its navigation property are kept
 * in step through their setters, as in secCompAppBizObject. The parameterless constructor creates
 * empty child collections, including the secCompAppBizObjects set that points back at this row.
 * Key, the epoch-second timestamps and ToString are computed on each read and never persisted.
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
	/// EntityInfo marks GuidCompany as the company property and IsDeleted as the deleted flag, so
	/// deletion is recorded in a column rather than by removing the row. As in secCompAppBizObject,
	/// IsReference = true lets the two-way links to child rows serialize, and
	/// DataContractSerializer keeps only [DataMember] members.
	/// </summary>
	[Serializable]
	[EntityInfo(PropertyKeyName = "GuidCompanyModule", PropertyDefaultText = "CustomDomain",CompanyPropertyName = "GuidCompany",CreatedDatePropertyName = "CreatedDate",UpdatedDatePropertyName = "UpdatedDate",DeletedPropertyName = "IsDeleted")]
	[Table("secCompanyModules", Schema = "dbo")]
	[System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secCompanyModule : SOLLAVO.Core.Common.Entities.ITrackable, SOLLAVO.Core.Common.Entities.IMyEntity
	{
		/// <summary>
		/// The navigation fields and their key fields are written directly by each other's setters,
		/// so neither setter re-enters the other.
		/// </summary>
		secAppTemplate __secAppTemplate;
		secCompany __secCompany;
		secModule __secModule;
		Guid? __GuidModule;
		Guid? __GuidCompany;
		Guid __GuidCompanyModule;
		double? __TotalBytes;
		int? __TotalDeleted;
		double? __TotalDeletedBytes;
		int? __TotalItems;
		DateTime? __UpdatedDateTotals;
		Guid? __GuidAppTemplate;
		DateTime? __StartDate;
		int? __Bytes;
		DateTime? __CreatedDate;
		DateTime? __UpdatedDate;
		int? __TotalUsers;
		int? __TotalUserRoles;
		int? __TotalAuditCatalogs;
		int? __CompanyChildren;
		double? __ChildrenTotalBytes;
		double? __TotalBytesWithChildren;
		int? __TotalUserRolesWithChildren;
		bool? __DefaultInPublic;
		bool? __HideFromPublic;
		string __CustomDomain;
		bool? __DisableThirdPartyProviders;
		string __FaceBookAppId;
		string __FacebookAppSecret;
		string __MicrosoftClientId;
		string __MicrosoftClientSecret;
		string __GoogleClientId;
		string __GoogleClientSecret;
		bool? __PreventChangeCompany;
		string __RecaptchaPublicKey;
		string __RecaptchaPrivateKey;
		string __Office365ClientId;
		string __Office365ClientSecret;
		string __Office365Authority;
		bool? __IsDeleted;


		public static readonly string EntityName = "secCompanyModule";
		public static readonly string EntitySetName = "secCompanyModules";

		/// <summary>
		/// Chains to the parameterless constructor so ModifiedProperties and the child collections
		/// exist. A null guid drops customDomain too, leaving GuidCompanyModule as Guid.Empty and
		/// CustomDomain as null.
		/// </summary>
		public secCompanyModule(Guid? guidCompanyModule, string customDomain) : this()
		{
			if (guidCompanyModule.HasValue)
			{
				this.GuidCompanyModule = guidCompanyModule.Value;
				this.CustomDomain = customDomain;
			}
		}


		/// <summary>
		/// Key (dynamically built for the active instance based on item primary keys)
		/// </summary>
		[NotMapped]
		public string Key
		{
			// The default hyphenated 36-character Guid text. The setter parses it back with
			// Guid.Parse, which throws on null or malformed input.
			get 
			{
				StringBuilder str = new StringBuilder();
					str.Append(this.GuidCompanyModule.ToString());	
				
				return str.ToString();
			}
			set
			{
				this.GuidCompanyModule = Guid.Parse(value);
			}
		}


		/// <summary>
		/// Seconds since 1970-01-01 UTC as a double, fractions kept; for example 1970-01-01
		/// 00:01:30 gives 90.0. Subtraction ignores DateTime.Kind, so any stored value is counted
		/// as UTC. A null date gives null, and _CreatedDateTS repeats this for CreatedDate.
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
		/// String forms of every property name, including the six child collection names and the
		/// unmapped SizeTextComputed, for code that addresses properties by text; they must be
		/// renamed alongside the properties.
		/// </summary>
		public struct PropertyNames
			{
			public static readonly string GuidModule ="GuidModule";
			public static readonly string GuidCompany ="GuidCompany";
			public static readonly string GuidCompanyModule ="GuidCompanyModule";
			public static readonly string TotalBytes ="TotalBytes";
			public static readonly string TotalDeleted ="TotalDeleted";
			public static readonly string TotalDeletedBytes ="TotalDeletedBytes";
			public static readonly string TotalItems ="TotalItems";
			public static readonly string UpdatedDateTotals ="UpdatedDateTotals";
			public static readonly string GuidAppTemplate ="GuidAppTemplate";
			public static readonly string StartDate ="StartDate";
			public static readonly string Bytes ="Bytes";
			public static readonly string CreatedDate ="CreatedDate";
			public static readonly string UpdatedDate ="UpdatedDate";
			public static readonly string TotalUsers ="TotalUsers";
			public static readonly string TotalUserRoles ="TotalUserRoles";
			public static readonly string TotalAuditCatalogs ="TotalAuditCatalogs";
			public static readonly string CompanyChildren ="CompanyChildren";
			public static readonly string ChildrenTotalBytes ="ChildrenTotalBytes";
			public static readonly string TotalBytesWithChildren ="TotalBytesWithChildren";
			public static readonly string TotalUserRolesWithChildren ="TotalUserRolesWithChildren";
			public static readonly string DefaultInPublic ="DefaultInPublic";
			public static readonly string HideFromPublic ="HideFromPublic";
			public static readonly string CustomDomain ="CustomDomain";
			public static readonly string DisableThirdPartyProviders ="DisableThirdPartyProviders";
			public static readonly string FaceBookAppId ="FaceBookAppId";
			public static readonly string FacebookAppSecret ="FacebookAppSecret";
			public static readonly string MicrosoftClientId ="MicrosoftClientId";
			public static readonly string MicrosoftClientSecret ="MicrosoftClientSecret";
			public static readonly string GoogleClientId ="GoogleClientId";
			public static readonly string GoogleClientSecret ="GoogleClientSecret";
			public static readonly string PreventChangeCompany ="PreventChangeCompany";
			public static readonly string RecaptchaPublicKey ="RecaptchaPublicKey";
			public static readonly string RecaptchaPrivateKey ="RecaptchaPrivateKey";
			public static readonly string Office365ClientId ="Office365ClientId";
			public static readonly string Office365ClientSecret ="Office365ClientSecret";
			public static readonly string Office365Authority ="Office365Authority";
			public static readonly string IsDeleted ="IsDeleted";
			public static readonly string secAppTemplate ="secAppTemplate";
			public static readonly string secComModSettings ="secComModSettings";
			public static readonly string secCompany ="secCompany";
			public static readonly string secModule ="secModule";
			public static readonly string secCompModConfigs ="secCompModConfigs";
			public static readonly string secCompAppBizObjects ="secCompAppBizObjects";
			public static readonly string secCompAppFeatures ="secCompAppFeatures";
			public static readonly string secCompAppHistories ="secCompAppHistories";
			public static readonly string secInvoices ="secInvoices";
			public static readonly string SizeTextComputed ="SizeTextComputed";
		}
		 
		/// <summary>
		/// Returns the custom domain, or an empty string when none is set, so a row without a
		/// domain never yields null text.
		/// </summary>
		public override string ToString()
		{
			if (this.CustomDomain != null)
                return this.CustomDomain.ToString();
			else
                return string.Empty;
		}			

		/// <summary>
		/// The collections start empty so a new entity can have children added without null checks.
		/// HashSet uses each child's equality, and the child type shown here overrides no Equals,
		/// so adding the same instance twice keeps one entry.
		/// </summary>
		public secCompanyModule()
		{
			ModifiedProperties = new List<string>();
			this.secComModSettings = new HashSet<secComModSetting>();
			this.secCompModConfigs = new HashSet<secCompModConfig>();
			this.secCompAppBizObjects = new HashSet<secCompAppBizObject>();
			this.secCompAppFeatures = new HashSet<secCompAppFeature>();
			this.secCompAppHistories = new HashSet<secCompAppHistory>();
			this.secInvoices = new HashSet<secInvoice>();
		}
		/// <summary>
		/// None of the six collections is a [DataMember], so DataContractSerializer leaves child
		/// rows out of this entity's serialized form; children reach it only through their own
		/// navigation back to this row.
		/// </summary>
		public virtual ICollection<secComModSetting> secComModSettings { get; set; }
		public virtual ICollection<secCompModConfig> secCompModConfigs { get; set; }
		public virtual ICollection<secCompAppBizObject> secCompAppBizObjects { get; set; }
		public virtual ICollection<secCompAppFeature> secCompAppFeatures { get; set; }
		public virtual ICollection<secCompAppHistory> secCompAppHistories { get; set; }
		public virtual ICollection<secInvoice> secInvoices { get; set; }

		/// <summary>
		/// Assigning the related entity copies its key into the foreign key field, and null keeps
		/// it. The field is written directly so the GuidAppTemplate setter's stub logic does not
		/// run. secCompany and secModule follow the same pattern.
		/// </summary>
		[DataMember]
		public virtual secAppTemplate secAppTemplate
		{
			get { return __secAppTemplate; }
			set
			{
					__secAppTemplate = value;
					if (value != null) {
						__GuidAppTemplate = value.GuidAppTemplate;
					}
			}
		}

		[DataMember]
		public virtual secCompany secCompany
		{
			get { return __secCompany; }
			set
			{
					__secCompany = value;
					if (value != null) {
						__GuidCompany = value.GuidCompany;
					}
			}
		}

		[DataMember]
		public virtual secModule secModule
		{
			get { return __secModule; }
			set
			{
					__secModule = value;
					if (value != null) {
						__GuidModule = value.GuidModule;
					}
			}
		}

		/// <summary>
		/// Clearing the key also drops the module. A different key swaps a loaded module for a stub
		/// holding only that key, while the same key or no loaded module leaves it. Example: module
		/// A loaded, set B gives a stub with B.
		/// </summary>
		[DataMember]
		public Guid? GuidModule
		{
			get { return __GuidModule; }
			set
			{
					__GuidModule = value;

					if (!value.HasValue) {
						__secModule = null;
					}
					else {
						if(__secModule != null && __secModule.GuidModule != value.Value)
						{
							__secModule = new secModule { GuidModule = value.Value};
						}
					}
			}
		}

		/// <summary>
		/// Same rules as GuidModule, for the company navigation; GuidCompany is also the company
		/// property that EntityInfo names.
		/// </summary>
		[DataMember]
		public Guid? GuidCompany
		{
			get { return __GuidCompany; }
			set
			{
					__GuidCompany = value;

					if (!value.HasValue) {
						__secCompany = null;
					}
					else {
						if(__secCompany != null && __secCompany.GuidCompany != value.Value)
						{
							__secCompany = new secCompany { GuidCompany = value.Value};
						}
					}
			}
		}

		/// <summary>
		/// The primary key, with no navigation to keep in step, so it is a plain store.
		/// </summary>
		[DataMember]
		public Guid GuidCompanyModule
		{
			get { return __GuidCompanyModule; }
			set
			{
					__GuidCompanyModule = value;
			}
		}

		/// <summary>
		/// TotalBytes and ChildrenTotalBytes are doubles while Bytes is an int?. Each total is
		/// stored as given and nothing here recomputes or cross-checks it against
		/// TotalBytesWithChildren.
		/// </summary>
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
		public double? TotalDeletedBytes
		{
			get { return __TotalDeletedBytes; }
			set
			{
					__TotalDeletedBytes = value;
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
		public DateTime? UpdatedDateTotals
		{
			get { return __UpdatedDateTotals; }
			set
			{
					__UpdatedDateTotals = value;
			}
		}

		/// <summary>
		/// Same rules as GuidModule, for the app template. The template setter writes
		/// __GuidAppTemplate directly, so this logic runs only when the key itself is assigned.
		/// </summary>
		[DataMember]
		public Guid? GuidAppTemplate
		{
			get { return __GuidAppTemplate; }
			set
			{
					__GuidAppTemplate = value;

					if (!value.HasValue) {
						__secAppTemplate = null;
					}
					else {
						if(__secAppTemplate != null && __secAppTemplate.GuidAppTemplate != value.Value)
						{
							__secAppTemplate = new secAppTemplate { GuidAppTemplate = value.Value};
						}
					}
			}
		}

		[DataMember]
		public DateTime? StartDate
		{
			get { return __StartDate; }
			set
			{
					__StartDate = value;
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
		public int? TotalUsers
		{
			get { return __TotalUsers; }
			set
			{
					__TotalUsers = value;
			}
		}

		[DataMember]
		public int? TotalUserRoles
		{
			get { return __TotalUserRoles; }
			set
			{
					__TotalUserRoles = value;
			}
		}

		[DataMember]
		public int? TotalAuditCatalogs
		{
			get { return __TotalAuditCatalogs; }
			set
			{
					__TotalAuditCatalogs = value;
			}
		}

		[DataMember]
		public int? CompanyChildren
		{
			get { return __CompanyChildren; }
			set
			{
					__CompanyChildren = value;
			}
		}

		[DataMember]
		public double? ChildrenTotalBytes
		{
			get { return __ChildrenTotalBytes; }
			set
			{
					__ChildrenTotalBytes = value;
			}
		}

		[DataMember]
		public double? TotalBytesWithChildren
		{
			get { return __TotalBytesWithChildren; }
			set
			{
					__TotalBytesWithChildren = value;
			}
		}

		[DataMember]
		public int? TotalUserRolesWithChildren
		{
			get { return __TotalUserRolesWithChildren; }
			set
			{
					__TotalUserRolesWithChildren = value;
			}
		}

		/// <summary>
		/// Nullable flags here and below have three states, and null is kept distinct from false;
		/// code reading them must decide how null is treated.
		/// </summary>
		[DataMember]
		public bool? DefaultInPublic
		{
			get { return __DefaultInPublic; }
			set
			{
					__DefaultInPublic = value;
			}
		}

		[DataMember]
		public bool? HideFromPublic
		{
			get { return __HideFromPublic; }
			set
			{
					__HideFromPublic = value;
			}
		}

		[DataMember]
		public string CustomDomain
		{
			get { return __CustomDomain; }
			set
			{
					__CustomDomain = value;
			}
		}

		[DataMember]
		public bool? DisableThirdPartyProviders
		{
			get { return __DisableThirdPartyProviders; }
			set
			{
					__DisableThirdPartyProviders = value;
			}
		}

		/// <summary>
		/// The sign-in provider identifiers, secrets, keys and authority below are plain string
		/// columns, and as [DataMember] members they are serialized together with the rest of the
		/// entity.
		/// </summary>
		[DataMember]
		public string FaceBookAppId
		{
			get { return __FaceBookAppId; }
			set
			{
					__FaceBookAppId = value;
			}
		}

		[DataMember]
		public string FacebookAppSecret
		{
			get { return __FacebookAppSecret; }
			set
			{
					__FacebookAppSecret = value;
			}
		}

		[DataMember]
		public string MicrosoftClientId
		{
			get { return __MicrosoftClientId; }
			set
			{
					__MicrosoftClientId = value;
			}
		}

		[DataMember]
		public string MicrosoftClientSecret
		{
			get { return __MicrosoftClientSecret; }
			set
			{
					__MicrosoftClientSecret = value;
			}
		}

		[DataMember]
		public string GoogleClientId
		{
			get { return __GoogleClientId; }
			set
			{
					__GoogleClientId = value;
			}
		}

		[DataMember]
		public string GoogleClientSecret
		{
			get { return __GoogleClientSecret; }
			set
			{
					__GoogleClientSecret = value;
			}
		}

		[DataMember]
		public bool? PreventChangeCompany
		{
			get { return __PreventChangeCompany; }
			set
			{
					__PreventChangeCompany = value;
			}
		}

		[DataMember]
		public string RecaptchaPublicKey
		{
			get { return __RecaptchaPublicKey; }
			set
			{
					__RecaptchaPublicKey = value;
			}
		}

		[DataMember]
		public string RecaptchaPrivateKey
		{
			get { return __RecaptchaPrivateKey; }
			set
			{
					__RecaptchaPrivateKey = value;
			}
		}

		[DataMember]
		public string Office365ClientId
		{
			get { return __Office365ClientId; }
			set
			{
					__Office365ClientId = value;
			}
		}

		[DataMember]
		public string Office365ClientSecret
		{
			get { return __Office365ClientSecret; }
			set
			{
					__Office365ClientSecret = value;
			}
		}

		[DataMember]
		public string Office365Authority
		{
			get { return __Office365Authority; }
			set
			{
					__Office365Authority = value;
			}
		}

		/// <summary>
		/// The column EntityInfo names as the deleted flag; null, false and true are all storable.
		/// </summary>
		[DataMember]
		public bool? IsDeleted
		{
			get { return __IsDeleted; }
			set
			{
					__IsDeleted = value;
			}
		}

		/// <summary>
		/// Not a column and not a [DataMember], so it stays null unless filled in after loading.
		/// </summary>
		[NotMapped]
		public string SizeTextComputed { get; set; }

		#region Trackable Entity

		/// <summary>
		/// TrackingState and ModifiedProperties are neither columns nor [DataMember].
		/// ModifiedProperties starts empty from the constructor, but its setter accepts null.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }

		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }

		#endregion Trackable Entity

	}
}
