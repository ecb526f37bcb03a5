/*
 * Maps an event app record between the API layer and the secEventApp business object, and adds
 * text views of its number and date fields. A model is filled from a business object through the
 * constructor or Bind(secEventApp), or from another model through Bind(secEventAppModel).
 * GetBusinessObject turns the model back into a new secEventApp. The module link is held twice, as
 * GuidModule and as FksecModule, and GetBusinessObject reconciles the two before it attaches a
 * secModule that carries only the id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.Api.Models.secEventApps
{
    public class secEventAppModel : ModelBase
    {
        /// <summary>
        /// Fills the model at once from a business object; a null argument throws inside Bind when
        /// its fields are read.
        /// </summary>
        public secEventAppModel(secEventApp resultObj)
        {
            Bind(resultObj);
        }

        public secEventAppModel()
        {

        }

        /// <summary>
        /// The getter gives an empty string when GuidEventApp is null; the setter leaves it null for
        /// null or empty text and throws on text that is not a GUID.
        /// </summary>
        public override string Id { get { return GuidEventApp.ToString(); } set { GuidEventApp = string.IsNullOrEmpty(value) ? null : new Guid(value); } }

        /// <summary>
        /// Shows the model by its NameKey, or as an empty string when NameKey is null.
        /// </summary>
        public override string ToString()
        {
            if (this.NameKey != null)
                return NameKey.ToString();
            else
                return "";
        }

        [SystemProperty()]
        public Guid? GuidEventApp { get; set; }
        public Guid? GuidModule { get; set; }
        public string NameKey { get; set; }
        public string Name { get; set; }
        public int? Bytes { get; set; }
        /// <summary>
        /// Raw text behind BytesText; while it is null or empty, BytesText falls back to Bytes.
        /// </summary>
        public string _BytesText = null;

        /// <summary>
        /// Setting this text stores it as is and never parses it into Bytes, so GetBusinessObject
        /// still sends the old number: with Bytes 10 and text "12", this reads "12" but 10 is sent.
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
        /// Reads as a culture-dependent short date, so the time of day is lost on a read-and-write
        /// round trip. Writing uses Convert.ToDateTime, ignores null or empty text so it cannot
        /// clear CreatedDate, and throws on text that is not a date.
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
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }

        /// <summary>
        /// Copies the seven stored fields from another model, nulls included; the module link, its
        /// text, the raw BytesText and the bound business object are not copied.
        /// </summary>
        public void Bind(secEventAppModel model)
        {
            this.GuidEventApp = model.GuidEventApp;
            this.GuidModule = model.GuidModule;
            this.NameKey = model.NameKey;
            this.Name = model.Name;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }


        /// <summary>
        /// Builds a new secEventApp from only the fields that hold a value; the others keep
        /// whatever the new business object starts with.
        /// </summary>
        public secEventApp GetBusinessObject()
        {
            secEventApp result = new secEventApp();

            if (this.GuidEventApp.HasValue)
                result.GuidEventApp = this.GuidEventApp.Value;
            if (this.GuidModule.HasValue)
                result.GuidModule = this.GuidModule.Value;
            // Trims the ends and removes every tab, so " A<tab>B " becomes "AB".
            if (this.NameKey != null)
                result.NameKey = NameKey.Trim().Replace("\t", string.Empty);
            if (this.Name != null)
                result.Name = Name.Trim().Replace("\t", string.Empty);
            if (this.Bytes.HasValue)
                result.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue)
                if (this.CreatedDate.HasValue)
                    result.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue)
                if (this.UpdatedDate.HasValue)
                    result.UpdatedDate = this.UpdatedDate.Value;
            // FksecModule wins over GuidModule when both are set. Otherwise GuidModule is written
            // into FksecModule, which also changes this model: GuidModule G with FksecModule null
            // leaves FksecModule G and attaches a secModule holding only G.
            if (this.FksecModule.HasValue || GuidModule.HasValue)
            {
                if (this.GuidModule.HasValue && !FksecModule.HasValue)
                    this.FksecModule = GuidModule;
                result.secModule = new secModule { GuidModule = this.FksecModule.Value };
            }

            return result;
        }

        /// <summary>
        /// Remembers the source in BusinessObjectObject, then copies its fields. Nullable values
        /// and strings are copied only when present, so nulls never clear values the model already
        /// holds, while GuidEventApp is always overwritten.
        /// </summary>
        public void Bind(secEventApp businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidEventApp = businessObject.GuidEventApp;
            if (businessObject.GuidModule.HasValue)
                this.GuidModule = businessObject.GuidModule.Value;
            if (businessObject.NameKey != null)
                this.NameKey = businessObject.NameKey;
            if (businessObject.Name != null)
                this.Name = businessObject.Name;
            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.secModule != null)
            {
                // Display text for the module link comes from the module's Name, or is empty when
                // Name is null.
                this.FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                this.FksecModule = businessObject.secModule.GuidModule;
            }
        }
    }
}
