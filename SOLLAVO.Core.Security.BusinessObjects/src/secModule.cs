/*
 * Holds one dbo.secModule row as a trackable entity. Scalar columns sit in private backing fields
 * behind plain properties, and many child collections hang off the module as navigation
 * properties. Four foreign keys are kept in step with their reference objects from both sides.
 * Writing an object copies its key into the key's backing field. Writing a key clears the object
 * on null, or replaces an object that holds a different key with a stub holding only the new key.
 * Key, the Unix-second timestamps and ToString are derived from GuidModule, UpdatedDate,
 * CreatedDate and Name, while TrackingState and ModifiedProperties are plain slots that no setter
 * here updates.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// IsReference on the DataContract makes the DataContractSerializer keep object identity, so a
    /// module reached twice in one graph is written once and referenced after that. EntityInfo
    /// gives the key property, the default display property, the required properties and the names
    /// of the audit date properties. The names it holds must match the property names below,
    /// because they are plain strings and are not checked against the class.
    /// </summary>
    [Serializable()]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [DynamicLinqType]
    [EntityInfo(
        PropertyKeyName = "GuidModule",
        PropertyDefaultText = "Name",
        RequiredProperties = "ModuleKey,WithPublicPage",
        CreatedDatePropertyName = "CreatedDate",
        UpdatedDatePropertyName = "UpdatedDate"
        )]
    [Table("secModule", Schema = "dbo")]
    public class secModule : ITrackable, IMyEntity
    {
        /// <summary>
        /// This constructor chains to the parameterless one, so ModifiedProperties and
        /// every navigation collection start empty. With a null guidModule nothing is
        /// set, and the name argument is ignored even when it is given.
        /// </summary>
        public secModule(Guid? guidModule, string name) : this()
        {
            if (guidModule.HasValue)
            {
                this.GuidModule = guidModule.Value;
                this.Name = name;
            }
        }

        #region ITrackable Members

        /// <summary>
        /// The string form of the primary key, read and written through GuidModule. It is not
        /// mapped to a column and carries no DataMember, so the DataContractSerializer does not
        /// write it.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                // Only one part is appended, so the result equals GuidModule.ToString(): the
                // hyphenated 36-character form, 32 hex digits in five groups.
                var key = new StringBuilder();
                key.Append(GuidModule.ToString());
                return key.ToString();
            }
            set
            {
                // Guid.Parse throws on null or on malformed text, and in that case GuidModule
                // keeps its old value. It also accepts other layouts, such as one wrapped in
                // braces, so the text read back from the getter can differ from the text that was
                // written while naming the same Guid.
                GuidModule = Guid.Parse(value);

            }
        }

        /// <summary>
        /// UpdatedDate as seconds since 1970-01-01, or null when UpdatedDate is null. The result is
        /// a double, so parts of a second are kept, and dates before 1970 give negative values.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate.HasValue)
                {
                    // DateTime subtraction compares ticks and ignores Kind, so the stored value is
                    // read as if it were UTC. For example, 1970-01-02 00:01:30 minus the epoch is
                    // one day and 90 seconds, which gives 86490.
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                return null;
            }
        }

        /// <summary>
        /// Same conversion as _UpdatedDateTS, applied to CreatedDate: null stays null, and
        /// 1970-01-01 00:00:45 gives 45.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate.HasValue)
                {
                    return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                return null;
            }
        }
        /// <summary>
        /// Not mapped and not a DataMember. Nothing in this class assigns it, so it stays null
        /// until other code sets it.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// Returns Name, or an empty string when Name is null, so ToString never returns null.
        /// </summary>
        public override string ToString()
        {
            if (this.Name != null)
                return this.Name.ToString();
            else
                return string.Empty;
        }

        #endregion ITrackable Members

        /// <summary>
        /// Public static strings, not constants, that give the entity name and its set name to code
        /// working by name.
        /// </summary>
        public static readonly string EntityName = "secModule";
        public static readonly string EntitySetName = "secModules";

        /// <summary>
        /// Every navigation collection starts as an empty HashSet, so callers can add children
        /// without a null check. Duplicates are decided by each element type's Equals and
        /// GetHashCode. ModifiedProperties starts as an empty list, and TrackingState keeps its
        /// default value.
        /// </summary>
        public secModule()
        {
            this.ModifiedProperties = new List<string>();
            this.secBusinessObjects = new HashSet<secBusinessObject>();
            this.secMembershipModules = new HashSet<secMembershipModule>();
            this.secMenuForms = new HashSet<secMenuForm>();
            this.secMessageNotifications = new HashSet<secMessageNotification>();
            this.secRoleModuleObjectPermissions = new HashSet<secRoleModuleObjectPermission>();
            this.secRoleModulePermissions = new HashSet<secRoleModulePermission>();
            this.secModuleObjectPermissions = new HashSet<secModuleObjectPermission>();
            this.secUserCompanies = new HashSet<secUserCompany>();
            this.secModuleOptions = new HashSet<secModuleOption>();
            this.secEventApps = new HashSet<secEventApp>();
            this.secIssues = new HashSet<secIssue>();
            this.secEventLogs = new HashSet<secEventLog>();
            this.secModuleSettings = new HashSet<secModuleSetting>();
            this.secSettings = new HashSet<secSetting>();
            this.secTasks = new HashSet<secTask>();
            this.secFeatureConcepts = new HashSet<secFeatureConcept>();
            this.secCompAppFeatures = new HashSet<secCompAppFeature>();
            this.secInvoices = new HashSet<secInvoice>();
            this.secCompanyModules = new HashSet<secCompanyModule>();
            this.secUpdates = new HashSet<secUpdate>();
            this.secCompUISettings = new HashSet<secCompUISetting>();
            this.secModuleUsers = new HashSet<secModuleUser>();
            this.secNotifications = new HashSet<secNotification>();
            this.secModuleUserCompanies = new HashSet<secModuleUserCompany>();
            this.secChatGroups = new HashSet<secChatGroup>();
            this.secTutorials = new HashSet<secTutorial>();
            this.secContents = new HashSet<secContent>();
            this.secModulePermissions = new HashSet<secModulePermission>();
            this.secModuleRoles = new HashSet<secModuleRole>();
        }
        #region Navegation Properties
        /// <summary>
        /// The collections are virtual, so a derived proxy type can override them. They carry no
        /// DataMember, so the DataContractSerializer leaves them out. The public setters can
        /// replace the empty sets made by the constructor, including with null.
        /// </summary>
        public virtual ICollection<secBusinessObject> secBusinessObjects { get; set; }
        public virtual ICollection<secMembershipModule> secMembershipModules { get; set; }
        public virtual ICollection<secMenuForm> secMenuForms { get; set; }
        public virtual ICollection<secMessageNotification> secMessageNotifications { get; set; }
        public virtual ICollection<secRoleModuleObjectPermission> secRoleModuleObjectPermissions { get; set; }
        public virtual ICollection<secRoleModulePermission> secRoleModulePermissions { get; set; }
        public virtual ICollection<secModuleObjectPermission> secModuleObjectPermissions { get; set; }
        public virtual ICollection<secUserCompany> secUserCompanies { get; set; }
        public virtual ICollection<secModuleOption> secModuleOptions { get; set; }
        public virtual ICollection<secEventApp> secEventApps { get; set; }
        public virtual ICollection<secIssue> secIssues { get; set; }
        public virtual ICollection<secEventLog> secEventLogs { get; set; }
        public virtual ICollection<secModuleSetting> secModuleSettings { get; set; }
        public virtual ICollection<secSetting> secSettings { get; set; }
        public virtual ICollection<secTask> secTasks { get; set; }
        public virtual ICollection<secFeatureConcept> secFeatureConcepts { get; set; }
        public virtual ICollection<secCompAppFeature> secCompAppFeatures { get; set; }
        public virtual ICollection<secInvoice> secInvoices { get; set; }
        public virtual ICollection<secCompanyModule> secCompanyModules { get; set; }
        public virtual ICollection<secUpdate> secUpdates { get; set; }
        public virtual ICollection<secCompUISetting> secCompUISettings { get; set; }
        public virtual ICollection<secModuleUser> secModuleUsers { get; set; }
        public virtual ICollection<secNotification> secNotifications { get; set; }
        public virtual ICollection<secModuleUserCompany> secModuleUserCompanies { get; set; }
        public virtual ICollection<secChatGroup> secChatGroups { get; set; }
        public virtual ICollection<secTutorial> secTutorials { get; set; }
        public virtual ICollection<secContent> secContents { get; set; }
        public virtual ICollection<secModulePermission> secModulePermissions { get; set; }
        public virtual ICollection<secModuleRole> secModuleRoles { get; set; }
        #endregion


        /// <summary>
        /// Writing the template also writes GuidAppTemplate through its backing field, so the key
        /// always matches the object just assigned. Null keeps the key.
        /// </summary>
        [DataMember]
        public virtual secAppTemplate secAppTemplate
        {
            get { return __secAppTemplate; }
            set
            {
                __secAppTemplate = value;
                if (value != null)
                    __GuidAppTemplate = value.GuidAppTemplate;
            }
        }
        private secAppTemplate __secAppTemplate;
        /// <summary>
        /// Writing this single setting also writes GuidCompUISetting, and null keeps it. It is
        /// unrelated to the secCompUISettings collection.
        /// </summary>
        [DataMember]
        public virtual secCompUISetting secCompUISetting
        {
            get { return __secCompUISetting; }
            set
            {
                __secCompUISetting = value;
                if (value != null)
                    __GuidCompUISetting = value.GuidCompUISetting;
            }
        }
        private secCompUISetting __secCompUISetting;
        /// <summary>
        /// Sets GuidAdminRole from the role's GuidRole, or keeps it for null. It writes the
        /// backing field directly, so the key's own setter and its stub logic do not run.
        /// </summary>
        [DataMember]
        public virtual secRole secRole
        {
            get { return __secRole; }
            set
            {
                __secRole = value;
                if (value != null)
                    __GuidAdminRole = value.GuidRole;
            }
        }
        private secRole __secRole;
        /// <summary>
        /// Works like secRole but pairs with GuidAutoServiceRole. Writing a role copies its
        /// GuidRole into the backing field, and null leaves the key as it is. The same secRole
        /// instance may be assigned here and to secRole, and each pair is kept in step on its own.
        /// </summary>
        [DataMember]
        public virtual secRole secAutoserviceDefaultRole
        {
            get { return __secAutoserviceDefaultRole; }
            set
            {
                __secAutoserviceDefaultRole = value;
                if (value != null)
                    __GuidAutoServiceRole = value.GuidRole;
            }
        }
        private secRole __secAutoserviceDefaultRole;

        /// <summary>
        /// Read by ToString, and named as the default text property in EntityInfo. Like the other
        /// scalar setters, it only stores the value and records nothing in ModifiedProperties.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return __Name; }
            set
            {
                __Name = value;
            }
        }
        private string __Name;
        
        [DataMember]
        public string PathModule
        {
            get { return __PathModule; }
            set
            {
                __PathModule = value;
            }
        }
        private string __PathModule;
        
        [DataMember]
        public Nullable<int> ModuleParentId
        {
            get { return __ModuleParentId; }
            set
            {
                __ModuleParentId = value;
            }
        }
        private Nullable<int> __ModuleParentId;
        
        [DataMember]
        public string TypeFullObject
        {
            get { return __TypeFullObject; }
            set
            {
                __TypeFullObject = value;
            }
        }
        private string __TypeFullObject;
        
        /// <summary>
        /// Listed in EntityInfo's RequiredProperties. The setter itself accepts null and empty
        /// strings, so any check must happen where that metadata is read.
        /// </summary>
        [DataMember]
        public string ModuleKey
        {
            get { return __ModuleKey; }
            set
            {
                __ModuleKey = value;
            }
        }
        private string __ModuleKey;
        
        [DataMember]
        public string ExtensibleInfo
        {
            get { return __ExtensibleInfo; }
            set
            {
                __ExtensibleInfo = value;
            }
        }
        private string __ExtensibleInfo;
        
        [DataMember]
        public string ModuleNamespace
        {
            get { return __ModuleNamespace; }
            set
            {
                __ModuleNamespace = value;
            }
        }
        private string __ModuleNamespace;
        
        /// <summary>
        /// The primary key named in EntityInfo. A new instance holds the default Guid until it is
        /// assigned here, through Key, or through the two-argument constructor.
        /// </summary>
        [DataMember]
        public System.Guid GuidModule
        {
            get { return __GuidModule; }
            set
            {
                __GuidModule = value;
            }
        }
        private System.Guid __GuidModule;
        
        [DataMember]
        public Nullable<bool> IsAllowed
        {
            get { return __IsAllowed; }
            set
            {
                __IsAllowed = value;
            }
        }
        private Nullable<bool> __IsAllowed;
        
        [DataMember]
        public string Name_EN
        {
            get { return __Name_EN; }
            set
            {
                __Name_EN = value;
            }
        }
        private string __Name_EN;
        
        [DataMember]
        public string Name_ES
        {
            get { return __Name_ES; }
            set
            {
                __Name_ES = value;
            }
        }
        private string __Name_ES;
        
        [DataMember]
        public string DescriptionShort
        {
            get { return __DescriptionShort; }
            set
            {
                __DescriptionShort = value;
            }
        }
        private string __DescriptionShort;
        
        [DataMember]
        public string DescriptionShort_ES
        {
            get { return __DescriptionShort_ES; }
            set
            {
                __DescriptionShort_ES = value;
            }
        }
        private string __DescriptionShort_ES;
        
        [DataMember]
        public string DescriptionShort_EN
        {
            get { return __DescriptionShort_EN; }
            set
            {
                __DescriptionShort_EN = value;
            }
        }
        private string __DescriptionShort_EN;
        
        [DataMember]
        public string DomainApp
        {
            get { return __DomainApp; }
            set
            {
                __DomainApp = value;
            }
        }
        private string __DomainApp;
        
        /// <summary>
        /// Paired with the secRole navigation. Writing the key brings the loaded role into line
        /// with it, using the two branches below.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidAdminRole
        {
            get { return __GuidAdminRole; }
            set
            {
                __GuidAdminRole = value;
                // A null key drops the loaded role, so reading secRole afterwards returns null.
                if (!value.HasValue)
                {
                    __secRole = null;
                }
                else
                {
                    // A role holding a different GuidRole is replaced by a new secRole that
                    // carries only the key, and its other fields are left at their defaults. If no
                    // role is loaded, none is created. If the loaded role already has this key, it
                    // is kept. For example, with role R1 loaded, writing R2 leaves a stub with
                    // GuidRole set to R2.
                    if (__secRole != null && __secRole.GuidRole != value.Value)
                    {
                        __secRole = new secRole { GuidRole = value.Value };
                    }
                }
            }
        }
        private Nullable<System.Guid> __GuidAdminRole;
        
        [DataMember]
        public string Slogan
        {
            get { return __Slogan; }
            set
            {
                __Slogan = value;
            }
        }
        private string __Slogan;
        
        [DataMember]
        public Nullable<bool> AllowAutoService
        {
            get { return __AllowAutoService; }
            set
            {
                __AllowAutoService = value;
            }
        }
        private Nullable<bool> __AllowAutoService;
        
        [DataMember]
        public string ListIDNewsletter
        {
            get { return __ListIDNewsletter; }
            set
            {
                __ListIDNewsletter = value;
            }
        }
        private string __ListIDNewsletter;
        
        [DataMember]
        public string Langs
        {
            get { return __Langs; }
            set
            {
                __Langs = value;
            }
        }
        private string __Langs;
        
        /// <summary>
        /// Not nullable, so it is false until set. It is also listed as required in EntityInfo.
        /// </summary>
        [DataMember]
        public bool WithPublicPage
        {
            get { return __WithPublicPage; }
            set
            {
                __WithPublicPage = value;
            }
        }
        private bool __WithPublicPage;
        
        /// <summary>
        /// Paired with the secAppTemplate navigation. Null drops the loaded template. A different
        /// key swaps a loaded template for a stub that holds only GuidAppTemplate. A matching key,
        /// or no loaded template, leaves the navigation unchanged.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidAppTemplate
        {
            get { return __GuidAppTemplate; }
            set
            {
                __GuidAppTemplate = value;
                if (!value.HasValue)
                {
                    __secAppTemplate = null;
                }
                else
                {
                    if (__secAppTemplate != null && __secAppTemplate.GuidAppTemplate != value.Value)
                    {
                        __secAppTemplate = new secAppTemplate { GuidAppTemplate = value.Value };
                    }
                }
            }
        }
        private Nullable<System.Guid> __GuidAppTemplate;
        
        [DataMember]
        public Nullable<int> Bytes
        {
            get { return __Bytes; }
            set
            {
                __Bytes = value;
            }
        }
        private Nullable<int> __Bytes;
        
        /// <summary>
        /// EntityInfo names this as the created-date property. _CreatedDateTS converts it to Unix
        /// seconds, and this setter does not check its Kind.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
        {
            get { return __CreatedDate; }
            set
            {
                __CreatedDate = value;
            }
        }
        private Nullable<System.DateTime> __CreatedDate;
        
        /// <summary>
        /// EntityInfo names this as the updated-date property, and _UpdatedDateTS reads it. Nothing
        /// in this class updates it when other properties change.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
        {
            get { return __UpdatedDate; }
            set
            {
                __UpdatedDate = value;
            }
        }
        private Nullable<System.DateTime> __UpdatedDate;
        
        [DataMember]
        public Nullable<bool> IsTest
        {
            get { return __IsTest; }
            set
            {
                __IsTest = value;
            }
        }
        private Nullable<bool> __IsTest;
        
        [DataMember]
        public string FaceBookAppId
        {
            get { return __FaceBookAppId; }
            set
            {
                __FaceBookAppId = value;
            }
        }
        private string __FaceBookAppId;
        
        [DataMember]
        public string FacebookAppSecret
        {
            get { return __FacebookAppSecret; }
            set
            {
                __FacebookAppSecret = value;
            }
        }
        private string __FacebookAppSecret;
        
        [DataMember]
        public string MicrosoftClientId
        {
            get { return __MicrosoftClientId; }
            set
            {
                __MicrosoftClientId = value;
            }
        }
        private string __MicrosoftClientId;
        
        [DataMember]
        public string MicrosoftClientSecret
        {
            get { return __MicrosoftClientSecret; }
            set
            {
                __MicrosoftClientSecret = value;
            }
        }
        private string __MicrosoftClientSecret;
        
        [DataMember]
        public string GoogleClientId
        {
            get { return __GoogleClientId; }
            set
            {
                __GoogleClientId = value;
            }
        }
        private string __GoogleClientId;
        
        [DataMember]
        public string GoogleClientSecret
        {
            get { return __GoogleClientSecret; }
            set
            {
                __GoogleClientSecret = value;
            }
        }
        private string __GoogleClientSecret;
        
        /// <summary>
        /// Paired with secAutoserviceDefaultRole, not with secRole. Null clears that navigation. A
        /// key that differs from a loaded role's GuidRole swaps in a stub secRole with only the key
        /// set. It leaves GuidAdminRole and secRole untouched even when both point at the same
        /// role.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidAutoServiceRole
        {
            get { return __GuidAutoServiceRole; }
            set
            {
                __GuidAutoServiceRole = value;
                if (!value.HasValue)
                {
                    __secAutoserviceDefaultRole = null;
                }
                else
                {
                    if (__secAutoserviceDefaultRole != null && __secAutoserviceDefaultRole.GuidRole != value.Value)
                    {
                        __secAutoserviceDefaultRole = new secRole { GuidRole = value.Value };
                    }
                }
            }
        }
        private Nullable<System.Guid> __GuidAutoServiceRole;
        
        [DataMember]
        public Nullable<bool> UsePersonalCompDefault
        {
            get { return __UsePersonalCompDefault; }
            set
            {
                __UsePersonalCompDefault = value;
            }
        }
        private Nullable<bool> __UsePersonalCompDefault;
        
        [DataMember]
        public string CustomDomain
        {
            get { return __CustomDomain; }
            set
            {
                __CustomDomain = value;
            }
        }
        private string __CustomDomain;
        
        [DataMember]
        public Nullable<bool> DisableCustDomainCompany
        {
            get { return __DisableCustDomainCompany; }
            set
            {
                __DisableCustDomainCompany = value;
            }
        }
        private Nullable<bool> __DisableCustDomainCompany;
        
        [DataMember]
        public string HomeAppPath
        {
            get { return __HomeAppPath; }
            set
            {
                __HomeAppPath = value;
            }
        }
        private string __HomeAppPath;
        
        [DataMember]
        public string HomePublicPath
        {
            get { return __HomePublicPath; }
            set
            {
                __HomePublicPath = value;
            }
        }
        private string __HomePublicPath;
        
        [DataMember]
        public string HomeDefaultPath
        {
            get { return __HomeDefaultPath; }
            set
            {
                __HomeDefaultPath = value;
            }
        }
        private string __HomeDefaultPath;
        
        /// <summary>
        /// Paired with the single secCompUISetting navigation, and unrelated to the
        /// secCompUISettings collection. It follows the same rule as the other keys: null clears
        /// the navigation, a mismatch on a loaded setting swaps in a stub, and otherwise the
        /// navigation is kept.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidCompUISetting
        {
            get { return __GuidCompUISetting; }
            set
            {
                __GuidCompUISetting = value;
                if (!value.HasValue)
                {
                    __secCompUISetting = null;
                }
                else
                {
                    if (__secCompUISetting != null && __secCompUISetting.GuidCompUISetting != value.Value)
                    {
                        __secCompUISetting = new secCompUISetting { GuidCompUISetting = value.Value };
                    }
                }
            }
        }
        private Nullable<System.Guid> __GuidCompUISetting;
        
        [DataMember]
        public string RecaptchaPublicKey
        {
            get { return __RecaptchaPublicKey; }
            set
            {
                __RecaptchaPublicKey = value;
            }
        }
        private string __RecaptchaPublicKey;
        
        [DataMember]
        public string RecaptchaPrivateKey
        {
            get { return __RecaptchaPrivateKey; }
            set
            {
                __RecaptchaPrivateKey = value;
            }
        }
        private string __RecaptchaPrivateKey;
        
        [DataMember]
        public Nullable<bool> DisableThirdPartyProviders
        {
            get { return __DisableThirdPartyProviders; }
            set
            {
                __DisableThirdPartyProviders = value;
            }
        }
        private Nullable<bool> __DisableThirdPartyProviders;
        
        [DataMember]
        public Nullable<bool> HidePlatformBrand
        {
            get { return __HidePlatformBrand; }
            set
            {
                __HidePlatformBrand = value;
            }
        }
        private Nullable<bool> __HidePlatformBrand;
        
        [DataMember]
        public Nullable<bool> PreventDomainByCompany
        {
            get { return __PreventDomainByCompany; }
            set
            {
                __PreventDomainByCompany = value;
            }
        }
        private Nullable<bool> __PreventDomainByCompany;
        
        [DataMember]
        public Nullable<bool> UseOwnUserRepo
        {
            get { return __UseOwnUserRepo; }
            set
            {
                __UseOwnUserRepo = value;
            }
        }
        private Nullable<bool> __UseOwnUserRepo;
        
        /// <summary>
        /// A plain nullable key with no navigation property, so writing it changes nothing else.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidDefaultCompany
        {
            get { return __GuidDefaultCompany; }
            set
            {
                __GuidDefaultCompany = value;
            }
        }
        private Nullable<System.Guid> __GuidDefaultCompany;
        

        /// <summary>
        /// Not mapped to a column but marked DataMember, so it travels with the serialized entity
        /// without being stored in the table. Nothing here computes it.
        /// </summary>
        [NotMapped]
        [DataMember]
        public Nullable<int> ComputedNumObjects { get; set; }
        /// <summary>
        /// Neither mapped nor a DataMember, so it lives only in memory. It is separate from
        /// GuidDefaultCompany, and no code here links the two.
        /// </summary>
        [NotMapped]
        public string CompanyDefaultId { get; set; }
        /// <summary>
        /// Not mapped. It holds whatever tracking state callers assign, and none of the setters in
        /// this class change it.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        /// <summary>
        /// Not mapped. The constructor sets it to an empty list, and no setter here adds names to
        /// it. A caller can replace it with null through the public setter.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        /// <summary>
        /// Static readonly strings, each equal to the name of the property it is named after, for
        /// code that refers to properties by name. Key, the timestamps, CreatedByUser,
        /// TrackingState and ModifiedProperties have no entry.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string Name = "Name";
            public static readonly string PathModule = "PathModule";
            public static readonly string ModuleParentId = "ModuleParentId";
            public static readonly string TypeFullObject = "TypeFullObject";
            public static readonly string ModuleKey = "ModuleKey";
            public static readonly string ExtensibleInfo = "ExtensibleInfo";
            public static readonly string ModuleNamespace = "ModuleNamespace";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string IsAllowed = "IsAllowed";
            public static readonly string Name_EN = "Name_EN";
            public static readonly string Name_ES = "Name_ES";
            public static readonly string DescriptionShort = "DescriptionShort";
            public static readonly string DescriptionShort_ES = "DescriptionShort_ES";
            public static readonly string DescriptionShort_EN = "DescriptionShort_EN";
            public static readonly string DomainApp = "DomainApp";
            public static readonly string GuidAdminRole = "GuidAdminRole";
            public static readonly string Slogan = "Slogan";
            public static readonly string AllowAutoService = "AllowAutoService";
            public static readonly string ListIDNewsletter = "ListIDNewsletter";
            public static readonly string Langs = "Langs";
            public static readonly string WithPublicPage = "WithPublicPage";
            public static readonly string GuidAppTemplate = "GuidAppTemplate";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string IsTest = "IsTest";
            public static readonly string FaceBookAppId = "FaceBookAppId";
            public static readonly string FacebookAppSecret = "FacebookAppSecret";
            public static readonly string MicrosoftClientId = "MicrosoftClientId";
            public static readonly string MicrosoftClientSecret = "MicrosoftClientSecret";
            public static readonly string GoogleClientId = "GoogleClientId";
            public static readonly string GoogleClientSecret = "GoogleClientSecret";
            public static readonly string GuidAutoServiceRole = "GuidAutoServiceRole";
            public static readonly string UsePersonalCompDefault = "UsePersonalCompDefault";
            public static readonly string CustomDomain = "CustomDomain";
            public static readonly string DisableCustDomainCompany = "DisableCustDomainCompany";
            public static readonly string HomeAppPath = "HomeAppPath";
            public static readonly string HomePublicPath = "HomePublicPath";
            public static readonly string HomeDefaultPath = "HomeDefaultPath";
            public static readonly string GuidCompUISetting = "GuidCompUISetting";
            public static readonly string RecaptchaPublicKey = "RecaptchaPublicKey";
            public static readonly string RecaptchaPrivateKey = "RecaptchaPrivateKey";
            public static readonly string DisableThirdPartyProviders = "DisableThirdPartyProviders";
            public static readonly string HidePlatformBrand = "HidePlatformBrand";
            public static readonly string PreventDomainByCompany = "PreventDomainByCompany";
            public static readonly string UseOwnUserRepo = "UseOwnUserRepo";
            public static readonly string GuidDefaultCompany = "GuidDefaultCompany";
            /// <summary>
            /// From here on, the entries name navigation properties, both collections and single
            /// references, mixed in one list. Both secCompUISettings and secCompUISetting appear,
            /// because they are two different properties.
            /// </summary>
            public static readonly string secBusinessObjects = "secBusinessObjects";
            public static readonly string secMembershipModules = "secMembershipModules";
            public static readonly string secMenuForms = "secMenuForms";
            public static readonly string secMessageNotifications = "secMessageNotifications";
            public static readonly string secRoleModuleObjectPermissions = "secRoleModuleObjectPermissions";
            public static readonly string secRoleModulePermissions = "secRoleModulePermissions";
            public static readonly string secModuleObjectPermissions = "secModuleObjectPermissions";
            public static readonly string secUserCompanies = "secUserCompanies";
            public static readonly string secModuleOptions = "secModuleOptions";
            public static readonly string secEventApps = "secEventApps";
            public static readonly string secIssues = "secIssues";
            public static readonly string secEventLogs = "secEventLogs";
            public static readonly string secModuleSettings = "secModuleSettings";
            public static readonly string secSettings = "secSettings";
            public static readonly string secAppTemplate = "secAppTemplate";
            public static readonly string secTasks = "secTasks";
            public static readonly string secFeatureConcepts = "secFeatureConcepts";
            public static readonly string secCompAppFeatures = "secCompAppFeatures";
            public static readonly string secInvoices = "secInvoices";
            public static readonly string secCompanyModules = "secCompanyModules";
            public static readonly string secUpdates = "secUpdates";
            public static readonly string secCompUISettings = "secCompUISettings";
            public static readonly string secCompUISetting = "secCompUISetting";
            public static readonly string secModuleUsers = "secModuleUsers";
            public static readonly string secNotifications = "secNotifications";
            public static readonly string secModuleUserCompanies = "secModuleUserCompanies";
            public static readonly string secChatGroups = "secChatGroups";
            public static readonly string secTutorials = "secTutorials";
            public static readonly string secContents = "secContents";
            public static readonly string secRole = "secRole";
            public static readonly string secAutoserviceDefaultRole = "secAutoserviceDefaultRole";
            public static readonly string secModulePermissions = "secModulePermissions";
            public static readonly string secModuleRoles = "secModuleRoles";
            /// <summary>
            /// The two unmapped, computed members come last. Their names follow the same rule, each
            /// string matching its property name exactly.
            /// </summary>
            public static readonly string ComputedNumObjects = "ComputedNumObjects";
            public static readonly string CompanyDefaultId = "CompanyDefaultId";
        }
    }
}
