/*
 * Carries a content menu entry, with its link to a content record, between the API and the
 * secContentMenu business object. When a related secContent is loaded, Bind copies its GuidContent
 * and title into FksecContent and FksecContentText. GetBusinessObject reverses this and attaches a
 * secContent stub that holds only the key. GetBusinessObject also fills FksecContent on the model
 * when it is empty, so a call changes the model as well as returning a new object.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;


namespace SOLLAVO.Core.Security.Api.Models.secContentMenus
{
    public class secContentMenuModel : ModelBase
    {
        public String _BytesText = null;

        public secContentMenuModel(secContentMenu resultObj)
        {
            this.Bind(resultObj);
        }

        public secContentMenuModel() { }
        
        /// <summary>
        /// An empty GuidContentMenu reads as an empty string. Null or empty text clears
        /// GuidContentMenu; Guid.Parse throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return this.GuidContentMenu.ToString();
            }
            set
            {
                this.GuidContentMenu = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        public override String ToString()
        {
            if (this.MenuKey != null) return this.MenuKey.ToString(); else return "";
        }

        /// <summary>
        /// Being a non-nullable Guid, this holds Guid.Empty when never set, and a [Required] check
        /// does not reject that value because it only tests for null.
        /// </summary>
        [Required()]
        public Guid GuidContent { get; set; }

        [Required()]
        public string MenuKey { get; set; }

        [SystemProperty]
        public Guid? GuidContentMenu { get; set; }

        public int? Bytes { get; set; }

        public String BytesText
        {
            get
            {
                if (String.IsNullOrEmpty(this._BytesText))
                    if (this.Bytes.HasValue) return this.Bytes.ToString(); else return String.Empty;
                else
                    return _BytesText;
            }
            set
            {
                _BytesText = value;
            }
        }

        public DateTime? CreatedDate { get; set; }
        public String CreatedDateText
        {
            get
            {
                if (this.CreatedDate.HasValue) return this.CreatedDate.Value.ToShortDateString(); else return String.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.CreatedDate = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDate { get; set; }
        public String UpdatedDateText
        {
            get
            {
                if (this.UpdatedDate.HasValue) return this.UpdatedDate.Value.ToString("s"); else return String.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public Guid? FksecContent { get; set; }

        /// <summary>
        /// Display text of the linked content, taken from its Title in Bind; GetBusinessObject does
        /// not send it back.
        /// </summary>
        public String FksecContentText { get; set; }

        /// <summary>
        /// Copies the stored values only; FksecContent and FksecContentText are left untouched, so
        /// a later GetBusinessObject may still use this model's earlier FksecContent.
        /// </summary>
        public void Bind(secContentMenuModel model)
        {
            this.GuidContent = model.GuidContent;
            this.MenuKey = model.MenuKey;
            this.GuidContentMenu = model.GuidContentMenu;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }

        public secContentMenu GetBusinessObject()
        {
            var businessObject = new secContentMenu();
            // GuidContent is a non-nullable Guid, so this comparison holds for every value,
            // including Guid.Empty.
            if (this.GuidContent != null) businessObject.GuidContent = this.GuidContent;
            if (this.MenuKey != null) businessObject.MenuKey = this.MenuKey.Trim().Replace("\t", string.Empty);
            if (this.GuidContentMenu.HasValue) businessObject.GuidContentMenu = (Guid)this.GuidContentMenu;
            #region Optional fields
            if (this.Bytes.HasValue) businessObject.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue) businessObject.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue) businessObject.UpdatedDate = this.UpdatedDate.Value;
            #endregion
            if (this.GuidContent != null)
            {
                // A FksecContent that is already set, for example by Bind, takes precedence over
                // GuidContent: with FksecContent = A and GuidContent = B, the stub gets A.
                // Otherwise FksecContent is filled from GuidContent and stays filled for later
                // calls.
                if (!this.FksecContent.HasValue) this.FksecContent = this.GuidContent;
                // The attached secContent holds only GuidContent; none of the content's other
                // fields are set.
                businessObject.secContent = new secContent()
                {
                    GuidContent = FksecContent.Value
                };
            }

            return businessObject;
        }

        public void Bind(secContentMenu businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidContent = businessObject.GuidContent;
            // MenuKey is cleaned on the way in as well: null becomes an empty string and outer
            // spaces and tabs are removed, so ToString does not see null after this Bind.
            this.MenuKey = businessObject.MenuKey != null ? businessObject.MenuKey.Trim().Replace("\t", string.Empty) : "";
            this.GuidContentMenu = businessObject.GuidContentMenu;
            #region Optional fields
            if (businessObject.Bytes.HasValue) this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            #endregion
            // Only a loaded secContent fills the foreign-key fields; when it is null, they keep
            // whatever the model held before.
            if (businessObject.secContent != null)
            {
                this.FksecContentText = businessObject.secContent.Title != null ? businessObject.secContent.Title.ToString() : "";
                this.FksecContent = businessObject.secContent.GuidContent;
            }
        }
    }
}
