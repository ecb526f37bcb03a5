/*
 * Maps a company-to-role link between the API and the secCompanyRole business object. Besides the
 * raw GuidCompany and GuidRole keys, the model holds Fk fields and display text for the linked
 * company and role. GetBusinessObject builds secCompany and secRole references that carry only
 * their GUIDs, and Bind from a business object reads the names back into the text fields.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secCompanyRoles
{
    public partial class secCompanyRoleModel : ModelBase
    {
        public secCompanyRoleModel(SOLLAVO.Core.Security.BusinessObjects.secCompanyRole resultObj)
        {
            Bind(resultObj);
        }

        public secCompanyRoleModel()
        {
        }

        /// <summary>
        /// Id is GuidCompanyRole as text; null or empty text clears it, and malformed text makes
        /// Guid.Parse throw.
        /// </summary>
        public override string Id { get { return GuidCompanyRole.ToString(); } set { GuidCompanyRole =  string.IsNullOrEmpty(value) ? null : Guid.Parse(value);  } }

        /// <summary>
        /// Display text is the company GUID, not the Id.
        /// </summary>
        public override string ToString()
        {
              return this.GuidCompany.ToString();
        }

        public Guid GuidCompany { get; set; }
        [Required]
        public Guid GuidRole { get; set; }
        [SystemProperty]
        public Guid? GuidCompanyRole { get; set; }
        public Guid? FksecCompany { get; set; }
        public string FksecCompanyText { get; set; }
        public Guid? FksecRole { get; set; }
        public string FksecRoleText { get; set; }
        /// <summary>
        /// Copies only the three keys; the Fk fields and their text keep the values already on this
        /// model.
        /// </summary>
        public void Bind(secCompanyRoleModel model)
        {
            this.GuidCompany = model.GuidCompany;
            this.GuidRole = model.GuidRole;
            this.GuidCompanyRole = model.GuidCompanyRole;
        }

        public SOLLAVO.Core.Security.BusinessObjects.secCompanyRole GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secCompanyRole businessObject = new SOLLAVO.Core.Security.BusinessObjects.secCompanyRole();
            if (this.GuidCompany != null) businessObject.GuidCompany = this.GuidCompany;
            if (this.GuidRole != null) businessObject.GuidRole = this.GuidRole;
            if(this.GuidCompanyRole != null )businessObject.GuidCompanyRole = this.GuidCompanyRole.Value;
            // GuidCompany is a non-nullable Guid, so the null test passes, a null FksecCompany is
            // filled from GuidCompany, and the .Value below has a value. An FksecCompany set
            // earlier takes precedence over GuidCompany, and this call also changes the model; the
            // role follows the same rule.
            if (this.GuidCompany != null && this.FksecCompany == null) this.FksecCompany = this.GuidCompany; 
            businessObject.secCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany{ GuidCompany = this.FksecCompany.Value };
            if (this.GuidRole != null && this.FksecRole == null) this.FksecRole = this.GuidRole; 
            businessObject.secRole = new SOLLAVO.Core.Security.BusinessObjects.secRole{ GuidRole = this.FksecRole.Value };
            return businessObject;
        }

        /// <summary>
        /// Fk fields and their text are set only when the related object is loaded; otherwise they
        /// keep their current values.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secCompanyRole businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidCompany = businessObject.GuidCompany;
            this.GuidRole = businessObject.GuidRole;
            this.GuidCompanyRole = businessObject.GuidCompanyRole;

            if (businessObject.secCompany != null)
            {
                this.FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                this.FksecCompany = businessObject.secCompany.GuidCompany;
            }

            if (businessObject.secRole != null)
            {
                this.FksecRoleText = businessObject.secRole.RoleName != null ? businessObject.secRole.RoleName.ToString() : "";
                this.FksecRole = businessObject.secRole.GuidRole;
            }

        }

    }
}
