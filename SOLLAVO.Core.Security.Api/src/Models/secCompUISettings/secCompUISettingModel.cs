/*
 * Carries one secCompUISetting record between the API layer and the business object. The record is
 * mostly free text values, plus a few keys, flags, a number and audit dates. Bind(businessObject)
 * fills the model from a loaded record and keeps that record on the base model. GetBusinessObject
 * goes the other way: it builds a fresh record, trims the text values, and attaches key-only
 * company and module references. Bind(model) copies the plain values from another model instance.
 * The *Text properties let nullable numbers, flags and dates travel as strings, and the Fk*
 * properties pair each related key with a display name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secCompUISettings
{
    /// <summary>
    /// Every value property is nullable or a reference type, and both conversions to and from the
    /// business object copy a value only when it is set, so an unset property leaves the target's
    /// earlier or default value in place.
    /// </summary>
    public class secCompUISettingModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        
        #region Constructors
        
        /// <summary>
        /// Raw text overrides for BytesText, IsDeletedText and UserProfileInSideMenuText. While one
        /// holds a non-empty string, its getter returns that string instead of formatting the typed
        /// value. Writing the text never parses it into Bytes, IsDeleted or UserProfileInSideMenu,
        /// which are the values GetBusinessObject reads.
        /// </summary>
        public string _BytesText = null;
        public string _IsDeletedText = null;
        public string _UserProfileInSideMenuText = null;
        
        /// <summary>
        /// Resolves to the business-object overload of Bind, so the new model also records
        /// resultObj on the base model; a null resultObj throws NullReferenceException as soon as
        /// its key is read.
        /// </summary>
        public secCompUISettingModel( SOLLAVO.Core.Security.BusinessObjects.secCompUISetting resultObj )
        {
            Bind( resultObj );
        }

        /// <summary>
        /// Leaves every property null, so GetBusinessObject on a fresh instance yields a record
        /// with no key and no company or module reference.
        /// </summary>
        public secCompUISettingModel()
        {
        }
        #endregion
        /// <summary>
        /// Exposes GuidCompUISetting as text. A null key reads as an empty string, because ToString
        /// on an empty Nullable&lt;Guid&gt; returns "". Null or empty input clears the key, and
        /// malformed input makes Guid.Parse throw FormatException.
        /// </summary>
        public override string Id 
        { 
            get 
            { 
                return GuidCompUISetting.ToString(); 
            } 
            set 
            { 
                GuidCompUISetting = string.IsNullOrEmpty(value) ? null : Guid.Parse( value ); 
            } 
        }

        /// <summary>
        /// The null check covers models that were never bound, since Bind(businessObject) already
        /// turns a null title into "".
        /// </summary>
        public override string ToString ()
        {
            if ( Title != null ) 
                return Title.ToString();
            else 
                return "";
        }

        #region Properties

        /// <summary>
        /// Primary key of the record; Id reads and writes it as text.
        /// </summary>
        [SystemProperty]
        public Guid? GuidCompUISetting { get; set; }        
        
        /// <summary>
        /// Plain company key; GetBusinessObject also copies it into FksecCompany when that is
        /// unset.
        /// </summary>
        public Guid? GuidCompany { get; set; }        
        
        public string PrimaryButtonsBG { get; set; }        
        
        public string PrimaryButtonsTextColor { get; set; }        
        
        public string TopMenuBG { get; set; }        
        
        public string TopCompanyLogoBG { get; set; }        
        
        public string AppMenuBG { get; set; }        
        
        public string BGColor { get; set; }        
        
        public string FormBG { get; set; }        
        
        public string InputFocusedBG { get; set; }        
        
        /// <summary>
        /// The only [Required] property. RequiredAttribute by default also rejects empty or
        /// whitespace-only strings, so a model bound from a record with a null title holds "" and
        /// fails validation until a title is set.
        /// </summary>
        [Required]
        public string Title { get; set; }        
        
        public Guid? CreatedBy { get; set; }        
        
        public Guid? UpdatedBy { get; set; }        
        
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// Reads the date through ToShortDateString, which uses the current culture and drops the
        /// time of day, so a value that round-trips through this text comes back at midnight.
        /// Writing null or empty leaves CreatedDate unchanged rather than clearing it, and text
        /// Convert.ToDateTime cannot parse throws FormatException.
        /// </summary>
        public string CreatedDateText 
        { 
            get 
            {
                if ( CreatedDate.HasValue ) 
                    return CreatedDate.Value.ToShortDateString(); 
                else 
                    return string.Empty;
            } 
            set 
            {
                if ( !string.IsNullOrEmpty( value ) )
                    CreatedDate = Convert.ToDateTime( value ); 
            } 
        }

        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// Uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) instead of the short date, so the
        /// time survives to the second while fractional seconds are lost. The setter follows the
        /// same empty-input and parse rules as CreatedDateText.
        /// </summary>
        public string UpdatedDateText 
        { 
            get 
            {
                if ( UpdatedDate.HasValue ) 
                    return UpdatedDate.Value.ToString("s"); 
                else 
                    return string.Empty;
            } 
            set 
            {
                if ( !string.IsNullOrEmpty( value ) )
                    UpdatedDate = Convert.ToDateTime( value ); 
            } 
        }

        
        public string TextLinkColor { get; set; }        
        
        public string ListHeaderTextColor { get; set; }        
        
        public string ListHeaderBG { get; set; }        
        
        public int? Bytes { get; set; }        
        /// <summary>
        /// Example: with Bytes = 2048 and no override, the getter returns "2048". After BytesText =
        /// "abc" it returns "abc" while Bytes stays 2048. Setting "" or null drops the override,
        /// and the getter formats Bytes again.
        /// </summary>
        public string BytesText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _BytesText ) )
                {
                    if ( Bytes.HasValue ) 
                        return Bytes.ToString(); 
                    else 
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

        public bool? IsDeleted { get; set; }        
        /// <summary>
        /// Without an override the flag is formatted as bool.ToString does, giving "True" or
        /// "False", and a null flag gives "". Like BytesText, writing this text has no effect on
        /// IsDeleted.
        /// </summary>
        public string IsDeletedText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _IsDeletedText ) )
                {
                    if ( IsDeleted.HasValue ) 
                        return IsDeleted.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _IsDeletedText;
                }
            } 
            set 
            {
                _IsDeletedText = value;
            } 
        }

        
        public string WarningColorLiteBG { get; set; }        
        
        public string ErrorColorLiteBG { get; set; }        
        
        public string SuccessColorLiteBG { get; set; }        
        
        public string CssCode { get; set; }        
        
        public string BodyClasses { get; set; }        
        
        public string TextTitle1Color { get; set; }        
        
        public string TextTitle2Color { get; set; }        
        
        public string ListItemOverBG { get; set; }        
        
        public bool? UserProfileInSideMenu { get; set; }        
        /// <summary>
        /// Same override pattern as IsDeletedText, applied to UserProfileInSideMenu.
        /// </summary>
        public string UserProfileInSideMenuText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _UserProfileInSideMenuText ) )
                {
                    if ( UserProfileInSideMenu.HasValue ) 
                        return UserProfileInSideMenu.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _UserProfileInSideMenuText;
                }
            } 
            set 
            {
                _UserProfileInSideMenuText = value;
            } 
        }

        
        public string IconsDefaultColor { get; set; }        
        
        public string ControlFillColorDefault { get; set; }        
        
        public Guid? GuidModule { get; set; }        
        #endregion

        #region Foreign Properties
        
        /// <summary>
        /// Key and display text of the related company. Bind(businessObject) fills both from the
        /// loaded secCompany, while GetBusinessObject reads only the key and ignores the text.
        /// </summary>
        public Guid? FksecCompany {get; set;}
        public string FksecCompanyText {get; set;}
        
        /// <summary>
        /// Same pairing for the related module, with the module's Name as the text.
        /// </summary>
        public Guid? FksecModule {get; set;}
        public string FksecModuleText {get; set;}
        
        #endregion

        #region BindEntity

        /// <summary>
        /// Copies each value property from model, nulls included, so this instance ends up with
        /// exactly model's values. The text overrides, the Fk* properties and the base business
        /// object reference are not copied.
        /// </summary>
        public void Bind(secCompUISettingModel model)
        {
            this.GuidCompUISetting = model.GuidCompUISetting;
            this.GuidCompany = model.GuidCompany;
            this.PrimaryButtonsBG = model.PrimaryButtonsBG;
            this.PrimaryButtonsTextColor = model.PrimaryButtonsTextColor;
            this.TopMenuBG = model.TopMenuBG;
            this.TopCompanyLogoBG = model.TopCompanyLogoBG;
            this.AppMenuBG = model.AppMenuBG;
            this.BGColor = model.BGColor;
            this.FormBG = model.FormBG;
            this.InputFocusedBG = model.InputFocusedBG;
            this.Title = model.Title;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.TextLinkColor = model.TextLinkColor;
            this.ListHeaderTextColor = model.ListHeaderTextColor;
            this.ListHeaderBG = model.ListHeaderBG;
            this.Bytes = model.Bytes;
            this.IsDeleted = model.IsDeleted;
            this.WarningColorLiteBG = model.WarningColorLiteBG;
            this.ErrorColorLiteBG = model.ErrorColorLiteBG;
            this.SuccessColorLiteBG = model.SuccessColorLiteBG;
            this.CssCode = model.CssCode;
            this.BodyClasses = model.BodyClasses;
            this.TextTitle1Color = model.TextTitle1Color;
            this.TextTitle2Color = model.TextTitle2Color;
            this.ListItemOverBG = model.ListItemOverBG;
            this.UserProfileInSideMenu = model.UserProfileInSideMenu;
            this.IconsDefaultColor = model.IconsDefaultColor;
            this.ControlFillColorDefault = model.ControlFillColorDefault;
            this.GuidModule = model.GuidModule;
        }
        
        /// <summary>
        /// Builds a new business object rather than updating the one kept by Bind, and copies only
        /// values that are set, so unset properties stay at whatever the new business object starts
        /// with.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secCompUISetting GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secCompUISetting result = new SOLLAVO.Core.Security.BusinessObjects.secCompUISetting();
            if ( GuidCompUISetting.HasValue )
                result.GuidCompUISetting = GuidCompUISetting.Value;
            if ( GuidCompany.HasValue )
                result.GuidCompany = GuidCompany.Value;
            // Each text value is trimmed at both ends and then has every tab removed, inner ones
            // included. For example, a space, "a", a tab, "b" and a space becomes "ab". An empty
            // string is still copied, unlike null.
            if ( PrimaryButtonsBG != null )
                result.PrimaryButtonsBG = PrimaryButtonsBG.Trim().Replace("\t",string.Empty);
            if ( PrimaryButtonsTextColor != null )
                result.PrimaryButtonsTextColor = PrimaryButtonsTextColor.Trim().Replace("\t",string.Empty);
            if ( TopMenuBG != null )
                result.TopMenuBG = TopMenuBG.Trim().Replace("\t",string.Empty);
            if ( TopCompanyLogoBG != null )
                result.TopCompanyLogoBG = TopCompanyLogoBG.Trim().Replace("\t",string.Empty);
            if ( AppMenuBG != null )
                result.AppMenuBG = AppMenuBG.Trim().Replace("\t",string.Empty);
            if ( BGColor != null )
                result.BGColor = BGColor.Trim().Replace("\t",string.Empty);
            if ( FormBG != null )
                result.FormBG = FormBG.Trim().Replace("\t",string.Empty);
            if ( InputFocusedBG != null )
                result.InputFocusedBG = InputFocusedBG.Trim().Replace("\t",string.Empty);
            if ( Title != null )
                result.Title = Title.Trim().Replace("\t",string.Empty);
            if ( CreatedBy.HasValue )
                result.CreatedBy = CreatedBy.Value;
            if ( UpdatedBy.HasValue )
                result.UpdatedBy = UpdatedBy.Value;
            // The dates are passed on with their time of day, whatever CreatedDateText or
            // UpdatedDateText last parsed into them.
            if ( CreatedDate.HasValue )
                if( CreatedDate.HasValue ) 
                    result.CreatedDate = CreatedDate.Value; 
            if ( UpdatedDate.HasValue )
                if( UpdatedDate.HasValue ) 
                    result.UpdatedDate = UpdatedDate.Value; 
            if ( TextLinkColor != null )
                result.TextLinkColor = TextLinkColor.Trim().Replace("\t",string.Empty);
            if ( ListHeaderTextColor != null )
                result.ListHeaderTextColor = ListHeaderTextColor.Trim().Replace("\t",string.Empty);
            if ( ListHeaderBG != null )
                result.ListHeaderBG = ListHeaderBG.Trim().Replace("\t",string.Empty);
            // Bytes, IsDeleted and UserProfileInSideMenu come from the typed properties only; text
            // held in the *Text overrides never reaches the business object.
            if ( Bytes.HasValue )
                result.Bytes = Bytes.Value;
            if ( IsDeleted.HasValue )
                result.IsDeleted = IsDeleted.Value;
            if ( WarningColorLiteBG != null )
                result.WarningColorLiteBG = WarningColorLiteBG.Trim().Replace("\t",string.Empty);
            if ( ErrorColorLiteBG != null )
                result.ErrorColorLiteBG = ErrorColorLiteBG.Trim().Replace("\t",string.Empty);
            if ( SuccessColorLiteBG != null )
                result.SuccessColorLiteBG = SuccessColorLiteBG.Trim().Replace("\t",string.Empty);
            // CssCode is normalized like the short values, so tabs inside the code are removed as
            // well, while line breaks between its first and last characters are kept.
            if ( CssCode != null )
                result.CssCode = CssCode.Trim().Replace("\t",string.Empty);
            if ( BodyClasses != null )
                result.BodyClasses = BodyClasses.Trim().Replace("\t",string.Empty);
            if ( TextTitle1Color != null )
                result.TextTitle1Color = TextTitle1Color.Trim().Replace("\t",string.Empty);
            if ( TextTitle2Color != null )
                result.TextTitle2Color = TextTitle2Color.Trim().Replace("\t",string.Empty);
            if ( ListItemOverBG != null )
                result.ListItemOverBG = ListItemOverBG.Trim().Replace("\t",string.Empty);
            if ( UserProfileInSideMenu.HasValue )
                result.UserProfileInSideMenu = UserProfileInSideMenu.Value;
            if ( IconsDefaultColor != null )
                result.IconsDefaultColor = IconsDefaultColor.Trim().Replace("\t",string.Empty);
            if ( ControlFillColorDefault != null )
                result.ControlFillColorDefault = ControlFillColorDefault.Trim().Replace("\t",string.Empty);
            if ( GuidModule.HasValue )
                result.GuidModule = GuidModule.Value;
            // When only GuidCompany is set, it is copied into FksecCompany, which changes this
            // model as a side effect. When both are set, FksecCompany wins for the reference:
            // GuidCompany A with FksecCompany B yields result.GuidCompany A but
            // result.secCompany.GuidCompany B. The reference is a new secCompany holding only that
            // key.
            if ( FksecCompany.HasValue || GuidCompany.HasValue )
            {
                if ( GuidCompany.HasValue && !FksecCompany.HasValue )
                    FksecCompany = GuidCompany; 
                result.secCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany(){GuidCompany = FksecCompany.Value};
            }
            // Same rule for the module: FksecModule, or GuidModule when FksecModule is unset,
            // becomes the key of a new secModule holding only that key.
            if ( FksecModule.HasValue || GuidModule.HasValue )
            {
                if ( GuidModule.HasValue && !FksecModule.HasValue )
                    FksecModule = GuidModule; 
                result.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule(){GuidModule = FksecModule.Value};
            }
            return result;
            
        }
        
        
        /// <summary>
        /// Copies only the values the record has, so properties already set on this model survive
        /// where the record holds null. This differs from Bind(model), which overwrites with nulls.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secCompUISetting businessObject)
        {
            // Keeps the source record on the base model; GetBusinessObject does not read it and
            // builds a new object instead.
            base.BusinessObjectObject = businessObject;
            // This is copied directly with no HasValue check, so a record without a key cannot be
            // bound.
            this.GuidCompUISetting = businessObject.GuidCompUISetting;
            if ( businessObject.GuidCompany.HasValue )
                this.GuidCompany = businessObject.GuidCompany.Value;
            // Text values are copied as stored, without the trimming and tab removal that
            // GetBusinessObject applies on the way out.
            if ( businessObject.PrimaryButtonsBG != null )
                this.PrimaryButtonsBG = businessObject.PrimaryButtonsBG;
            if ( businessObject.PrimaryButtonsTextColor != null )
                this.PrimaryButtonsTextColor = businessObject.PrimaryButtonsTextColor;
            if ( businessObject.TopMenuBG != null )
                this.TopMenuBG = businessObject.TopMenuBG;
            if ( businessObject.TopCompanyLogoBG != null )
                this.TopCompanyLogoBG = businessObject.TopCompanyLogoBG;
            if ( businessObject.AppMenuBG != null )
                this.AppMenuBG = businessObject.AppMenuBG;
            if ( businessObject.BGColor != null )
                this.BGColor = businessObject.BGColor;
            if ( businessObject.FormBG != null )
                this.FormBG = businessObject.FormBG;
            if ( businessObject.InputFocusedBG != null )
                this.InputFocusedBG = businessObject.InputFocusedBG;
            // Title alone is normalized on the way in, with the same trim and tab removal as
            // GetBusinessObject, and a null title is stored as "" rather than null.
            this.Title = businessObject.Title != null ? businessObject.Title.Trim().Replace("\t",string.Empty) : "";
            if ( businessObject.CreatedBy.HasValue )
                this.CreatedBy = businessObject.CreatedBy.Value;
            if ( businessObject.UpdatedBy.HasValue )
                this.UpdatedBy = businessObject.UpdatedBy.Value;
            if ( businessObject.CreatedDate.HasValue )            
                this.CreatedDate = businessObject.CreatedDate.Value;
            if ( businessObject.UpdatedDate.HasValue )            
                this.UpdatedDate = businessObject.UpdatedDate.Value;
            if ( businessObject.TextLinkColor != null )
                this.TextLinkColor = businessObject.TextLinkColor;
            if ( businessObject.ListHeaderTextColor != null )
                this.ListHeaderTextColor = businessObject.ListHeaderTextColor;
            if ( businessObject.ListHeaderBG != null )
                this.ListHeaderBG = businessObject.ListHeaderBG;
            if ( businessObject.Bytes.HasValue )
                this.Bytes = businessObject.Bytes.Value;
            if ( businessObject.IsDeleted.HasValue )
                this.IsDeleted = businessObject.IsDeleted.Value;
            if ( businessObject.WarningColorLiteBG != null )
                this.WarningColorLiteBG = businessObject.WarningColorLiteBG;
            if ( businessObject.ErrorColorLiteBG != null )
                this.ErrorColorLiteBG = businessObject.ErrorColorLiteBG;
            if ( businessObject.SuccessColorLiteBG != null )
                this.SuccessColorLiteBG = businessObject.SuccessColorLiteBG;
            if ( businessObject.CssCode != null )
                this.CssCode = businessObject.CssCode;
            if ( businessObject.BodyClasses != null )
                this.BodyClasses = businessObject.BodyClasses;
            if ( businessObject.TextTitle1Color != null )
                this.TextTitle1Color = businessObject.TextTitle1Color;
            if ( businessObject.TextTitle2Color != null )
                this.TextTitle2Color = businessObject.TextTitle2Color;
            if ( businessObject.ListItemOverBG != null )
                this.ListItemOverBG = businessObject.ListItemOverBG;
            if ( businessObject.UserProfileInSideMenu.HasValue )
                this.UserProfileInSideMenu = businessObject.UserProfileInSideMenu.Value;
            if ( businessObject.IconsDefaultColor != null )
                this.IconsDefaultColor = businessObject.IconsDefaultColor;
            if ( businessObject.ControlFillColorDefault != null )
                this.ControlFillColorDefault = businessObject.ControlFillColorDefault;
            if ( businessObject.GuidModule.HasValue )
                this.GuidModule = businessObject.GuidModule.Value;
            // The display text comes from the company's Name, or "" when that is null. When
            // secCompany is null, both Fk values keep what they held before, and GuidCompany alone
            // carries the key.
            if ( businessObject.secCompany != null )
            {
                this.FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                this.FksecCompany = businessObject.secCompany.GuidCompany;
            }
            // Same handling for the module: its Name becomes the text and its GuidModule the key,
            // and both stay unchanged when secModule is null.
            if ( businessObject.secModule != null )
            {
                this.FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                this.FksecModule = businessObject.secModule.GuidModule;
            }
        }
        #endregion
    }
}
