/*
 * Carries one company-module record between the API layer and the secCompanyModule business
 * object. It has a nullable typed property for each column and a string companion for most of
 * them. Bind(businessObject) fills the model from a business object, GetBusinessObject builds a
 * new business object from the values present, and Bind(model) copies typed values from another
 * model. The date Text properties parse into their typed value, while the numeric and boolean ones
 * only hold a string override. The Fk properties link the three foreign keys to their related
 * objects; Bind fills them, and GetBusinessObject can write them back, so calling it changes the
 * model.
 */
using System;

namespace SOLLAVO.Core.Security.Api.Models.secCompanyModules
{
    ///<summary>
    ///Details Model for the table secCompanyModule
    ///</summary>
    public  class secCompanyModuleModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Fills the new model at once through Bind(businessObject), so all of that method's rules
        /// apply here, including reading the related objects into the Fk properties. A null
        /// argument throws as soon as Bind reads its first field.
        /// </summary>
        public secCompanyModuleModel(SOLLAVO.Core.Security.BusinessObjects.secCompanyModule resultObj)
        {
            Bind(resultObj);
        }
        /// <summary>
        /// Leaves every property null so a caller can set them one at a time. The computed Text
        /// getters then return empty strings, but the plain Fk Text properties stay null.
        /// </summary>
        public secCompanyModuleModel()
        {
        }

