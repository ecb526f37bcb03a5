/*
 * Maps a module-to-role link between the API and the secModuleRole business object. The model
 * keeps the nullable GuidModule and GuidRole keys beside Fk fields and display text for the linked
 * module and role. GetBusinessObject builds each reference only when one of its two values is set
 * and prefers the Fk value. Bind from a business object fills the text from the module's Name and
 * the role's RoleName.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secModuleRoles
{
    public partial class secModuleRoleModel : ModelBase
    {
        public secModuleRoleModel(SOLLAVO.Core.Security.BusinessObjects.secModuleRole resultObj)
        {
            Bind(resultObj);
        }

        public secModuleRoleModel()
        {
        }

        /// <summary>
        /// Id is GuidModuleRole as text. Null or empty text clears GuidModuleRole; Guid.Parse throws
        /// on malformed text.
        /// </summary>
        public override string Id { get { return GuidModuleRole.ToString(); } set { GuidModuleRole =  string.IsNullOrEmpty(value) ? null : Guid.Parse(value);  } }

        /// <summary>
        /// Display text is the row's own GUID; a null GuidModuleRole gives an empty string.
        /// </summary>
        public override string ToString()
        {
              return this.GuidModuleRole.ToString();
        }

        [SystemProperty]
        public Guid? GuidModuleRole { get; set; }
        public Guid? GuidModule { get; set; }
        public Guid? GuidRole { get; set; }
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }
        public Guid? FksecRole { get; set; }
        public string FksecRoleText { get; set; }
        /// <summary>
        /// Copies the three keys; Fk fields and display text stay as they were.
        /// </summary>
        public void Bind(secModuleRoleModel model)
        {
            this.GuidModuleRole = model.GuidModuleRole;
            this.GuidModule = model.GuidModule;
            this.GuidRole = model.GuidRole;
        }

        public SOLLAVO.Core.Security.BusinessObjects.secModuleRole GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secModuleRole businessObject = new SOLLAVO.Core.Security.BusinessObjects.secModuleRole();
            if(this.GuidModuleRole != null )businessObject.GuidModuleRole = this.GuidModuleRole.Value;
            if(this.GuidModule != null )businessObject.GuidModule = this.GuidModule.Value;
            if(this.GuidRole != null )businessObject.GuidRole = this.GuidRole.Value;
            // The outer test guarantees that FksecModule is non-null after the next line, so
            // .Value cannot throw. With FksecModule f and GuidModule g both set, the reference
            // gets f while businessObject.GuidModule holds g. Filling FksecModule from GuidModule
            // also changes this model.
            if (this.FksecModule != null || this.GuidModule != null)
            {
                if (this.GuidModule != null && this.FksecModule == null) this.FksecModule = this.GuidModule; 
                businessObject.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule{ GuidModule = this.FksecModule.Value };
            }
            // Same rule for the role: FksecRole is used first and GuidRole second, and no secRole
            // is built when both are null.
            if (this.FksecRole != null || this.GuidRole != null)
            {
                if (this.GuidRole != null && this.FksecRole == null) this.FksecRole = this.GuidRole; 
                businessObject.secRole = new SOLLAVO.Core.Security.BusinessObjects.secRole{ GuidRole = this.FksecRole.Value };
            }
            return businessObject;
        }

        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secModuleRole businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidModuleRole = businessObject.GuidModuleRole;
            // Module and role keys are overwritten only by non-null source values, so a null there
            // keeps the model's current key.
            if (businessObject.GuidModule != null) this.GuidModule = businessObject.GuidModule;
            if (businessObject.GuidRole != null) this.GuidRole = businessObject.GuidRole;

            if (businessObject.secModule != null)
            {
                this.FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                this.FksecModule = businessObject.secModule.GuidModule;
            }

            if (businessObject.secRole != null)
            {
                this.FksecRoleText = businessObject.secRole.RoleName != null ? businessObject.secRole.RoleName.ToString() : "";
                this.FksecRole = businessObject.secRole.GuidRole;
            }

        }

    }
}
