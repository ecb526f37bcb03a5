/*
 * Carries a company type between the API and the secCompanyType business object. The constructor
 * that takes a business object calls Bind, which copies its fields in and keeps the source in
 * BusinessObjectObject. GetBusinessObject goes the other way: it trims text and copies only values
 * that are set. Id and GuidCompanyType are one key, seen as text and as a Guid.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;


namespace SOLLAVO.Core.Security.Api.Models.secCompanyTypes
{
    public class secCompanyTypeModel : ModelBase
    {
        /// <summary>
        /// Raw text last written through BytesText; it is kept apart from Bytes and never parsed
        /// into it here.
        /// </summary>
        public String _BytesText = null;

        public secCompanyTypeModel(secCompanyType resultObj)
        {
            this.Bind(resultObj);
        }

        public secCompanyTypeModel() { }
        
        /// <summary>
        /// An empty GuidCompanyType reads as an empty string. Null or empty text clears
        /// GuidCompanyType; Guid.Parse throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return this.GuidCompanyType.ToString();
            }
            set
            {
                this.GuidCompanyType = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        public override String ToString()
        {
            if (this.Name != null) return this.Name.ToString(); else return "";
        }

        public string Name { get; set; }

        public string NameKey { get; set; }

        [SystemProperty]
        public Guid? GuidCompanyType { get; set; }

        public int? Bytes { get; set; }

        public String BytesText
        {
            get
            {
                // Non-empty raw text wins over the number. With Bytes = 512 and no text this
                // returns "512", but after BytesText = "abc" it returns "abc" whatever Bytes
                // holds.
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
                // The current culture's short date pattern drops the time of day, so writing this
                // text back sets CreatedDate to midnight of that day.
                if (this.CreatedDate.HasValue) return this.CreatedDate.Value.ToShortDateString(); else return String.Empty;
            }
            set
            {
                // Null or empty text leaves CreatedDate as it was rather than clearing it;
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // text it cannot read.
                if (!string.IsNullOrEmpty(value))
                    this.CreatedDate = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDate { get; set; }
        public String UpdatedDateText
        {
            get
            {
                // The "s" sortable pattern (yyyy-MM-ddTHH:mm:ss) keeps the time to the second,
                // unlike CreatedDateText.
                if (this.UpdatedDate.HasValue) return this.UpdatedDate.Value.ToString("s"); else return String.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Copies the stored values from another model; _BytesText and BusinessObjectObject are not
        /// carried over.
        /// </summary>
        public void Bind(secCompanyTypeModel model)
        {
            this.Name = model.Name;
            this.NameKey = model.NameKey;
            this.GuidCompanyType = model.GuidCompanyType;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }

        public secCompanyType GetBusinessObject()
        {
            var businessObject = new secCompanyType();
            // Trim plus tab removal turns "  ab\tc " into "abc"; a null Name is skipped and the
            // business object keeps its own default.
            if (this.Name != null) businessObject.Name = this.Name.Trim().Replace("\t", string.Empty);
            if (this.NameKey != null) businessObject.NameKey = this.NameKey.Trim().Replace("\t", string.Empty);
            if (this.GuidCompanyType.HasValue) businessObject.GuidCompanyType = (Guid)this.GuidCompanyType;
            #region Optional fields
            if (this.Bytes.HasValue) businessObject.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue) businessObject.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue) businessObject.UpdatedDate = this.UpdatedDate.Value;
            #endregion
            return businessObject;
        }

        public void Bind(secCompanyType businessObject)
        {
            // Null text on the source leaves the model's current Name and NameKey in place, while
            // GuidCompanyType is always overwritten from the source.
            this.BusinessObjectObject = businessObject;
            if (businessObject.Name != null) this.Name = businessObject.Name;
            if (businessObject.NameKey != null) this.NameKey = businessObject.NameKey;
            this.GuidCompanyType = businessObject.GuidCompanyType;
            #region Optional fields
            if (businessObject.Bytes.HasValue) this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            #endregion
        }
    }
}
