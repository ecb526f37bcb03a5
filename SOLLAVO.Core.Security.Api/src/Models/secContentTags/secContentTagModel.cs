/*
 * Maps a link between a content item and a tag to the secContentTag business object and back.
 * GetBusinessObject copies the GuidContent and GuidTag keys and builds secContent and secTag
 * references that hold only their GUIDs. Bind from a business object fills the Fk fields and uses
 * each linked item's Title as the display text.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secContentTags
{
    public partial class secContentTagModel : ModelBase
    {
        public secContentTagModel(SOLLAVO.Core.Security.BusinessObjects.secContentTag resultObj)
        {
            Bind(resultObj);
        }

        public secContentTagModel()
        {
        }

        /// <summary>
        /// Id is GuidContentTag as text: a null value gives "", null or empty text clears it, and
        /// malformed text makes Guid.Parse throw.
        /// </summary>
        public override string Id { get { return GuidContentTag.ToString(); } set { GuidContentTag =  string.IsNullOrEmpty(value) ? null : Guid.Parse(value);  } }

        /// <summary>
        /// Display text is the content GUID, not the Id.
        /// </summary>
        public override string ToString()
        {
              return this.GuidContent.ToString();
        }

        [Required]
        public Guid GuidContent { get; set; }
        [Required]
        public Guid GuidTag { get; set; }
        [SystemProperty]
        public Guid? GuidContentTag { get; set; }
        public Guid? FksecContent { get; set; }
        public string FksecContentText { get; set; }
        public Guid? FksecTag { get; set; }
        public string FksecTagText { get; set; }
        /// <summary>
        /// Copies the three keys only; Fk fields and display text are not carried over.
        /// </summary>
        public void Bind(secContentTagModel model)
        {
            this.GuidContent = model.GuidContent;
            this.GuidTag = model.GuidTag;
            this.GuidContentTag = model.GuidContentTag;
        }

        public SOLLAVO.Core.Security.BusinessObjects.secContentTag GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secContentTag businessObject = new SOLLAVO.Core.Security.BusinessObjects.secContentTag();
            if (this.GuidContent != null) businessObject.GuidContent = this.GuidContent;
            if (this.GuidTag != null) businessObject.GuidTag = this.GuidTag;
            if(this.GuidContentTag != null )businessObject.GuidContentTag = this.GuidContentTag.Value;
            // GuidContent is a non-nullable Guid, so a null FksecContent is filled from it and the
            // .Value below does not throw. An FksecContent that is already set wins over
            // GuidContent for the reference, and the tag two lines down follows the same rule.
            if (this.GuidContent != null && this.FksecContent == null) this.FksecContent = this.GuidContent; 
            businessObject.secContent = new SOLLAVO.Core.Security.BusinessObjects.secContent{ GuidContent = this.FksecContent.Value };
            if (this.GuidTag != null && this.FksecTag == null) this.FksecTag = this.GuidTag; 
            businessObject.secTag = new SOLLAVO.Core.Security.BusinessObjects.secTag{ GuidTag = this.FksecTag.Value };
            return businessObject;
        }

        /// <summary>
        /// Titles feed the Fk text fields and a null Title gives ""; if secContent or secTag is not
        /// loaded, those fields keep their values.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secContentTag businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidContent = businessObject.GuidContent;
            this.GuidTag = businessObject.GuidTag;
            this.GuidContentTag = businessObject.GuidContentTag;

            if (businessObject.secContent != null)
            {
                this.FksecContentText = businessObject.secContent.Title != null ? businessObject.secContent.Title.ToString() : "";
                this.FksecContent = businessObject.secContent.GuidContent;
            }

            if (businessObject.secTag != null)
            {
                this.FksecTagText = businessObject.secTag.Title != null ? businessObject.secTag.Title.ToString() : "";
                this.FksecTag = businessObject.secTag.GuidTag;
            }

        }

    }
}
