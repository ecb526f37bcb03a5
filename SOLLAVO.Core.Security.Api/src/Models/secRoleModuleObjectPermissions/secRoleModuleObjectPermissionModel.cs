/*
 * Converts between an API model and a secRoleModuleObjectPermission business object, in both
 * directions. Binding from a business object copies each set field and assigns the four Guid keys
 * as they are. It also reads the linked business object, module, role and permission for their ids
 * and display names. GetBusinessObject goes the other way: it copies set values and attaches a
 * stub for each of those four references, carrying only its Guid. The *Text properties expose the
 * typed values as text for display and input.
 */
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;



namespace SOLLAVO.Core.Security.Api.Models.secRoleModuleObjectPermissions
{
    public class secRoleModuleObjectPermissionModel : ModelBase
    {
        #region Constructor

        /// <summary>
        /// The model constructor.
        /// </summary>
        /// <param name="resultObj">The business object to bind.</param>
        public secRoleModuleObjectPermissionModel(secRoleModuleObjectPermission resultObj)
        {
            Bind(resultObj);
        }

        public secRoleModuleObjectPermissionModel()
        { }

        #endregion


        #region Override Properties
        /// <summary>
        /// Id round-trips only GuidModule. Null or empty text clears GuidModule; Guid.Parse throws
        /// on malformed text. Reading it while GuidModule is null returns an empty string.
        /// </summary>
        public override string Id
        {
            get
            {
                return GuidModule.ToString();
            }

            set
            {
                GuidModule = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);

            }
        }

        #endregion

        #region  Override Methods

        /// <summary>
        /// Returns Bytes as text, or an empty string when Bytes is null. For example, 5 gives "5".
        /// </summary>
        public override string ToString()
        {
            if (Bytes.HasValue) return Bytes.ToString(); else return "";
        }

        #endregion
        public bool? IsAllowed { get; set; }

         /// <summary>
         /// Raw text for IsAllowedText. It is never parsed into IsAllowed, and GetBusinessObject
         /// reads only IsAllowed.
         /// </summary>
         public string _IsAllowedText = null; 
        public string IsAllowedText
        {
            // With no stored text, a set IsAllowed formats as "True" or "False", and a null one
            // gives an empty string.
            get { if (string.IsNullOrEmpty(_IsAllowedText)) { if (IsAllowed.HasValue) return IsAllowed.ToString(); else return string.Empty; } else { return _IsAllowedText; } }
            set { _IsAllowedText = value; }
        }

        public DateTime? UpdatedDate { get; set; }

