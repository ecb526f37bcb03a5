/*
 * Carries a link between two content records, with an ordering value, between the API and the
 * secContentRelation business object. GuidContent and GuidParent each name a content record, and
 * each has its own foreign-key pair. FksecContent and FksecContent1 are filled by Bind from the
 * loaded secContent and secContent1. GetBusinessObject builds a fresh business object and copies
 * the values that are set. It then attaches key-only secContent stubs for both ends, first filling
 * any empty foreign key on the model from the matching Guid.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;


namespace SOLLAVO.Core.Security.Api.Models.secContentRelations
{
    public class secContentRelationModel : ModelBase
    {
        /// <summary>
        /// Raw texts written through OrderParentText and BytesText; neither is parsed into its
        /// number here.
        /// </summary>
        public String _OrderParentText = null;
        public String _BytesText = null;

        public secContentRelationModel(secContentRelation resultObj)
        {
            this.Bind(resultObj);
        }

        public secContentRelationModel() { }

        /// <summary>
        /// An empty GuidContentsRelation reads as an empty string. Null or empty text clears
        /// GuidContentsRelation; Guid.Parse throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return this.GuidContentsRelation.ToString();
            }
            set
            {
                this.GuidContentsRelation = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        public override String ToString()
        {
            // A relation with no OrderParent shows as an empty string; OrderParent = 3 shows as
            // "3".
            if (this.OrderParent.HasValue) return this.OrderParent.ToString(); else return "";
        }

        /// <summary>
        /// Non-nullable, so it defaults to Guid.Empty, which a [Required] check accepts since it
        /// only rejects null.
        /// </summary>
        [Required()]
        public Guid GuidContent { get; set; }

        [Required()]
        public Guid GuidParent { get; set; }

        public int? OrderParent { get; set; }

        public String OrderParentText
        {
            get
            {
                // Non-empty raw text wins: with OrderParent = 2 and no text this returns "2".
                // After OrderParentText = "x" it returns "x", and setting it to "" falls back to
                // the number again.
                if (String.IsNullOrEmpty(this._OrderParentText))
                    if (this.OrderParent.HasValue) return this.OrderParent.ToString(); else return String.Empty;
                else
                    return _OrderParentText;
            }
            set
            {
                _OrderParentText = value;
            }
        }

        [SystemProperty]
        public Guid? GuidContentsRelation { get; set; }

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
                // The "s" sortable pattern keeps the time to the second, while CreatedDateText
                // shows only the short date.
                if (this.UpdatedDate.HasValue) return this.UpdatedDate.Value.ToString("s"); else return String.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public Guid? FksecContent { get; set; }

        public String FksecContentText { get; set; }

        public Guid? FksecContent1 { get; set; }

        public String FksecContent1Text { get; set; }

        /// <summary>
        /// Copies stored values only; the raw texts and both foreign-key pairs stay as they were on
        /// this model.
        /// </summary>
        public void Bind(secContentRelationModel model)
        {
            this.GuidContent = model.GuidContent;
            this.GuidParent = model.GuidParent;
            this.OrderParent = model.OrderParent;
            this.GuidContentsRelation = model.GuidContentsRelation;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }

        public secContentRelation GetBusinessObject()
        {
            var businessObject = new secContentRelation();
            if (this.GuidContent != null) businessObject.GuidContent = this.GuidContent;
            // A non-nullable Guid compared with null is always unequal, so GuidParent is copied
            // even when it is Guid.Empty.
            if (this.GuidParent != null) businessObject.GuidParent = this.GuidParent;
            #region Optional fields
            if (this.OrderParent.HasValue) businessObject.OrderParent = this.OrderParent.Value;
            if (this.GuidContentsRelation.HasValue) businessObject.GuidContentsRelation = (Guid)this.GuidContentsRelation;
            if (this.Bytes.HasValue) businessObject.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue) businessObject.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue) businessObject.UpdatedDate = this.UpdatedDate.Value;
            #endregion
            if (this.GuidContent != null)
            {
                // An existing FksecContent wins over GuidContent; otherwise it is set from
                // GuidContent, which changes this model as a side effect of building the business
                // object.
                if (!this.FksecContent.HasValue) this.FksecContent = this.GuidContent;
                businessObject.secContent = new secContent()
                {
                    GuidContent = FksecContent.Value
                };
            }

            if (this.GuidParent != null)
            {
                // The same rule holds for the GuidParent end: FksecContent1 = A with GuidParent =
                // B yields a secContent1 stub keyed A.
                if (!this.FksecContent1.HasValue) this.FksecContent1 = this.GuidParent;
                businessObject.secContent1 = new secContent()
                {
                    GuidContent = FksecContent1.Value
                };
            }

            return businessObject;
        }

        public void Bind(secContentRelation businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidContent = businessObject.GuidContent;
            this.GuidParent = businessObject.GuidParent;
            #region Optional fields
            // A source without OrderParent leaves the model's current value, while
            // GuidContentsRelation is always overwritten from the source.
            if (businessObject.OrderParent.HasValue) this.OrderParent = businessObject.OrderParent.Value;
            this.GuidContentsRelation = businessObject.GuidContentsRelation;
            if (businessObject.Bytes.HasValue) this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            #endregion
            if (businessObject.secContent != null)
            {
                this.FksecContentText = businessObject.secContent.Title != null ? businessObject.secContent.Title.ToString() : "";
                this.FksecContent = businessObject.secContent.GuidContent;
            }

            // The two ends are read independently, so one can be filled while the other keeps its
            // earlier value.
            if (businessObject.secContent1 != null)
            {
                this.FksecContent1Text = businessObject.secContent1.Title != null ? businessObject.secContent1.Title.ToString() : "";
                this.FksecContent1 = businessObject.secContent1.GuidContent;
            }
        }
    }
}
