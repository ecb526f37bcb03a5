/*
 * Defines the menu-form entity mapped to the dbo.secMenuForms table. Each row is a form keyed by
 * GuidForm, with optional links to a module, a business object, a permission and a parent form of
 * the same type. Each link is held twice, as a nullable Guid key and as an object, and the paired
 * setters keep the two in step through shared backing fields. Forms make a tree: secMenuParent
 * points up and secMenuChildren holds the forms below, but neither side updates the other.
 * Not-mapped members add a text key, Unix-second timestamps and the change-tracking state that
 * ITrackable requires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
 

namespace SOLLAVO.Core.Security.BusinessObjects
{
#region secMenuForm

/// <summary>
/// The EntityInfo names must match real properties: GuidForm is the key, Url the display text,
/// FormKey the required property, plus the two date properties. IsReference on both the Json.NET
/// and DataContract attributes writes a repeated object, such as a parent that also appears among
/// its children, once and then refers back to it instead of looping.
/// </summary>
[global::System.Serializable]
	[global::SOLLAVO.Core.Common.Entities.Metadata.EntityInfo(PropertyKeyName= "GuidForm", PropertyDefaultText = "Url", RequiredProperties = "FormKey", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
	[global::System.ComponentModel.DataAnnotations.Schema.Table("secMenuForms", Schema = "dbo")]
	[global::System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [global::System.Runtime.Serialization.DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]

public class secMenuForm : global::SOLLAVO.Core.Common.Entities.ITrackable
    	, global::SOLLAVO.Core.Common.Entities.IMyEntity
	{ 
		/// <summary>
		/// Matches the class name, and EntitySetName matches the table name in the Table attribute.
		/// </summary>
		public static readonly string EntityName = "secMenuForm";
		public static readonly string EntitySetName = "secMenuForms";
		/// <summary>
		/// Each field holds the text of a member name, for scalar columns and navigations alike, so
		/// callers can name a member without a literal. Renaming a property means changing the
		/// matching entry by hand.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string Url = "Url";
			public static readonly string FormKey = "FormKey";
			public static readonly string Title = "Title";
			public static readonly string GuidModule = "GuidModule";
			public static readonly string GuidBusinessObject = "GuidBusinessObject";
			public static readonly string GuidPermission = "GuidPermission";
			public static readonly string GuidForm = "GuidForm";
			public static readonly string ParentGuidForm = "ParentGuidForm";
			public static readonly string ActionName = "ActionName";
			public static readonly string OverrideApp = "OverrideApp";
			public static readonly string UseMode = "UseMode";
			public static readonly string LangResource = "LangResource";
			public static readonly string Bytes = "Bytes";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string secBusinessObject = "secBusinessObject";
			public static readonly string secMenuChildren = "secMenuChildren";
			public static readonly string secMenuParent = "secMenuParent";
			public static readonly string secModule = "secModule";
			public static readonly string secPermission = "secPermission";
		}

		#region Primitive Properties
 
		/// <summary>
		/// The navigation backing fields are declared here so the foreign-key setters below can
		/// clear or replace them directly, without going through the navigation setters.
		/// </summary>
		private secBusinessObject __secBusinessObject;
		private secMenuForm __secMenuParent;
		private secModule __secModule;
		private secPermission __secPermission;
		private string __Url;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string Url
		{
			get
			{
				return __Url;
			}
			set
			{
				__Url = value;
			}
		}

 
		private string __FormKey;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string FormKey
		{
			get
			{
				return __FormKey;
			}
			set
			{
				__FormKey = value;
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

 
		private Guid? __GuidModule;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? GuidModule
		{
			get
			{
				return __GuidModule;
			}
			// Keeps secModule consistent with the new key. Example: with a held module whose key
			// is A, setting B swaps in a new secModule that holds only GuidModule = B, with every
			// other field at its default. Setting A again keeps the held object, and null drops
			// it. If no module object is held, a non-null key leaves it null rather than creating
			// one.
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

 
		private Guid? __GuidBusinessObject;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? GuidBusinessObject
		{
			get
			{
				return __GuidBusinessObject;
			}
			// Same rule as GuidModule: null clears secBusinessObject, and a different key replaces
			// a held object with a key-only secBusinessObject. When no object is held, nothing is
			// created.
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

 
		private Guid? __GuidPermission;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? GuidPermission
		{
			get
			{
				return __GuidPermission;
			}
			// Same rule for secPermission: a held permission survives only when its GuidPermission
			// equals the new value.
			set
			{
				__GuidPermission = value;
				if (!value.HasValue)
					__secPermission = null;
				else
				{
					if ( __secPermission != null && __secPermission.GuidPermission != value.Value )
						__secPermission = new secPermission(){ GuidPermission = value.Value};
				} 					
			}
		}

 
		/// <summary>
		/// The primary key named in EntityInfo. Key reads and writes this same value as text, and
		/// unlike the other Guids it has no navigation tied to it.
		/// </summary>
		private Guid __GuidForm;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid GuidForm
		{
			get
			{
				return __GuidForm;
			}
			set
			{
				__GuidForm = value;
			}
		}

 
		private Guid? __ParentGuidForm;
		 
		[global::System.Runtime.Serialization.DataMember]
		public Guid? ParentGuidForm
		{
			get
			{
				return __ParentGuidForm;
			}
			// Self-reference: a held parent with a different key is replaced by a new secMenuForm
			// carrying only GuidForm. That form is built through the default constructor, so its
			// secMenuChildren is an empty set that does not contain this form.
			set
			{
				__ParentGuidForm = value;
				if (!value.HasValue)
					__secMenuParent = null;
				else
				{
					if ( __secMenuParent != null && __secMenuParent.GuidForm != value.Value )
						__secMenuParent = new secMenuForm(){ GuidForm = value.Value};
				} 					
			}
		}

 
		private string __ActionName;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string ActionName
		{
			get
			{
				return __ActionName;
			}
			set
			{
				__ActionName = value;
			}
		}

 
		private string __OverrideApp;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string OverrideApp
		{
			get
			{
				return __OverrideApp;
			}
			set
			{
				__OverrideApp = value;
			}
		}

 
		private string __UseMode;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string UseMode
		{
			get
			{
				return __UseMode;
			}
			set
			{
				__UseMode = value;
			}
		}

 
		private string __LangResource;
		 
		[global::System.Runtime.Serialization.DataMember]
		public string LangResource
		{
			get
			{
				return __LangResource;
			}
			set
			{
				__LangResource = value;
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
		/// Not marked DataMember, so DataContractSerializer leaves it out while the other
		/// navigations are written. Adding a form here sets neither its ParentGuidForm nor its
		/// secMenuParent.
		/// </summary>
		public virtual global::System.Collections.Generic.ICollection<secMenuForm> secMenuChildren { get; set; } 

		[global::System.Runtime.Serialization.DataMember]
		public virtual secBusinessObject secBusinessObject
		{
			get
			{
				return __secBusinessObject;
			}
			// Writes the key field, not the GuidBusinessObject property, so the object just
			// assigned is not swapped for a key-only copy. Assigning null leaves
			// GuidBusinessObject unchanged.
			set
			{
				__secBusinessObject = value;
				if (value != null)
				{
					__GuidBusinessObject = value.GuidBusinessObject;
				}
			}
		}
 
 

		[global::System.Runtime.Serialization.DataMember]
		public virtual secMenuForm secMenuParent
		{
			get
			{
				return __secMenuParent;
			}
			// Setting a parent copies its GuidForm into ParentGuidForm but does not add this form
			// to the parent's secMenuChildren.
			set
			{
				// Assigning null detaches the form object and keeps ParentGuidForm.
				__secMenuParent = value;
				if (value != null)
				{
					__ParentGuidForm = value.GuidForm;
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
			// As with secBusinessObject, the assigned module's GuidModule overwrites the key
			// field. A later GuidModule assignment with the same value keeps this object.
			set
			{
				__secModule = value;
				if (value != null)
				{
					__GuidModule = value.GuidModule;
				}
			}
		}
 
 

		[global::System.Runtime.Serialization.DataMember]
		public virtual secPermission secPermission
		{
			get
			{
				return __secPermission;
			}
			// Copies GuidPermission from the assigned object. Null clears only the object, so
			// GuidPermission may still name a permission that is no longer held.
			set
			{
				__secPermission = value;
				if (value != null)
				{
					__GuidPermission = value.GuidPermission;
				}
			}
		}


		#endregion Navigation Properties

		#region Constructors

		/// <summary>
		/// Runs the parameterless constructor first, so the collections exist. When guidForm is
		/// null the url argument is ignored too, and both GuidForm and Url stay unset.
		/// </summary>
		public secMenuForm(Guid? guidForm, string url) : this()
		{
 			if(guidForm != null)
			{
				this.GuidForm = guidForm.Value;
				this.Url = url;

			}
		}

		/// <summary>
		/// Creates ModifiedProperties and secMenuChildren so callers can add to them at once. They
		/// become null only if later set to null.
		/// </summary>
		public secMenuForm() 
		{ 
			ModifiedProperties = new List<string>();
 			this.secMenuChildren = new HashSet<secMenuForm>(); 
 		}

		#endregion Constructors

		#region Other Properties

 
		/// <summary>
		/// Excluded from the table by NotMapped. The getter gives GuidForm in the default
		/// hyphenated 36-character form, which Guid.Parse in the setter reads back, so the text
		/// round-trips.
		/// </summary>
		[NotMapped] 
		public string Key 
		{ 
			get 
			{ 
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidForm.ToString());
				
 

				return key.ToString(); 
			}
			set 
			{ 
				// Guid.Parse throws on null or on text that is not a Guid, and GuidForm then keeps
				// its old value.
				GuidForm = Guid.Parse(value); 
			}
		}

		/// <summary>
		/// Gives seconds since the Unix epoch as a double, keeping any fraction, or null when
		/// UpdatedDate is null. Example: one and a half days after the epoch gives 129600. DateTime
		/// subtraction compares ticks only, so a local or unspecified value is counted as if it
		/// were UTC. Dates before the epoch give negative numbers.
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
		/// These three members are NotMapped, so they live only on the object and are not stored in
		/// the table.
		/// </summary>
		[NotMapped] 
		public global::SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; } 
 		[NotMapped] 
		public global::SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }

		/// <summary>
		/// The constructor sets this to an empty list, and the property setters in this class never
		/// write to it.
		/// </summary>
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }
		#endregion Annotations

		#region ToString()
		/// <summary>
		/// Returns Url for display, or an empty string when Url is null, so the result is never
		/// null.
		/// </summary>
		public override string ToString()
		{
			if(this.Url != null)
				return this.Url.ToString();
			else
				return String.Empty;
		}


		#endregion ToString()
	}
	#endregion secMenuForm
}
