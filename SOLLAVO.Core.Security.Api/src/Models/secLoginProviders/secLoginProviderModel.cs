/*
 * Carries one login provider record between the API layer and the secLoginProvider business
 * object: a name, URL and description, plus nullable Bytes and dates that also have text forms.
 * Constructing from a secLoginProvider runs Bind on it. GetBusinessObject builds a new
 * secLoginProvider from the non-null values, with strings trimmed and stripped of tabs.
 */
using System;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secLoginProviders
{
    public class secLoginProviderModel : ModelBase
    {
        public secLoginProviderModel(secLoginProvider resultObj){
            Bind(resultObj);
        }
        public secLoginProviderModel(){
        }

        /// <summary>
        /// Override read by BytesText. While it is null or empty, BytesText formats Bytes instead,
        /// and writing BytesText never changes Bytes.
        /// </summary>
        public string _BytesText = null;

        /// <summary>
        /// A null GuidLoginProvider reads as "". Null or empty text clears GuidLoginProvider;
        /// Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id{
            get => GuidLoginProvider.ToString();
            set => this.GuidLoginProvider = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
        }

        public override string ToString(){
            return Name != null ? Name.ToString() : "";
        }

        public string Name { get; set; }
        public string Url { get; set; }
        public string Description { get; set; }
        [SystemProperty]
        public Guid? GuidLoginProvider { get; set; }
        public int? Bytes { get; set; }
        /// <summary>
        /// With no override, a Bytes of 512 reads "512" and null reads "". After BytesText = "n/a"
        /// it reads "n/a" whatever Bytes holds.
        /// </summary>
        public string BytesText {
            get
            {
                if (string.IsNullOrEmpty(_BytesText)) {
                    if (Bytes.HasValue)
                        return Bytes.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _BytesText;
                }
            }
            set { _BytesText = value; }
        }
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// Gives the short date in the current culture, with no time part, and "" when null. On
        /// set, null or empty text keeps the previous value, and unreadable text makes
        /// Convert.ToDateTime throw FormatException.
        /// </summary>
        public string CreatedDateText {
            get
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = System.Convert.ToDateTime(value);
            }
        }
        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// The "s" format gives yyyy-MM-ddTHH:mm:ss in any culture, so this text keeps the time
        /// that CreatedDateText drops.
        /// </summary>
        public string UpdatedDateText {
            get
            {
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = System.Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Copies every typed value, nulls included, but not _BytesText or BusinessObjectObject.
        /// </summary>
        public void Bind(secLoginProviderModel model)
        {

            Name = model.Name;
            Url = model.Url;
            Description = model.Description;
            GuidLoginProvider = model.GuidLoginProvider;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
            }

        /// <summary>
        /// Null values are skipped, so the new object keeps its starting values for them. Name, Url
        /// and Description are trimmed and then lose every inner tab, so " My\tProvider " becomes
        /// "MyProvider".
        /// </summary>
        public secLoginProvider GetBusinessObject()
        {
            var businessObject = new secLoginProvider();
            if (Name != null) businessObject.Name = Name.Trim().Replace("\t", string.Empty);
            if (Url != null) businessObject.Url = Url.Trim().Replace("\t", string.Empty);
            if (Description != null) businessObject.Description = Description.Trim().Replace("\t", string.Empty);
            if (GuidLoginProvider != null) businessObject.GuidLoginProvider = GuidLoginProvider.Value;
            if (Bytes != null) businessObject.Bytes = Bytes.Value;
            if (CreatedDate != null) businessObject.CreatedDate = CreatedDate;
            if (UpdatedDate != null) businessObject.UpdatedDate = UpdatedDate;
            return businessObject;
        }
        
        /// <summary>
        /// Stores the business object reference first. GuidLoginProvider is always copied and the
        /// rest only when non-null, so values already on this model survive nulls in the business
        /// object.
        /// </summary>
        public void Bind(secLoginProvider businessObject)
        {
            this.BusinessObjectObject = businessObject;
            if (businessObject.Name != null) Name = businessObject.Name;
            if (businessObject.Url != null) Url = businessObject.Url;
            if (businessObject.Description != null) Description = businessObject.Description;
            GuidLoginProvider = businessObject.GuidLoginProvider;
            if (businessObject.Bytes != null) Bytes = businessObject.Bytes;
            if (businessObject.CreatedDate != null) CreatedDate = businessObject.CreatedDate;
            if (businessObject.UpdatedDate != null) UpdatedDate = businessObject.UpdatedDate;
        }
    }
}
