using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;



namespace SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions
{
    /// <summary>
    /// API model for a role's permission on a data column. Id exposes only GuidRole, not the full
    /// key.
    /// </summary>
    public class secRoleDataPermissionModel : ModelBase
    {
        #region Constructor

        /// <summary>
        /// The model constructor.
        /// </summary>
        /// <param name="resultObj">The business object to bind.</param>
        public secRoleDataPermissionModel(secRoleDataPermission resultObj)
        {
            Bind(resultObj);
        }

        public secRoleDataPermissionModel()
        { }

        #endregion


        #region Override Properties
        public override string Id
        {
            get
            {
                return GuidRole.ToString();
            }

            set
            {
                // Null or empty text clears GuidRole; Guid.Parse throws on malformed text.
                GuidRole = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);

            }
        }

        #endregion

        #region  Override Methods

        public override string ToString()
        {
            // Returns the Bytes number as text, or an empty string when Bytes is null.
            if (Bytes.HasValue) return Bytes.ToString(); else return "";
        }

        #endregion
        [SystemProperty]
        public Guid? GuidRole { get; set; }

        [SystemProperty]
        public Guid? GuidDataColumn { get; set; }

        [SystemProperty]
        public Guid? GuidPermission { get; set; }

        /// <summary>
        /// The bytes [int]
        /// </summary>
        public int? Bytes { get; set; }
 
         public string _BytesText = null; 
        public string BytesText
        {
            // A set text takes precedence and is not parsed back into Bytes.
            get { if (string.IsNullOrEmpty(_BytesText)) { if (Bytes.HasValue) return Bytes.ToString(); else return string.Empty; } else { return _BytesText; } }
            set { _BytesText = value; }
        }

        public DateTime? CreatedDate { get; set; }

        public string CreatedDateText
        {
            // Short date drops the time, while UpdatedDateText uses the "s" pattern.
            get { if (CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString(); else return string.Empty; }
            set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }

        public DateTime? UpdatedDate { get; set; }

        public string UpdatedDateText
        {
            get { if (UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s"); else return string.Empty; }
            // An empty value leaves the date unchanged. Unparsable text throws FormatException.
            set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }
        public Guid? FksecDataColumn { get; set; }
        public string FksecDataColumnText { get; set; } 

        public Guid? FksecRole { get; set; }
        public string FksecRoleText { get; set; } 


        /// <summary>
        /// This method copies the properties of another API-level model into this model.
        /// </summary>
        /// <param name="model">The API-level model.</param>
        public void Bind(secRoleDataPermissionModel model)
        {
            GuidRole = model.GuidRole;

            GuidDataColumn = model.GuidDataColumn;

            GuidPermission = model.GuidPermission;

            Bytes = model.Bytes;

            CreatedDate = model.CreatedDate;

            UpdatedDate = model.UpdatedDate;
        }

        /// <summary>
        /// This method gets the equivalent Business Domain object.
        /// </summary>
        /// <returns>Returns the secRoleDataPermission business domain object.</returns>
        public secRoleDataPermission GetBusinessObject()
        {
            secRoleDataPermission result = new secRoleDataPermission();

            if (GuidRole.HasValue) result.GuidRole = GuidRole.Value;

            if (GuidDataColumn.HasValue) result.GuidDataColumn = GuidDataColumn.Value;

            if (GuidPermission.HasValue) result.GuidPermission = GuidPermission.Value;

            if (Bytes.HasValue) result.Bytes = Bytes.Value;

            if (CreatedDate.HasValue) if (CreatedDate.HasValue) result.CreatedDate = CreatedDate.Value;

            if (UpdatedDate.HasValue) if (UpdatedDate.HasValue) result.UpdatedDate = UpdatedDate.Value;
            // Falls back to the Guid keys for the Fk ids. If both the key and the Fk id are null,
            // the reference is left unset. Only data-column and role references are built, even
            // though GuidPermission exists.
            if (GuidDataColumn.HasValue && !FksecDataColumn.HasValue) FksecDataColumn = GuidDataColumn;
            if (FksecDataColumn.HasValue) result.secDataColumn = new secDataColumn() { GuidDataColumn = FksecDataColumn.Value };
            if (GuidRole.HasValue && !FksecRole.HasValue) FksecRole = GuidRole;
            if (FksecRole.HasValue) result.secRole = new secRole() { GuidRole = FksecRole.Value };
            return result;
        }

        /// <summary>
        /// This method binds the new state of an existing SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission-level business object to this API model object.
        /// </summary>
        /// <param name="businessObject">The SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission-level business object.</param>
        public void Bind(secRoleDataPermission businessObject)
        {
            BusinessObjectObject = businessObject;
            GuidRole = businessObject.GuidRole;

            GuidDataColumn = businessObject.GuidDataColumn;

            GuidPermission = businessObject.GuidPermission;

            if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;


            if (businessObject.secDataColumn != null)
            {
                // The display text for the data column is its TableName.
                FksecDataColumnText = businessObject.secDataColumn.TableName != null ? businessObject.secDataColumn.TableName.ToString() : "";
                FksecDataColumn = businessObject.secDataColumn.GuidDataColumn;
            }
            if (businessObject.secRole != null)
            {
                FksecRoleText = businessObject.secRole.RoleName != null ? businessObject.secRole.RoleName.ToString() : "";
                FksecRole = businessObject.secRole.GuidRole;
            }
        }
    }
}
