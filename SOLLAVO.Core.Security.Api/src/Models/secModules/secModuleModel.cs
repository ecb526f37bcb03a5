/*
 * Maps one module record between the API layer and the security business layer, holding flat
 * copies of the secModule values, *Text string views of the typed values, and key-plus-label pairs
 * for four related records. Bind(secModule) fills the model from a business object and keeps that
 * object on the base class. GetBusinessObject goes the other way: it builds a fresh secModule,
 * trims the strings and turns each related key into a stub object that carries only that key.
 * Bind(secModuleModel) copies the typed values from another model. Each *Text property returns its
 * stored override string when one is set, and otherwise formats the typed value.
 */
using SOLLAVO.Core;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secModules
{
///--<summary>Clase de modelo para gestion de secModuleModel</summary>
 public class secModuleModel : ModelBase
    { 
   /// <summary>
   /// Each underscore field holds the override string for the matching *Text property. While the
   /// field is null or empty, the property formats the typed value instead. Nothing here parses an
   /// override back into the typed value, so the two can disagree.
   /// </summary>
   public string _ModuleParentIdText = null;

   public string _IsAllowedText = null;

   public string _AllowAutoServiceText = null;

   public string _WithPublicPageText = null;

   public string _BytesText = null;

   public string _IsTestText = null;

   public string _UsePersonalCompDefaultText = null;

   public string _DisableCustDomainCompanyText = null;

   public string _DisableThirdPartyProvidersText = null;

   public string _HidePlatformBrandText = null;

   public string _PreventDomainByCompanyText = null;

   public string _UseOwnUserRepoText = null;

   public string _ComputedNumObjectsText = null;


/// <summary>
/// Fills the model at once through Bind. A null argument fails inside Bind, after the base
/// reference has already been set to null.
/// </summary>
public secModuleModel( SOLLAVO.Core.Security.BusinessObjects.secModule resultObj)
       {

			 Bind(resultObj);
        	 
        }

/// <summary>
/// Leaves every property at its default: null, or false for WithPublicPage. So Id and the Text
/// properties return empty strings, except WithPublicPageText, which returns "False".
/// </summary>
public secModuleModel()
       {

        	 
        }

  

 /// <summary>
 /// Id is a string view of GuidModule, so reading and writing Id reads and writes the module key.
 /// </summary>
 public override string Id 
        { 
            get
            { 
            	 // A Guid? with no value formats as an empty string rather than throwing. With a
            	 // value it gives the hyphenated 36-character form, which the setter can parse
            	 // back.
            	 return GuidModule.ToString();
            } 
            set
            { 
				// Null or empty text clears GuidModule; Guid.Parse throws on malformed text.
				GuidModule = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);				
            } 
        }

 /// <summary>
 /// Falls back to an empty string when Name is null, so callers that display the model never
 /// receive null.
 /// </summary>
 public override string ToString()
        { 
    		if(this.Name != null)
            return this.Name.ToString();
           else return "";
        }

  
		 public string Name { get; set; } 

		  
		 
         [IsVisible(false)]
        public string PathModule { get; set; } 

		  
		 public int? ModuleParentId { get; set; } 

		 /// <summary>
		 /// Example: with ModuleParentId = 7 and no override this returns "7". After
		 /// ModuleParentIdText = "Root" it returns "Root" while ModuleParentId stays 7. Setting the
		 /// override back to null or "" restores "7".
		 /// </summary>
		 public string ModuleParentIdText 
         {
             get
             {
                if (string.IsNullOrEmpty( _ModuleParentIdText))
                 {
                     if (ModuleParentId != null)
                         return ModuleParentId.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _ModuleParentIdText;
                 }
             }
             set
             {
                 _ModuleParentIdText = value;
             }
         }
		 
         [IsVisible(false)]
        public string TypeFullObject { get; set; } 

		 /// <summary>
		 /// DataAnnotations Required rejects null, empty and whitespace-only strings when
		 /// validation runs. Bind(secModule) turns a null ModuleKey into "", which such validation
		 /// would reject.
		 /// </summary>
		 [System.ComponentModel.DataAnnotations.Required] 
		 public string ModuleKey { get; set; } 

		  
		 
         [IsVisible(false)]
        public string ExtensibleInfo { get; set; } 

		  
		 public string ModuleNamespace { get; set; } 

		  
		 
       /// <summary>
       /// Bind(secModule) copies this key even when it is null, so binding can clear it. The other
       /// nullable values are only copied when present.
       /// </summary>
       [SystemProperty] 
		 public Guid? GuidModule { get; set; } 

		  
		 public bool? IsAllowed { get; set; } 

		 /// <summary>
		 /// bool? formats as "True" or "False" when it has a value. Example: IsAllowed = false with
		 /// no override gives "False", and IsAllowed = null gives "".
		 /// </summary>
		 public string IsAllowedText 
         {
             get
             {
                if (string.IsNullOrEmpty( _IsAllowedText))
                 {
                     if (IsAllowed != null)
                         return IsAllowed.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _IsAllowedText;
                 }
             }
             set
             {
                 _IsAllowedText = value;
             }
         }
		  
		 public string Name_EN { get; set; } 

		  
		 public string Name_ES { get; set; } 

		  
		 public string DescriptionShort { get; set; } 

		  
		 public string DescriptionShort_ES { get; set; } 

		  
		 public string DescriptionShort_EN { get; set; } 

		  
		 public string DomainApp { get; set; } 

		  
		 public Guid? GuidAdminRole { get; set; } 

		  
		 public string Slogan { get; set; } 

		  
		 /// <summary>
		 /// Copied to the business object only when it has a value. Otherwise the new secModule
		 /// keeps its own default for this flag.
		 /// </summary>
		 public bool? AllowAutoService { get; set; } 

		 public string AllowAutoServiceText 
         {
             get
             {
                if (string.IsNullOrEmpty( _AllowAutoServiceText))
                 {
                     if (AllowAutoService != null)
                         return AllowAutoService.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _AllowAutoServiceText;
                 }
             }
             set
             {
                 _AllowAutoServiceText = value;
             }
         }
		  
		 public string ListIDNewsletter { get; set; } 

		  
		 public string Langs { get; set; } 

		  
		 /// <summary>
		 /// A non-nullable bool always holds a value, false by default, so it is never missing at
		 /// validation. Both mapping methods also copy it unconditionally.
		 /// </summary>
		 [System.ComponentModel.DataAnnotations.Required] 
		 public bool WithPublicPage { get; set; }

		 /// <summary>
		 /// No null branch is needed because WithPublicPage always has a value, so without an
		 /// override this returns "True" or "False".
		 /// </summary>
		 public string WithPublicPageText 
         {
             get
             {
                if (string.IsNullOrEmpty( _WithPublicPageText))
                 {
                     return WithPublicPage.ToString();
                  }
                 else
                 {
                     return _WithPublicPageText;
                 }
             }
             set
             {
                 _WithPublicPageText = value;
             }
         }
		  
		 public Guid? GuidAppTemplate { get; set; } 

		  
		 public int? Bytes { get; set; } 

		 /// <summary>
		 /// Shows the integer in its default string form. For example, Bytes = 2048 with no
		 /// override gives "2048".
		 /// </summary>
		 public string BytesText 
         {
             get
             {
                if (string.IsNullOrEmpty( _BytesText))
                 {
                     if (Bytes != null)
                         return Bytes.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _BytesText;
                 }
             }
             set
             {
                 _BytesText = value;
             }
         }
		  
		 public DateTime? CreatedDate { get; set; } 

		 /// <summary>
		 /// Reads and writes CreatedDate through text. Unlike most Text properties, it has no
		 /// override field, so the string is always derived from the date.
		 /// </summary>
		 public string CreatedDateText 
         {
             get
             {
                // ToShortDateString uses the current culture's short date pattern and drops the
                // time of day. Writing this text back therefore keeps only the date part.
                if (CreatedDate != null)
                return CreatedDate.Value.ToShortDateString();
                    return string.Empty;
            }
             set
             {
                 // Null or empty text leaves CreatedDate unchanged, so the date cannot be cleared
                 // through this property. Convert.ToDateTime parses with the current culture and
                 // throws FormatException on text it cannot read.
                 if (!string.IsNullOrEmpty(value) )
                 CreatedDate = Convert.ToDateTime(value);
             }
         }
		  
		 public DateTime? UpdatedDate { get; set; } 

		 public string UpdatedDateText 
         {
             get
             {
                // The "s" format is the culture-invariant sortable pattern yyyy-MM-ddTHH:mm:ss. It
                // carries no fraction or time zone, so a round trip through the setter keeps the
                // time down to whole seconds.
                if (UpdatedDate != null)
                return UpdatedDate.Value.ToString("s");
                    return string.Empty;
            }
             set
             {
                 // As with CreatedDateText, empty text is ignored rather than clearing the date,
                 // and unreadable text makes Convert.ToDateTime throw.
                 if (!string.IsNullOrEmpty(value) )
                 UpdatedDate = Convert.ToDateTime(value);
             }
         }
		  
		 public bool? IsTest { get; set; } 

		 public string IsTestText 
         {
             get
             {
                if (string.IsNullOrEmpty( _IsTestText))
                 {
                     if (IsTest != null)
                         return IsTest.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _IsTestText;
                 }
             }
             set
             {
                 _IsTestText = value;
             }
         }
		  
		 /// <summary>
		 /// These provider and key strings follow the same path as the other text values.
		 /// Bind(secModule) copies them as stored, and GetBusinessObject trims them and strips tab
		 /// characters.
		 /// </summary>
		 public string FaceBookAppId { get; set; } 

		  
		 public string FacebookAppSecret { get; set; } 

		  
		 public string MicrosoftClientId { get; set; } 

		  
		 public string MicrosoftClientSecret { get; set; } 

		  
		 public string GoogleClientId { get; set; } 

		  
		 public string GoogleClientSecret { get; set; } 

		  
		 public Guid? GuidAutoServiceRole { get; set; } 

		  
		 public bool? UsePersonalCompDefault { get; set; } 

		 public string UsePersonalCompDefaultText 
         {
             get
             {
                if (string.IsNullOrEmpty( _UsePersonalCompDefaultText))
                 {
                     if (UsePersonalCompDefault != null)
                         return UsePersonalCompDefault.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _UsePersonalCompDefaultText;
                 }
             }
             set
             {
                 _UsePersonalCompDefaultText = value;
             }
         }
		  
		 public string CustomDomain { get; set; } 

		  
		 public bool? DisableCustDomainCompany { get; set; } 

		 public string DisableCustDomainCompanyText 
         {
             get
             {
                if (string.IsNullOrEmpty( _DisableCustDomainCompanyText))
                 {
                     if (DisableCustDomainCompany != null)
                         return DisableCustDomainCompany.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _DisableCustDomainCompanyText;
                 }
             }
             set
             {
                 _DisableCustDomainCompanyText = value;
             }
         }
		  
		 public string HomeAppPath { get; set; } 

		  
		 public string HomePublicPath { get; set; } 

		  
		 public string HomeDefaultPath { get; set; } 

		  
		 /// <summary>
		 /// Pairs with FksecCompUISetting: GetBusinessObject copies this value directly and also
		 /// uses it as the fallback key for the secCompUISetting stub.
		 /// </summary>
		 public Guid? GuidCompUISetting { get; set; } 

		  
		 public string RecaptchaPublicKey { get; set; } 

		  
		 public string RecaptchaPrivateKey { get; set; } 

		  
		 public bool? DisableThirdPartyProviders { get; set; } 

		 public string DisableThirdPartyProvidersText 
         {
             get
             {
                if (string.IsNullOrEmpty( _DisableThirdPartyProvidersText))
                 {
                     if (DisableThirdPartyProviders != null)
                         return DisableThirdPartyProviders.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _DisableThirdPartyProvidersText;
                 }
             }
             set
             {
                 _DisableThirdPartyProvidersText = value;
             }
         }
		  
		 public bool? HidePlatformBrand { get; set; } 

		 public string HidePlatformBrandText 
         {
             get
             {
                if (string.IsNullOrEmpty( _HidePlatformBrandText))
                 {
                     if (HidePlatformBrand != null)
                         return HidePlatformBrand.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _HidePlatformBrandText;
                 }
             }
             set
             {
                 _HidePlatformBrandText = value;
             }
         }
		  
		 public bool? PreventDomainByCompany { get; set; } 

		 public string PreventDomainByCompanyText 
         {
             get
             {
                if (string.IsNullOrEmpty( _PreventDomainByCompanyText))
                 {
                     if (PreventDomainByCompany != null)
                         return PreventDomainByCompany.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _PreventDomainByCompanyText;
                 }
             }
             set
             {
                 _PreventDomainByCompanyText = value;
             }
         }
		  
		 public bool? UseOwnUserRepo { get; set; } 

		 public string UseOwnUserRepoText 
         {
             get
             {
                if (string.IsNullOrEmpty( _UseOwnUserRepoText))
                 {
                     if (UseOwnUserRepo != null)
                         return UseOwnUserRepo.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _UseOwnUserRepoText;
                 }
             }
             set
             {
                 _UseOwnUserRepoText = value;
             }
         }
		  
		 public Guid? GuidDefaultCompany { get; set; } 

		  
		 /// <summary>
		 /// Each Fk* Guid and its *Text label describe one related record. Bind(secModule) fills
		 /// both from the related object. GetBusinessObject reads only the Guid, and the label is
		 /// never sent back.
		 /// </summary>
		 public Guid? FksecAppTemplate { get; set; } 

		  
		 public string FksecAppTemplateText { get; set; } 

		  
		 public Guid? FksecCompUISetting { get; set; } 

		  
		 public string FksecCompUISettingText { get; set; } 

		  
		 /// <summary>
		 /// The key for the secRole relation. GetBusinessObject falls back to GuidAdminRole when
		 /// this is null, which links the two values.
		 /// </summary>
		 public Guid? FksecRole { get; set; } 

		  
		 public string FksecRoleText { get; set; } 

		  
		 /// <summary>
		 /// The key for the secAutoserviceDefaultRole relation. It falls back to
		 /// GuidAutoServiceRole in GetBusinessObject.
		 /// </summary>
		 public Guid? FksecAutoserviceDefaultRole { get; set; } 

		  
		 public string FksecAutoserviceDefaultRoleText { get; set; } 

		  
		 public int? ComputedNumObjects { get; set; } 

		 /// <summary>
		 /// Same override-or-format rule as the other Text properties. For example,
		 /// ComputedNumObjects = 12 gives "12" until an override is stored.
		 /// </summary>
		 public string ComputedNumObjectsText 
         {
             get
             {
                if (string.IsNullOrEmpty( _ComputedNumObjectsText))
                 {
                     if (ComputedNumObjects != null)
                         return ComputedNumObjects.ToString();
                     return string.Empty;
                 }
                 else
                 {
                     return _ComputedNumObjectsText;
                 }
             }
             set
             {
                 _ComputedNumObjectsText = value;
             }
         }
		  
		 public string CompanyDefaultId { get; set; } 

		  /// <summary>
		  /// Copies the typed values straight across with no null checks or trimming, so a null in
		  /// the source overwrites a value here. The Fk* keys and labels, the *Text override fields
		  /// and the base business-object reference are not copied. A null model throws on the
		  /// first read.
		  /// </summary>
		  public void Bind(secModuleModel model)
			{
				 this.Name = model.Name;
				 this.PathModule = model.PathModule;
				 this.ModuleParentId = model.ModuleParentId;
				 this.TypeFullObject = model.TypeFullObject;
				 this.ModuleKey = model.ModuleKey;
				 this.ExtensibleInfo = model.ExtensibleInfo;
				 this.ModuleNamespace = model.ModuleNamespace;
				 this.GuidModule = model.GuidModule;
				 this.IsAllowed = model.IsAllowed;
				 this.Name_EN = model.Name_EN;
				 this.Name_ES = model.Name_ES;
				 this.DescriptionShort = model.DescriptionShort;
				 this.DescriptionShort_ES = model.DescriptionShort_ES;
				 this.DescriptionShort_EN = model.DescriptionShort_EN;
				 this.DomainApp = model.DomainApp;
				 this.GuidAdminRole = model.GuidAdminRole;
				 this.Slogan = model.Slogan;
				 this.AllowAutoService = model.AllowAutoService;
				 this.ListIDNewsletter = model.ListIDNewsletter;
				 this.Langs = model.Langs;
				 this.WithPublicPage = model.WithPublicPage;
				 this.GuidAppTemplate = model.GuidAppTemplate;
				 this.Bytes = model.Bytes;
				 this.CreatedDate = model.CreatedDate;
				 this.UpdatedDate = model.UpdatedDate;
				 this.IsTest = model.IsTest;
				 this.FaceBookAppId = model.FaceBookAppId;
				 this.FacebookAppSecret = model.FacebookAppSecret;
				 this.MicrosoftClientId = model.MicrosoftClientId;
				 this.MicrosoftClientSecret = model.MicrosoftClientSecret;
				 this.GoogleClientId = model.GoogleClientId;
				 this.GoogleClientSecret = model.GoogleClientSecret;
				 this.GuidAutoServiceRole = model.GuidAutoServiceRole;
				 this.UsePersonalCompDefault = model.UsePersonalCompDefault;
				 this.CustomDomain = model.CustomDomain;
				 this.DisableCustDomainCompany = model.DisableCustDomainCompany;
				 this.HomeAppPath = model.HomeAppPath;
				 this.HomePublicPath = model.HomePublicPath;
				 this.HomeDefaultPath = model.HomeDefaultPath;
				 this.GuidCompUISetting = model.GuidCompUISetting;
				 this.RecaptchaPublicKey = model.RecaptchaPublicKey;
				 this.RecaptchaPrivateKey = model.RecaptchaPrivateKey;
				 this.DisableThirdPartyProviders = model.DisableThirdPartyProviders;
				 this.HidePlatformBrand = model.HidePlatformBrand;
				 this.PreventDomainByCompany = model.PreventDomainByCompany;
				 this.UseOwnUserRepo = model.UseOwnUserRepo;
				 this.GuidDefaultCompany = model.GuidDefaultCompany;
				 this.ComputedNumObjects = model.ComputedNumObjects;
				 this.CompanyDefaultId = model.CompanyDefaultId;

			 }

     /// <summary>
     /// Builds a new secModule on each call. Null model values are skipped, so the matching members
     /// keep whatever the new secModule starts with.
     /// </summary>
     public SOLLAVO.Core.Security.BusinessObjects.secModule GetBusinessObject()
         {
             var oBject = new SOLLAVO.Core.Security.BusinessObjects.secModule();

				 // Trim removes leading and trailing whitespace, then Replace removes any tabs
				 // left inside. Example: "  Sales\tHub " becomes "SalesHub". An empty string stays
				 // empty rather than becoming null.
				 if(this.Name != null)
 				 { 
				 oBject.Name = this.Name.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.PathModule != null)
 				 { 
				 oBject.PathModule = this.PathModule.Trim().Replace("\t", string.Empty); 
 				 } 
				 // Nullable numbers and flags are unwrapped with .Value only inside the null
				 // check, so a missing value never reaches the business object.
				 if(this.ModuleParentId != null)
				  { 
				 oBject.ModuleParentId = this.ModuleParentId.Value 	; 
 				 } 
				 if(this.TypeFullObject != null)
 				 { 
				 oBject.TypeFullObject = this.TypeFullObject.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.ModuleKey != null)
 				 { 
				 oBject.ModuleKey = this.ModuleKey.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.ExtensibleInfo != null)
 				 { 
				 oBject.ExtensibleInfo = this.ExtensibleInfo.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.ModuleNamespace != null)
 				 { 
				 oBject.ModuleNamespace = this.ModuleNamespace.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.GuidModule != null)
				  { 
				 oBject.GuidModule = this.GuidModule.Value; 
 				 } 
				 if(this.IsAllowed != null)
				  { 
				 oBject.IsAllowed = this.IsAllowed.Value 	; 
 				 } 
				 if(this.Name_EN != null)
 				 { 
				 oBject.Name_EN = this.Name_EN.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.Name_ES != null)
 				 { 
				 oBject.Name_ES = this.Name_ES.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.DescriptionShort != null)
 				 { 
				 oBject.DescriptionShort = this.DescriptionShort.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.DescriptionShort_ES != null)
 				 { 
				 oBject.DescriptionShort_ES = this.DescriptionShort_ES.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.DescriptionShort_EN != null)
 				 { 
				 oBject.DescriptionShort_EN = this.DescriptionShort_EN.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.DomainApp != null)
 				 { 
				 oBject.DomainApp = this.DomainApp.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.GuidAdminRole != null)
				  { 
				 oBject.GuidAdminRole = this.GuidAdminRole.Value; 
 				 } 
				 if(this.Slogan != null)
 				 { 
				 oBject.Slogan = this.Slogan.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.AllowAutoService != null)
				  { 
				 oBject.AllowAutoService = this.AllowAutoService.Value 	; 
 				 } 
				 if(this.ListIDNewsletter != null)
 				 { 
				 oBject.ListIDNewsletter = this.ListIDNewsletter.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.Langs != null)
 				 { 
				 oBject.Langs = this.Langs.Trim().Replace("\t", string.Empty); 
 				 } 
				 // WithPublicPage is copied without a check because the model's bool always holds
				 // a value.
				 oBject.WithPublicPage = this.WithPublicPage 	; 
				 if(this.GuidAppTemplate != null)
				  { 
				 oBject.GuidAppTemplate = this.GuidAppTemplate.Value; 
 				 } 
				 if(this.Bytes != null)
				  { 
				 oBject.Bytes = this.Bytes.Value 	; 
 				 } 
				 // Dates are passed through unchanged, without any of the trimming applied to the
				 // strings.
				 if(this.CreatedDate != null)
				  {if(this.CreatedDate != null)
				  { 
				 oBject.CreatedDate = this.CreatedDate.Value; 
					} 
 				 } 
				 if(this.UpdatedDate != null)
				  {if(this.UpdatedDate != null)
				  { 
				 oBject.UpdatedDate = this.UpdatedDate.Value; 
					} 
 				 } 
				 if(this.IsTest != null)
				  { 
				 oBject.IsTest = this.IsTest.Value 	; 
 				 } 
				 if(this.FaceBookAppId != null)
 				 { 
				 oBject.FaceBookAppId = this.FaceBookAppId.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.FacebookAppSecret != null)
 				 { 
				 oBject.FacebookAppSecret = this.FacebookAppSecret.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.MicrosoftClientId != null)
 				 { 
				 oBject.MicrosoftClientId = this.MicrosoftClientId.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.MicrosoftClientSecret != null)
 				 { 
				 oBject.MicrosoftClientSecret = this.MicrosoftClientSecret.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.GoogleClientId != null)
 				 { 
				 oBject.GoogleClientId = this.GoogleClientId.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.GoogleClientSecret != null)
 				 { 
				 oBject.GoogleClientSecret = this.GoogleClientSecret.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.GuidAutoServiceRole != null)
				  { 
				 oBject.GuidAutoServiceRole = this.GuidAutoServiceRole.Value; 
 				 } 
				 if(this.UsePersonalCompDefault != null)
				  { 
				 oBject.UsePersonalCompDefault = this.UsePersonalCompDefault.Value 	; 
 				 } 
				 if(this.CustomDomain != null)
 				 { 
				 oBject.CustomDomain = this.CustomDomain.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.DisableCustDomainCompany != null)
				  { 
				 oBject.DisableCustDomainCompany = this.DisableCustDomainCompany.Value 	; 
 				 } 
				 if(this.HomeAppPath != null)
 				 { 
				 oBject.HomeAppPath = this.HomeAppPath.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.HomePublicPath != null)
 				 { 
				 oBject.HomePublicPath = this.HomePublicPath.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.HomeDefaultPath != null)
 				 { 
				 oBject.HomeDefaultPath = this.HomeDefaultPath.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.GuidCompUISetting != null)
				  { 
				 oBject.GuidCompUISetting = this.GuidCompUISetting.Value; 
 				 } 
				 if(this.RecaptchaPublicKey != null)
 				 { 
				 oBject.RecaptchaPublicKey = this.RecaptchaPublicKey.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.RecaptchaPrivateKey != null)
 				 { 
				 oBject.RecaptchaPrivateKey = this.RecaptchaPrivateKey.Trim().Replace("\t", string.Empty); 
 				 } 
				 if(this.DisableThirdPartyProviders != null)
				  { 
				 oBject.DisableThirdPartyProviders = this.DisableThirdPartyProviders.Value 	; 
 				 } 
				 if(this.HidePlatformBrand != null)
				  { 
				 oBject.HidePlatformBrand = this.HidePlatformBrand.Value 	; 
 				 } 
				 if(this.PreventDomainByCompany != null)
				  { 
				 oBject.PreventDomainByCompany = this.PreventDomainByCompany.Value 	; 
 				 } 
				 if(this.UseOwnUserRepo != null)
				  { 
				 oBject.UseOwnUserRepo = this.UseOwnUserRepo.Value 	; 
 				 } 
				 if(this.GuidDefaultCompany != null)
				  { 
				 oBject.GuidDefaultCompany = this.GuidDefaultCompany.Value; 
 				 } 

				 // The stub is built from FksecAppTemplate when it is set, and from
				 // GuidAppTemplate otherwise. Example: FksecAppTemplate null and GuidAppTemplate =
				 // G gives a stub keyed G, and FksecAppTemplate is left as G on this model. If
				 // both are set, the Fk key wins even when the two differ.
				 if(FksecAppTemplate != null || GuidAppTemplate != null)
				 {
				 if(GuidAppTemplate != null && FksecAppTemplate == null)
				 FksecAppTemplate = GuidAppTemplate; 
				 				 // After the fallback, FksecAppTemplate holds a value, so the cast
				 				 // to Guid succeeds. The stub carries only the key, and no other
				 				 // template data is sent.
				 				 oBject.secAppTemplate = new SOLLAVO.Core.Security.BusinessObjects.secAppTemplate()
				 { 
				GuidAppTemplate=(Guid)FksecAppTemplate 
				};
				 } 

				 // Same fallback rule: FksecCompUISetting wins over GuidCompUISetting, and the
				 // model's Fk field is filled in from the plain Guid when it was null.
				 if(FksecCompUISetting != null || GuidCompUISetting != null)
				 {
				 if(GuidCompUISetting != null && FksecCompUISetting == null)
				 FksecCompUISetting = GuidCompUISetting; 
				 				 oBject.secCompUISetting = new SOLLAVO.Core.Security.BusinessObjects.secCompUISetting()
				 { 
				GuidCompUISetting=(Guid)FksecCompUISetting 
				};
				 } 

				 // The admin role uses GuidAdminRole as its fallback. If both are set and differ,
				 // the business object gets GuidAdminRole directly but the secRole stub is keyed
				 // by FksecRole.
				 if(FksecRole != null || GuidAdminRole != null)
				 {
				 if(GuidAdminRole != null && FksecRole == null)
				 FksecRole = GuidAdminRole; 
				 				 oBject.secRole = new SOLLAVO.Core.Security.BusinessObjects.secRole()
				 { 
				GuidRole=(Guid)FksecRole 
				};
				 } 

				 // The auto-service default role follows the same rule, using GuidAutoServiceRole
				 // as the fallback key for a second secRole stub.
				 if(FksecAutoserviceDefaultRole != null || GuidAutoServiceRole != null)
				 {
				 if(GuidAutoServiceRole != null && FksecAutoserviceDefaultRole == null)
				 FksecAutoserviceDefaultRole = GuidAutoServiceRole; 
				 				 oBject.secAutoserviceDefaultRole = new SOLLAVO.Core.Security.BusinessObjects.secRole()
				 { 
				GuidRole=(Guid)FksecAutoserviceDefaultRole 
				};
				 } 
				 // This runs after the relation stubs, but it does not depend on them. The value
				 // is copied only when present.
				 if(this.ComputedNumObjects != null)
				  { 
				 oBject.ComputedNumObjects = this.ComputedNumObjects.Value 	; 
 				 } 
				 if(this.CompanyDefaultId != null)
 				 { 
				 oBject.CompanyDefaultId = this.CompanyDefaultId.Trim().Replace("\t", string.Empty); 
 				 } 
            // The returned object is new on each call. The only change this call makes to the
            // model is filling empty Fk* keys from their fallback Guids.
            return oBject;
        }

     /// <summary>
     /// Fills the model from a business object and keeps the object on the base class. Most members
     /// are copied only when non-null, so binding onto an already populated model keeps the old
     /// values wherever the business object has nulls.
     /// </summary>
     public void Bind(SOLLAVO.Core.Security.BusinessObjects.secModule businessObject )
          {
                 // This is stored before the object is read, so a null argument leaves the base
                 // reference null and then throws on the next line.
                 base.BusinessObjectObject = businessObject;
				 // Strings come across as stored, with no trimming. Only ModuleKey is trimmed and
				 // stripped of tabs.
				 if (businessObject.Name != null )
				{
				  this.Name = businessObject.Name;
 				} 
 				if (businessObject.PathModule != null )
				{
				  this.PathModule = businessObject.PathModule;
 				} 
				 if (businessObject.ModuleParentId != null )
				{
				  this.ModuleParentId = businessObject.ModuleParentId.Value;
 				} 
				 if (businessObject.TypeFullObject != null )
				{
				  this.TypeFullObject = businessObject.TypeFullObject;
 				} 
				 // A null ModuleKey becomes "" instead of being skipped, so this property is
				 // always overwritten. Example: "\tcore " becomes "core".
				 this.ModuleKey = businessObject.ModuleKey != null ? businessObject.ModuleKey.Trim().Replace("\t", string.Empty) : ""; 
 				if (businessObject.ExtensibleInfo != null )
				{
				  this.ExtensibleInfo = businessObject.ExtensibleInfo;
 				} 
				 if (businessObject.ModuleNamespace != null )
				{
				  this.ModuleNamespace = businessObject.ModuleNamespace;
 				} 
				 // GuidModule is assigned without a null check, so a null key on the business
				 // object clears Id.
				 this.GuidModule = businessObject.GuidModule; 
				 if (businessObject.IsAllowed != null )
				{
				  this.IsAllowed = businessObject.IsAllowed.Value;
 				} 
 				if (businessObject.Name_EN != null )
				{
				  this.Name_EN = businessObject.Name_EN;
 				} 
 				if (businessObject.Name_ES != null )
				{
				  this.Name_ES = businessObject.Name_ES;
 				} 
 				if (businessObject.DescriptionShort != null )
				{
				  this.DescriptionShort = businessObject.DescriptionShort;
 				} 
 				if (businessObject.DescriptionShort_ES != null )
				{
				  this.DescriptionShort_ES = businessObject.DescriptionShort_ES;
 				} 
 				if (businessObject.DescriptionShort_EN != null )
				{
				  this.DescriptionShort_EN = businessObject.DescriptionShort_EN;
 				} 
 				if (businessObject.DomainApp != null )
				{
				  this.DomainApp = businessObject.DomainApp;
 				} 
				 if (businessObject.GuidAdminRole != null )
				{
				  this.GuidAdminRole = businessObject.GuidAdminRole.Value;
 				} 
 				if (businessObject.Slogan != null )
				{
				  this.Slogan = businessObject.Slogan;
 				} 
				 if (businessObject.AllowAutoService != null )
				{
				  this.AllowAutoService = businessObject.AllowAutoService.Value;
 				} 
 				if (businessObject.ListIDNewsletter != null )
				{
				  this.ListIDNewsletter = businessObject.ListIDNewsletter;
 				} 
 				if (businessObject.Langs != null )
				{
				  this.Langs = businessObject.Langs;
 				} 
				 // WithPublicPage is always overwritten, because the model's bool cannot hold
				 // null.
				 this.WithPublicPage = businessObject.WithPublicPage; 
				 if (businessObject.GuidAppTemplate != null )
				{
				  this.GuidAppTemplate = businessObject.GuidAppTemplate.Value;
 				} 
				 if (businessObject.Bytes != null )
				{
				  this.Bytes = businessObject.Bytes.Value;
 				} 
				 // Dates are copied as stored. Their Text views format them only when read.
				 if (businessObject.CreatedDate != null )
				{if (businessObject.CreatedDate != null )
				{
				  this.CreatedDate = businessObject.CreatedDate.Value;
 				}} 
				 if (businessObject.UpdatedDate != null )
				{if (businessObject.UpdatedDate != null )
				{
				  this.UpdatedDate = businessObject.UpdatedDate.Value;
 				}} 
				 if (businessObject.IsTest != null )
				{
				  this.IsTest = businessObject.IsTest.Value;
 				} 
 				// These strings are copied untrimmed, so leading or trailing spaces survive here
 				// and are only removed by a later GetBusinessObject.
 				if (businessObject.FaceBookAppId != null )
				{
				  this.FaceBookAppId = businessObject.FaceBookAppId;
 				} 
 				if (businessObject.FacebookAppSecret != null )
				{
				  this.FacebookAppSecret = businessObject.FacebookAppSecret;
 				} 
 				if (businessObject.MicrosoftClientId != null )
				{
				  this.MicrosoftClientId = businessObject.MicrosoftClientId;
 				} 
 				if (businessObject.MicrosoftClientSecret != null )
				{
				  this.MicrosoftClientSecret = businessObject.MicrosoftClientSecret;
 				} 
 				if (businessObject.GoogleClientId != null )
				{
				  this.GoogleClientId = businessObject.GoogleClientId;
 				} 
 				if (businessObject.GoogleClientSecret != null )
				{
				  this.GoogleClientSecret = businessObject.GoogleClientSecret;
 				} 
				 if (businessObject.GuidAutoServiceRole != null )
				{
				  this.GuidAutoServiceRole = businessObject.GuidAutoServiceRole.Value;
 				} 
				 if (businessObject.UsePersonalCompDefault != null )
				{
				  this.UsePersonalCompDefault = businessObject.UsePersonalCompDefault.Value;
 				} 
 				if (businessObject.CustomDomain != null )
				{
				  this.CustomDomain = businessObject.CustomDomain;
 				} 
				 if (businessObject.DisableCustDomainCompany != null )
				{
				  this.DisableCustDomainCompany = businessObject.DisableCustDomainCompany.Value;
 				} 
 				if (businessObject.HomeAppPath != null )
				{
				  this.HomeAppPath = businessObject.HomeAppPath;
 				} 
 				if (businessObject.HomePublicPath != null )
				{
				  this.HomePublicPath = businessObject.HomePublicPath;
 				} 
 				if (businessObject.HomeDefaultPath != null )
				{
				  this.HomeDefaultPath = businessObject.HomeDefaultPath;
 				} 
				 if (businessObject.GuidCompUISetting != null )
				{
				  this.GuidCompUISetting = businessObject.GuidCompUISetting.Value;
 				} 
 				if (businessObject.RecaptchaPublicKey != null )
				{
				  this.RecaptchaPublicKey = businessObject.RecaptchaPublicKey;
 				} 
 				if (businessObject.RecaptchaPrivateKey != null )
				{
				  this.RecaptchaPrivateKey = businessObject.RecaptchaPrivateKey;
 				} 
				 if (businessObject.DisableThirdPartyProviders != null )
				{
				  this.DisableThirdPartyProviders = businessObject.DisableThirdPartyProviders.Value;
 				} 
				 if (businessObject.HidePlatformBrand != null )
				{
				  this.HidePlatformBrand = businessObject.HidePlatformBrand.Value;
 				} 
				 if (businessObject.PreventDomainByCompany != null )
				{
				  this.PreventDomainByCompany = businessObject.PreventDomainByCompany.Value;
 				} 
				 if (businessObject.UseOwnUserRepo != null )
				{
				  this.UseOwnUserRepo = businessObject.UseOwnUserRepo.Value;
 				} 
				 if (businessObject.GuidDefaultCompany != null )
				{
				  this.GuidDefaultCompany = businessObject.GuidDefaultCompany.Value;
 				} 
				 if (businessObject.ComputedNumObjects != null )
				{
				  this.ComputedNumObjects = businessObject.ComputedNumObjects.Value;
 				} 
 				if (businessObject.CompanyDefaultId != null )
				{
				  this.CompanyDefaultId = businessObject.CompanyDefaultId;
 				} 

				 // When the related template is loaded, its key and title fill the Fk pair. When
				 // it is null, the Fk fields keep whatever they held before.
				 if(businessObject.secAppTemplate != null)
				 {
 				 // The label falls back to an empty string when Title is null, so a loaded
 				 // relation always gives a non-null label.
 				 this.FksecAppTemplateText = businessObject.secAppTemplate.Title != null ? businessObject.secAppTemplate.Title.ToString() : ""; 
				 this.FksecAppTemplate = businessObject.secAppTemplate.GuidAppTemplate;
				 } 

				 // The UI-setting relation fills its key and label the same way, using Title for
				 // the label.
				 if(businessObject.secCompUISetting != null)
				 {
 				 this.FksecCompUISettingText = businessObject.secCompUISetting.Title != null ? businessObject.secCompUISetting.Title.ToString() : ""; 
				 this.FksecCompUISetting = businessObject.secCompUISetting.GuidCompUISetting;
				 } 

				 // Role relations take their label from RoleName instead of Title.
				 if(businessObject.secRole != null)
				 {
 				 this.FksecRoleText = businessObject.secRole.RoleName != null ? businessObject.secRole.RoleName.ToString() : ""; 
				 this.FksecRole = businessObject.secRole.GuidRole;
				 } 

				 // The auto-service default role is a second secRole, so it is labelled by
				 // RoleName and keyed by GuidRole, separately from the admin role above.
				 if(businessObject.secAutoserviceDefaultRole != null)
				 {
 				 this.FksecAutoserviceDefaultRoleText = businessObject.secAutoserviceDefaultRole.RoleName != null ? businessObject.secAutoserviceDefaultRole.RoleName.ToString() : ""; 
				 this.FksecAutoserviceDefaultRole = businessObject.secAutoserviceDefaultRole.GuidRole;
				 } 
          }


    }
}
