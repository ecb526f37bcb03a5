/*
 * Maps a record keyed by module, company and user, carrying notification and message counts,
 * between its business object and an API-facing model. Bind(business object), which the
 * constructor also runs, copies values in, keeps the source in BusinessObjectObject, and fills the
 * company, module and user keys with display names. GetBusinessObject builds a new business object
 * whose related company, module and user objects are given only their keys. The count Text
 * properties return override text when it is set, and otherwise the count as text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secCompanies;
using SOLLAVO.Core.Security.Api.Models.secModules;
using SOLLAVO.Core.Security.Api.Models.secUsers;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secModuleUserCompanies
{
    /// <summary>  
    /// Summary description for secModuleUserCompany.  
    /// </summary>  
    public class secModuleUserCompanyModel : ModelBase
    {
        /// <summary>
        /// These three fields override NewNotificationsText, TotalNotificationsText and
        /// NewMessagesText when non-empty; null or empty shows the count itself.
        /// </summary>
        public string _NewNotificationsText = null;
        public string _TotalNotificationsText = null;
        public string _NewMessagesText = null;

        public secModuleUserCompanyModel(Security.BusinessObjects.secModuleUserCompany resultObj)
        {
            this.Bind(resultObj);
        }

        public secModuleUserCompanyModel()
        {
        }

        public override string Id
        {
            // Returns empty text when the key is unset, otherwise the Guid's default formatting.
            get { return GuidModuleUserCompany!= null? GuidModuleUserCompany.ToString() : ""; }
            // Null or empty text clears GuidModuleUserCompany; Guid.Parse throws on malformed text.
            set { GuidModuleUserCompany=string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Shows the new-notification count, or empty text when it is null; TotalNotifications
            // and NewMessages play no part in it.
            return NewNotifications != null? NewNotifications.ToString() : "";
        }

        #region Attributes

        #region analyzed


        /// <summary>
        /// System Property: Primary Key
        /// </summary>
        [SystemProperty]
        public Guid? GuidModuleUserCompany { get; set; }

        public Guid? GuidModule { get; set; }

        public Guid? GuidCompany { get; set; }

        public Guid? GuidUser { get; set; }

        public int? NewNotifications { get; set; }
        public string NewNotificationsText
        {
            // Example: no override with NewNotifications 3 gives "3"; an override of "n/a" gives
            // "n/a" whatever the count; a null count with no override gives "".
            get { return string.IsNullOrEmpty(_NewNotificationsText) ? NewNotifications.HasValue? NewNotifications.ToString() : string.Empty : _NewNotificationsText; }
            set { _NewNotificationsText = value; }
        }

        public int? TotalNotifications { get; set; }
        public string TotalNotificationsText
        {
            get { return string.IsNullOrEmpty(_TotalNotificationsText) ? TotalNotifications.HasValue? TotalNotifications.ToString() : string.Empty : _TotalNotificationsText; }
            set { _TotalNotificationsText = value; }
        }

        public int? NewMessages { get; set; }
        public string NewMessagesText
        {
            get { return string.IsNullOrEmpty(_NewMessagesText) ? NewMessages.HasValue? NewMessages.ToString() : string.Empty : _NewMessagesText; }
            set { _NewMessagesText = value; }
        }

        #endregion

        #region FK
        public Guid? FksecCompany { get; set; }
        public string FksecCompanyText { get; set; }
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }
        public Guid? FksecUser { get; set; }
        public string FksecUserText { get; set; }
        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Copies the seven stored values from another model; Fk keys, their display text and
        /// override texts are left as they were.
        /// </summary>
        public void Bind(Models.secModuleUserCompanies.secModuleUserCompanyModel model)
        {
            this.GuidModuleUserCompany = model.GuidModuleUserCompany;
            this.GuidModule = model.GuidModule;
            this.GuidCompany = model.GuidCompany;
            this.GuidUser = model.GuidUser;
            this.NewNotifications = model.NewNotifications;
            this.TotalNotifications = model.TotalNotifications;
            this.NewMessages = model.NewMessages;
        }

            /// <summary>
            /// Nullable values are copied only when present. Each of the three related objects
            /// below is made only when its Fk key or plain Guid is set.
            /// </summary>
            public SOLLAVO.Core.Security.BusinessObjects.secModuleUserCompany GetBusinessObject()
            {
                SOLLAVO.Core.Security.BusinessObjects.secModuleUserCompany resultObj = new SOLLAVO.Core.Security.BusinessObjects.secModuleUserCompany();

                if (this.GuidModuleUserCompany.HasValue) resultObj.GuidModuleUserCompany = this.GuidModuleUserCompany.Value;
                if (this.GuidModule.HasValue) resultObj.GuidModule = this.GuidModule.Value;
                if (this.GuidCompany.HasValue) resultObj.GuidCompany = this.GuidCompany.Value;
                if (this.GuidUser.HasValue) resultObj.GuidUser = this.GuidUser.Value;
                if (this.NewNotifications.HasValue) resultObj.NewNotifications = this.NewNotifications.Value;
                if (this.TotalNotifications.HasValue) resultObj.TotalNotifications = this.TotalNotifications.Value;
                if (this.NewMessages.HasValue) resultObj.NewMessages = this.NewMessages.Value;

                // A set FksecCompany wins; otherwise GuidCompany is written into FksecCompany, so
                // calling this method changes the model. Example: GuidCompany C with FksecCompany
                // D gives resultObj.GuidCompany C but a related company keyed D.
                if (this.FksecCompany.HasValue || this.GuidCompany.HasValue)
                {
                    if (this.GuidCompany.HasValue && !this.FksecCompany.HasValue) this.FksecCompany = this.GuidCompany;
                    resultObj.secCompany = new Security.BusinessObjects.secCompany{ GuidCompany = this.FksecCompany.Value};
                }

                // The same rule applies to the module key.
                if (this.FksecModule.HasValue || this.GuidModule.HasValue)
                {
                    if (this.GuidModule.HasValue && !this.FksecModule.HasValue) this.FksecModule = this.GuidModule;
                    resultObj.secModule = new Security.BusinessObjects.secModule{ GuidModule = this.FksecModule.Value};
                }

                // The same rule applies to the user key; with neither FksecUser nor GuidUser set,
                // resultObj.secUser is not assigned.
                if (this.FksecUser.HasValue || this.GuidUser.HasValue)
                {
                    if (this.GuidUser.HasValue && !this.FksecUser.HasValue) this.FksecUser = this.GuidUser;
                    resultObj.secUser = new Security.BusinessObjects.secUser{ GuidUser = this.FksecUser.Value};
                }


                return resultObj;
            }

        /// <summary>
        /// The key is copied as given and the other values only when present, so nulls from the
        /// business object keep the model's earlier values.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secModuleUserCompany businessObject)
        {
            this.BusinessObjectObject = businessObject;

            this.GuidModuleUserCompany = businessObject.GuidModuleUserCompany;
            if (businessObject.GuidModule.HasValue) this.GuidModule = businessObject.GuidModule.Value;
            if (businessObject.GuidCompany.HasValue) this.GuidCompany = businessObject.GuidCompany.Value;
            if (businessObject.GuidUser.HasValue) this.GuidUser = businessObject.GuidUser.Value;
            if (businessObject.NewNotifications.HasValue) this.NewNotifications = businessObject.NewNotifications.Value;
            if (businessObject.TotalNotifications.HasValue) this.TotalNotifications = businessObject.TotalNotifications.Value;
            if (businessObject.NewMessages.HasValue) this.NewMessages = businessObject.NewMessages.Value;

            // Each related object that is present supplies a display name, empty when that name is
            // null, and puts its key into the matching Fk field.
            if (businessObject.secCompany != null)
            {
                this.FksecCompanyText = businessObject.secCompany.Name != null?businessObject.secCompany.Name.ToString():"";
                this.FksecCompany = businessObject.secCompany.GuidCompany;
            }
            if (businessObject.secModule != null)
            {
                this.FksecModuleText = businessObject.secModule.Name != null?businessObject.secModule.Name.ToString():"";
                this.FksecModule = businessObject.secModule.GuidModule;
            }
            // The user's display text comes from UserName rather than from a Name member.
            if (businessObject.secUser != null)
            {
                this.FksecUserText = businessObject.secUser.UserName != null?businessObject.secUser.UserName.ToString():"";
                this.FksecUser = businessObject.secUser.GuidUser;
            }
           
        }
        #endregion
    }
}
