/*
 * Exposes the security and platform tables as Entity Framework Core sets and picks the database
 * provider when the context first needs its options. There are three ways to build it: with
 * nothing, with a connection string, or with a prepared options object. In the first two cases
 * OnConfiguring chooses the provider from ConnectionString. With options that already name a
 * provider, OnConfiguring leaves them untouched. ConnectionString and UseProvider are read only
 * inside OnConfiguring, so both must hold their final values before the context is first used.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security
{
    public partial class SOLLAVOCoreSecurityContext : DbContext
    {
        /// <summary>
        /// Read only by OnConfiguring, which EF Core runs lazily when the context first needs its
        /// services. The property can therefore still be assigned after construction, up to the
        /// first query, SaveChanges or other access that initialises the context. It is not used
        /// when the options constructor already configured a provider.
        /// </summary>
        public string ConnectionString { get; set; }
        /// <summary>
        /// Supplies no options and no connection string, so OnConfiguring sees an unconfigured
        /// builder and takes its provider and connection string from UseProvider and
        /// ConnectionString as they stand at first use.
        /// </summary>
        public SOLLAVOCoreSecurityContext()
        {
        }

        /// <summary>
        /// Calls the options-free base constructor, so IsConfigured is false in OnConfiguring and
        /// the provider is always chosen there from this string or from UseProvider.
        /// </summary>
        public SOLLAVOCoreSecurityContext(string connectionString) : base()
        {
            // Kept on the instance rather than applied at once, because the builder only exists
            // later, inside OnConfiguring.
            this.ConnectionString = connectionString;
        }

        /// <summary>
        /// Used when the caller, for example dependency injection through AddDbContext, builds the
        /// options. If those options already name a provider, OnConfiguring skips its branch and
        /// ConnectionString plays no part.
        /// </summary>
        public SOLLAVOCoreSecurityContext(DbContextOptions<SOLLAVOCoreSecurityContext> options)
            : base(options)
        {
        }
        /// <summary>
        /// Each set gives queries and change tracking for one entity type through this context. By
        /// EF Core convention the property name also serves as the default table name for its
        /// entity. The sets are virtual, so a derived context can override them.
        /// </summary>
        public virtual DbSet<secBusinessObject> secBusinessObjects { get; set; }
        public virtual DbSet<secCompanyConfiguration> secCompanyConfigurations { get; set; }
        public virtual DbSet<secCompanyExtraData> secCompanyExtraDatas { get; set; }
        public virtual DbSet<secCompanyType> secCompanyTypes { get; set; }
        public virtual DbSet<secContentMenu> secContentMenus { get; set; }
        public virtual DbSet<secContentRelation> secContentRelations { get; set; }
        public virtual DbSet<secContentType> secContentTypes { get; set; }
        public virtual DbSet<secDataColumn> secDataColumns { get; set; }
        public virtual DbSet<secFile> secFiles { get; set; }
        public virtual DbSet<secGeoCountry> secGeoCountries { get; set; }
        public virtual DbSet<secLoginProvider> secLoginProviders { get; set; }
        public virtual DbSet<secMembershipLevel> secMembershipLevels { get; set; }
        public virtual DbSet<secMembershipModule> secMembershipModules { get; set; }
        public virtual DbSet<secMenuForm> secMenuForms { get; set; }
        public virtual DbSet<secMessageNotification> secMessageNotifications { get; set; }
        public virtual DbSet<secMessageNotificationTemplate> secMessageNotificationTemplates { get; set; }
        public virtual DbSet<secMessage> secMessages { get; set; }
        public virtual DbSet<secMessageToUser> secMessageToUsers { get; set; }
        public virtual DbSet<secModule> secModules { get; set; }
        public virtual DbSet<secModuleObjectPermission> secModuleObjectPermissions { get; set; }
        public virtual DbSet<secMoneyMovementType> secMoneyMovementTypes { get; set; }
        public virtual DbSet<secMoneyPayment> secMoneyPayments { get; set; }
        public virtual DbSet<secPaymentMethod> secPaymentMethods { get; set; }
        public virtual DbSet<secProfile> secProfiles { get; set; }
        public virtual DbSet<secReusableCatalog> secReusableCatalogs { get; set; }
        public virtual DbSet<secReusableCatalogValue> secReusableCatalogValues { get; set; }
        public virtual DbSet<secRoleDataPermission> secRoleDataPermissions { get; set; }
        public virtual DbSet<secRoleModuleObjectPermission> secRoleModuleObjectPermissions { get; set; }
        public virtual DbSet<secRoleModulePermission> secRoleModulePermissions { get; set; }
        public virtual DbSet<secUser_LoginProviders> secUser_LoginProviders { get; set; }
        public virtual DbSet<secUserConfiguration> secUserConfigurations { get; set; }
        public virtual DbSet<secUserPayment> secUserPayments { get; set; }
        public virtual DbSet<secMemberModuleComp> secMemberModuleComps { get; set; }
        public virtual DbSet<secMemberModuleCompCover> secMemberModuleCompCovers { get; set; }
        public virtual DbSet<secAudit> secAudits { get; set; }
        public virtual DbSet<secProcessQueue> secProcessQueues { get; set; }
        public virtual DbSet<secBizPartner> secBizPartners { get; set; }
        public virtual DbSet<secCoupon> secCoupons { get; set; }
        public virtual DbSet<secMoneyMovement> secMoneyMovements { get; set; }
        /// <summary>
        /// Declared in the same way as every other set. Queries on it run against whichever
        /// provider OnConfiguring selected for this instance.
        /// </summary>
        public virtual DbSet<secUser> secUsers { get; set; }
        public virtual DbSet<secUserCompany> secUserCompanies { get; set; }
        public virtual DbSet<secFilterQuery> secFilterQueries { get; set; }
        public virtual DbSet<secModComOption> secModComOptions { get; set; }
        public virtual DbSet<secModuleOption> secModuleOptions { get; set; }
        public virtual DbSet<secGeoCity> secGeoCities { get; set; }
        public virtual DbSet<secGeoState> secGeoStates { get; set; }
        public virtual DbSet<secCompany> secCompanies { get; set; }
        public virtual DbSet<secEventApp> secEventApps { get; set; }
        public virtual DbSet<secEventNotify> secEventNotifies { get; set; }
        public virtual DbSet<secEventNotifyTo> secEventNotifyTos { get; set; }
        public virtual DbSet<secFeaurePrice> secFeaurePrices { get; set; }
        public virtual DbSet<secMemLevelFeature> secMemLevelFeatures { get; set; }
        public virtual DbSet<secFeatureConcept> secFeatureConcepts { get; set; }
        public virtual DbSet<secIssue> secIssues { get; set; }
        public virtual DbSet<secIssueVote> secIssueVotes { get; set; }
        public virtual DbSet<secIssueRelation> secIssueRelations { get; set; }
        public virtual DbSet<secBizObjProperty> secBizObjProperties { get; set; }
        public virtual DbSet<secEventLog> secEventLogs { get; set; }
        public virtual DbSet<secSyncMatchProperty> secSyncMatchProperties { get; set; }
        public virtual DbSet<secSyncItem> secSyncItems { get; set; }
        public virtual DbSet<secSyncMatchDefObject> secSyncMatchDefObjects { get; set; }
        public virtual DbSet<secSyncMatchDefProp> secSyncMatchDefProps { get; set; }
        public virtual DbSet<secSyncIntegrator> secSyncIntegrators { get; set; }
        public virtual DbSet<secSyncMatchDef> secSyncMatchDefs { get; set; }
        /// <summary>
        /// The workflow sets, from here to secWFActivityUserLogs, are plain sets like the rest.
        /// Nothing in this context ties them together beyond sharing the same connection and change
        /// tracker.
        /// </summary>
        public virtual DbSet<secWFActivity> secWFActivities { get; set; }
        public virtual DbSet<secWFProcess> secWFProcesses { get; set; }
        public virtual DbSet<secWFState> secWFStates { get; set; }
        public virtual DbSet<secWFActivityUser> secWFActivityUsers { get; set; }
        public virtual DbSet<secWFActivityUserLog> secWFActivityUserLogs { get; set; }
        public virtual DbSet<secCompModConfig> secCompModConfigs { get; set; }
        public virtual DbSet<secSettingValue> secSettingValues { get; set; }
        public virtual DbSet<secComModSetting> secComModSettings { get; set; }
        public virtual DbSet<secSetting> secSettings { get; set; }
        public virtual DbSet<secModuleSetting> secModuleSettings { get; set; }
        public virtual DbSet<secAppTemplate> secAppTemplates { get; set; }
        public virtual DbSet<secTaskHistory> secTaskHistories { get; set; }
        public virtual DbSet<secTask> secTasks { get; set; }
        public virtual DbSet<secCompAppHistory> secCompAppHistories { get; set; }
        public virtual DbSet<secCompAppFeature> secCompAppFeatures { get; set; }
        public virtual DbSet<secInvoice> secInvoices { get; set; }
        public virtual DbSet<secInvoiceDetail> secInvoiceDetails { get; set; }
        public virtual DbSet<secCompanyModule> secCompanyModules { get; set; }
        public virtual DbSet<secCompAppBizObject> secCompAppBizObjects { get; set; }
        public virtual DbSet<secBizPropertyDescription> secBizPropertyDescriptions { get; set; }
        public virtual DbSet<secInvoicePayment> secInvoicePayments { get; set; }
        public virtual DbSet<secInvPaymentFile> secInvPaymentFiles { get; set; }
        public virtual DbSet<secCompanyLogin> secCompanyLogins { get; set; }
        public virtual DbSet<secWFConnector> secWFConnectors { get; set; }
        public virtual DbSet<secCompUISetting> secCompUISettings { get; set; }
        public virtual DbSet<secAuditProperty> secAuditProperties { get; set; }
        public virtual DbSet<secTimeZone> secTimeZones { get; set; }
        public virtual DbSet<secUpdate> secUpdates { get; set; }
        public virtual DbSet<secNoSQLLog> secNoSQLLogs { get; set; }
        public virtual DbSet<secNoSQLMovement> secNoSQLMovements { get; set; }
        public virtual DbSet<secNoSQLOption> secNoSQLOptions { get; set; }
        public virtual DbSet<secModuleUser> secModuleUsers { get; set; }
        public virtual DbSet<secNotification> secNotifications { get; set; }
        public virtual DbSet<secNotificationPriority> secNotificationPriorities { get; set; }
        public virtual DbSet<secModuleUserDevice> secModuleUserDevices { get; set; }
        public virtual DbSet<secModuleUserCompany> secModuleUserCompanies { get; set; }
        public virtual DbSet<secChatGroup> secChatGroups { get; set; }
        public virtual DbSet<secChatGroupUser> secChatGroupUsers { get; set; }
        public virtual DbSet<secTutorial> secTutorials { get; set; }
        public virtual DbSet<secTutorialItem> secTutorialItems { get; set; }
        public virtual DbSet<secContent> secContents { get; set; }
        public virtual DbSet<secRole> secRoles { get; set; }
        public virtual DbSet<secTag> secTags { get; set; }
        public virtual DbSet<secPermission> secPermissions { get; set; }
        public virtual DbSet<secGeoZipCode> secGeoZipCodes { get; set; }
        public virtual DbSet<secContentBusinessObject> secContentBusinessObjects { get; set; }
        public virtual DbSet<secCompanyRole> secCompanyRoles { get; set; }
        public virtual DbSet<secContentTag> secContentTags { get; set; }
        public virtual DbSet<secModulePermission> secModulePermissions { get; set; }
        public virtual DbSet<secModuleRole> secModuleRoles { get; set; }
        /// <summary>
        /// The last set declared here. Any entity type used through this context without a set
        /// would need configuration elsewhere in the model.
        /// </summary>
        public virtual DbSet<secGeoZipCodeItem> secGeoZipCodeItems { get; set; }

        /// <summary>
        /// EF Core calls this once per context instance during initialisation, after any
        /// constructor options have been applied to optionsBuilder. That ordering lets IsConfigured
        /// reveal whether the options constructor already chose a provider.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // True when the options constructor received options that name a provider. Skipping in
            // that case avoids registering a second database provider on top of the first, which
            // would conflict.
            if (!optionsBuilder.IsConfigured)
            {
                // A non-null UseProvider takes precedence and receives both the builder and
                // ConnectionString, so it decides the provider and how the string is applied.
                // Otherwise SQL Server is used. For example, a context built with a connection
                // string while UseProvider is null calls UseSqlServer with that same string. A
                // context built with the parameterless constructor and no later assignment passes
                // ConnectionString as null.
                if (UseProvider != null)
                    UseProvider(optionsBuilder, ConnectionString);
                else
                    optionsBuilder.UseSqlServer(ConnectionString);
            }
        }
    }
}
