/*
 * Maps a module-to-permission link between the API and the secModulePermission business object.
 * The row's own key, GuidModulePermission, is required, while the module and permission keys are
 * nullable. GetBusinessObject fills the Fk fields from those keys when the Fk fields are empty and
 * builds references that hold only GUIDs. Bind from a business object reads the names back into
 * the Fk text fields.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secModulePermissions
{
    public partial class secModulePermissionModel : ModelBase
    {
        public secModulePermissionModel(SOLLAVO.Core.Security.BusinessObjects.secModulePermission resultObj)
        {
            Bind(resultObj);
        }

        public secModulePermissionModel()
        {
        }

        /// <summary>
        /// Id maps to GuidModulePermission, so the row's own GUID identifies
        /// this row.
        /// </summary>
        public override string Id { get { return GuidModulePermission.ToString(); } set { GuidModulePermission =  Guid.Parse(value);  } }

        /// <summary>
        /// Display text is the module GUID; a null GuidModule gives an empty string.
        /// </summary>
        public override string ToString()
        {
              return this.GuidModule.ToString();
        }

        [SystemProperty]
        public Guid? GuidModule { get; set; }
        [SystemProperty]
        public Guid? GuidPermission { get; set; }
        
        [Required]
        public Guid GuidModulePermission { get; set; }
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }
        public Guid? FksecPermission { get; set; }
        public string FksecPermissionText { get; set; }
        /// <summary>
        /// Copies the three keys; Fk fields and their text keep their values.
        /// </summary>
        public void Bind(secModulePermissionModel model)
        {
            this.GuidModule = model.GuidModule;
            this.GuidPermission = model.GuidPermission;
            this.GuidModulePermission = model.GuidModulePermission;
        }

        /// <summary>
        /// As in secModuleRole, the module and permission references are built only when the Fk
        /// or the Guid value is set.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secModulePermission GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secModulePermission businessObject = new SOLLAVO.Core.Security.BusinessObjects.secModulePermission();
            if(this.GuidModule != null )businessObject.GuidModule = this.GuidModule.Value;
            if(this.GuidPermission != null )businessObject.GuidPermission = this.GuidPermission.Value;
            // GuidModulePermission is a non-nullable Guid, so it is always copied, and it stays
            // Guid.Empty if nothing has set it.
            if (this.GuidModulePermission != null) businessObject.GuidModulePermission = this.GuidModulePermission;
            // A preset FksecModule wins over GuidModule, and filling it changes this model. For
            // example, GuidModule g with FksecModule null gives FksecModule g and a secModule
            // whose GuidModule is g; with both null, no secModule is built.
            if (this.GuidModule != null && this.FksecModule == null) this.FksecModule = this.GuidModule; 
            if (this.FksecModule != null) businessObject.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule{ GuidModule = this.FksecModule.Value };
            if (this.GuidPermission != null && this.FksecPermission == null) this.FksecPermission = this.GuidPermission; 
            if (this.FksecPermission != null) businessObject.secPermission = new SOLLAVO.Core.Security.BusinessObjects.secPermission{ GuidPermission = this.FksecPermission.Value };
            return businessObject;
        }

        /// <summary>
        /// Keeps the source in BusinessObjectObject; Fk fields and names are updated only when the
        /// related object is loaded, and a null Name becomes "".
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secModulePermission businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidModule = businessObject.GuidModule;
            this.GuidPermission = businessObject.GuidPermission;
            this.GuidModulePermission = businessObject.GuidModulePermission;

            if (businessObject.secModule != null)
            {
                this.FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                this.FksecModule = businessObject.secModule.GuidModule;
            }

            if (businessObject.secPermission != null)
            {
                this.FksecPermissionText = businessObject.secPermission.Name != null ? businessObject.secPermission.Name.ToString() : "";
                this.FksecPermission = businessObject.secPermission.GuidPermission;
            }

        }

    }
}
