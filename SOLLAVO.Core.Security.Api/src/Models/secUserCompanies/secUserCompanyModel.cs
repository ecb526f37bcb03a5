/*
 * Carries one user-company link between the API and the secUserCompany business object. It holds
 * nullable typed values, a display text for most of them, and foreign-key ids with labels for the
 * linked module, user, company and role. Bind(secUserCompany) fills the model from a loaded
 * business object and keeps that object as BusinessObjectObject. GetBusinessObject builds a new
 * business object from the model, trimming strings and turning foreign keys into stub navigation
 * objects. Bind(secUserCompanyModel) copies typed values from another model. GetBusinessObject
 * also writes fallback foreign keys and a stripped user label back into this model, so values read
 * after a conversion can differ from those set before it.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secUserCompanies
{
    public class secUserCompanyModel : ModelBase
    {
        /// <summary>
        /// Each _...Text field holds an override string for the matching ...Text property. While it
        /// is null or empty, the property falls back to formatting the typed value, so a caller can
        /// supply a display label without changing the value itself. Neither Bind method clears
        /// these fields.
        /// </summary>
        public string _CompanyAcceptedText = null;
        public string _UseracceptedText = null;
        public string _DisabledText = null;
        public string _IsDeletedText = null;
        public string _ENewsLetterSyncText = null;
        public string _TotalItemsText = null;
        public string _BytesText = null;
        public string _NewNotificationsText = null;
        public string _TotalNotificationsText = null;
        public string _IsForTestText = null;
        public string _ForTestNumberText = null;
        public string _SetInitialDataText = null;

        /// <summary>
        /// Builds the model from a loaded business object through Bind, so a null argument fails
        /// inside Bind at the first member access.
        /// </summary>
        public secUserCompanyModel(secUserCompany resultObj)
        {
            this.Bind(resultObj);
        }

        /// <summary>
        /// Leaves every nullable value and string null and GuidCompany as Guid.Empty, for callers
        /// that fill the properties themselves.
        /// </summary>
        public secUserCompanyModel()
        { }


        /// <summary>
        /// Exposes GuidUserCompany as the string key. A null GUID reads back as an empty string,
        /// because Nullable&lt;Guid&gt;.ToString returns empty when there is no value.
        /// </summary>
        public override string Id
        {
            get
            {
                return GuidUserCompany.ToString();
            }
            set
            {
                // Null or empty text clears the key. Any other text must be a GUID that Guid.Parse
                // accepts, otherwise a FormatException is thrown.
                this.GuidUserCompany = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        /// <summary>
        /// Shows the item count, so 12 gives "12", and returns an empty string when TotalItems is
        /// null.
        /// </summary>
        public override string ToString() { if (TotalItems != null) return TotalItems.ToString(); else return ""; }

        //Members


        public Guid GuidCompany { get; set; }

        public Nullable<Guid> GuidUser { get; set; }

        [SystemProperty]
        public Nullable<Guid> GuidUserCompany { get; set; }

        public Nullable<bool> CompanyAccepted { get; set; }

        public string CompanyAcceptedText
        {
            get
            {
                // The override comes first and the value second. With _CompanyAcceptedText null
                // and CompanyAccepted true, the getter returns "True"; with neither set, it
                // returns an empty string. The same rule applies to every boolean and integer
                // ...Text property below.
                if (string.IsNullOrEmpty(_CompanyAcceptedText)) { if (CompanyAccepted != null) return CompanyAccepted.ToString(); else return string.Empty; }
                else { return _CompanyAcceptedText; }
            }
            set
            {
                // The setter only stores the override and never parses the text into
                // CompanyAccepted, so writing "false" here leaves the boolean unchanged.
                _CompanyAcceptedText = value;
            }
        }

        public Nullable<bool> Useraccepted { get; set; }

        public string UseracceptedText
        {
            get
            {
                if (string.IsNullOrEmpty(_UseracceptedText)) { if (Useraccepted != null) return Useraccepted.ToString(); else return string.Empty; }
                else { return _UseracceptedText; }
            }
            set
            {
                _UseracceptedText = value;
            }
        }

        public Nullable<Guid> CreatedBy { get; set; }

        public Nullable<Guid> CompanyUser { get; set; }

        public Nullable<DateTime> CreatedDate { get; set; }

        public string CreatedDateText
        {
            get
            {
                // Renders with ToShortDateString, which follows the current culture and drops the
                // time of day.
                if (CreatedDate != null) return CreatedDate.Value.ToShortDateString(); else return string.Empty;
            }
            set
            {
                // Date texts have no override field. Non-empty input is parsed into CreatedDate
                // with Convert.ToDateTime under the current culture, so unparsable text throws a
                // FormatException. Empty text leaves the date as it was.
                if (!string.IsNullOrEmpty(value)) this.CreatedDate = Convert.ToDateTime(value);
            }
        }

        public Nullable<bool> Disabled { get; set; }

        public string DisabledText
        {
            get
            {
                if (string.IsNullOrEmpty(_DisabledText)) { if (Disabled != null) return Disabled.ToString(); else return string.Empty; }
                else { return _DisabledText; }
            }
            set
            {
                _DisabledText = value;
            }
        }

        public Nullable<bool> IsDeleted { get; set; }

        public string IsDeletedText
        {
            get
            {
                if (string.IsNullOrEmpty(_IsDeletedText)) { if (IsDeleted != null) return IsDeleted.ToString(); else return string.Empty; }
                else { return _IsDeletedText; }
            }
            set
            {
                _IsDeletedText = value;
            }
        }

        public Nullable<Guid> GuidRole { get; set; }

        public Nullable<DateTime> LastSelectedDate { get; set; }

        public string LastSelectedDateText
        {
            get
            {
                // Uses the same culture-dependent short date as CreatedDateText, so reading the
                // text and writing it back loses the time component.
                if (LastSelectedDate != null) return LastSelectedDate.Value.ToShortDateString(); else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) this.LastSelectedDate = Convert.ToDateTime(value);
            }
        }

        public Nullable<Guid> GuidModule { get; set; }

        public Nullable<bool> ENewsLetterSync { get; set; }

        public string ENewsLetterSyncText
        {
            get
            {
                if (string.IsNullOrEmpty(_ENewsLetterSyncText)) { if (ENewsLetterSync != null) return ENewsLetterSync.ToString(); else return string.Empty; }
                else { return _ENewsLetterSyncText; }
            }
            set
            {
                _ENewsLetterSyncText = value;
            }
        }

        public Nullable<int> TotalItems { get; set; }

        public string TotalItemsText
        {
            get
            {
                // Without an override, a TotalItems of 0 yields "0", not an empty string; only
                // null gives empty.
                if (string.IsNullOrEmpty(_TotalItemsText)) { if (TotalItems != null) return TotalItems.ToString(); else return string.Empty; }
                else { return _TotalItemsText; }
            }
            set
            {
                _TotalItemsText = value;
            }
        }

        public Nullable<DateTime> UpdatedDateTotalItems { get; set; }

        public string UpdatedDateTotalItemsText
        {
            get
            {
                if (UpdatedDateTotalItems != null) return UpdatedDateTotalItems.Value.ToShortDateString(); else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) this.UpdatedDateTotalItems = Convert.ToDateTime(value);
            }
        }

        public Nullable<int> Bytes { get; set; }

        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText)) { if (Bytes != null) return Bytes.ToString(); else return string.Empty; }
                else { return _BytesText; }
            }
            set
            {
                _BytesText = value;
            }
        }

        public Nullable<DateTime> UpdatedDate { get; set; }

        public string UpdatedDateText
        {
            get
            {
                // UpdatedDate uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) instead. It
                // keeps the time to the second and does not vary with culture, unlike the
                // short-date texts above.
                if (UpdatedDate != null) return UpdatedDate.Value.ToString("s"); else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public Nullable<int> NewNotifications { get; set; }

        public string NewNotificationsText
        {
            get
            {
                if (string.IsNullOrEmpty(_NewNotificationsText)) { if (NewNotifications != null) return NewNotifications.ToString(); else return string.Empty; }
                else { return _NewNotificationsText; }
            }
            set
            {
                _NewNotificationsText = value;
            }
        }

        public Nullable<int> TotalNotifications { get; set; }

        public string TotalNotificationsText
        {
            get
            {
                if (string.IsNullOrEmpty(_TotalNotificationsText)) { if (TotalNotifications != null) return TotalNotifications.ToString(); else return string.Empty; }
                else { return _TotalNotificationsText; }
            }
            set
            {
                _TotalNotificationsText = value;
            }
        }
        /// <summary>
        /// The Fk* ids and their Text labels describe the linked module, user, company and role.
        /// Bind fills them from navigation objects. When they are null, GetBusinessObject fills the
        /// ids from GuidModule, GuidUser, GuidCompany and GuidRole.
        /// </summary>
        public Nullable<Guid> FksecModule { get; set; }

        public string FksecModuleText { get; set; }

        public Nullable<Guid> FksecUser { get; set; }

        public string FksecUserText { get; set; }

        public Nullable<Guid> FksecCompany { get; set; }

        public string FksecCompanyText { get; set; }

        public Nullable<Guid> FksecRole { get; set; }

        public string FksecRoleText { get; set; }

        public string UserOwner { get; set; }

        public Nullable<bool> IsForTest { get; set; }

        public string IsForTestText
        {
            get
            {
                if (string.IsNullOrEmpty(_IsForTestText)) { if (IsForTest != null) return IsForTest.ToString(); else return string.Empty; }
                else { return _IsForTestText; }
            }
            set
            {
                _IsForTestText = value;
            }
        }

        public string ForTestPattern { get; set; }

        public Nullable<int> ForTestNumber { get; set; }

        public string ForTestNumberText
        {
            get
            {
                if (string.IsNullOrEmpty(_ForTestNumberText)) { if (ForTestNumber != null) return ForTestNumber.ToString(); else return string.Empty; }
                else { return _ForTestNumberText; }
            }
            set
            {
                _ForTestNumberText = value;
            }
        }

        public Nullable<Guid> UserGuidFile { get; set; }

        public string Email { get; set; }

        public Nullable<Guid> CompanyGuidFile { get; set; }

        public Nullable<bool> SetInitialData { get; set; }

        public string SetInitialDataText
        {
            get
            {
                // Follows the same override rule. This model does nothing with SetInitialData
                // beyond passing it to and from the business object.
                if (string.IsNullOrEmpty(_SetInitialDataText)) { if (SetInitialData != null) return SetInitialData.ToString(); else return string.Empty; }
                else { return _SetInitialDataText; }
            }
            set
            {
                _SetInitialDataText = value;
            }
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// GetBusinessObject trims this value and strips its tabs like the other strings, so
        /// leading or trailing spaces in a submitted password are dropped before the value reaches
        /// the business object.
        /// </summary>
        public string Password { get; set; }

        public string AppNameKey { get; set; }


        /// <summary>
        /// Copies the typed values from another model, nulls included, so the target ends up
        /// matching the source on those members. The Fk* ids and labels, the _...Text overrides and
        /// BusinessObjectObject are not copied, so text properties keep any override this model
        /// already had.
        /// </summary>
        public void Bind(secUserCompanyModel model)
        {
            GuidCompany = model.GuidCompany;
            GuidUser = model.GuidUser;
            GuidUserCompany = model.GuidUserCompany;
            CompanyAccepted = model.CompanyAccepted;
            Useraccepted = model.Useraccepted;
            CreatedBy = model.CreatedBy;
            CompanyUser = model.CompanyUser;
            CreatedDate = model.CreatedDate;
            Disabled = model.Disabled;
            IsDeleted = model.IsDeleted;
            GuidRole = model.GuidRole;
            LastSelectedDate = model.LastSelectedDate;
            GuidModule = model.GuidModule;
            ENewsLetterSync = model.ENewsLetterSync;
            TotalItems = model.TotalItems;
            UpdatedDateTotalItems = model.UpdatedDateTotalItems;
            Bytes = model.Bytes;
            UpdatedDate = model.UpdatedDate;
            NewNotifications = model.NewNotifications;
            TotalNotifications = model.TotalNotifications;
            UserOwner = model.UserOwner;
            IsForTest = model.IsForTest;
            ForTestPattern = model.ForTestPattern;
            ForTestNumber = model.ForTestNumber;
            UserGuidFile = model.UserGuidFile;
            Email = model.Email;
            CompanyGuidFile = model.CompanyGuidFile;
            SetInitialData = model.SetInitialData;
            FirstName = model.FirstName;
            LastName = model.LastName;
            Password = model.Password;
            AppNameKey = model.AppNameKey;
        }

        /// <summary>
        /// Returns Business Object
        /// </summary>
        public secUserCompany GetBusinessObject()
        {
            // A new business object starts from its own defaults. Each nullable value below is
            // copied only when it has a value, so a null in the model leaves that default in place
            // instead of writing null.
            secUserCompany businessObject = new secUserCompany();

            #region setValues
            // GuidCompany is not nullable, so it is always copied, even when it is Guid.Empty.
            businessObject.GuidCompany = this.GuidCompany;
            if (this.GuidUser != null) businessObject.GuidUser = this.GuidUser.Value;
            if (this.GuidUserCompany != null) businessObject.GuidUserCompany = this.GuidUserCompany.Value;
            if (this.CompanyAccepted != null) businessObject.CompanyAccepted = this.CompanyAccepted.Value;
            if (this.Useraccepted != null) businessObject.Useraccepted = this.Useraccepted.Value;
            if (this.CreatedBy != null) businessObject.CreatedBy = this.CreatedBy.Value;
            if (this.CompanyUser != null) businessObject.CompanyUser = this.CompanyUser.Value;
            // Dates pass through as they are, with no culture or time-zone conversion.
            if (this.CreatedDate != null) if (this.CreatedDate!=null) businessObject.CreatedDate = this.CreatedDate.Value;
            if (this.Disabled != null) businessObject.Disabled = this.Disabled.Value;
            if (this.IsDeleted != null) businessObject.IsDeleted = this.IsDeleted.Value;
            if (this.GuidRole != null) businessObject.GuidRole = this.GuidRole.Value;
            if (this.LastSelectedDate != null) if (this.LastSelectedDate!=null) businessObject.LastSelectedDate = this.LastSelectedDate.Value;
            if (this.GuidModule != null) businessObject.GuidModule = this.GuidModule.Value;
            if (this.ENewsLetterSync != null) businessObject.ENewsLetterSync = this.ENewsLetterSync.Value;
            if (this.TotalItems != null) businessObject.TotalItems = this.TotalItems.Value;
            if (this.UpdatedDateTotalItems != null) if (this.UpdatedDateTotalItems!=null) businessObject.UpdatedDateTotalItems = this.UpdatedDateTotalItems.Value;
            if (this.Bytes != null) businessObject.Bytes = this.Bytes.Value;
            if (this.UpdatedDate != null) if (this.UpdatedDate!=null) businessObject.UpdatedDate = this.UpdatedDate.Value;
            if (this.NewNotifications != null) businessObject.NewNotifications = this.NewNotifications.Value;
            if (this.TotalNotifications != null) businessObject.TotalNotifications = this.TotalNotifications.Value;
            // An explicit FksecModule wins over GuidModule, which serves only as the fallback, and
            // the fallback is written back to this model. The stub secModule carries only its
            // GuidModule.
            if (this.FksecModule != null || this.GuidModule != null)
            {
                if (this.GuidModule != null && this.FksecModule == null) this.FksecModule = this.GuidModule;
                businessObject.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule() { GuidModule = this.FksecModule.Value };
            }
            if (this.FksecUser != null || this.GuidUser != null)
            {
                // With or without text, the user link falls back to GuidUser when FksecUser is
                // unset, and the fallback is stored on this model, not only on the business object.
                if (this.GuidUser != null && this.FksecUser == null) this.FksecUser = this.GuidUser;
                if (FksecUserText != null && FksecUserText != "") //check for format
                {
                    // Labels may arrive as "id|text". Splitting on '|' keeps the second segment,
                    // so "7|ann" becomes "ann", and with more pipes such as "a|b|c" only "b" is
                    // kept. The stripped value also replaces FksecUserText on this model.
                    if (FksecUserText.Contains("|"))
                        FksecUserText = FksecUserText.Split('|')[1]; //strip off ID before |
                    // The label becomes the stub user's Email, alongside the resolved user id.
                    businessObject.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser() { GuidUser = this.FksecUser.Value, Email = FksecUserText };
                }
                else
                {
                    // Without a label, the stub user carries only its id.
                    businessObject.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser() { GuidUser = this.FksecUser.Value };
                }
            }
            // A company link is always attached. When FksecCompany is null it takes GuidCompany,
            // which is never null, so the .Value on the next line cannot fail.
            if (this.FksecCompany == null) this.FksecCompany = this.GuidCompany;
            businessObject.secCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany() { GuidCompany = this.FksecCompany.Value };
            if (this.FksecRole != null || this.GuidRole != null)
            {
                // Role follows the module rule: FksecRole first, with GuidRole as a fallback that
                // is stored back on the model.
                if (this.GuidRole != null && this.FksecRole == null) this.FksecRole = this.GuidRole;
                businessObject.secRole = new SOLLAVO.Core.Security.BusinessObjects.secRole() { GuidRole = this.FksecRole.Value };
            }

            // Strings are trimmed and then have every tab removed, so "  Ann\tMarie " becomes
            // "AnnMarie". Null strings are skipped, so the business object keeps its default.
            if (this.UserOwner != null) businessObject.UserOwner = this.UserOwner.Trim().Replace("\t", string.Empty);
            if (this.IsForTest != null) businessObject.IsForTest = this.IsForTest.Value;
            if (this.ForTestPattern != null) businessObject.ForTestPattern = this.ForTestPattern.Trim().Replace("\t", string.Empty);
            if (this.ForTestNumber != null) businessObject.ForTestNumber = this.ForTestNumber.Value;
            if (this.UserGuidFile != null) businessObject.UserGuidFile = this.UserGuidFile.Value;
            if (this.Email != null) businessObject.Email = this.Email.Trim().Replace("\t", string.Empty);
            if (this.CompanyGuidFile != null) businessObject.CompanyGuidFile = this.CompanyGuidFile.Value;
            if (this.SetInitialData != null) businessObject.SetInitialData = this.SetInitialData.Value;
            if (this.FirstName != null) businessObject.FirstName = this.FirstName.Trim().Replace("\t", string.Empty);
            if (this.LastName != null) businessObject.LastName = this.LastName.Trim().Replace("\t", string.Empty);
            if (this.Password != null) businessObject.Password = this.Password.Trim().Replace("\t", string.Empty);
            if (this.AppNameKey != null) businessObject.AppNameKey = this.AppNameKey.Trim().Replace("\t", string.Empty);
            #endregion

            return businessObject;
        }

        /// <summary>
        /// Binds by Business object
        /// </summary>
        public void Bind(secUserCompany businessObject)
        {
            // The source object is stored on the base class before any copying, so it is kept even
            // if a later line throws. A null argument throws on the next line.
            this.BusinessObjectObject = businessObject;
            this.GuidCompany = businessObject.GuidCompany;
            if (businessObject.GuidUser != null) this.GuidUser = businessObject.GuidUser.Value;
            // GuidUserCompany is assigned directly, so a null key on the business object clears
            // the model's key. The other values are copied only when present, so binding onto a
            // model already in use keeps its old values wherever the business object has nulls.
            this.GuidUserCompany = businessObject.GuidUserCompany;
            if (businessObject.CompanyAccepted != null) this.CompanyAccepted = businessObject.CompanyAccepted.Value;
            if (businessObject.Useraccepted != null) this.Useraccepted = businessObject.Useraccepted.Value;
            if (businessObject.CreatedBy != null) this.CreatedBy = businessObject.CreatedBy.Value;
            if (businessObject.CompanyUser != null) this.CompanyUser = businessObject.CompanyUser.Value;
            if (businessObject.CreatedDate != null) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.Disabled != null) this.Disabled = businessObject.Disabled.Value;
            if (businessObject.IsDeleted != null) this.IsDeleted = businessObject.IsDeleted.Value;
            if (businessObject.GuidRole != null) this.GuidRole = businessObject.GuidRole.Value;
            if (businessObject.LastSelectedDate != null) this.LastSelectedDate = businessObject.LastSelectedDate.Value;
            if (businessObject.GuidModule != null) this.GuidModule = businessObject.GuidModule.Value;
            if (businessObject.ENewsLetterSync != null) this.ENewsLetterSync = businessObject.ENewsLetterSync.Value;
            if (businessObject.TotalItems != null) this.TotalItems = businessObject.TotalItems.Value;
            if (businessObject.UpdatedDateTotalItems != null) this.UpdatedDateTotalItems = businessObject.UpdatedDateTotalItems.Value;
            if (businessObject.Bytes != null) this.Bytes = businessObject.Bytes.Value;
            if (businessObject.UpdatedDate != null) this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.NewNotifications != null) this.NewNotifications = businessObject.NewNotifications.Value;
            if (businessObject.TotalNotifications != null) this.TotalNotifications = businessObject.TotalNotifications.Value;
            if (businessObject.UserOwner != null) this.UserOwner = businessObject.UserOwner;
            if (businessObject.IsForTest != null) this.IsForTest = businessObject.IsForTest.Value;
            if (businessObject.ForTestPattern != null) this.ForTestPattern = businessObject.ForTestPattern;
            if (businessObject.ForTestNumber != null) this.ForTestNumber = businessObject.ForTestNumber.Value;
            if (businessObject.UserGuidFile != null) this.UserGuidFile = businessObject.UserGuidFile.Value;
            if (businessObject.Email != null) this.Email = businessObject.Email;
            if (businessObject.CompanyGuidFile != null) this.CompanyGuidFile = businessObject.CompanyGuidFile.Value;
            if (businessObject.SetInitialData != null) this.SetInitialData = businessObject.SetInitialData.Value;
            if (businessObject.FirstName != null) this.FirstName = businessObject.FirstName;
            if (businessObject.LastName != null) this.LastName = businessObject.LastName;
            if (businessObject.Password != null) this.Password = businessObject.Password;
            if (businessObject.AppNameKey != null) this.AppNameKey = businessObject.AppNameKey;

            // Each loaded navigation object sets both its id and a display label, and a null name
            // becomes an empty label. When a navigation object is absent, its Fk* pair keeps the
            // previous value.
            if (businessObject.secModule != null)
            {
                this.FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                this.FksecModule = businessObject.secModule.GuidModule;
            }
            if (businessObject.secUser != null)
            {
                // The user label comes from UserName, while GetBusinessObject passes FksecUserText
                // on as the stub user's Email.
                this.FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
                this.FksecUser = businessObject.secUser.GuidUser;
            }
            if (businessObject.secCompany != null)
            {
                this.FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                this.FksecCompany = businessObject.secCompany.GuidCompany;
            }
            if (businessObject.secRole != null)
            {
                // The role label is read from RoleName, whereas module and company use Name.
                this.FksecRoleText = businessObject.secRole.RoleName != null ? businessObject.secRole.RoleName.ToString() : "";
                this.FksecRole = businessObject.secRole.GuidRole;
            }
        }
    }
}
