/*
 * Maps a chat-group membership record between its business object and an API-facing model.
 * Bind(business object), which the constructor also runs, copies values in and keeps the source in
 * BusinessObjectObject. GetBusinessObject copies the values back out into a new business object
 * and attaches related group and user objects that are given only their keys. The Text properties
 * give string forms of dates and flags, and the Fk fields hold the related keys plus display text
 * that only Bind fills.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secChatGroupUsers
{
    /// <summary>  
    /// Summary description for secChatGroupUser.  
    /// </summary>  
    public class secChatGroupUserModel : ModelBase
    {
        /// <summary>
        /// When non-empty, IsDeletedText returns this string instead of the flag's own text; null
        /// or empty falls back to IsDeleted.ToString().
        /// </summary>
        public string _IsDeletedText = null;
        public string _IsOwnerText = null;

        public secChatGroupUserModel(Security.BusinessObjects.secChatGroupUser resultObj)
        {
            this.Bind(resultObj);
        }

        public secChatGroupUserModel()
        {
        }

        public override string Id
        {
            // A null Guid? prints as an empty string, so Id is empty while the key is unset.
            get { return GuidChatGroupUser.ToString(); }
            // Null or empty text clears the key; malformed text makes Guid.Parse throw.
            set { GuidChatGroupUser=string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        public override string ToString()
        {
            return GuidChatGroupUser.ToString();
        }

        #region Attributes

        #region analyzed


        /// <summary>
        /// System Property: Primary Key
        /// </summary>
        [SystemProperty]
        public Guid? GuidChatGroupUser { get; set; }

        public Guid? GuidUser { get; set; }

        public Guid? GuidChatGroup { get; set; }

        public DateTime? CreatedDate { get; set; }
        public string CreatedDateText
        {
            // The getter drops the time part. The setter parses with Convert.ToDateTime and throws
            // on text it cannot read. It ignores null or empty text, so text can never clear
            // CreatedDate.
            get { return CreatedDate.HasValue? CreatedDate.Value.ToShortDateString() : string.Empty; }
            set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }

        [Required]
        public bool IsDeleted { get; set; }
        public string IsDeletedText
        {
            // With no override and IsDeleted true this returns "True".
            get { return string.IsNullOrEmpty(_IsDeletedText) ? IsDeleted.ToString() : _IsDeletedText; }
            set { _IsDeletedText = value; }
        }

        [Required]
        public bool IsOwner { get; set; }
        public string IsOwnerText
        {
            get { return string.IsNullOrEmpty(_IsOwnerText) ? IsOwner.ToString() : _IsOwnerText; }
            set { _IsOwnerText = value; }
        }

        #endregion

        #region FK
        public Guid? FksecChatGroup { get; set; }
        public string FksecChatGroupText { get; set; }
        public Guid? FksecUser { get; set; }
        public string FksecUserText { get; set; }
        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Copies only the six stored values from another model; Fk keys, Fk display text and
        /// override texts stay as they were.
        /// </summary>
        public void Bind(Models.secChatGroupUsers.secChatGroupUserModel model)
        {
            this.GuidChatGroupUser = model.GuidChatGroupUser;
            this.GuidUser = model.GuidUser;
            this.GuidChatGroup = model.GuidChatGroup;
            this.CreatedDate = model.CreatedDate;
            this.IsDeleted = model.IsDeleted;
            this.IsOwner = model.IsOwner;
        }

            public SOLLAVO.Core.Security.BusinessObjects.secChatGroupUser GetBusinessObject()
            {
                SOLLAVO.Core.Security.BusinessObjects.secChatGroupUser resultObj = new SOLLAVO.Core.Security.BusinessObjects.secChatGroupUser();

                if (this.GuidChatGroupUser.HasValue) resultObj.GuidChatGroupUser = this.GuidChatGroupUser.Value;
                if (this.GuidUser.HasValue) resultObj.GuidUser = this.GuidUser.Value;
                if (this.GuidChatGroup.HasValue) resultObj.GuidChatGroup = this.GuidChatGroup.Value;
                if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue)resultObj.CreatedDate = this.CreatedDate.Value;
                resultObj.IsDeleted = this.IsDeleted;
                resultObj.IsOwner = this.IsOwner;

                // An Fk key that is already set wins over the plain Guid; otherwise GuidChatGroup
                // is written into FksecChatGroup, which changes this model. Example: GuidChatGroup
                // A with FksecChatGroup unset gives FksecChatGroup A and a related group keyed A.
                // With FksecChatGroup B set, the related group is keyed B while
                // resultObj.GuidChatGroup stays A.
                if (this.FksecChatGroup.HasValue || this.GuidChatGroup.HasValue)
                {
                    if (this.GuidChatGroup.HasValue && !this.FksecChatGroup.HasValue) this.FksecChatGroup = this.GuidChatGroup;
                    resultObj.secChatGroup = new Security.BusinessObjects.secChatGroup{ GuidChatGroup = this.FksecChatGroup.Value};
                }

                if (this.FksecUser.HasValue || this.GuidUser.HasValue)
                {
                    if (this.GuidUser.HasValue && !this.FksecUser.HasValue) this.FksecUser = this.GuidUser;
                    resultObj.secUser = new Security.BusinessObjects.secUser{ GuidUser = this.FksecUser.Value};
                }


                return resultObj;
            }

        /// <summary>
        /// Copies the key as given but copies the other nullable values only when present, so a
        /// null in the business object leaves the model's previous value in place.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secChatGroupUser businessObject)
        {
            this.BusinessObjectObject = businessObject;

            this.GuidChatGroupUser = businessObject.GuidChatGroupUser;
            if (businessObject.GuidUser.HasValue) this.GuidUser = businessObject.GuidUser.Value;
            if (businessObject.GuidChatGroup.HasValue) this.GuidChatGroup = businessObject.GuidChatGroup.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            this.IsDeleted = businessObject.IsDeleted;
            this.IsOwner = businessObject.IsOwner;

            if (businessObject.secChatGroup != null)
            {
                // The group's display text is its NumPersons count as text, or empty when that
                // count is null.
                this.FksecChatGroupText = businessObject.secChatGroup.NumPersons.HasValue?businessObject.secChatGroup.NumPersons.ToString():"";
                this.FksecChatGroup = businessObject.secChatGroup.GuidChatGroup;
            }
            if (businessObject.secUser != null)
            {
                this.FksecUserText = businessObject.secUser.UserName != null?businessObject.secUser.UserName.ToString():"";
                this.FksecUser = businessObject.secUser.GuidUser;
            }
           
        }
        #endregion
    }
}