        /// <summary>
        /// Exposes the record key as text. A null GuidCompanyModule gives an empty string, because
        /// ToString on an empty nullable returns empty. A set key gives the standard hyphenated
        /// 32-digit form, which the setter parses back.
        /// </summary>
        public override string Id {
            get {
                return GuidCompanyModule.ToString();
            }
            set {
                // Null or empty text clears GuidCompanyModule; Guid.Parse throws on malformed text.
                GuidCompanyModule = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        /// <summary>
        /// Uses the custom domain as display text and falls back to an empty string, so a record
        /// without a domain shows blank rather than the type name.
        /// </summary>
        public override string ToString()
        {
            if(CustomDomain!=null)
                return CustomDomain.ToString();
            else
                return "";
        }

        		public Guid? GuidModule {get;set;}
        
		public Guid? GuidCompany {get;set;}
        /// <summary>
        /// The record's own key, which is also read and written as text through Id.
        /// </summary>
        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty]
		public Guid? GuidCompanyModule {get;set;}
        
		/// <summary>
		/// The four byte totals stored as doubles (TotalBytes, TotalDeletedBytes,
		/// ChildrenTotalBytes and TotalBytesWithChildren) have no Text companion, unlike the int
		/// and bool values.
		/// </summary>
		public double? TotalBytes {get;set;}
        
		public int? TotalDeleted {get;set;}
        /// <summary>
        /// The getter returns the override held in _TotalDeletedText when it is non-empty,
        /// otherwise the number's own text. The setter only stores the override and never parses
        /// it. Example: with TotalDeleted = 3 and no override the text is "3". Writing "n/a" makes
        /// the text "n/a", but TotalDeleted stays 3. Writing null or "" restores "3".
        /// </summary>
        public string TotalDeletedText {
            get
            {
                if (string.IsNullOrEmpty(_TotalDeletedText)){
                if (TotalDeleted.HasValue)
                    return TotalDeleted.ToString();
                else
                    return string.Empty;
                }
                return _TotalDeletedText;
            }
            set
            {
                this._TotalDeletedText = value;
            }
        }	public string _TotalDeletedText = null;
        
		public double? TotalDeletedBytes {get;set;}
        
		public int? TotalItems {get;set;}
        public string TotalItemsText {
            get
            {
                if (string.IsNullOrEmpty(_TotalItemsText)){
                if (TotalItems.HasValue)
                    return TotalItems.ToString();
                else
                    return string.Empty;
                }
                return _TotalItemsText;
            }
            set
            {
                this._TotalItemsText = value;
            }
        }	public string _TotalItemsText = null;
        
		public DateTime? UpdatedDateTotals {get;set;}
        /// <summary>
        /// Reading gives the date in the current culture's short date form, which drops the time of
        /// day, so writing that text back loses the time. Writing null or "" leaves
        /// UpdatedDateTotals unchanged, so text can never clear the date. Text that
        /// Convert.ToDateTime cannot read throws a FormatException.
        /// </summary>
        public string UpdatedDateTotalsText {
            get
            {
                if (UpdatedDateTotals.HasValue)
                    return UpdatedDateTotals.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    UpdatedDateTotals = Convert.ToDateTime(value);
            }
        }		
		public Guid? GuidAppTemplate {get;set;}
        
		public DateTime? StartDate {get;set;}
        /// <summary>
        /// Follows the same rules as UpdatedDateTotalsText. Text written here is read back
        /// reformatted as a short date, not as it was entered.
        /// </summary>
        public string StartDateText {
            get
            {
                if (StartDate.HasValue)
                    return StartDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    StartDate = Convert.ToDateTime(value);
            }
        }		
		/// <summary>
		/// Bytes is an int with the same override rule as TotalDeletedText, unlike the double
		/// totals above.
		/// </summary>
		public int? Bytes {get;set;}
        public string BytesText {
            get
            {
                if (string.IsNullOrEmpty(_BytesText)){
                if (Bytes.HasValue)
                    return Bytes.ToString();
                else
                    return string.Empty;
                }
                return _BytesText;
            }
            set
            {
                this._BytesText = value;
            }
        }	public string _BytesText = null;
        
		public DateTime? CreatedDate {get;set;}
        public string CreatedDateText {
            get
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }		
		public DateTime? UpdatedDate {get;set;}
        /// <summary>
        /// Unlike the other date Text properties, this one uses the "s" sortable pattern,
        /// yyyy-MM-ddTHH:mm:ss. That keeps the time but drops fractions of a second and any zone.
        /// Convert.ToDateTime reads the pattern back, so the text round-trips to the second.
        /// </summary>
        public string UpdatedDateText {
            get
            {
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }		
		public int? TotalUsers {get;set;}
        public string TotalUsersText {
            get
            {
                if (string.IsNullOrEmpty(_TotalUsersText)){
                if (TotalUsers.HasValue)
                    return TotalUsers.ToString();
                else
                    return string.Empty;
                }
                return _TotalUsersText;
            }
            set
            {
                this._TotalUsersText = value;
            }
        }	public string _TotalUsersText = null;
        
		public int? TotalUserRoles {get;set;}
        public string TotalUserRolesText {
            get
            {
                if (string.IsNullOrEmpty(_TotalUserRolesText)){
                if (TotalUserRoles.HasValue)
                    return TotalUserRoles.ToString();
                else
                    return string.Empty;
                }
                return _TotalUserRolesText;
            }
            set
            {
                this._TotalUserRolesText = value;
            }
        }	public string _TotalUserRolesText = null;
        
		public int? TotalAuditCatalogs {get;set;}
        public string TotalAuditCatalogsText {
            get
            {
                if (string.IsNullOrEmpty(_TotalAuditCatalogsText)){
                if (TotalAuditCatalogs.HasValue)
                    return TotalAuditCatalogs.ToString();
                else
                    return string.Empty;
                }
                return _TotalAuditCatalogsText;
            }
            set
            {
                this._TotalAuditCatalogsText = value;
            }
        }	public string _TotalAuditCatalogsText = null;
        
		public int? CompanyChildren {get;set;}
        public string CompanyChildrenText {
            get
            {
                if (string.IsNullOrEmpty(_CompanyChildrenText)){
                if (CompanyChildren.HasValue)
                    return CompanyChildren.ToString();
                else
                    return string.Empty;
                }
                return _CompanyChildrenText;
            }
            set
            {
                this._CompanyChildrenText = value;
            }
        }	public string _CompanyChildrenText = null;
        
		public double? ChildrenTotalBytes {get;set;}
        
		public double? TotalBytesWithChildren {get;set;}
        
		public int? TotalUserRolesWithChildren {get;set;}
        public string TotalUserRolesWithChildrenText {
            get
            {
                if (string.IsNullOrEmpty(_TotalUserRolesWithChildrenText)){
                if (TotalUserRolesWithChildren.HasValue)
                    return TotalUserRolesWithChildren.ToString();
                else
                    return string.Empty;
                }
                return _TotalUserRolesWithChildrenText;
            }
            set
            {
                this._TotalUserRolesWithChildrenText = value;
            }
        }	public string _TotalUserRolesWithChildrenText = null;
        
		/// <summary>
		/// A bool's ToString gives "True" or "False". The setter does not parse text back, so
		/// writing "False" only sets the override and leaves DefaultInPublic unchanged.
		/// </summary>
		public bool? DefaultInPublic {get;set;}
        public string DefaultInPublicText {
            get
            {
                if (string.IsNullOrEmpty(_DefaultInPublicText)){
                if (DefaultInPublic.HasValue)
                    return DefaultInPublic.ToString();
                else
                    return string.Empty;
                }
                return _DefaultInPublicText;
            }
            set
            {
                this._DefaultInPublicText = value;
            }
        }	public string _DefaultInPublicText = null;
        
		public bool? HideFromPublic {get;set;}
        public string HideFromPublicText {
            get
            {
                if (string.IsNullOrEmpty(_HideFromPublicText)){
                if (HideFromPublic.HasValue)
                    return HideFromPublic.ToString();
                else
                    return string.Empty;
                }
                return _HideFromPublicText;
            }
            set
            {
                this._HideFromPublicText = value;
            }
        }	public string _HideFromPublicText = null;
        
		/// <summary>
		/// Returned by ToString. GetBusinessObject trims this value and removes every tab before
		/// copying it out.
		/// </summary>
		public string CustomDomain {get;set;}
        
		public bool? DisableThirdPartyProviders {get;set;}
        public string DisableThirdPartyProvidersText {
            get
            {
                if (string.IsNullOrEmpty(_DisableThirdPartyProvidersText)){
                if (DisableThirdPartyProviders.HasValue)
                    return DisableThirdPartyProviders.ToString();
                else
                    return string.Empty;
                }
                return _DisableThirdPartyProvidersText;
            }
            set
            {
                this._DisableThirdPartyProvidersText = value;
            }
        }	public string _DisableThirdPartyProvidersText = null;
        
		/// <summary>
		/// These id, secret, key and authority strings pass through Bind unchanged. They are
		/// trimmed and stripped of all tabs only on the way out, in GetBusinessObject.
		/// </summary>
		public string FaceBookAppId {get;set;}
        
		public string FacebookAppSecret {get;set;}
        
		public string MicrosoftClientId {get;set;}
        
		public string MicrosoftClientSecret {get;set;}
        
		public string GoogleClientId {get;set;}
        
		public string GoogleClientSecret {get;set;}
        
		public bool? PreventChangeCompany {get;set;}
        public string PreventChangeCompanyText {
            get
            {
                if (string.IsNullOrEmpty(_PreventChangeCompanyText)){
                if (PreventChangeCompany.HasValue)
                    return PreventChangeCompany.ToString();
                else
                    return string.Empty;
                }
                return _PreventChangeCompanyText;
            }
            set
            {
                this._PreventChangeCompanyText = value;
            }
        }	public string _PreventChangeCompanyText = null;
        
		public string RecaptchaPublicKey {get;set;}
        
		public string RecaptchaPrivateKey {get;set;}
        
		public string Office365ClientId {get;set;}
        
		public string Office365ClientSecret {get;set;}
        
		public string Office365Authority {get;set;}
        
		public bool? IsDeleted {get;set;}
        public string IsDeletedText {
            get
            {
                if (string.IsNullOrEmpty(_IsDeletedText)){
                if (IsDeleted.HasValue)
                    return IsDeleted.ToString();
                else
                    return string.Empty;
                }
                return _IsDeletedText;
            }
            set
            {
                this._IsDeletedText = value;
            }
        }	public string _IsDeletedText = null;
        
           /// <summary>
           /// Foreign key and display text for each related object. Bind(businessObject) sets them
           /// from the loaded secAppTemplate, secCompany and secModule, taking Title or Name as the
           /// text. GetBusinessObject fills a missing key from the matching Guid property.
           /// Bind(model) copies none of them.
           /// </summary>
           public Guid? FksecAppTemplate {get;set;}
        public string FksecAppTemplateText {get;set;}
        public Guid? FksecCompany {get;set;}
        public string FksecCompanyText {get;set;}
        public Guid? FksecModule {get;set;}
        public string FksecModuleText {get;set;}
		/// <summary>
		/// Copied in both directions like the other strings. No member of this class computes its
		/// value.
		/// </summary>
		public string SizeTextComputed {get;set;}
        
        /// <summary>
        /// Copies the typed values from another model onto this one. Nulls overwrite too, because
        /// nothing is checked first. The Text overrides, the Fk properties and the base class's
        /// stored business object are not copied. A Text override on the source is therefore lost,
        /// and one already on this model stays. A null model throws on the first read.
        /// </summary>
        public void Bind(secCompanyModuleModel model)
        {
            GuidModule = model.GuidModule;
            GuidCompany = model.GuidCompany;
            GuidCompanyModule = model.GuidCompanyModule;
            TotalBytes = model.TotalBytes;
            TotalDeleted = model.TotalDeleted;
            TotalDeletedBytes = model.TotalDeletedBytes;
            TotalItems = model.TotalItems;
            UpdatedDateTotals = model.UpdatedDateTotals;
            GuidAppTemplate = model.GuidAppTemplate;
            StartDate = model.StartDate;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
            TotalUsers = model.TotalUsers;
            TotalUserRoles = model.TotalUserRoles;
            TotalAuditCatalogs = model.TotalAuditCatalogs;
            CompanyChildren = model.CompanyChildren;
            ChildrenTotalBytes = model.ChildrenTotalBytes;
            TotalBytesWithChildren = model.TotalBytesWithChildren;
            TotalUserRolesWithChildren = model.TotalUserRolesWithChildren;
            DefaultInPublic = model.DefaultInPublic;
            HideFromPublic = model.HideFromPublic;
            CustomDomain = model.CustomDomain;
            DisableThirdPartyProviders = model.DisableThirdPartyProviders;
            FaceBookAppId = model.FaceBookAppId;
            FacebookAppSecret = model.FacebookAppSecret;
            MicrosoftClientId = model.MicrosoftClientId;
            MicrosoftClientSecret = model.MicrosoftClientSecret;
            GoogleClientId = model.GoogleClientId;
            GoogleClientSecret = model.GoogleClientSecret;
            PreventChangeCompany = model.PreventChangeCompany;
            RecaptchaPublicKey = model.RecaptchaPublicKey;
            RecaptchaPrivateKey = model.RecaptchaPrivateKey;
            Office365ClientId = model.Office365ClientId;
            Office365ClientSecret = model.Office365ClientSecret;
            Office365Authority = model.Office365Authority;
            IsDeleted = model.IsDeleted;
            SizeTextComputed = model.SizeTextComputed;
        }

        /// <summary>
        /// Builds a new business object and copies a value only when it is present, so absent
        /// values keep whatever the new object starts with. The Text overrides are not consulted: a
        /// string written to TotalItemsText never reaches the result. Date text, by contrast, was
        /// already parsed into its typed property when it was set.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secCompanyModule GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secCompanyModule resultObj = new Core.Security.BusinessObjects.secCompanyModule();
            if (GuidModule.HasValue)
                resultObj.GuidModule = GuidModule.Value;
            if (GuidCompany.HasValue)
                resultObj.GuidCompany = GuidCompany.Value;
            if (GuidCompanyModule.HasValue)
                resultObj.GuidCompanyModule =  GuidCompanyModule.Value;
            if (TotalBytes.HasValue)
                resultObj.TotalBytes = (double)TotalBytes.Value;
            if (TotalDeleted.HasValue)
                resultObj.TotalDeleted = TotalDeleted.Value;
            if (TotalDeletedBytes.HasValue)
                resultObj.TotalDeletedBytes = (double)TotalDeletedBytes.Value;
            if (TotalItems.HasValue)
                resultObj.TotalItems = TotalItems.Value;
            if (UpdatedDateTotals.HasValue)
                if (UpdatedDateTotals.HasValue)
                    resultObj.UpdatedDateTotals = UpdatedDateTotals.Value;
            if (GuidAppTemplate.HasValue)
                resultObj.GuidAppTemplate = GuidAppTemplate.Value;
            if (StartDate.HasValue)
                if (StartDate.HasValue)
                    resultObj.StartDate = StartDate.Value;
            if (Bytes.HasValue)
                resultObj.Bytes = Bytes.Value;
            if (CreatedDate.HasValue)
                if (CreatedDate.HasValue)
                    resultObj.CreatedDate = CreatedDate.Value;
            if (UpdatedDate.HasValue)
                if (UpdatedDate.HasValue)
                    resultObj.UpdatedDate = UpdatedDate.Value;
            if (TotalUsers.HasValue)
                resultObj.TotalUsers = TotalUsers.Value;
            if (TotalUserRoles.HasValue)
                resultObj.TotalUserRoles = TotalUserRoles.Value;
            if (TotalAuditCatalogs.HasValue)
                resultObj.TotalAuditCatalogs = TotalAuditCatalogs.Value;
            if (CompanyChildren.HasValue)
                resultObj.CompanyChildren = CompanyChildren.Value;
            if (ChildrenTotalBytes.HasValue)
                resultObj.ChildrenTotalBytes = (double)ChildrenTotalBytes.Value;
            if (TotalBytesWithChildren.HasValue)
                resultObj.TotalBytesWithChildren = (double)TotalBytesWithChildren.Value;
            if (TotalUserRolesWithChildren.HasValue)
                resultObj.TotalUserRolesWithChildren = TotalUserRolesWithChildren.Value;
            if (DefaultInPublic.HasValue)
                resultObj.DefaultInPublic = DefaultInPublic.Value;
            if (HideFromPublic.HasValue)
                resultObj.HideFromPublic = HideFromPublic.Value;
            // Trim removes outer whitespace, and Replace then drops tabs anywhere inside. For
            // example, " a\tb " becomes "ab". An all-whitespace value becomes an empty string, not
            // null.
            if (CustomDomain!=null)
                resultObj.CustomDomain = CustomDomain.Trim().Replace("\t", string.Empty);
            if (DisableThirdPartyProviders.HasValue)
                resultObj.DisableThirdPartyProviders = DisableThirdPartyProviders.Value;
            if (FaceBookAppId!=null)
                resultObj.FaceBookAppId = FaceBookAppId.Trim().Replace("\t", string.Empty);
            if (FacebookAppSecret!=null)
                resultObj.FacebookAppSecret = FacebookAppSecret.Trim().Replace("\t", string.Empty);
            if (MicrosoftClientId!=null)
                resultObj.MicrosoftClientId = MicrosoftClientId.Trim().Replace("\t", string.Empty);
            if (MicrosoftClientSecret!=null)
                resultObj.MicrosoftClientSecret = MicrosoftClientSecret.Trim().Replace("\t", string.Empty);
            if (GoogleClientId!=null)
                resultObj.GoogleClientId = GoogleClientId.Trim().Replace("\t", string.Empty);
            if (GoogleClientSecret!=null)
                resultObj.GoogleClientSecret = GoogleClientSecret.Trim().Replace("\t", string.Empty);
            if (PreventChangeCompany.HasValue)
                resultObj.PreventChangeCompany = PreventChangeCompany.Value;
            if (RecaptchaPublicKey!=null)
                resultObj.RecaptchaPublicKey = RecaptchaPublicKey.Trim().Replace("\t", string.Empty);
            if (RecaptchaPrivateKey!=null)
                resultObj.RecaptchaPrivateKey = RecaptchaPrivateKey.Trim().Replace("\t", string.Empty);
            if (Office365ClientId!=null)
                resultObj.Office365ClientId = Office365ClientId.Trim().Replace("\t", string.Empty);
            if (Office365ClientSecret!=null)
                resultObj.Office365ClientSecret = Office365ClientSecret.Trim().Replace("\t", string.Empty);
            if (Office365Authority!=null)
                resultObj.Office365Authority = Office365Authority.Trim().Replace("\t", string.Empty);
            if (IsDeleted.HasValue)
                resultObj.IsDeleted = IsDeleted.Value;

            // When both keys are set, the Fk key wins. The Guid fills the Fk only when the Fk is
            // empty, and that write stays on the model after the call. Example: GuidAppTemplate =
            // A with FksecAppTemplate null sets FksecAppTemplate to A and attaches a
            // secAppTemplate carrying key A. If FksecAppTemplate = B was already set, the attached
            // object carries B while resultObj.GuidAppTemplate stays A.
            if (FksecAppTemplate.HasValue || GuidAppTemplate.HasValue) {
                if (GuidAppTemplate.HasValue && !FksecAppTemplate.HasValue)
                    FksecAppTemplate = GuidAppTemplate;
                // The attached related object holds only its key; none of its other fields are set
                // here.
                resultObj.secAppTemplate = 
new SOLLAVO.Core.Security.BusinessObjects.secAppTemplate 
{GuidAppTemplate = FksecAppTemplate.Value}
;
 }
// Applies the same key rule to the company, attaching a secCompany that carries only the chosen
// key.
if (FksecCompany.HasValue || GuidCompany.HasValue) {
                if (GuidCompany.HasValue && !FksecCompany.HasValue)
                    FksecCompany = GuidCompany;
                resultObj.secCompany = 
new SOLLAVO.Core.Security.BusinessObjects.secCompany 
{GuidCompany = FksecCompany.Value}
;
 }
// Applies the same key rule to the module, attaching a secModule that carries only the chosen key.
if (FksecModule.HasValue || GuidModule.HasValue) {
                if (GuidModule.HasValue && !FksecModule.HasValue)
                    FksecModule = GuidModule;
                resultObj.secModule = 
new SOLLAVO.Core.Security.BusinessObjects.secModule 
{GuidModule = FksecModule.Value}
;
 }
            // Cleaned the same way as the other strings before it is copied out.
            if (SizeTextComputed!=null)
                resultObj.SizeTextComputed = SizeTextComputed.Trim().Replace("\t", string.Empty);
            return resultObj;
        }
        /// <summary>
        /// Fills the model from a business object and skips any source value that is null. On a
        /// reused model, earlier values therefore survive wherever the source is empty. Strings
        /// come across exactly as stored, without the trimming that GetBusinessObject applies on
        /// the way back.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secCompanyModule businessObject)
        {
            // Keeps a reference to the source in the base class member before any field is read. A
            // null argument is stored first and then throws on the next line.
            BusinessObjectObject = businessObject;
            if (businessObject.GuidModule.HasValue)
                GuidModule = businessObject.GuidModule.Value;
            if (businessObject.GuidCompany.HasValue)
                GuidCompany = businessObject.GuidCompany.Value;
            // Copied with no HasValue check, unlike its neighbours, so this line always replaces
            // the model's key with the source's.
            GuidCompanyModule = businessObject.GuidCompanyModule;
            if (businessObject.TotalBytes.HasValue)
                TotalBytes = (double)businessObject.TotalBytes.Value;
            if (businessObject.TotalDeleted.HasValue)
                TotalDeleted = businessObject.TotalDeleted.Value;
            if (businessObject.TotalDeletedBytes.HasValue)
                TotalDeletedBytes = (double)businessObject.TotalDeletedBytes.Value;
            if (businessObject.TotalItems.HasValue)
                TotalItems = businessObject.TotalItems.Value;
            if (businessObject.UpdatedDateTotals.HasValue)
                UpdatedDateTotals = businessObject.UpdatedDateTotals.Value;
            if (businessObject.GuidAppTemplate.HasValue)
                GuidAppTemplate = businessObject.GuidAppTemplate.Value;
            if (businessObject.StartDate.HasValue)
                StartDate = businessObject.StartDate.Value;
            if (businessObject.Bytes.HasValue)
                Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue)
                CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue)
                UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.TotalUsers.HasValue)
                TotalUsers = businessObject.TotalUsers.Value;
            if (businessObject.TotalUserRoles.HasValue)
                TotalUserRoles = businessObject.TotalUserRoles.Value;
            if (businessObject.TotalAuditCatalogs.HasValue)
                TotalAuditCatalogs = businessObject.TotalAuditCatalogs.Value;
            if (businessObject.CompanyChildren.HasValue)
                CompanyChildren = businessObject.CompanyChildren.Value;
            if (businessObject.ChildrenTotalBytes.HasValue)
                ChildrenTotalBytes = (double)businessObject.ChildrenTotalBytes.Value;
            if (businessObject.TotalBytesWithChildren.HasValue)
                TotalBytesWithChildren = (double)businessObject.TotalBytesWithChildren.Value;
            if (businessObject.TotalUserRolesWithChildren.HasValue)
                TotalUserRolesWithChildren = businessObject.TotalUserRolesWithChildren.Value;
            if (businessObject.DefaultInPublic.HasValue)
                DefaultInPublic = businessObject.DefaultInPublic.Value;
            if (businessObject.HideFromPublic.HasValue)
                HideFromPublic = businessObject.HideFromPublic.Value;
            if (businessObject.CustomDomain!=null)
                CustomDomain = businessObject.CustomDomain;
            if (businessObject.DisableThirdPartyProviders.HasValue)
                DisableThirdPartyProviders = businessObject.DisableThirdPartyProviders.Value;
            if (businessObject.FaceBookAppId!=null)
                FaceBookAppId = businessObject.FaceBookAppId;
            if (businessObject.FacebookAppSecret!=null)
                FacebookAppSecret = businessObject.FacebookAppSecret;
            if (businessObject.MicrosoftClientId!=null)
                MicrosoftClientId = businessObject.MicrosoftClientId;
            if (businessObject.MicrosoftClientSecret!=null)
                MicrosoftClientSecret = businessObject.MicrosoftClientSecret;
            if (businessObject.GoogleClientId!=null)
                GoogleClientId = businessObject.GoogleClientId;
            if (businessObject.GoogleClientSecret!=null)
                GoogleClientSecret = businessObject.GoogleClientSecret;
            if (businessObject.PreventChangeCompany.HasValue)
                PreventChangeCompany = businessObject.PreventChangeCompany.Value;
            if (businessObject.RecaptchaPublicKey!=null)
                RecaptchaPublicKey = businessObject.RecaptchaPublicKey;
            if (businessObject.RecaptchaPrivateKey!=null)
                RecaptchaPrivateKey = businessObject.RecaptchaPrivateKey;
            if (businessObject.Office365ClientId!=null)
                Office365ClientId = businessObject.Office365ClientId;
            if (businessObject.Office365ClientSecret!=null)
                Office365ClientSecret = businessObject.Office365ClientSecret;
            if (businessObject.Office365Authority!=null)
                Office365Authority = businessObject.Office365Authority;
            if (businessObject.IsDeleted.HasValue)
                IsDeleted = businessObject.IsDeleted.Value;
			
			        // When the related template is loaded, its Title becomes FksecAppTemplateText
			        // (empty when Title is null) and its key becomes FksecAppTemplate. When it is
			        // not loaded, both keep their earlier values.
			        if (businessObject.secAppTemplate!= null)
            {
                FksecAppTemplateText = businessObject.secAppTemplate.Title !=null? businessObject.secAppTemplate.Title.ToString():"";
                FksecAppTemplate = businessObject.secAppTemplate.GuidAppTemplate;
            }
                    // Same as the template step, but takes the company's Name as the text.
                    if (businessObject.secCompany!= null)
            {
                FksecCompanyText = businessObject.secCompany.Name !=null? businessObject.secCompany.Name.ToString():"";
                FksecCompany = businessObject.secCompany.GuidCompany;
            }
                    // Same as the template step, but takes the module's Name as the text.
                    if (businessObject.secModule!= null)
            {
                FksecModuleText = businessObject.secModule.Name !=null? businessObject.secModule.Name.ToString():"";
                FksecModule = businessObject.secModule.GuidModule;
            }
                    // Follows the same null-skip rule as the other strings and is copied without
                    // trimming.
                    if (businessObject.SizeTextComputed!=null)
                SizeTextComputed = businessObject.SizeTextComputed;
        }
    }
}
