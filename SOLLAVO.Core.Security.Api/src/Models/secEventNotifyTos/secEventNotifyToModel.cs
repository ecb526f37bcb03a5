/*
 * Maps a notification recipient record between the API layer and the secEventNotifyTo business
 * object, with text views of its number and date fields. A model is filled from a business object
 * through the constructor or Bind(secEventNotifyTo), or from another model through
 * Bind(secEventNotifyToModel). GetBusinessObject turns the model back into a new secEventNotifyTo.
 * Two links are each held twice: the notification as GuidEventNotify and FksecEventNotify, and the
 * catalog value as GuidDestinataryType and FksecReusableCatalogValue. GetBusinessObject reconciles
 * each pair and attaches a related object that carries only the id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Models.secEventNotifyTos
{
    public class secEventNotifyToModel : ModelBase
    {
        /// <summary>
        /// Fills the model at once from a business object; a null argument throws inside Bind when
        /// its fields are read.
        /// </summary>
        public secEventNotifyToModel(secEventNotifyTo resultObj)
        {
            Bind(resultObj);
        }

        public secEventNotifyToModel()
        {

        }

        /// <summary>
        /// The id travels as text: the getter gives an empty string when GuidEventNotifyTo is null,
        /// and the setter leaves it null for null or empty text and throws on text that is not a GUID.
        /// </summary>
        public override string Id { get { return GuidEventNotifyTo.ToString(); } set { GuidEventNotifyTo = string.IsNullOrEmpty(value) ? null : new Guid(value); } }

        /// <summary>
        /// Shows the model by its Email, or as an empty string when Email is null.
        /// </summary>
        public override string ToString()
        {
            if (this.Email != null)
                return Email.ToString();
            else
                return "";
        }

        [SystemProperty()]
        public Guid? GuidEventNotifyTo { get; set; }
        public Guid? GuidEventNotify { get; set; }
        public Guid? GuidUser { get; set; }
        public string Email { get; set; }
        public Guid? GuidDestinataryType { get; set; }
        public Guid? GuidMessageTemplate { get; set; }
        public int? Bytes { get; set; }
        /// <summary>
        /// Raw text behind BytesText; while it is null or empty, BytesText falls back to Bytes.
        /// </summary>
        public string _BytesText = null;

        /// <summary>
        /// Setting this text never parses it into Bytes: with Bytes 10 and text "12", this reads
        /// "12" but GetBusinessObject sends 10.
        /// </summary>
        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue)
                        return Bytes.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _BytesText;
                }
            }
            set { this._BytesText = value; }
        }
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Reads as a culture-dependent short date, dropping the time of day. Writing uses
        /// Convert.ToDateTime, ignores null or empty text so it cannot clear CreatedDate, and
        /// throws on text that is not a date.
        /// </summary>
        public string CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Reads in the sortable "s" pattern yyyy-MM-ddTHH:mm:ss, which keeps the time; writing
        /// follows the same rules as CreatedDateText.
        /// </summary>
        public string UpdatedDateText
        {
            get
            {
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }
        /// <summary>
        /// Notification link as taken from a related secEventNotify; when it is empty,
        /// GetBusinessObject fills it from GuidEventNotify.
        /// </summary>
        public Guid? FksecEventNotify { get; set; }
        public string FksecEventNotifyText { get; set; }
        /// <summary>
        /// Catalog value link paired with GuidDestinataryType, not with a field of the same name;
        /// when it is empty, GetBusinessObject fills it from GuidDestinataryType.
        /// </summary>
        public Guid? FksecReusableCatalogValue { get; set; }
        public string FksecReusableCatalogValueText { get; set; }

        /// <summary>
        /// Copies the nine stored fields from another model, nulls included; both links, their
        /// texts, the raw BytesText and the bound business object are not copied.
        /// </summary>
        public void Bind(secEventNotifyToModel model)
        {
            this.GuidEventNotifyTo = model.GuidEventNotifyTo;
            this.GuidEventNotify = model.GuidEventNotify;
            this.GuidUser = model.GuidUser;
            this.Email = model.Email;
            this.GuidDestinataryType = model.GuidDestinataryType;
            this.GuidMessageTemplate = model.GuidMessageTemplate;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }


        /// <summary>
        /// Builds a new secEventNotifyTo from only the fields that hold a value; the others keep
        /// whatever the new business object starts with.
        /// </summary>
        public secEventNotifyTo GetBusinessObject()
        {
            secEventNotifyTo result = new secEventNotifyTo();

            if (this.GuidEventNotifyTo.HasValue)
                result.GuidEventNotifyTo = this.GuidEventNotifyTo.Value;
            if (this.GuidEventNotify.HasValue)
                result.GuidEventNotify = this.GuidEventNotify.Value;
            if (this.GuidUser.HasValue)
                result.GuidUser = this.GuidUser.Value;
            // Trims the ends and removes every tab, so " a<tab>b@x " becomes "ab@x".
            if (this.Email != null)
                result.Email = Email.Trim().Replace("\t", string.Empty);
            if (this.GuidDestinataryType.HasValue)
                result.GuidDestinataryType = this.GuidDestinataryType.Value;
            if (this.GuidMessageTemplate.HasValue)
                result.GuidMessageTemplate = this.GuidMessageTemplate.Value;
            if (this.Bytes.HasValue)
                result.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue)
                if (this.CreatedDate.HasValue)
                    result.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue)
                if (this.UpdatedDate.HasValue)
                    result.UpdatedDate = this.UpdatedDate.Value;
            // FksecEventNotify wins over GuidEventNotify when both are set. Otherwise
            // GuidEventNotify is written into FksecEventNotify, which also changes this model, and
            // a secEventNotify holding only that id is attached.
            if (this.FksecEventNotify.HasValue || GuidEventNotify.HasValue)
            {
                if (this.GuidEventNotify.HasValue && !FksecEventNotify.HasValue)
                    this.FksecEventNotify = GuidEventNotify;
                result.secEventNotify = new secEventNotify { GuidEventNotify = this.FksecEventNotify.Value };
            }
            // Works like the block above: with GuidDestinataryType D and FksecReusableCatalogValue
            // null, the link becomes D and a secReusableCatalogValue holding only D is attached. A
            // link already set is kept even if it differs from D.
            if (this.FksecReusableCatalogValue.HasValue || GuidDestinataryType.HasValue)
            {
                if (this.GuidDestinataryType.HasValue && !FksecReusableCatalogValue.HasValue)
                    this.FksecReusableCatalogValue = GuidDestinataryType;
                result.secReusableCatalogValue = new secReusableCatalogValue { GuidReusableCatalogValue = this.FksecReusableCatalogValue.Value };
            }

            return result;
        }

        /// <summary>
        /// Remembers the source in BusinessObjectObject, then copies its fields. Nullable values
        /// and strings are copied only when present, so nulls never clear values the model already
        /// holds, while GuidEventNotifyTo is always overwritten.
        /// </summary>
        public void Bind(secEventNotifyTo businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidEventNotifyTo = businessObject.GuidEventNotifyTo;
            if (businessObject.GuidEventNotify.HasValue)
                this.GuidEventNotify = businessObject.GuidEventNotify.Value;
            if (businessObject.GuidUser.HasValue)
                this.GuidUser = businessObject.GuidUser.Value;
            if (businessObject.Email != null)
                this.Email = businessObject.Email;
            if (businessObject.GuidDestinataryType.HasValue)
                this.GuidDestinataryType = businessObject.GuidDestinataryType.Value;
            if (businessObject.GuidMessageTemplate.HasValue)
                this.GuidMessageTemplate = businessObject.GuidMessageTemplate.Value;
            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.secEventNotify != null)
            {
                // Display text for the notification link comes from its Conditions, or is empty
                // when Conditions is null.
                this.FksecEventNotifyText = businessObject.secEventNotify.Conditions != null ? businessObject.secEventNotify.Conditions.ToString() : "";
                this.FksecEventNotify = businessObject.secEventNotify.GuidEventNotify;
            }
            if (businessObject.secReusableCatalogValue != null)
            {
                // Display text for the catalog value link comes from its Title, or is empty when
                // Title is null.
                this.FksecReusableCatalogValueText = businessObject.secReusableCatalogValue.Title != null ? businessObject.secReusableCatalogValue.Title.ToString() : "";
                this.FksecReusableCatalogValue = businessObject.secReusableCatalogValue.GuidReusableCatalogValue;
            }
        }
    }
}
