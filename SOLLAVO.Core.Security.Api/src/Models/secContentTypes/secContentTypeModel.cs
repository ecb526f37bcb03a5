/*
 * Carries a content type between the API and the secContentType business object: a key plus
 * singular and plural names, each in three variants (plain, _ES and _EN). Bind from the business
 * object copies its fields in and keeps the source in BusinessObjectObject. GetBusinessObject
 * builds a fresh business object, trimming each name and skipping values that are not set. Id and
 * GuidContentType are one key, seen as text and as a Guid.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;


namespace SOLLAVO.Core.Security.Api.Models.secContentTypes
{
    public class secContentTypeModel : ModelBase
    {
        /// <summary>
        /// Raw text written through BytesText; it is returned as is when non-empty and never fed
        /// back into Bytes.
        /// </summary>
        public String _BytesText = null;

        public secContentTypeModel(secContentType resultObj)
        {
            this.Bind(resultObj);
        }

        public secContentTypeModel() { }
        
        /// <summary>
        /// An empty GuidContentType reads as an empty string. Null or empty text clears
        /// GuidContentType; Guid.Parse throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return this.GuidContentType.ToString();
            }
            set
            {
                this.GuidContentType = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        public override String ToString()
        {
            // Falls back to an empty string, not the key, when Name is null, even if
            // ContentTypeKey is set.
            if (this.Name != null) return this.Name.ToString(); else return "";
        }

        public string Name { get; set; }

        public string ContentTypeKey { get; set; }

        [SystemProperty]
        public Guid? GuidContentType { get; set; }

        public string Name_ES { get; set; }

        public string Name_EN { get; set; }

        public string PluralName { get; set; }

        public string PluralName_ES { get; set; }

        public string PluralName_EN { get; set; }

        public int? Bytes { get; set; }

        public String BytesText
        {
            get
            {
                // After BytesText = "" the getter falls back to Bytes again; for example, Bytes =
                // 40 reads "40".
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
                // Only the date survives the round trip, so writing the text back sets CreatedDate
                // to midnight. Convert.ToDateTime throws FormatException on text the current
                // culture cannot parse.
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
                // Empty text is ignored rather than clearing UpdatedDate, so blank input keeps the
                // old value.
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Copies every stored value, including the six name fields, but not _BytesText. BytesText
        /// then shows the copied Bytes unless this model already held raw text.
        /// </summary>
        public void Bind(secContentTypeModel model)
        {
            this.Name = model.Name;
            this.ContentTypeKey = model.ContentTypeKey;
            this.GuidContentType = model.GuidContentType;
            this.Name_ES = model.Name_ES;
            this.Name_EN = model.Name_EN;
            this.PluralName = model.PluralName;
            this.PluralName_ES = model.PluralName_ES;
            this.PluralName_EN = model.PluralName_EN;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }

        public secContentType GetBusinessObject()
        {
            var businessObject = new secContentType();
            // Each name is trimmed and its tabs removed, so "  Item\tType " becomes "ItemType".
            // Null names are skipped, and the business object keeps its own defaults for them.
            if (this.Name != null) businessObject.Name = this.Name.Trim().Replace("\t", string.Empty);
            if (this.ContentTypeKey != null) businessObject.ContentTypeKey = this.ContentTypeKey.Trim().Replace("\t", string.Empty);
            if (this.GuidContentType.HasValue) businessObject.GuidContentType = (Guid)this.GuidContentType;
            if (this.Name_ES != null) businessObject.Name_ES = this.Name_ES.Trim().Replace("\t", string.Empty);
            if (this.Name_EN != null) businessObject.Name_EN = this.Name_EN.Trim().Replace("\t", string.Empty);
            if (this.PluralName != null) businessObject.PluralName = this.PluralName.Trim().Replace("\t", string.Empty);
            if (this.PluralName_ES != null) businessObject.PluralName_ES = this.PluralName_ES.Trim().Replace("\t", string.Empty);
            if (this.PluralName_EN != null) businessObject.PluralName_EN = this.PluralName_EN.Trim().Replace("\t", string.Empty);
            #region Optional fields
            // Optional numbers and dates are copied only when they have a value; otherwise the new
            // business object's defaults stand.
            if (this.Bytes.HasValue) businessObject.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue) businessObject.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue) businessObject.UpdatedDate = this.UpdatedDate.Value;
            #endregion
            return businessObject;
        }

        public void Bind(secContentType businessObject)
        {
            this.BusinessObjectObject = businessObject;
            // Text is copied as stored, without the trimming GetBusinessObject applies. A null
            // source value leaves the model's existing text, so binding two objects in a row can
            // mix their names.
            if (businessObject.Name != null) this.Name = businessObject.Name;
            if (businessObject.ContentTypeKey != null) this.ContentTypeKey = businessObject.ContentTypeKey;
            // The key is always overwritten from the source.
            this.GuidContentType = businessObject.GuidContentType;
            if (businessObject.Name_ES != null) this.Name_ES = businessObject.Name_ES;
            if (businessObject.Name_EN != null) this.Name_EN = businessObject.Name_EN;
            if (businessObject.PluralName != null) this.PluralName = businessObject.PluralName;
            if (businessObject.PluralName_ES != null) this.PluralName_ES = businessObject.PluralName_ES;
            if (businessObject.PluralName_EN != null) this.PluralName_EN = businessObject.PluralName_EN;
            #region Optional fields
            if (businessObject.Bytes.HasValue) this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            #endregion
        }
    }
}
