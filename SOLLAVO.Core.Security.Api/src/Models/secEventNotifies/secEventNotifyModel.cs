/*
 * Maps a notification record between the API layer and the secEventNotify business object, with
 * text views for its flag, number and date fields. A model is filled from a business object
 * through the constructor or Bind(secEventNotify), or from another model through
 * Bind(secEventNotifyModel). GetBusinessObject turns the model back into a new secEventNotify. The
 * link to the event app is held twice, as GuidEventApp and as FksecEventApp, and GetBusinessObject
 * reconciles them before it attaches a secEventApp that carries only the id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Models.secEventNotifies
{
    public class secEventNotifyModel : ModelBase
    {
        /// <summary>
        /// Fills the model at once from a business object; a null argument throws inside Bind when
        /// its fields are read.
        /// </summary>
        public secEventNotifyModel(secEventNotify resultObj)
        {
            Bind(resultObj);
        }

        public secEventNotifyModel()
        {

        }

        /// <summary>
        /// The getter gives an empty string when GuidEventNotify is null; the setter leaves it null
        /// for null or empty text and throws on text that is not a GUID.
        /// </summary>
        public override string Id { get { return GuidEventNotify.ToString(); } set { GuidEventNotify = string.IsNullOrEmpty(value) ? null : new Guid(value); } }

        /// <summary>
        /// Shows the model by its Conditions text, or as an empty string when Conditions is null.
        /// </summary>
        public override string ToString()
        {
            if (this.Conditions != null)
                return Conditions.ToString();
            else
                return "";
        }

        [SystemProperty()]
        public Guid? GuidEventNotify { get; set; }
        public Guid? GuidEventApp { get; set; }
        public string Conditions { get; set; }
        public string Title { get; set; }
        public bool? Enabled { get; set; }
        /// <summary>
        /// Raw text behind EnabledText; while it is null or empty, EnabledText falls back to
        /// Enabled.
        /// </summary>
        public string _EnabledText = null;

        /// <summary>
        /// With no raw text this reads "True" or "False" from Enabled, or empty when Enabled is
        /// null. Setting it stores the text only and never parses it, so Enabled and what
        /// GetBusinessObject sends stay unchanged.
        /// </summary>
        public string EnabledText
        {
            get
            {
                if (string.IsNullOrEmpty(_EnabledText))
                {
                    if (Enabled.HasValue)
                        return Enabled.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return _EnabledText;
                }
            }
            set { this._EnabledText = value; }
        }
        public Guid? GuidCompany { get; set; }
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
        /// Event app link as taken from a related secEventApp; when it is empty, GetBusinessObject
        /// fills it from GuidEventApp.
        /// </summary>
        public Guid? FksecEventApp { get; set; }
        public string FksecEventAppText { get; set; }

        /// <summary>
        /// Copies the nine stored fields from another model, nulls included; the event app link,
        /// its text, the raw text fields and the bound business object are not copied.
        /// </summary>
        public void Bind(secEventNotifyModel model)
        {
            this.GuidEventNotify = model.GuidEventNotify;
            this.GuidEventApp = model.GuidEventApp;
            this.Conditions = model.Conditions;
            this.Title = model.Title;
            this.Enabled = model.Enabled;
            this.GuidCompany = model.GuidCompany;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }


        /// <summary>
        /// Builds a new secEventNotify from only the fields that hold a value; the others keep
        /// whatever the new business object starts with.
        /// </summary>
        public secEventNotify GetBusinessObject()
        {
            secEventNotify result = new secEventNotify();

            if (this.GuidEventNotify.HasValue)
                result.GuidEventNotify = this.GuidEventNotify.Value;
            if (this.GuidEventApp.HasValue)
                result.GuidEventApp = this.GuidEventApp.Value;
            // Trims the ends and removes every tab, so " A<tab>B " becomes "AB".
            if (this.Conditions != null)
                result.Conditions = Conditions.Trim().Replace("\t", string.Empty);
            if (this.Title != null)
                result.Title = Title.Trim().Replace("\t", string.Empty);
            if (this.Enabled.HasValue)
                result.Enabled = this.Enabled.Value;
            if (this.GuidCompany.HasValue)
                result.GuidCompany = this.GuidCompany.Value;
            if (this.Bytes.HasValue)
                result.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue)
                if (this.CreatedDate.HasValue)
                    result.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue)
                if (this.UpdatedDate.HasValue)
                    result.UpdatedDate = this.UpdatedDate.Value;
            // FksecEventApp wins over GuidEventApp when both are set. Otherwise GuidEventApp is
            // written into FksecEventApp, which also changes this model: GuidEventApp G with
            // FksecEventApp null leaves FksecEventApp G and attaches a secEventApp holding only G.
            if (this.FksecEventApp.HasValue || GuidEventApp.HasValue)
            {
                if (this.GuidEventApp.HasValue && !FksecEventApp.HasValue)
                    this.FksecEventApp = GuidEventApp;
                result.secEventApp = new secEventApp { GuidEventApp = this.FksecEventApp.Value };
            }

            return result;
        }

        /// <summary>
        /// Remembers the source in BusinessObjectObject, then copies its fields. Nullable values
        /// and strings are copied only when present, so nulls never clear values the model already
        /// holds, while GuidEventNotify is always overwritten.
        /// </summary>
        public void Bind(secEventNotify businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidEventNotify = businessObject.GuidEventNotify;
            if (businessObject.GuidEventApp.HasValue)
                this.GuidEventApp = businessObject.GuidEventApp.Value;
            if (businessObject.Conditions != null)
                this.Conditions = businessObject.Conditions;
            if (businessObject.Title != null)
                this.Title = businessObject.Title;
            if (businessObject.Enabled.HasValue)
                this.Enabled = businessObject.Enabled.Value;
            if (businessObject.GuidCompany.HasValue)
                this.GuidCompany = businessObject.GuidCompany.Value;
            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.secEventApp != null)
            {
                // Display text for the event app link comes from the app's NameKey, or is empty
                // when NameKey is null.
                this.FksecEventAppText = businessObject.secEventApp.NameKey != null ? businessObject.secEventApp.NameKey.ToString() : "";
                this.FksecEventApp = businessObject.secEventApp.GuidEventApp;
            }
        }
    }
}
