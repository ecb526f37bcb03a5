using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Companies
    /// </summary>
    [Serializable()]
    [EntityInfo( PropertyKeyName = "GuidCompany", PropertyDefaultText = "Name", 
        RequiredProperties = "Name,ExistImage,GuidSecFile",
        CreatedByPropertyName = "CreatedBy",UpdatedByPropertyName = "UpdatedBy",CreatedDatePropertyName="CreatedDate",
        UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
    [Table("secCompanies", Schema = "dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models") ]
	public class secCompany : ITrackable, IMyEntity
    {
        /// <summary>
        /// Returns logo file's name
        /// </summary>
        [NotMapped]
       public string LogoFileName { get; set; }

        /// <summary>
        /// Companies Construttor
        /// </summary>
        /// <param name="guidCompany">Generate unit identifiable unique information</param>
        /// <param name="name">Name of companies</param>
        public secCompany(Guid? guidCompany, string name) : this()
        {
            // With a null guidCompany, name is ignored as well and the key stays Guid.Empty.
            if (guidCompany != null)
            {
                this.GuidCompany = guidCompany.Value;
                // This constructor chains to the parameterless one for the collection setup, so
                // every navigation collection and ModifiedProperties start empty.
                this.Name = name;
            }
        }
        /// <summary>
        /// Key is the company Guid as text, for example "3f2504e0-4f89-11d3-9a0c-0305e82c3301";
        /// setting it parses back with Guid.Parse, which throws on text that is not a Guid.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
              var sb = new StringBuilder();
              sb.Append(this.GuidCompany.ToString());
                return sb.ToString();
            }
            set
            {
                this.GuidCompany = System.Guid.Parse(value);
            }
        }
        /// <summary>
        /// Seconds since the Unix epoch, or null when UpdatedDate is unset; for example 1970-01-02
        /// 00:00 gives 86400.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS{
          get
          {
            if(this.UpdatedDate != null)
            {
              // The stored DateTime's Kind is not checked, so a local time is subtracted as if it
              // were UTC.
              return (this.UpdatedDate.Value - new System.DateTime(1970, 1,1, 0,0,0,DateTimeKind.Utc)).TotalSeconds;
            }
            else
            {
              return null;
            }
          }
        }
        /// <summary>
        /// Same epoch conversion as _UpdatedDateTS, applied to CreatedDate.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS{
          get
          {
            if(this.CreatedDate != null)
            {
              return (this.CreatedDate.Value - new System.DateTime(1970, 1,1, 0,0,0,DateTimeKind.Utc)).TotalSeconds;
            }
            else
            {
              return null;
            }
          }
        }
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Formats text
        /// </summary>
        /// <returns>Return string of infomation about companies</returns>
        public override string ToString()
        {
            // Returns an empty string instead of null so the text can be shown or concatenated
            // without a check.
            if(this.Name != null)return this.Name.ToString();
            return string.Empty;
        }
        
        
		/// <summary>
		/// All navigation collections start empty so adding related records needs no null checks;
		/// secMoneyMovements and secMoneyMovements1 are two separate relations to the same entity
		/// type.
		/// </summary>
		public secCompany()
        {
            this.ModifiedProperties = new List<string>();
			this.secAudits = new HashSet<secAudit>();
			this.Children = new HashSet<secCompany>();
			this.secCompanyConfigurations = new HashSet<secCompanyConfiguration>();
			this.secCompanyExtraDatas = new HashSet<secCompanyExtraData>();
			this.secMemberModuleComps = new HashSet<secMemberModuleComp>();
			this.secMoneyMovements = new HashSet<secMoneyMovement>();
			this.secMoneyMovements1 = new HashSet<secMoneyMovement>();
			this.secModComOptions = new HashSet<secModComOption>();
			this.secUserCompanies = new HashSet<secUserCompany>();
			this.secUserPayments = new HashSet<secUserPayment>();
			this.secEventLogs = new HashSet<secEventLog>();
			this.secSyncIntegrators = new HashSet<secSyncIntegrator>();
			this.secCompAppFeatures = new HashSet<secCompAppFeature>();
			this.secInvoices = new HashSet<secInvoice>();
			this.secCompanyModules = new HashSet<secCompanyModule>();
			this.secBizPropertyDescriptions = new HashSet<secBizPropertyDescription>();
			this.secIssues = new HashSet<secIssue>();
			this.secCompanyLogins = new HashSet<secCompanyLogin>();
			this.secCompUISettings = new HashSet<secCompUISetting>();
			this.secModuleUserCompanies = new HashSet<secModuleUserCompany>();
			this.secCompanyRoles = new HashSet<secCompanyRole>();
        }
    
    	/// <summary>
    	/// Entity and set names kept as strings, matching the table name in the Table attribute.
    	/// </summary>
    	public static readonly string EntityName = "secCompany";
	    public static readonly string EntitySetName = "secCompanies";

        // Navigation property
		public virtual ICollection<secAudit> secAudits { get; set; }
		public virtual ICollection<secCompany> Children { get; set; }
		public virtual ICollection<secCompanyConfiguration> secCompanyConfigurations { get; set; }
		public virtual ICollection<secCompanyExtraData> secCompanyExtraDatas { get; set; }
		public virtual ICollection<secMemberModuleComp> secMemberModuleComps { get; set; }
		public virtual ICollection<secMoneyMovement> secMoneyMovements { get; set; }
		public virtual ICollection<secMoneyMovement> secMoneyMovements1 { get; set; }
		public virtual ICollection<secModComOption> secModComOptions { get; set; }
		public virtual ICollection<secUserCompany> secUserCompanies { get; set; }
		public virtual ICollection<secUserPayment> secUserPayments { get; set; }
		public virtual ICollection<secEventLog> secEventLogs { get; set; }
		public virtual ICollection<secSyncIntegrator> secSyncIntegrators { get; set; }
		public virtual ICollection<secCompAppFeature> secCompAppFeatures { get; set; }
		public virtual ICollection<secInvoice> secInvoices { get; set; }
		public virtual ICollection<secCompanyModule> secCompanyModules { get; set; }
		public virtual ICollection<secBizPropertyDescription> secBizPropertyDescriptions { get; set; }
		public virtual ICollection<secIssue> secIssues { get; set; }
		public virtual ICollection<secCompanyLogin> secCompanyLogins { get; set; }
		public virtual ICollection<secCompUISetting> secCompUISettings { get; set; }
		public virtual ICollection<secModuleUserCompany> secModuleUserCompanies { get; set; }
		public virtual ICollection<secCompanyRole> secCompanyRoles { get; set; }
        
        // Foreign keys
		private secCompany __Parent;
		/// <summary>
		/// Setting a navigation reference also copies its key into the matching foreign key field,
		/// and null keeps that key. Parent writes to CompanyParentGuid.
		/// </summary>
		[DataMember]
		public virtual secCompany Parent
		{
		    get { return this.__Parent; }
		    set 
    		{
	    	    this.__Parent = value;
	    	    if (value != null)
	    	    {
	    	        // The backing field is written directly, so the foreign key setter's reference
	    	        // checks do not run again.
	    	        this.__CompanyParentGuid = value.GuidCompany;
	    	    }
	    	}
		}
		
		private secCompanyType __secCompanyType;
		[DataMember]
		public virtual secCompanyType secCompanyType
		{
		    get { return this.__secCompanyType; }
		    set 
    		{
	    	    this.__secCompanyType = value;
	    	    if (value != null)
	    	    {
	    	        // secCompanyType keeps GuidCompanyType in step the same way.
	    	        this.__GuidCompanyType = value.GuidCompanyType;
	    	    }
	    	}
		}
		
		private secFile __secFile;
		[DataMember]
		public virtual secFile secFile
		{
		    get { return this.__secFile; }
		    set 
    		{
	    	    this.__secFile = value;
	    	    if (value != null)
	    	    {
	    	        // The file's GuidFile goes to GuidFileLogo, not to GuidSecFile.
	    	        this.__GuidFileLogo = value.GuidFile;
	    	    }
	    	}
		}
		
		private secUser __secUser;
		[DataMember]
		public virtual secUser secUser
		{
		    get { return this.__secUser; }
		    set 
    		{
	    	    this.__secUser = value;
	    	    if (value != null)
	    	    {
	    	        // The user's GuidUser is stored as GuidUserOwner.
	    	        this.__GuidUserOwner = value.GuidUser;
	    	    }
	    	}
		}
		
		private secCompUISetting __secCompUISetting;
		[DataMember]
		public virtual secCompUISetting secCompUISetting
		{
		    get { return this.__secCompUISetting; }
		    set 
    		{
	    	    this.__secCompUISetting = value;
	    	    if (value != null)
	    	    {
	    	        // This single reference is distinct from the secCompUISettings collection.
	    	        this.__GuidCompUISetting = value.GuidCompUISetting;
	    	    }
	    	}
		}
		

		private string __Name;
		[DataMember]
		public string Name
		{
			get { return this.__Name; }
			set 
    		{
	    	    this.__Name = value;
	    	}
		}
		private System.Nullable<System.Guid> __GuidCompanyType;
		[DataMember]
		public System.Nullable<System.Guid> GuidCompanyType
		{
			get { return this.__GuidCompanyType; }
			set 
    		{
	    	    this.__GuidCompanyType = value;
	    	    // Clearing a foreign key also drops the loaded reference, so the two cannot
	    	    // disagree.
	    	    if (value == null)
	    	    {
	    	        this.__secCompanyType = null;
	    	    }
	    	    else
	    	    {
	    	        // Perhaps the _secCompanyType is no currently loaded, but the related object may already exists in the context. We will create a object with the key and EF will fetch the rest of the properties later 
	    	        if (this.__secCompanyType != null && this.__secCompanyType.GuidCompanyType != value.Value)
	    	        {
	    	            // The foreign key id is changing and the current related object does not match! We release the reference
	    	            this.__secCompanyType = new secCompanyType(){ GuidCompanyType = value.Value};
	    	        }
	    	    }
		    }
		}
	
		/// <summary>
		/// Primary key named in EntityInfo.PropertyKeyName; setting it does not touch any related
		/// references.
		/// </summary>
		private System.Guid __GuidCompany;
		[DataMember]
		public System.Guid GuidCompany
		{
			get { return this.__GuidCompany; }
			set 
    		{
	    	    this.__GuidCompany = value;
	    	}
		}
		/// <summary>
		/// Self-reference to the parent company; same key and reference rules as GuidCompanyType,
		/// with a secCompany stub built by the parameterless constructor.
		/// </summary>
		private System.Nullable<System.Guid> __CompanyParentGuid;
		[DataMember]
		public System.Nullable<System.Guid> CompanyParentGuid
		{
			get { return this.__CompanyParentGuid; }
			set 
    		{
	    	    this.__CompanyParentGuid = value;
	    	    if (value == null)
	    	    {
	    	        this.__Parent = null;
	    	    }
	    	    else
	    	    {
	    	        // Perhaps the _Parent is no currently loaded, but the related object may already exists in the context. We will create a object with the key and EF will fetch the rest of the properties later 
	    	        if (this.__Parent != null && this.__Parent.GuidCompany != value.Value)
	    	        {
	    	            // The foreign key id is changing and the current related object does not match! We release the reference
	    	            this.__Parent = new secCompany(){ GuidCompany = value.Value};
	    	        }
	    	    }
		    }
		}
	
		private System.Nullable<System.DateTime> __UpdatedDate;
		[DataMember]
		public System.Nullable<System.DateTime> UpdatedDate
		{
			get { return this.__UpdatedDate; }
			set 
    		{
	    	    this.__UpdatedDate = value;
	    	}
		}
		private System.Nullable<System.DateTime> __CreatedDate;
		[DataMember]
		public System.Nullable<System.DateTime> CreatedDate
		{
			get { return this.__CreatedDate; }
			set 
    		{
	    	    this.__CreatedDate = value;
	    	}
		}
		private System.Nullable<System.Guid> __UpdatedBy;
		[DataMember]
		public System.Nullable<System.Guid> UpdatedBy
		{
			get { return this.__UpdatedBy; }
			set 
    		{
	    	    this.__UpdatedBy = value;
	    	}
		}
		private System.Nullable<System.Guid> __CreatedBy;
		[DataMember]
		public System.Nullable<System.Guid> CreatedBy
		{
			get { return this.__CreatedBy; }
			set 
    		{
	    	    this.__CreatedBy = value;
	    	}
		}
		private System.Nullable<bool> __IsDeleted;
		[DataMember]
		public System.Nullable<bool> IsDeleted
		{
			get { return this.__IsDeleted; }
			set 
    		{
	    	    this.__IsDeleted = value;
	    	}
		}
		/// <summary>
		/// Key of the logo file behind secFile; same sync rules as the other foreign keys.
		/// </summary>
		private System.Nullable<System.Guid> __GuidFileLogo;
		[DataMember]
		public System.Nullable<System.Guid> GuidFileLogo
		{
			get { return this.__GuidFileLogo; }
			set 
    		{
	    	    this.__GuidFileLogo = value;
	    	    if (value == null)
	    	    {
	    	        this.__secFile = null;
	    	    }
	    	    else
	    	    {
	    	        // Perhaps the _secFile is no currently loaded, but the related object may already exists in the context. We will create a object with the key and EF will fetch the rest of the properties later 
	    	        if (this.__secFile != null && this.__secFile.GuidFile != value.Value)
	    	        {
	    	            // The foreign key id is changing and the current related object does not match! We release the reference
	    	            this.__secFile = new secFile(){ GuidFile = value.Value};
	    	        }
	    	    }
		    }
		}
	
		private System.Nullable<System.Guid> __GuidCountry;
		[DataMember]
		public System.Nullable<System.Guid> GuidCountry
		{
			get { return this.__GuidCountry; }
			set 
    		{
	    	    this.__GuidCountry = value;
	    	}
		}
		private System.Nullable<System.Guid> __GuidState;
		[DataMember]
		public System.Nullable<System.Guid> GuidState
		{
			get { return this.__GuidState; }
			set 
    		{
	    	    this.__GuidState = value;
	    	}
		}
		private System.Nullable<System.Guid> __GuidCity;
		[DataMember]
		public System.Nullable<System.Guid> GuidCity
		{
			get { return this.__GuidCity; }
			set 
    		{
	    	    this.__GuidCity = value;
	    	}
		}
		/// <summary>
		/// Owner user key, kept in step with secUser the same way.
		/// </summary>
		private System.Nullable<System.Guid> __GuidUserOwner;
		[DataMember]
		public System.Nullable<System.Guid> GuidUserOwner
		{
			get { return this.__GuidUserOwner; }
			set 
    		{
	    	    this.__GuidUserOwner = value;
	    	    if (value == null)
	    	    {
	    	        this.__secUser = null;
	    	    }
	    	    else
	    	    {
	    	        // Perhaps the _secUser is no currently loaded, but the related object may already exists in the context. We will create a object with the key and EF will fetch the rest of the properties later 
	    	        if (this.__secUser != null && this.__secUser.GuidUser != value.Value)
	    	        {
	    	            // The foreign key id is changing and the current related object does not match! We release the reference
	    	            this.__secUser = new secUser(){ GuidUser = value.Value};
	    	        }
	    	    }
		    }
		}
	
		private string __Description;
		[DataMember]
		public string Description
		{
			get { return this.__Description; }
			set 
    		{
	    	    this.__Description = value;
	    	}
		}
		private System.Nullable<bool> __CanChildMoreChildren;
		[DataMember]
		public System.Nullable<bool> CanChildMoreChildren
		{
			get { return this.__CanChildMoreChildren; }
			set 
    		{
	    	    this.__CanChildMoreChildren = value;
	    	}
		}
		private System.Nullable<bool> __CanChildsAdminRoles;
		[DataMember]
		public System.Nullable<bool> CanChildsAdminRoles
		{
			get { return this.__CanChildsAdminRoles; }
			set 
    		{
	    	    this.__CanChildsAdminRoles = value;
	    	}
		}
		private System.Nullable<System.Guid> __IntegrationID;
		[DataMember]
		public System.Nullable<System.Guid> IntegrationID
		{
			get { return this.__IntegrationID; }
			set 
    		{
	    	    this.__IntegrationID = value;
	    	}
		}
		private string __TimeZoneNameID;
		[DataMember]
		public string TimeZoneNameID
		{
			get { return this.__TimeZoneNameID; }
			set 
    		{
	    	    this.__TimeZoneNameID = value;
	    	}
		}
		private string __ColorPrimary;
		[DataMember]
		public string ColorPrimary
		{
			get { return this.__ColorPrimary; }
			set 
    		{
	    	    this.__ColorPrimary = value;
	    	}
		}
		private string __ColorBGApp;
		[DataMember]
		public string ColorBGApp
		{
			get { return this.__ColorBGApp; }
			set 
    		{
	    	    this.__ColorBGApp = value;
	    	}
		}
		private string __ColorBGForm;
		[DataMember]
		public string ColorBGForm
		{
			get { return this.__ColorBGForm; }
			set 
    		{
	    	    this.__ColorBGForm = value;
	    	}
		}
		/// <summary>
		/// Nullable int, so the largest value it can hold is 2147483647 bytes.
		/// </summary>
		private System.Nullable<int> __Bytes;
		[DataMember]
		public System.Nullable<int> Bytes
		{
			get { return this.__Bytes; }
			set 
    		{
	    	    this.__Bytes = value;
	    	}
		}
		private System.Nullable<bool> __HidePlatformBrand;
		[DataMember]
		public System.Nullable<bool> HidePlatformBrand
		{
			get { return this.__HidePlatformBrand; }
			set 
    		{
	    	    this.__HidePlatformBrand = value;
	    	}
		}
		private string __CustomDomain;
		[DataMember]
		public string CustomDomain
		{
			get { return this.__CustomDomain; }
			set 
    		{
	    	    this.__CustomDomain = value;
	    	}
		}
		private string __CustomEmailSender;
		[DataMember]
		public string CustomEmailSender
		{
			get { return this.__CustomEmailSender; }
			set 
    		{
	    	    this.__CustomEmailSender = value;
	    	}
		}
		private string __NameKey;
		[DataMember]
		public string NameKey
		{
			get { return this.__NameKey; }
			set 
    		{
	    	    this.__NameKey = value;
	    	}
		}
		/// <summary>
		/// Kept in step with the secCompUISetting reference, not with the secCompUISettings
		/// collection.
		/// </summary>
		private System.Nullable<System.Guid> __GuidCompUISetting;
		[DataMember]
		public System.Nullable<System.Guid> GuidCompUISetting
		{
			get { return this.__GuidCompUISetting; }
			set 
    		{
	    	    this.__GuidCompUISetting = value;
	    	    if (value == null)
	    	    {
	    	        this.__secCompUISetting = null;
	    	    }
	    	    else
	    	    {
	    	        // Perhaps the _secCompUISetting is no currently loaded, but the related object may already exists in the context. We will create a object with the key and EF will fetch the rest of the properties later 
	    	        if (this.__secCompUISetting != null && this.__secCompUISetting.GuidCompUISetting != value.Value)
	    	        {
	    	            // The foreign key id is changing and the current related object does not match! We release the reference
	    	            this.__secCompUISetting = new secCompUISetting(){ GuidCompUISetting = value.Value};
	    	        }
	    	    }
		    }
		}

		/// <summary>
		/// Might contain the number of subscribed modules
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public Nullable<int> NumModules { get; set; }
		
		/// <summary>
		/// Might contain the number of children in related entity
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public Nullable<int> ChildrenComputed { get; set; }
		
		/// <summary>
		/// Might contain the number of user-rols 
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public Nullable<int> NumUserRolesComputed { get; set; }
		
		/// <summary>
		/// Might contain if this company has module company on it
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public Nullable<bool> ContainModules { get; set; }
		
		/// <summary>
		/// Might contain the used space in bytes computed by Security module
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public Nullable<double> UsedSpaceComputed { get; set; }
		
		/// <summary>
		/// Used space text
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public string UsedSpaceText { get; set; }
		
		/// <summary>
		/// Used space percent
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public Nullable<int> UsedSpacePercent { get; set; }
		
		/// <summary>
		/// Application name keys for a user with users
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public object AppNameKeys { get; set; }
		
		/// <summary>
		/// Qty of users assigned to company
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public Nullable<int> QtyUsers { get; set; }
		
		/// <summary>
		/// Retunrs if this object has image
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public bool ExistImage { get; set; }
		
		/// <summary>
		/// Listed as required in EntityInfo even though it is not mapped to a column; a Guid that
		/// is never set reads as Guid.Empty.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		[DataMember]
		public Guid GuidSecFile { get; set; }


		/// <summary>
		/// Tracking information for this entity received from service
		/// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

		/// <summary>
		/// Tracking information for this entity received from service
		/// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }


        /// <summary>
        /// Not mapped and not a DataMember, so DataContract serialization leaves it out.
        /// </summary>
        [NotMapped]
		public string files_secFile {get;set;}
		
		/// <summary>
		/// Property and navigation names as strings for use in dynamic queries and includes; each
		/// must match its property name exactly, or lookups by name fail.
		/// </summary>
		public struct PropertyNames
		{
    		public static readonly string Name = "Name";
    		public static readonly string GuidCompanyType = "GuidCompanyType";
    		public static readonly string GuidCompany = "GuidCompany";
    		public static readonly string CompanyParentGuid = "CompanyParentGuid";
    		public static readonly string UpdatedDate = "UpdatedDate";
    		public static readonly string CreatedDate = "CreatedDate";
    		public static readonly string UpdatedBy = "UpdatedBy";
    		public static readonly string CreatedBy = "CreatedBy";
    		public static readonly string IsDeleted = "IsDeleted";
    		public static readonly string GuidFileLogo = "GuidFileLogo";
    		public static readonly string GuidCountry = "GuidCountry";
    		public static readonly string GuidState = "GuidState";
    		public static readonly string GuidCity = "GuidCity";
    		public static readonly string GuidUserOwner = "GuidUserOwner";
    		public static readonly string Description = "Description";
    		public static readonly string CanChildMoreChildren = "CanChildMoreChildren";
    		public static readonly string CanChildsAdminRoles = "CanChildsAdminRoles";
    		public static readonly string IntegrationID = "IntegrationID";
    		public static readonly string TimeZoneNameID = "TimeZoneNameID";
    		public static readonly string ColorPrimary = "ColorPrimary";
    		public static readonly string ColorBGApp = "ColorBGApp";
    		public static readonly string ColorBGForm = "ColorBGForm";
    		public static readonly string Bytes = "Bytes";
    		public static readonly string HidePlatformBrand = "HidePlatformBrand";
    		public static readonly string CustomDomain = "CustomDomain";
    		public static readonly string CustomEmailSender = "CustomEmailSender";
    		public static readonly string NameKey = "NameKey";
    		public static readonly string GuidCompUISetting = "GuidCompUISetting";
    		public static readonly string secAudits = "secAudits";
    		public static readonly string Children = "Children";
    		public static readonly string Parent = "Parent";
    		public static readonly string secCompanyType = "secCompanyType";
    		public static readonly string secFile = "secFile";
    		public static readonly string secUser = "secUser";
    		public static readonly string secCompanyConfigurations = "secCompanyConfigurations";
    		public static readonly string secCompanyExtraDatas = "secCompanyExtraDatas";
    		public static readonly string secMemberModuleComps = "secMemberModuleComps";
    		public static readonly string secMoneyMovements = "secMoneyMovements";
    		public static readonly string secMoneyMovements1 = "secMoneyMovements1";
    		public static readonly string secModComOptions = "secModComOptions";
    		public static readonly string secUserCompanies = "secUserCompanies";
    		public static readonly string secUserPayments = "secUserPayments";
    		public static readonly string secEventLogs = "secEventLogs";
    		public static readonly string secSyncIntegrators = "secSyncIntegrators";
    		public static readonly string secCompAppFeatures = "secCompAppFeatures";
    		public static readonly string secInvoices = "secInvoices";
    		public static readonly string secCompanyModules = "secCompanyModules";
    		public static readonly string secBizPropertyDescriptions = "secBizPropertyDescriptions";
    		public static readonly string secIssues = "secIssues";
    		public static readonly string secCompanyLogins = "secCompanyLogins";
    		public static readonly string secCompUISettings = "secCompUISettings";
    		public static readonly string secCompUISetting = "secCompUISetting";
    		public static readonly string secModuleUserCompanies = "secModuleUserCompanies";
    		public static readonly string secCompanyRoles = "secCompanyRoles";
    		public static readonly string NumModules = "NumModules";
    		public static readonly string ChildrenComputed = "ChildrenComputed";
    		public static readonly string NumUserRolesComputed = "NumUserRolesComputed";
    		public static readonly string ContainModules = "ContainModules";
    		public static readonly string UsedSpaceComputed = "UsedSpaceComputed";
    		public static readonly string UsedSpaceText = "UsedSpaceText";
    		public static readonly string UsedSpacePercent = "UsedSpacePercent";
    		public static readonly string AppNameKeys = "AppNameKeys";
    		public static readonly string QtyUsers = "QtyUsers";
    		public static readonly string ExistImage = "ExistImage";
    		public static readonly string GuidSecFile = "GuidSecFile";
		}
	}
}