        public string UpdatedDateText
        {
            // The "s" format gives the sortable yyyy-MM-ddTHH:mm:ss pattern, so the time of day is
            // kept.
            get { if (UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s"); else return string.Empty; }
            // Convert.ToDateTime parses with the current culture and throws a FormatException on
            // text it cannot read. Null or empty text is ignored, so the date cannot be cleared
            // through this property.
            set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }

        public DateTime? CreatedDate { get; set; }

        public string CreatedDateText
        {
            // ToShortDateString uses the current culture and drops the time. A value written back
            // through this setter therefore comes back at midnight, unlike UpdatedDateText.
            get { if (CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString(); else return string.Empty; }
            set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }
        [SystemProperty]
        public Guid? GuidModule { get; set; }

        [SystemProperty]
        public Guid? GuidBusinessObject { get; set; }

        [SystemProperty]
        public Guid? GuidRole { get; set; }

        [SystemProperty]
        public Guid? GuidPermission { get; set; }

        public Guid? CreatedBy { get; set; }

        public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// The bytes [int]
        /// </summary>
        public int? Bytes { get; set; }
 
         /// <summary>
         /// Raw text for BytesText, returned in place of Bytes when it is not empty. Setting it
         /// does not change Bytes.
         /// </summary>
         public string _BytesText = null; 
        public string BytesText
        {
            get { if (string.IsNullOrEmpty(_BytesText)) { if (Bytes.HasValue) return Bytes.ToString(); else return string.Empty; } else { return _BytesText; } }
            set { _BytesText = value; }
        }
        /// <summary>
        /// Ids of the four linked records. GetBusinessObject uses each one ahead of the matching
        /// Guid key. After binding from a business object, the paired *Text holds the linked
        /// record's name.
        /// </summary>
        public Guid? FksecBusinessObject { get; set; }
        public string FksecBusinessObjectText { get; set; } 

        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; } 

        public Guid? FksecRole { get; set; }
        public string FksecRoleText { get; set; } 

        public Guid? FksecPermission { get; set; }
        public string FksecPermissionText { get; set; } 



        /// <summary>
        /// This method copies the properties of another API-level model into this model.
        /// </summary>
        /// <param name="model">The API-level model.</param>
        public void Bind(secRoleModuleObjectPermissionModel model)
        {
            // Copies the ten value fields, nulls included, so a null in the source clears the
            // target. The Fk ids, their display texts and the *Text overrides are not copied.
            IsAllowed = model.IsAllowed;

            UpdatedDate = model.UpdatedDate;

            CreatedDate = model.CreatedDate;

            GuidModule = model.GuidModule;

            GuidBusinessObject = model.GuidBusinessObject;

            GuidRole = model.GuidRole;

            GuidPermission = model.GuidPermission;

            CreatedBy = model.CreatedBy;

            UpdatedBy = model.UpdatedBy;

            Bytes = model.Bytes;
        }

        /// <summary>
        /// This method gets the equivalent Business Domain object.
        /// </summary>
        /// <returns>Returns the secRoleModuleObjectPermission business domain object.</returns>
        public secRoleModuleObjectPermission GetBusinessObject()
        {
            secRoleModuleObjectPermission result = new secRoleModuleObjectPermission();

            // Each value is copied only when set; otherwise that field of the new object stays as
            // constructed.
            if (IsAllowed.HasValue) result.IsAllowed = IsAllowed.Value;

            if (UpdatedDate.HasValue) if (UpdatedDate.HasValue) result.UpdatedDate = UpdatedDate.Value;

            if (CreatedDate.HasValue) if (CreatedDate.HasValue) result.CreatedDate = CreatedDate.Value;

            if (GuidModule.HasValue) result.GuidModule = GuidModule.Value;

            if (GuidBusinessObject.HasValue) result.GuidBusinessObject = GuidBusinessObject.Value;

            if (GuidRole.HasValue) result.GuidRole = GuidRole.Value;

            if (GuidPermission.HasValue) result.GuidPermission = GuidPermission.Value;

            if (CreatedBy.HasValue) result.CreatedBy = CreatedBy.Value;

            if (UpdatedBy.HasValue) result.UpdatedBy = UpdatedBy.Value;

            if (Bytes.HasValue) result.Bytes = Bytes.Value;
            // When no Fk id was given, the matching Guid key stands in for it. Each reference
            // below is built only when one of the two is set.
            if (GuidBusinessObject.HasValue && !FksecBusinessObject.HasValue) FksecBusinessObject = GuidBusinessObject;
            if (FksecBusinessObject.HasValue) result.secBusinessObject = new secBusinessObject() { GuidBusinessObject = FksecBusinessObject.Value };
            // If GuidModule is M and FksecModule is N, the module reference carries N while
            // result.GuidModule stays M. If only M is set, M is written into FksecModule on this
            // model and used for the reference.
            if (GuidModule.HasValue && !FksecModule.HasValue) FksecModule = GuidModule;
            if (FksecModule.HasValue) result.secModule = new secModule() { GuidModule = FksecModule.Value };
            if (GuidRole.HasValue && !FksecRole.HasValue) FksecRole = GuidRole;
            if (FksecRole.HasValue) result.secRole = new secRole() { GuidRole = FksecRole.Value };
            if (GuidPermission.HasValue && !FksecPermission.HasValue) FksecPermission = GuidPermission;
            if (FksecPermission.HasValue) result.secPermission = new secPermission() { GuidPermission = FksecPermission.Value };
            return result;
        }

        /// <summary>
        /// This method binds the new state of an existing SOLLAVO.Core.Security.BusinessObjects.secRoleModuleObjectPermission-level business object to this API model object.
        /// </summary>
        /// <param name="businessObject">The SOLLAVO.Core.Security.BusinessObjects.secRoleModuleObjectPermission-level business object.</param>
        public void Bind(secRoleModuleObjectPermission businessObject)
        {
            BusinessObjectObject = businessObject;
            if (businessObject.IsAllowed.HasValue) IsAllowed = businessObject.IsAllowed.Value;

            if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;

            if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;

            // The four Guid keys are assigned as they are. The other fields change only when the
            // business object has a value, so earlier model values survive nulls.
            GuidModule = businessObject.GuidModule;

            GuidBusinessObject = businessObject.GuidBusinessObject;

            GuidRole = businessObject.GuidRole;

            GuidPermission = businessObject.GuidPermission;

            if (businessObject.CreatedBy.HasValue) CreatedBy = businessObject.CreatedBy.Value;

            if (businessObject.UpdatedBy.HasValue) UpdatedBy = businessObject.UpdatedBy.Value;

            if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;


            // Each linked record, when present, supplies its id and a display name taken from Name
            // or RoleName, or an empty string when that name is null. An absent link leaves the
            // model's Fk id and text unchanged.
            if (businessObject.secBusinessObject != null)
            {
                FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
                FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
            }
            if (businessObject.secModule != null)
            {
                FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                FksecModule = businessObject.secModule.GuidModule;
            }
            if (businessObject.secRole != null)
            {
                FksecRoleText = businessObject.secRole.RoleName != null ? businessObject.secRole.RoleName.ToString() : "";
                FksecRole = businessObject.secRole.GuidRole;
            }
            if (businessObject.secPermission != null)
            {
                FksecPermissionText = businessObject.secPermission.Name != null ? businessObject.secPermission.Name.ToString() : "";
                FksecPermission = businessObject.secPermission.GuidPermission;
            }
        }
    }
}
