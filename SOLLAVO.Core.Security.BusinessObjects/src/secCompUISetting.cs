/*
 * Holds one stored row of per-company UI settings: a Guid key, many nullable string, flag and
 * integer fields, a title, audit columns and a deleted flag. It is mapped to dbo.secCompUISetting
 * and marked for data contract and JSON serialization with reference preservation. Two many-to-one
 * links, secCompany and secModule, are kept in step with their nullable key properties. Assigning
 * a navigation object copies its id into the key field, while assigning a key clears, keeps or
 * stubs the navigation. Two many-to-many collections start empty in the constructor. Key exposes
 * the primary Guid as text, and the two timestamp properties turn the audit dates into epoch
 * seconds.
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
    [EntityInfo(PropertyKeyName = "GuidCompUISetting", PropertyDefaultText = "Title", RequiredProperties = "Title", CompanyPropertyName = "GuidCompany", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
	[Table("secCompUISetting", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public  partial class secCompUISetting : ITrackable, IMyEntity
	{
		#region Navigation Properties

		/// <summary>
		/// These are literal strings, so renaming the class or its set does not change them. The
		/// set name is the plural of the entity name.
		/// </summary>
		public static readonly string EntityName = "secCompUISetting";
		public static readonly string EntitySetName = "secCompUISettings";

		/// <summary>
		/// Backing field for the secCompany navigation. The GuidCompany setter writes it directly
		/// to clear it or to swap in a stub, without going through the secCompany setter.
		/// </summary>
		private secCompany __secCompany;
		
		/// <summary>
		/// When guidCompUISetting is null the title is ignored as well, and the object keeps the
		/// empty Guid and a null Title. The collections are still created on this path, because this
		/// constructor chains to the parameterless one.
		/// </summary>
		public secCompUISetting(Guid? guidCompUISetting, string title) : this()
		{
			if (guidCompUISetting != null)
			{
				// Both assignments go through plain setters that touch no navigation, so nothing
				// besides these two fields changes here.
				GuidCompUISetting = guidCompUISetting.Value;
                Title = title;
            }
		}

		// Many to Many [dbo].[secCompUISetting] -> [secCompany] (LoginDefaultUISetting)
		public virtual ICollection<secCompany> secCompanies
		{
			// This is an auto-property with a public setter. A caller can replace the HashSet
			// created in the constructor, or set it to null, in which case later adds would fail.
			get;
			set;
		}
		
		/// <summary>
		/// Backing field for secModule. It is written by its own setter and by the GuidModule
		/// setter.
		/// </summary>
		private secModule __secModule;

		// Many to Many [dbo].[secCompUISetting] -> [secModule] (CompUISetting)
		public virtual ICollection<secModule> secModules
		{
			get;
			set;
		}

		// Many to One [dbo].[secCompUISetting] -> [secCompany] (Company)
		// Target property
		[DataMember]		
		public virtual secCompany secCompany
		{
			get
			{
				return __secCompany;
			}
			set
			{
				// Setting the company also rewrites GuidCompany, and null keeps it. The backing
				// field is written directly, so the GuidCompany setter's reconciliation does not
				// run again.
				__secCompany = value;
				// For example, assigning a company whose GuidCompany is B sets the key to B even
				// when the key held another id A.
				if (value != null)
				{
					__GuidCompany = value.GuidCompany;
				}
			}
		}
		
		// Many to One [dbo].[secCompUISetting] -> [secModule] (Default Module)
		// Target property
		[DataMember]		
		public virtual secModule secModule
		{
			// The getter returns whatever was last stored, which may be a loaded module or a stub
			// created by the GuidModule setter.
			get
			{
				return __secModule;
			}
			set
			{
				// Mirrors secCompany for the default module: GuidModule follows the assigned
				// module, and null keeps it.
				__secModule = value;
				if (value != null)
				{
					__GuidModule = value.GuidModule;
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
						/// Each constant's value equals the name of its member, including the
						/// navigation and collection names at the end, so members can be referred
						/// to by string without typing literals.
						/// </summary>
						public static readonly string GuidCompUISetting = "GuidCompUISetting";							public static readonly string GuidCompany = "GuidCompany";							public static readonly string PrimaryButtonsBG = "PrimaryButtonsBG";							public static readonly string PrimaryButtonsTextColor = "PrimaryButtonsTextColor";							public static readonly string TopMenuBG = "TopMenuBG";							public static readonly string TopCompanyLogoBG = "TopCompanyLogoBG";							public static readonly string AppMenuBG = "AppMenuBG";							public static readonly string BGColor = "BGColor";							public static readonly string FormBG = "FormBG";							public static readonly string InputFocusedBG = "InputFocusedBG";							public static readonly string Title = "Title";							public static readonly string CreatedBy = "CreatedBy";							public static readonly string UpdatedBy = "UpdatedBy";							public static readonly string CreatedDate = "CreatedDate";							public static readonly string UpdatedDate = "UpdatedDate";							public static readonly string TextLinkColor = "TextLinkColor";							public static readonly string ListHeaderTextColor = "ListHeaderTextColor";							public static readonly string ListHeaderBG = "ListHeaderBG";							public static readonly string Bytes = "Bytes";							public static readonly string IsDeleted = "IsDeleted";							public static readonly string WarningColorLiteBG = "WarningColorLiteBG";							public static readonly string ErrorColorLiteBG = "ErrorColorLiteBG";							public static readonly string SuccessColorLiteBG = "SuccessColorLiteBG";							public static readonly string CssCode = "CssCode";							public static readonly string BodyClasses = "BodyClasses";							public static readonly string TextTitle1Color = "TextTitle1Color";							public static readonly string TextTitle2Color = "TextTitle2Color";							public static readonly string ListItemOverBG = "ListItemOverBG";							public static readonly string UserProfileInSideMenu = "UserProfileInSideMenu";							public static readonly string IconsDefaultColor = "IconsDefaultColor";							public static readonly string ControlFillColorDefault = "ControlFillColorDefault";							public static readonly string GuidModule = "GuidModule";							public static readonly string secCompany = "secCompany";							public static readonly string secCompanies = "secCompanies";							public static readonly string secModule = "secModule";							public static readonly string secModules = "secModules";						}
				#region Properties

				/// <summary>
				/// Primary key field. It is non-nullable, so it holds the default Guid until a
				/// constructor, the property or Key assigns it.
				/// </summary>
				private System.Guid __GuidCompUISetting;
		
		[DataMember]		
		public  System.Guid GuidCompUISetting
		{
			get
			{
				return __GuidCompUISetting;
			}
			set
			{
				__GuidCompUISetting = value;
			}
		}
			
		/// <summary>
		/// Nullable foreign key paired with __secCompany. Null means no company is linked.
		/// </summary>
		private System.Guid? __GuidCompany;
		
		[DataMember]		
		public  System.Guid? GuidCompany
		{
			get
			{
				return __GuidCompany;
			}
			set
			{
				// A null id detaches the company. A different id swaps the attached company for a
				// stub that carries only GuidCompany, and a matching id keeps the loaded object.
				__GuidCompany = value;

				// A null key clears the navigation even when a loaded company was attached.
				if (value == null)
				{
					__secCompany = null;
				}
				else
				{
					// Ids are compared only. When no company is attached nothing is created, so
					// setting the key alone never creates a navigation object.
					if (__secCompany != null && __secCompany.GuidCompany != value.Value)
					{
						// For example, if the attached company has id A and the key is set to B,
						// the navigation becomes a new secCompany holding only GuidCompany = B,
						// with its other fields at their defaults.
						__secCompany = new secCompany {GuidCompany = value.Value};
					}
				}
			}
		}
			
		private string __PrimaryButtonsBG;
		
		[DataMember]		
		public  string PrimaryButtonsBG
		{
			get
			{
				return __PrimaryButtonsBG;
			}
			set
			{
				__PrimaryButtonsBG = value;

			}
		}
			
		private string __PrimaryButtonsTextColor;
		
		[DataMember]		
		public  string PrimaryButtonsTextColor
		{
			get
			{
				return __PrimaryButtonsTextColor;
			}
			set
			{
				__PrimaryButtonsTextColor = value;

			}
		}
			
		private string __TopMenuBG;
		
		[DataMember]		
		public  string TopMenuBG
		{
			get
			{
				return __TopMenuBG;
			}
			set
			{
				__TopMenuBG = value;

			}
		}
			
		private string __TopCompanyLogoBG;
		
		[DataMember]		
		public  string TopCompanyLogoBG
		{
			get
			{
				return __TopCompanyLogoBG;
			}
			set
			{
				__TopCompanyLogoBG = value;

			}
		}
			
		private string __AppMenuBG;
		
		[DataMember]		
		public  string AppMenuBG
		{
			get
			{
				return __AppMenuBG;
			}
			set
			{
				__AppMenuBG = value;

			}
		}
			
		private string __BGColor;
		
		[DataMember]		
		public  string BGColor
		{
			get
			{
				return __BGColor;
			}
			set
			{
				__BGColor = value;

			}
		}
			
		private string __FormBG;
		
		[DataMember]		
		public  string FormBG
		{
			get
			{
				return __FormBG;
			}
			set
			{
				__FormBG = value;

			}
		}
			
		private string __InputFocusedBG;
		
		[DataMember]		
		public  string InputFocusedBG
		{
			get
			{
				return __InputFocusedBG;
			}
			set
			{
				__InputFocusedBG = value;

			}
		}
			
		/// <summary>
		/// Title is the default text and the only required property named in EntityInfo, but the
		/// setter still accepts null, and ToString then prints an empty string.
		/// </summary>
		private string __Title;
		
		[DataMember]		
		public  string Title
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
			
		/// <summary>
		/// CreatedBy, UpdatedBy, CreatedDate and UpdatedDate are the audit fields named in
		/// EntityInfo. This class stores them as given and never sets them itself.
		/// </summary>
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
			
		private string __TextLinkColor;
		
		[DataMember]		
		public  string TextLinkColor
		{
			get
			{
				return __TextLinkColor;
			}
			set
			{
				__TextLinkColor = value;

			}
		}
			
		private string __ListHeaderTextColor;
		
		[DataMember]		
		public  string ListHeaderTextColor
		{
			get
			{
				return __ListHeaderTextColor;
			}
			set
			{
				__ListHeaderTextColor = value;

			}
		}
			
		private string __ListHeaderBG;
		
		[DataMember]		
		public  string ListHeaderBG
		{
			get
			{
				return __ListHeaderBG;
			}
			set
			{
				__ListHeaderBG = value;

			}
		}
			
		private System.Int32? __Bytes;
		
		[DataMember]		
		public  System.Int32? Bytes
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
		/// Nullable flag named as the deleted property in EntityInfo. Null, false and true are all
		/// stored unchanged, and nothing in this class filters on it.
		/// </summary>
		private System.Boolean? __IsDeleted;
		
		[DataMember]		
		public  System.Boolean? IsDeleted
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
			
		private string __WarningColorLiteBG;
		
		[DataMember]		
		public  string WarningColorLiteBG
		{
			get
			{
				return __WarningColorLiteBG;
			}
			set
			{
				__WarningColorLiteBG = value;

			}
		}
			
		private string __ErrorColorLiteBG;
		
		[DataMember]		
		public  string ErrorColorLiteBG
		{
			get
			{
				return __ErrorColorLiteBG;
			}
			set
			{
				__ErrorColorLiteBG = value;

			}
		}
			
		private string __SuccessColorLiteBG;
		
		[DataMember]		
		public  string SuccessColorLiteBG
		{
			get
			{
				return __SuccessColorLiteBG;
			}
			set
			{
				__SuccessColorLiteBG = value;

			}
		}
			
		/// <summary>
		/// Stored as free text with no parsing or validation here.
		/// </summary>
		private string __CssCode;
		
		[DataMember]		
		public  string CssCode
		{
			get
			{
				return __CssCode;
			}
			set
			{
				__CssCode = value;

			}
		}
			
		private string __BodyClasses;
		
		[DataMember]		
		public  string BodyClasses
		{
			get
			{
				return __BodyClasses;
			}
			set
			{
				__BodyClasses = value;

			}
		}
			
		private string __TextTitle1Color;
		
		[DataMember]		
		public  string TextTitle1Color
		{
			get
			{
				return __TextTitle1Color;
			}
			set
			{
				__TextTitle1Color = value;

			}
		}
			
		private string __TextTitle2Color;
		
		[DataMember]		
		public  string TextTitle2Color
		{
			get
			{
				return __TextTitle2Color;
			}
			set
			{
				__TextTitle2Color = value;

			}
		}
			
		private string __ListItemOverBG;
		
		[DataMember]		
		public  string ListItemOverBG
		{
			get
			{
				return __ListItemOverBG;
			}
			set
			{
				__ListItemOverBG = value;

			}
		}
			
		private System.Boolean? __UserProfileInSideMenu;
		
		[DataMember]		
		public  System.Boolean? UserProfileInSideMenu
		{
			get
			{
				return __UserProfileInSideMenu;
			}
			set
			{
				__UserProfileInSideMenu = value;

			}
		}
			
		private string __IconsDefaultColor;
		
		[DataMember]		
		public  string IconsDefaultColor
		{
			get
			{
				return __IconsDefaultColor;
			}
			set
			{
				__IconsDefaultColor = value;

			}
		}
			
		private string __ControlFillColorDefault;
		
		[DataMember]		
		public  string ControlFillColorDefault
		{
			get
			{
				return __ControlFillColorDefault;
			}
			set
			{
				__ControlFillColorDefault = value;

			}
		}
			
		/// <summary>
		/// Nullable key for the default module, paired with __secModule.
		/// </summary>
		private System.Guid? __GuidModule;
		
		[DataMember]		
		public  System.Guid? GuidModule
		{
			get
			{
				return __GuidModule;
			}
			set
			{
				// Same reconciliation as GuidCompany, applied to the default module.
				__GuidModule = value;

				// Null clears any attached module, as GuidCompany does for the company.
				if (value == null)
				{
					__secModule = null;
				}
				else
				{
					// As with the company, no stub is created when no module is attached.
					if (__secModule != null && __secModule.GuidModule != value.Value)
					{
						__secModule = new secModule {GuidModule = value.Value};
					}
				}
			}
		}

		#endregion Properties



		#region Tracking Properties
		
		/// <summary>
		/// NotMapped, so Key is computed on each access and is not stored as a column.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				var sb = new StringBuilder();
				// Key is the Guid text of GuidCompUISetting, and the setter parses it back.
				// Malformed or null text makes Guid.Parse throw.
				sb.Append(GuidCompUISetting.ToString());
				return sb.ToString();
			}
			set
			{
				// Setting Key goes through the GuidCompUISetting property, so Key and the primary
				// key always agree.
				GuidCompUISetting = Guid.Parse(value) ;
			}
		}

		/// <summary>
		/// Get-only and recomputed from UpdatedDate on every read, so it follows later changes to
		/// the date.
		/// </summary>
		[NotMapped]
		public System.Nullable<double> _UpdatedDateTS
		{
			get
			{
				// A missing date gives null rather than zero, so it is not confused with the epoch
				// itself.
				if(UpdatedDate == null)
				{
					return null;
				}
				else
				{
					// Seconds since the Unix epoch, including fractions. For example, 1970-01-02
					// 00:00:00 gives 86400. The subtraction ignores DateTimeKind, so a local time
					// stored here is counted as if it were UTC.
					return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
			}
		}


		/// <summary>
		/// Get-only and recomputed from CreatedDate on each read.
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
					// Same epoch conversion as _UpdatedDateTS. It returns null when no creation
					// date is set.
					return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
			}
		}


		/// <summary>
		/// This is neither mapped nor a DataMember, so data contract serialization leaves it out.
		/// It is filled only when a caller assigns it and is not derived from CreatedBy here.
		/// </summary>
		[NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
		

		public override string ToString()
		{
			// Title is the default text for this entity, and a missing title prints as an empty
			// string rather than null.
			if (Title != null)
				return Title.ToString();
			else
				return string.Empty;
		}

		#endregion Tracking Properties


		#region Constructors
		public secCompUISetting() {
					// The many-to-many collections start as empty sets, so callers can add to them
					// without a null check. HashSet also ignores an entity that is already
					// present.
					ModifiedProperties = new List<string>();
					// Both collections get their own set, so the companies and modules lists are
					// never shared between instances.
					secCompanies = new HashSet<secCompany>();
					secModules = new HashSet<secModule>();
		}
		#endregion Constructors


			/// <summary>
			/// Not mapped and not a DataMember. It holds the change-tracking state and starts at
			/// its type's default until a caller sets it.
			/// </summary>
			[NotMapped]	
			public TrackingState TrackingState { get; set; }
			/// <summary>
			/// Both constructors fill this, because the Guid and title constructor chains to the
			/// parameterless one. DataContractSerializer creates objects without running
			/// constructors, so after such deserialization this list and the collections can be
			/// null.
			/// </summary>
			[NotMapped]	
			public ICollection<string> ModifiedProperties { get; set; }
	}
}
