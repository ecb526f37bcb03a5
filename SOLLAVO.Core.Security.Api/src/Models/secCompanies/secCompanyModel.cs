/*
 * Converts company data between the security business object and a flat model that holds typed
 * values next to text forms for display. Bind(secCompany) fills the model from a loaded business
 * object and flattens each related object into an Fk key plus an Fk...Text label.
 * GetBusinessObject goes the other way: it trims strings and rebuilds related objects as stubs
 * that carry a key. Bind(secCompanyModel) copies typed values from one model to another. The
 * ...Text properties backed by the underscore fields return a stored override when one is set and
 * otherwise render the typed value, so writing them never changes the typed value.
 */
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secCompanies
{
    /// <summary>
    /// Holds the company's own columns and, through the Fk pairs, a key and a display label for
    /// each related record. Bind(secCompany) fills those pairs, and GetBusinessObject reads them
    /// and may also write fallback keys back into them.
    /// </summary>
    public class secCompanyModel : ModelBase, IMyModel
    {

        #region Text properties
        /// <summary>
        /// These are optional text overrides for the matching ...Text properties. While an override
        /// is null or empty, its property renders the typed value instead. Neither Bind overload
        /// copies these fields and GetBusinessObject never reads them, so they only change what the
        /// text properties return.
        /// </summary>
        public string _IsDeletedText = null;
        public string _CanChildMoreChildrenText = null;
        public string _CanChildsAdminRolesText = null;
        public string _BytesText = null;
        public string _HidePlatformBrandText = null;
        public string _NumModulesText = null;
        public string _ChildrenComputedText = null;
        public string _NumUserRolesComputedText = null;
        public string _ContainModulesText = null;
        public string _UsedSpacePercentText = null;
        public string _QtyUsersText = null;
        public string _ExistImageText = null;
        #endregion

        /// <summary>
        /// Builds a model straight from a loaded business object by calling Bind(secCompany). The
        /// argument must not be null, because Bind dereferences it at once.
        /// </summary>
        public secCompanyModel(SOLLAVO.Core.Security.BusinessObjects.secCompany resultObj)
        {
            this.Bind(resultObj);
        }

        /// <summary>
        /// Leaves every property at its default: nullable values stay null, ExistImage stays false
        /// and the overrides stay null.
        /// </summary>
        public secCompanyModel() { }

        /// <summary>
        /// Id of model. Do not change the visibility of this property, 
        /// because it is used by generalized methods to process model propertiers.
        /// </summary>
        public override string Id
        {
            get
            {
                // When GuidCompany is null, Nullable ToString yields an empty string, so the Id is
                // empty rather than null; otherwise it is the GUID in its default hyphenated form.
                return this.GuidCompany.ToString();
            }
            set
            {
                // Null or empty text clears GuidCompany; Guid.Parse throws on malformed text.
                this.GuidCompany = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        /// <summary>
        /// Returns the company name, or an empty string when Name is null, so display code never
        /// receives null.
        /// </summary>
        public override string ToString() => this.Name != null ? this.Name.ToString() : "";

        /// <summary>
        /// GetBusinessObject passes this value into the business object unchanged. Neither Bind
        /// overload sets it, so it holds only what a caller assigned.
        /// </summary>
        public string files_secFile { get; set; }

        #region Model Properties
        /// <summary>
        /// DataAnnotations validation rejects a null or empty Name. Bind(secCompany) turns a null
        /// source name into an empty string, which would fail this rule.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string Name { get; set; }
        /// <summary>
        /// This is the stored type key. GetBusinessObject also uses it as the fallback for
        /// FksecCompanyType when it builds the company type stub.
        /// </summary>
        public Guid? GuidCompanyType { get; set; }
        [SystemProperty]
        public Guid? GuidCompany { get; set; }
        /// <summary>
        /// This is the parent key as stored on the company. GetBusinessObject also uses it as the
        /// fallback for FkParent when it builds the Parent stub.
        /// </summary>
        public Guid? CompanyParentGuid { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public string UpdatedDateText
        {
            get
            {
                // Renders with the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, so the setter's
                // Convert.ToDateTime can read the text back in any culture.
                if (this.UpdatedDate.HasValue)
                    return this.UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                // Null or empty text leaves UpdatedDate as it was instead of clearing it. Other
                // text is parsed with the current culture, and malformed text throws.
                if (!String.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }
        public DateTime? CreatedDate { get; set; }
        public string CreatedDateText
        {
            get
            {
                // Uses the current culture's short date pattern and drops the time of day, so
                // writing this text back through the setter sets CreatedDate to midnight.
                if (this.CreatedDate.HasValue)
                    return this.CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // As with UpdatedDateText, empty text keeps the current date and unparseable text
                // throws.
                if (!String.IsNullOrEmpty(value))
                    this.CreatedDate = Convert.ToDateTime(value);
            }
        }
        public Guid? UpdatedBy { get; set; }
        public Guid? CreatedBy { get; set; }
        public bool? IsDeleted { get; set; }
        public string IsDeletedText
        {
            get
            {
                // An override set through the setter takes precedence. Only when the override is
                // null or empty is the flag rendered, giving True, False, or an empty string when
                // IsDeleted is null.
                if (string.IsNullOrEmpty(this._IsDeletedText))
                {
                    if ((this.IsDeleted.HasValue))
                        return this.IsDeleted.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._IsDeletedText;
                }
            }
            set
            {
                // Stores the override only and leaves IsDeleted unchanged. Assigning null or empty
                // text brings back the computed rendering.
                this._IsDeletedText = value;
            }
        }
        /// <summary>
        /// This is the logo file key. GetBusinessObject uses it as the fallback key for the secFile
        /// stub when FksecFile is not set.
        /// </summary>
        public Guid? GuidFileLogo { get; set; }
        public Guid? GuidCountry { get; set; }
        public Guid? GuidState { get; set; }
        public Guid? GuidCity { get; set; }
        /// <summary>
        /// This is the owner's user key. GetBusinessObject uses it as the fallback for FksecUser
        /// when it builds the secUser stub.
        /// </summary>
        public Guid? GuidUserOwner { get; set; }
        public string Description { get; set; }
        public bool? CanChildMoreChildren { get; set; }
        public string CanChildMoreChildrenText
        {
            get
            {
                // Follows the same override-first rule as IsDeletedText, so the text can say
                // something other than CanChildMoreChildren holds.
                if (string.IsNullOrEmpty(this._CanChildMoreChildrenText))
                {
                    if ((this.CanChildMoreChildren.HasValue))
                        return this.CanChildMoreChildren.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._CanChildMoreChildrenText;
                }
            }
            set
            {
                this._CanChildMoreChildrenText = value;
            }
        }
        public bool? CanChildsAdminRoles { get; set; }
        public string CanChildsAdminRolesText
        {
            get
            {
                if (string.IsNullOrEmpty(this._CanChildsAdminRolesText))
                {
                    if ((this.CanChildsAdminRoles.HasValue))
                        return this.CanChildsAdminRoles.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._CanChildsAdminRolesText;
                }
            }
            set
            {
                this._CanChildsAdminRolesText = value;
            }
        }
        public Guid? IntegrationID { get; set; }
        public string TimeZoneNameID { get; set; }
        public string ColorPrimary { get; set; }
        public string ColorBGApp { get; set; }
        public string ColorBGForm { get; set; }
        public int? Bytes { get; set; }
        public string BytesText
        {
            get
            {
                // Without an override, the number is rendered with int ToString, so 2048 becomes
                // the text 2048 with no group separators.
                if (string.IsNullOrEmpty(this._BytesText))
                {
                    if ((this.Bytes.HasValue))
                        return this.Bytes.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._BytesText;
                }
            }
            set
            {
                this._BytesText = value;
            }
        }
        public bool? HidePlatformBrand { get; set; }
        public string HidePlatformBrandText
        {
            get
            {
                if (string.IsNullOrEmpty(this._HidePlatformBrandText))
                {
                    if ((this.HidePlatformBrand.HasValue))
                        return this.HidePlatformBrand.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._HidePlatformBrandText;
                }
            }
            set
            {
                this._HidePlatformBrandText = value;
            }
        }
        public string CustomDomain { get; set; }
        public string CustomEmailSender { get; set; }
        public string NameKey { get; set; }
        /// <summary>
        /// This is the stored UI settings key, and the fallback for FksecCompUISetting when
        /// GetBusinessObject builds the settings stub.
        /// </summary>
        public Guid? GuidCompUISetting { get; set; }
        /// <summary>
        /// This is the parent key as chosen through the related-record field. Bind(secCompany)
        /// fills it from Parent.GuidCompany, and GetBusinessObject prefers it over
        /// CompanyParentGuid.
        /// </summary>
        public Guid? FkParent { get; set; }
        /// <summary>
        /// Display label of the parent, taken from Parent.Name in Bind(secCompany);
        /// GetBusinessObject never reads it.
        /// </summary>
        public string FkParentText { get; set; }
        public Guid? FksecCompanyType { get; set; }
        public string FksecCompanyTypeText { get; set; }
        /// <summary>
        /// File key from the related secFile. When both are set, it takes precedence over
        /// GuidFileLogo in GetBusinessObject.
        /// </summary>
        public Guid? FksecFile { get; set; }
        public string FksecFileText { get; set; }
        public Guid? FksecUser { get; set; }
        /// <summary>
        /// Bind(secCompany) fills this with the owner's UserName. GetBusinessObject reads it into
        /// the secUser stub's Email and keeps only the segment after the first | when the text
        /// contains one.
        /// </summary>
        public string FksecUserText { get; set; }
        public Guid? FksecCompUISetting { get; set; }
        public string FksecCompUISettingText { get; set; }
        public int? NumModules { get; set; }
        public string NumModulesText
        {
            get
            {
                if (string.IsNullOrEmpty(this._NumModulesText))
                {
                    if ((this.NumModules.HasValue))
                        return this.NumModules.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._NumModulesText;
                }
            }
            set
            {
                this._NumModulesText = value;
            }
        }
        public int? ChildrenComputed { get; set; }
        public string ChildrenComputedText
        {
            get
            {
                if (string.IsNullOrEmpty(this._ChildrenComputedText))
                {
                    if ((this.ChildrenComputed.HasValue))
                        return this.ChildrenComputed.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._ChildrenComputedText;
                }
            }
            set
            {
                this._ChildrenComputedText = value;
            }
        }
        public int? NumUserRolesComputed { get; set; }
        public string NumUserRolesComputedText
        {
            get
            {
                if (string.IsNullOrEmpty(this._NumUserRolesComputedText))
                {
                    if ((this.NumUserRolesComputed.HasValue))
                        return this.NumUserRolesComputed.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._NumUserRolesComputedText;
                }
            }
            set
            {
                this._NumUserRolesComputedText = value;
            }
        }
        public bool? ContainModules { get; set; }
        public string ContainModulesText
        {
            get
            {
                if (string.IsNullOrEmpty(this._ContainModulesText))
                {
                    if ((this.ContainModules.HasValue))
                        return this.ContainModules.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._ContainModulesText;
                }
            }
            set
            {
                this._ContainModulesText = value;
            }
        }
        public double? UsedSpaceComputed { get; set; }
        public string UsedSpaceText { get; set; }
        public int? UsedSpacePercent { get; set; }
        /// <summary>
        /// Without an override, the integer is rendered alone, so 45 becomes 45 and no percent sign
        /// is added.
        /// </summary>
        public string UsedSpacePercentText
        {
            get
            {
                if (string.IsNullOrEmpty(this._UsedSpacePercentText))
                {
                    if ((this.UsedSpacePercent.HasValue))
                        return this.UsedSpacePercent.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._UsedSpacePercentText;
                }
            }
            set
            {
                this._UsedSpacePercentText = value;
            }
        }
        /// <summary>
        /// This value is untyped and is passed through in both directions without conversion. Both
        /// directions hand over the same reference when it is non-null.
        /// </summary>
        public object AppNameKeys { get; set; }
        public int? QtyUsers { get; set; }
        public string QtyUsersText
        {
            get
            {
                if (string.IsNullOrEmpty(this._QtyUsersText))
                {
                    if ((this.QtyUsers.HasValue))
                        return this.QtyUsers.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return this._QtyUsersText;
                }
            }
            set
            {
                this._QtyUsersText = value;
            }
        }
        [System.ComponentModel.DataAnnotations.Required]
        public bool ExistImage { get; set; }
        public string ExistImageText
        {
            get
            {
                if (string.IsNullOrEmpty(this._ExistImageText))
                {
                    // ExistImage is not nullable, so without an override this always renders True
                    // or False and never an empty string.
                    return this.ExistImage.ToString();
                }
                else
                {
                    return this._ExistImageText;
                }
            }
            set
            {
                this._ExistImageText = value;
            }
        }
        /// <summary>
        /// This value is not nullable, so both conversions copy it every time, even when it was
        /// never set.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public Guid GuidSecFile { get; set; }
        #endregion

        #region Copy / Clone
        /// <summary>
        /// Copies another model's typed values onto this one and overwrites each, even when the
        /// source value is null. It leaves the text overrides, the Fk key and label pairs,
        /// files_secFile and BusinessObjectObject untouched, so these keep this model's own values.
        /// The date text properties follow the dates because they are computed from them. The
        /// source must not be null.
        /// </summary>
        public void Bind(secCompanyModel model)
        {
            this.Name = model.Name;
            this.GuidCompanyType = model.GuidCompanyType;
            this.GuidCompany = model.GuidCompany;
            this.CompanyParentGuid = model.CompanyParentGuid;
            this.UpdatedDate = model.UpdatedDate;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedBy = model.CreatedBy;
            this.IsDeleted = model.IsDeleted;
            this.GuidFileLogo = model.GuidFileLogo;
            this.GuidCountry = model.GuidCountry;
            this.GuidState = model.GuidState;
            this.GuidCity = model.GuidCity;
            this.GuidUserOwner = model.GuidUserOwner;
            this.Description = model.Description;
            this.CanChildMoreChildren = model.CanChildMoreChildren;
            this.CanChildsAdminRoles = model.CanChildsAdminRoles;
            this.IntegrationID = model.IntegrationID;
            this.TimeZoneNameID = model.TimeZoneNameID;
            this.ColorPrimary = model.ColorPrimary;
            this.ColorBGApp = model.ColorBGApp;
            this.ColorBGForm = model.ColorBGForm;
            this.Bytes = model.Bytes;
            this.HidePlatformBrand = model.HidePlatformBrand;
            this.CustomDomain = model.CustomDomain;
            this.CustomEmailSender = model.CustomEmailSender;
            this.NameKey = model.NameKey;
            this.GuidCompUISetting = model.GuidCompUISetting;
            this.NumModules = model.NumModules;
            this.ChildrenComputed = model.ChildrenComputed;
            this.NumUserRolesComputed = model.NumUserRolesComputed;
            this.ContainModules = model.ContainModules;
            this.UsedSpaceComputed = model.UsedSpaceComputed;
            this.UsedSpaceText = model.UsedSpaceText;
            this.UsedSpacePercent = model.UsedSpacePercent;
            this.AppNameKeys = model.AppNameKeys;
            this.QtyUsers = model.QtyUsers;
            this.ExistImage = model.ExistImage;
            this.GuidSecFile = model.GuidSecFile;
        }

        public SOLLAVO.Core.Security.BusinessObjects.secCompany GetBusinessObject()
        {
            // Starts from a new business object, so anything not assigned below keeps that type's
            // own default.
            var result = new SOLLAVO.Core.Security.BusinessObjects.secCompany()
            {
                files_secFile = this.files_secFile,
            };


            // Strings are trimmed and every inner tab is removed, so " North\tHub " becomes
            // "NorthHub". A null string leaves the target at its default.
            if (this.Name != null) result.Name = this.Name.Trim().Replace("\t", System.String.Empty);

            // A nullable value is copied only when it is set, so null here leaves the business
            // object's default in place rather than writing null.
            if (GuidCompanyType.HasValue) result.GuidCompanyType = GuidCompanyType.Value;

            if (GuidCompany.HasValue) result.GuidCompany = GuidCompany.Value;

            if (CompanyParentGuid.HasValue) result.CompanyParentGuid = CompanyParentGuid.Value;

            if (this.UpdatedDate.HasValue) if (UpdatedDate.HasValue) result.UpdatedDate = UpdatedDate.Value;

            if (this.CreatedDate.HasValue) if (CreatedDate.HasValue) result.CreatedDate = CreatedDate.Value;

            if (UpdatedBy.HasValue) result.UpdatedBy = UpdatedBy.Value;

            if (CreatedBy.HasValue) result.CreatedBy = CreatedBy.Value;

            if (IsDeleted.HasValue) result.IsDeleted = IsDeleted.Value;

            if (GuidFileLogo.HasValue) result.GuidFileLogo = GuidFileLogo.Value;

            if (GuidCountry.HasValue) result.GuidCountry = GuidCountry.Value;

            if (GuidState.HasValue) result.GuidState = GuidState.Value;

            if (GuidCity.HasValue) result.GuidCity = GuidCity.Value;

            if (GuidUserOwner.HasValue) result.GuidUserOwner = GuidUserOwner.Value;

            // Description and the other text columns get the same trimming and tab removal as
            // Name. A value made only of whitespace ends up as an empty string, not null.
            if (this.Description != null) result.Description = this.Description.Trim().Replace("\t", System.String.Empty);

            if (CanChildMoreChildren.HasValue) result.CanChildMoreChildren = CanChildMoreChildren.Value;

            if (CanChildsAdminRoles.HasValue) result.CanChildsAdminRoles = CanChildsAdminRoles.Value;

            if (IntegrationID.HasValue) result.IntegrationID = IntegrationID.Value;

            if (this.TimeZoneNameID != null) result.TimeZoneNameID = this.TimeZoneNameID.Trim().Replace("\t", System.String.Empty);

            if (this.ColorPrimary != null) result.ColorPrimary = this.ColorPrimary.Trim().Replace("\t", System.String.Empty);

            if (this.ColorBGApp != null) result.ColorBGApp = this.ColorBGApp.Trim().Replace("\t", System.String.Empty);

            if (this.ColorBGForm != null) result.ColorBGForm = this.ColorBGForm.Trim().Replace("\t", System.String.Empty);

            if (Bytes.HasValue) result.Bytes = Bytes.Value;

            if (HidePlatformBrand.HasValue) result.HidePlatformBrand = HidePlatformBrand.Value;

            if (this.CustomDomain != null) result.CustomDomain = this.CustomDomain.Trim().Replace("\t", System.String.Empty);

            if (this.CustomEmailSender != null) result.CustomEmailSender = this.CustomEmailSender.Trim().Replace("\t", System.String.Empty);

            if (this.NameKey != null) result.NameKey = this.NameKey.Trim().Replace("\t", System.String.Empty);

            if (GuidCompUISetting.HasValue) result.GuidCompUISetting = GuidCompUISetting.Value;

            // Related records are sent as stubs that carry only a key. FkParent takes precedence
            // over CompanyParentGuid. When only CompanyParentGuid is set, it is first copied into
            // FkParent, which changes this model. Example: FkParent null and CompanyParentGuid g
            // give FkParent = g and a Parent stub with GuidCompany g. When both are set to
            // different keys, the stub uses FkParent while result.CompanyParentGuid keeps the
            // other value.
            if (FkParent.HasValue || CompanyParentGuid.HasValue)
            {
                if (CompanyParentGuid.HasValue && !FkParent.HasValue) FkParent = CompanyParentGuid;
                // FkParent.Value cannot throw here. The branch runs only when one of the two keys
                // is set, and the line above fills FkParent from CompanyParentGuid when needed.
                result.Parent = new SOLLAVO.Core.Security.BusinessObjects.secCompany() { GuidCompany = FkParent.Value };
            }

            // The company type uses the same precedence: FksecCompanyType first, then
            // GuidCompanyType, which is written back into FksecCompanyType.
            if (FksecCompanyType.HasValue || GuidCompanyType.HasValue)
            {
                if (GuidCompanyType.HasValue && !FksecCompanyType.HasValue) FksecCompanyType = GuidCompanyType;
                result.secCompanyType = new SOLLAVO.Core.Security.BusinessObjects.secCompanyType() { GuidCompanyType = FksecCompanyType.Value };
            }

            // The file stub takes FksecFile, or GuidFileLogo when FksecFile is not set, so the
            // logo key is what links the secFile reference.
            if (FksecFile.HasValue || GuidFileLogo.HasValue)
            {
                if (GuidFileLogo.HasValue && !FksecFile.HasValue) FksecFile = GuidFileLogo;
                result.secFile = new SOLLAVO.Core.Security.BusinessObjects.secFile() { GuidFile = FksecFile.Value };
            }

            if (FksecUser.HasValue || GuidUserOwner.HasValue)
            {
                // With or without display text, the owner link uses the same Fk-first,
                // Guid-column-second precedence as the other references.
                if (GuidUserOwner.HasValue && !FksecUser.HasValue) FksecUser = GuidUserOwner;
                // When a label is present, it goes into the stub's Email. Split keeps the second
                // segment, so A|B and A|B|C both give B, and text that ends in | gives an empty
                // string. The cut label is stored back into FksecUserText, so a second call sees B
                // and keeps it.
                if (!string.IsNullOrEmpty(FksecUserText))
                {
                    if (FksecUserText.Contains("|"))
                        FksecUserText = FksecUserText.Split(char.Parse("|"))[1];
                    result.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser() { GuidUser = FksecUser.Value, Email = FksecUserText };
                }
                else
                {
                    result.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser() { GuidUser = FksecUser.Value };
                }
            }

            // The UI settings stub follows the same Fk-first, Guid-column-second rule and writes
            // the fallback back into FksecCompUISetting.
            if (FksecCompUISetting.HasValue || GuidCompUISetting.HasValue)
            {
                if (GuidCompUISetting.HasValue && !FksecCompUISetting.HasValue) FksecCompUISetting = GuidCompUISetting;
                result.secCompUISetting = new SOLLAVO.Core.Security.BusinessObjects.secCompUISetting() { GuidCompUISetting = FksecCompUISetting.Value };
            }

            // Counts and computed values are passed on only when set. Nothing here recalculates
            // them from other properties.
            if (NumModules.HasValue) result.NumModules = NumModules.Value;

            if (ChildrenComputed.HasValue) result.ChildrenComputed = ChildrenComputed.Value;

            if (NumUserRolesComputed.HasValue) result.NumUserRolesComputed = NumUserRolesComputed.Value;

            if (ContainModules.HasValue) result.ContainModules = ContainModules.Value;

            if (UsedSpaceComputed.HasValue) result.UsedSpaceComputed = (Double)UsedSpaceComputed.Value;

            if (this.UsedSpaceText != null) result.UsedSpaceText = this.UsedSpaceText.Trim().Replace("\t", System.String.Empty);

            if (UsedSpacePercent.HasValue) result.UsedSpacePercent = UsedSpacePercent.Value;
            // AppNameKeys is passed on as the same reference, not as a copy.
            if (AppNameKeys != null) result.AppNameKeys = AppNameKeys;

            if (QtyUsers.HasValue) result.QtyUsers = QtyUsers.Value;

            // ExistImage and GuidSecFile are value types, so they are always assigned and
            // overwrite the business object's defaults even when never set on the model.
            result.ExistImage = ExistImage;

            result.GuidSecFile = GuidSecFile;
            // The caller receives a new object. This model keeps only the Fk values that the
            // fallbacks above wrote back.
            return result;
        }

        /// <summary>
        /// Fills this model from a business object loaded elsewhere and keeps a reference to it in
        /// BusinessObjectObject. Most nullable values and strings are copied only when present, so
        /// binding into a model that already holds data keeps the old values wherever the source is
        /// null. GuidCompany, Name, ExistImage and GuidSecFile are always overwritten.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secCompany businessObject)
        {
            this.BusinessObjectObject = businessObject;

            // Only Name is trimmed and stripped of tabs on the way in, and a null name becomes an
            // empty string.
            this.Name = businessObject.Name != null ? businessObject.Name.Trim().Replace("\t", System.String.Empty) : "";

            if (businessObject.GuidCompanyType.HasValue) this.GuidCompanyType = businessObject.GuidCompanyType.Value;


            // GuidCompany is assigned directly, so a null key on the source clears the model's key
            // and makes Id an empty string.
            this.GuidCompany = businessObject.GuidCompany;

            if (businessObject.CompanyParentGuid.HasValue) this.CompanyParentGuid = businessObject.CompanyParentGuid.Value;

            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;

            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedBy.HasValue) this.UpdatedBy = businessObject.UpdatedBy.Value;

            if (businessObject.CreatedBy.HasValue) this.CreatedBy = businessObject.CreatedBy.Value;

            if (businessObject.IsDeleted.HasValue) this.IsDeleted = businessObject.IsDeleted.Value;

            if (businessObject.GuidFileLogo.HasValue) this.GuidFileLogo = businessObject.GuidFileLogo.Value;

            if (businessObject.GuidCountry.HasValue) this.GuidCountry = businessObject.GuidCountry.Value;

            if (businessObject.GuidState.HasValue) this.GuidState = businessObject.GuidState.Value;

            if (businessObject.GuidCity.HasValue) this.GuidCity = businessObject.GuidCity.Value;

            if (businessObject.GuidUserOwner.HasValue) this.GuidUserOwner = businessObject.GuidUserOwner.Value;

            // Unlike Name, these strings are neither trimmed nor set to empty. A null source value
            // leaves the model's current value in place.
            if (businessObject.Description != null) this.Description = businessObject.Description;

            if (businessObject.CanChildMoreChildren.HasValue) this.CanChildMoreChildren = businessObject.CanChildMoreChildren.Value;

            if (businessObject.CanChildsAdminRoles.HasValue) this.CanChildsAdminRoles = businessObject.CanChildsAdminRoles.Value;

            if (businessObject.IntegrationID.HasValue) this.IntegrationID = businessObject.IntegrationID.Value;

            if (businessObject.TimeZoneNameID != null) this.TimeZoneNameID = businessObject.TimeZoneNameID;

            if (businessObject.ColorPrimary != null) this.ColorPrimary = businessObject.ColorPrimary;

            if (businessObject.ColorBGApp != null) this.ColorBGApp = businessObject.ColorBGApp;

            if (businessObject.ColorBGForm != null) this.ColorBGForm = businessObject.ColorBGForm;

            if (businessObject.Bytes.HasValue) this.Bytes = businessObject.Bytes.Value;

            if (businessObject.HidePlatformBrand.HasValue) this.HidePlatformBrand = businessObject.HidePlatformBrand.Value;

            if (businessObject.CustomDomain != null) this.CustomDomain = businessObject.CustomDomain;

            if (businessObject.CustomEmailSender != null) this.CustomEmailSender = businessObject.CustomEmailSender;

            if (businessObject.NameKey != null) this.NameKey = businessObject.NameKey;

            if (businessObject.GuidCompUISetting.HasValue) this.GuidCompUISetting = businessObject.GuidCompUISetting.Value;

            if (businessObject.NumModules.HasValue) this.NumModules = businessObject.NumModules.Value;

            if (businessObject.ChildrenComputed.HasValue) this.ChildrenComputed = businessObject.ChildrenComputed.Value;

            if (businessObject.NumUserRolesComputed.HasValue) this.NumUserRolesComputed = businessObject.NumUserRolesComputed.Value;

            if (businessObject.ContainModules.HasValue) this.ContainModules = businessObject.ContainModules.Value;

            // The cast keeps the value as a double, so it is copied without rounding.
            if (businessObject.UsedSpaceComputed.HasValue) this.UsedSpaceComputed = (Double)businessObject.UsedSpaceComputed.Value;

            if (businessObject.UsedSpaceText != null) this.UsedSpaceText = businessObject.UsedSpaceText;

            if (businessObject.UsedSpacePercent.HasValue) this.UsedSpacePercent = businessObject.UsedSpacePercent.Value;

            if (businessObject.AppNameKeys != null) this.AppNameKeys = businessObject.AppNameKeys;

            if (businessObject.QtyUsers.HasValue) this.QtyUsers = businessObject.QtyUsers.Value;

            this.ExistImage = businessObject.ExistImage;

            this.GuidSecFile = businessObject.GuidSecFile;

            // Each loaded related object is flattened into an Fk key and a display label. When the
            // related object is null, that pair keeps its previous value, and GetBusinessObject
            // later turns any Fk key still set back into a stub.
            if (businessObject.Parent != null)
            {
                // A null parent name becomes an empty label rather than null.
                this.FkParentText = businessObject.Parent.Name != null ? businessObject.Parent.Name.ToString() : "";
                this.FkParent = businessObject.Parent.GuidCompany;
            }

            if (businessObject.secCompanyType != null)
            {
                this.FksecCompanyTypeText = businessObject.secCompanyType.Name != null ? businessObject.secCompanyType.Name.ToString() : "";
                this.FksecCompanyType = businessObject.secCompanyType.GuidCompanyType;
            }

            if (businessObject.secFile != null)
            {
                // The file label is the file's FileName, and the key is its GuidFile.
                this.FksecFileText = businessObject.secFile.FileName != null ? businessObject.secFile.FileName.ToString() : "";
                this.FksecFile = businessObject.secFile.GuidFile;
            }

            if (businessObject.secUser != null)
            {
                // The owner label is the user's UserName. GetBusinessObject later places this same
                // property into the stub's Email field.
                this.FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
                this.FksecUser = businessObject.secUser.GuidUser;
            }

            if (businessObject.secCompUISetting != null)
            {
                // The UI settings label is its Title, and the key is its GuidCompUISetting.
                this.FksecCompUISettingText = businessObject.secCompUISetting.Title != null ? businessObject.secCompUISetting.Title.ToString() : "";
                this.FksecCompUISetting = businessObject.secCompUISetting.GuidCompUISetting;
            }
        }
        #endregion
    }
}
