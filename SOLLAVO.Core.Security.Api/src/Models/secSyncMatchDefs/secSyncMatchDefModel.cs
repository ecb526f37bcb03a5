/*
 * View model for a sync match definition that moves values between its properties and the
 * secSyncMatchDef business object. Bind(secSyncMatchDef) fills the model and keeps the source in
 * BusinessObjectObject. GetBusinessObject builds a new business object, trimming Name and TypeSync
 * and removing their tabs. Bind(secSyncMatchDefModel) copies plain values between models.
 * UniqueDirectionObject and FksecSyncMatchDefObject both point at the linked
 * secSyncMatchDefObject; GetBusinessObject prefers the Fk value and writes the fallback back into
 * this model.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secSyncMatchDefs
{
    public class secSyncMatchDefModel : ModelBase
    {
        /// <summary>
        /// Override texts for UseSameIdText and BytesText. While one is null or empty, its text is
        /// derived from UseSameId or Bytes.
        /// </summary>
        public string _UseSameIdText = null;
        public string _BytesText = null;

        /// <summary>
        /// Fills the model from the business object through Bind(secSyncMatchDef).
        /// </summary>
        public secSyncMatchDefModel(secSyncMatchDef resultObj)
        {
            Bind(resultObj);
        }

        public secSyncMatchDefModel() { }

        /// <summary>
        /// A null GuidSyncMatchDef yields "". Null or empty text clears GuidSyncMatchDef; Guid.Parse
        /// throws on malformed text.
        /// </summary>
        public override string Id { get { return this.GuidSyncMatchDef.ToString(); } set { GuidSyncMatchDef = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

        /// <summary>
        /// Name is the display text, and a null Name gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
                return Name.ToString();
            else
                return "";
        }

        [SystemProperty]
        public Guid? GuidSyncMatchDef { get; set; }

        /// <summary>
        /// Required for validation. Both GetBusinessObject and Bind(secSyncMatchDef) trim it and
        /// remove every tab.
        /// </summary>
        [Required]
        public string Name { get; set; }

        public Guid? CreatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Short date in the current culture, without the time. Empty input leaves CreatedDate
        /// unchanged, and unreadable text makes Convert.ToDateTime throw FormatException.
        /// </summary>
        public string CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue)
                   return CreatedDate.Value.ToShortDateString();

                return String.Empty;
            }
            set 
            {
                if (!String.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        public Guid? UpdatedBy { get; set; }

        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Sortable "s" pattern that keeps the time and does not depend on culture. The setter
        /// follows the same rules as CreatedDateText.
        /// </summary>
        public string UpdatedDateText
        {
            get
            {
                if (UpdatedDate.HasValue)
                   return UpdatedDate.Value.ToString("s");

                return String.Empty;
            }
            set 
            {
                if (!String.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public string TypeSync { get; set; }

        public Guid? UniqueDirectionObject { get; set; }

        /// <summary>
        /// Non-nullable, so it is copied in both directions on every call and is false when never
        /// set.
        /// </summary>
        [Required()]
        public bool UseSameId { get; set; }

        /// <summary>
        /// Without override text this returns "True" or "False" from UseSameId. Text set here is
        /// kept in _UseSameIdText and is never parsed back into UseSameId.
        /// </summary>
        public string UseSameIdText 
        { 
            get
            {
                if (String.IsNullOrEmpty(_UseSameIdText))
                {
                    return UseSameId.ToString();
                }
				else
                {
                    return _UseSameIdText;
                }
            }
            set
            {
                _UseSameIdText = value;
            }
        }

        public int? Bytes { get; set; }

        /// <summary>
        /// Non-empty override text wins; otherwise the getter returns Bytes as text, or "" when
        /// Bytes is null. Setting text does not change Bytes.
        /// </summary>
        public string BytesText 
        { 
            get
            {
                if (String.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue) return Bytes.ToString();
                    return String.Empty;
                }
				else
                {
                    return _BytesText;
                }
            }
            set
            {
                _BytesText = value;
            }
        }

        /// <summary>
        /// Id of the linked match definition object. In GetBusinessObject it takes precedence over
        /// UniqueDirectionObject.
        /// </summary>
        public Guid? FksecSyncMatchDefObject { get; set; }

        public string FksecSyncMatchDefObjectText { get; set; }



        /// <summary>
        /// Copies scalar values only. FksecSyncMatchDefObject, its text and the override texts stay
        /// as they are on this model.
        /// </summary>
        public void Bind(secSyncMatchDefModel model)
        {
            this.GuidSyncMatchDef = model.GuidSyncMatchDef;
            this.Name = model.Name;
            this.CreatedBy = model.CreatedBy;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedBy = model.UpdatedBy;
            this.UpdatedDate = model.UpdatedDate;
            this.TypeSync = model.TypeSync;
            this.UniqueDirectionObject = model.UniqueDirectionObject;
            this.UseSameId = model.UseSameId;
            this.Bytes = model.Bytes;

        }

        /// <summary>
        /// Copies each nullable value only when it is set, so unset values keep the defaults of a
        /// new secSyncMatchDef.
        /// </summary>
        public secSyncMatchDef GetBusinessObject()
        {
            secSyncMatchDef item = new secSyncMatchDef();

            if (this.GuidSyncMatchDef.HasValue) 
                item.GuidSyncMatchDef = this.GuidSyncMatchDef.Value;

            // Trim runs before tab removal, so "  Sales\tSync  " becomes "Sales\tSync" and then
            // "SalesSync".
            if (this.Name != null) 
                item.Name = this.Name.Trim().Replace("\t", String.Empty);

            if (this.CreatedBy.HasValue) 
                item.CreatedBy = this.CreatedBy.Value;

            if (this.CreatedDate.HasValue)
            {
                if (this.CreatedDate.HasValue)
                    item.CreatedDate = this.CreatedDate.Value;
            }

            if (this.UpdatedBy.HasValue) 
                item.UpdatedBy = this.UpdatedBy.Value;

            if (this.UpdatedDate.HasValue)
            {
                if (this.UpdatedDate.HasValue)
                    item.UpdatedDate = this.UpdatedDate.Value;
            }

            if (this.TypeSync != null) 
                item.TypeSync = this.TypeSync.Trim().Replace("\t", String.Empty);

            if (this.UniqueDirectionObject.HasValue) 
                item.UniqueDirectionObject = this.UniqueDirectionObject.Value;

            item.UseSameId = this.UseSameId;

            if (this.Bytes.HasValue) 
                item.Bytes = this.Bytes.Value;

            // If only UniqueDirectionObject is set, to U, then U is copied into
            // FksecSyncMatchDefObject and a secSyncMatchDefObject stub holding only
            // GuidSyncMatchDefObject U is linked. If both are set the Fk value is used; if neither
            // is set, nothing is linked.
            if (this.FksecSyncMatchDefObject.HasValue || this.UniqueDirectionObject.HasValue)
            {
                if (this.UniqueDirectionObject.HasValue  && !this.FksecSyncMatchDefObject.HasValue)
                    this.FksecSyncMatchDefObject = this.UniqueDirectionObject;

                item.secSyncMatchDefObject = new secSyncMatchDefObject() 
                {
                    GuidSyncMatchDefObject = this.FksecSyncMatchDefObject.Value
                };
            }

            return item;
        }

        /// <summary>
        /// Nullable values are copied only when set, so existing model values survive nulls in the
        /// source. Name is normalised as in GetBusinessObject and becomes "" when null.
        /// </summary>
        public void Bind(secSyncMatchDef businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidSyncMatchDef = businessObject.GuidSyncMatchDef;
            this.Name = businessObject.Name != null ? businessObject.Name.Trim().Replace("\t", String.Empty) : "";

            if (businessObject.CreatedBy.HasValue)
                this.CreatedBy = businessObject.CreatedBy.Value;

            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedBy.HasValue)
                this.UpdatedBy = businessObject.UpdatedBy.Value;

            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;

            // TypeSync is copied as stored, without the trimming that GetBusinessObject applies.
            if (businessObject.TypeSync != null) 
                this.TypeSync = businessObject.TypeSync;

            if (businessObject.UniqueDirectionObject.HasValue)
                this.UniqueDirectionObject = businessObject.UniqueDirectionObject.Value;

            this.UseSameId = businessObject.UseSameId;

            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;

            // The display text comes from the linked object's NameComputed, or "" when that is
            // null.
            if (businessObject.secSyncMatchDefObject != null)
            {
                this.FksecSyncMatchDefObjectText = businessObject.secSyncMatchDefObject.NameComputed != null ? businessObject.secSyncMatchDefObject.NameComputed.ToString() : "";
                this.FksecSyncMatchDefObject = businessObject.secSyncMatchDefObject.GuidSyncMatchDefObject;
            }
        }
    }
}
