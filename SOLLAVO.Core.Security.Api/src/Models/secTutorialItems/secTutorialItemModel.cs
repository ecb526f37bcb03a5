/*
 * Maps a tutorial item between its business object and an API-facing model; the item has an order
 * number, image URL and content text and points to a tutorial by key. Bind(business object), which
 * the constructor also runs, copies values in, keeps the source in BusinessObjectObject, and fills
 * the tutorial key with its name. GetBusinessObject builds a new business object, trimming text
 * and removing tabs, and attaches a related tutorial that is given only its key. PropertyNames
 * holds member names as constants.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secTutorials;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secTutorialItems
{
    /// <summary>  
    /// Summary description for secTutorialItem.  
    /// </summary>  
    public class secTutorialItemModel : ModelBase
    {
        /// <summary>The names of the model's properties, for filters and field lists.</summary>
        public struct PropertyNames
        {
            /// <summary>
            /// Each constant's value equals its name, so code can refer to a member by name without
            /// typing the string.
            /// </summary>
            public const string CreatedBy = "CreatedBy";
            public const string CreatedDate = "CreatedDate";
            public const string GuidTutorial = "GuidTutorial";
            public const string GuidTutorialItem = "GuidTutorialItem";
            public const string Id = "Id";
            public const string ImageUrl = "ImageUrl";
            public const string OrderContentHtml = "OrderContentHtml";
            public const string OrderItem = "OrderItem";
            public const string UpdatedBy = "UpdatedBy";
            public const string UpdatedDate = "UpdatedDate";
            public const string secTutorial = "secTutorial";
        }

        /// <summary>
        /// Override texts: when non-empty, OrderItemText and IsDeletedText return them instead of
        /// the values' own text.
        /// </summary>
        public string _OrderItemText = null;
        public string _IsDeletedText = null;

        public secTutorialItemModel(Security.BusinessObjects.secTutorialItem resultObj)
        {
            this.Bind(resultObj);
        }

        public secTutorialItemModel()
        {
        }

        public override string Id
        {
            get { return GuidTutorialItem!= null? GuidTutorialItem.ToString() : ""; }
            // Null or empty text clears GuidTutorialItem; Guid.Parse throws on malformed text.
            set { GuidTutorialItem=string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Shows the image URL, or empty text when it is null.
            return ImageUrl != null? ImageUrl.ToString() : "";
        }

        #region Attributes

        #region analyzed


        /// <summary>
        /// System Property: Primary Key
        /// </summary>
        [SystemProperty]
        public Guid? GuidTutorialItem { get; set; }

        public int? OrderItem { get; set; }
        public string OrderItemText
        {
            // Example: no override with OrderItem 2 gives "2"; OrderItem null gives "".
            get { return string.IsNullOrEmpty(_OrderItemText) ? OrderItem.HasValue? OrderItem.ToString() : string.Empty : _OrderItemText; }
            set { _OrderItemText = value; }
        }

        public Guid? GuidTutorial { get; set; }

        public string ImageUrl { get; set; }

        public string OrderContentHtml { get; set; }

        public Guid? CreatedBy { get; set; }

        public Guid? UpdatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }
        public string CreatedDateText
        {
            get { return CreatedDate.HasValue? CreatedDate.Value.ToShortDateString() : string.Empty; }
            // Parses with Convert.ToDateTime, which throws on text it cannot read; null or empty
            // text is ignored, so CreatedDate cannot be cleared through this setter.
            set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }

        public DateTime? UpdatedDate { get; set; }
        public string UpdatedDateText
        {
            // Keeps the time in the sortable "s" pattern, whereas CreatedDateText keeps only the
            // date.
            get { return UpdatedDate.HasValue? UpdatedDate.Value.ToString("s") : string.Empty; }
            set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }

        public bool? IsDeleted { get; set; }
        public string IsDeletedText
        {
            // IsDeleted is nullable here, so with no override an unset flag gives empty text and a
            // set one gives "True" or "False".
            get { return string.IsNullOrEmpty(_IsDeletedText) ? IsDeleted.HasValue? IsDeleted.ToString() : string.Empty : _IsDeletedText; }
            set { _IsDeletedText = value; }
        }

        #endregion

        #region FK
        public Guid? FksecTutorial { get; set; }
        public string FksecTutorialText { get; set; }
        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Copies all ten stored values from another model, nulls included; Fk fields and override
        /// texts stay unchanged.
        /// </summary>
        public void Bind(Models.secTutorialItems.secTutorialItemModel model)
        {
            this.GuidTutorialItem = model.GuidTutorialItem;
            this.OrderItem = model.OrderItem;
            this.GuidTutorial = model.GuidTutorial;
            this.ImageUrl = model.ImageUrl;
            this.OrderContentHtml = model.OrderContentHtml;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.IsDeleted = model.IsDeleted;
        }

            public SOLLAVO.Core.Security.BusinessObjects.secTutorialItem GetBusinessObject()
            {
                SOLLAVO.Core.Security.BusinessObjects.secTutorialItem resultObj = new SOLLAVO.Core.Security.BusinessObjects.secTutorialItem();

                if (this.GuidTutorialItem.HasValue) resultObj.GuidTutorialItem = this.GuidTutorialItem.Value;
                if (this.OrderItem.HasValue) resultObj.OrderItem = this.OrderItem.Value;
                if (this.GuidTutorial.HasValue) resultObj.GuidTutorial = this.GuidTutorial.Value;
                // Text is trimmed at both ends and every tab is removed, inner ones too: "
                // a<tab>b.png " becomes "ab.png". Inner spaces stay, and Bind does not apply this
                // cleanup in the other direction.
                if (this.ImageUrl != null) resultObj.ImageUrl = this.ImageUrl.Trim().Replace("\t", string.Empty);
                if (this.OrderContentHtml != null) resultObj.OrderContentHtml = this.OrderContentHtml.Trim().Replace("\t", string.Empty);
                if (this.CreatedBy.HasValue) resultObj.CreatedBy = this.CreatedBy.Value;
                if (this.UpdatedBy.HasValue) resultObj.UpdatedBy = this.UpdatedBy.Value;
                if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue)resultObj.CreatedDate = this.CreatedDate.Value;
                if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue)resultObj.UpdatedDate = this.UpdatedDate.Value;
                if (this.IsDeleted.HasValue) resultObj.IsDeleted = this.IsDeleted.Value;

                // A set FksecTutorial wins over GuidTutorial; otherwise GuidTutorial is written
                // into FksecTutorial, which changes this model before the related tutorial is
                // created with that key. With neither set, secTutorial is not assigned.
                if (this.FksecTutorial.HasValue || this.GuidTutorial.HasValue)
                {
                    if (this.GuidTutorial.HasValue && !this.FksecTutorial.HasValue) this.FksecTutorial = this.GuidTutorial;
                    resultObj.secTutorial = new Security.BusinessObjects.secTutorial{ GuidTutorial = this.FksecTutorial.Value};
                }


                return resultObj;
            }

        /// <summary>
        /// The key is copied as given and the rest only when present, so a null in the business
        /// object keeps the model's earlier value rather than clearing it.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secTutorialItem businessObject)
        {
            this.BusinessObjectObject = businessObject;

            this.GuidTutorialItem = businessObject.GuidTutorialItem;
            if (businessObject.OrderItem.HasValue) this.OrderItem = businessObject.OrderItem.Value;
            if (businessObject.GuidTutorial.HasValue) this.GuidTutorial = businessObject.GuidTutorial.Value;
            if (businessObject.ImageUrl != null) this.ImageUrl = businessObject.ImageUrl;
            if (businessObject.OrderContentHtml != null) this.OrderContentHtml = businessObject.OrderContentHtml;
            if (businessObject.CreatedBy.HasValue) this.CreatedBy = businessObject.CreatedBy.Value;
            if (businessObject.UpdatedBy.HasValue) this.UpdatedBy = businessObject.UpdatedBy.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.IsDeleted.HasValue) this.IsDeleted = businessObject.IsDeleted.Value;

            // The tutorial's Name becomes the display text, empty when null, and its key fills
            // FksecTutorial.
            if (businessObject.secTutorial != null)
            {
                this.FksecTutorialText = businessObject.secTutorial.Name != null?businessObject.secTutorial.Name.ToString():"";
                this.FksecTutorial = businessObject.secTutorial.GuidTutorial;
            }
           
        }
        #endregion
    }
}
