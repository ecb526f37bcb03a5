/*
 * View model for a sync-integrator record that moves values between its own properties and the
 * secSyncIntegrator business object. The constructor that takes a business object runs Bind on it,
 * and GetBusinessObject builds a new business object from the model. The model-to-model Bind
 * copies the plain scalar values between two models. The *Text properties show dates and numbers
 * as strings, and each Fk* pair carries a linked company or match definition as an id plus display
 * text. GetBusinessObject also writes fallback ids back into this model's Fk* properties.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;

namespace SOLLAVO.Core.Security.Api.Models.secSyncIntegrators
{
    public class secSyncIntegratorModel : ModelBase
    {
        /// <summary>
        /// Holds text written through BytesText; while it is null or empty, BytesText is derived
        /// from Bytes instead.
        /// </summary>
        public string _BytesText = null;

        /// <summary>
        /// Fills the model from the business object through Bind(secSyncIntegrator).
        /// </summary>
        public secSyncIntegratorModel(secSyncIntegrator resultObj)
        {
            Bind(resultObj);
        }

        public secSyncIntegratorModel() { }

        /// <summary>
        /// Returns "" while GuidSyncIntegrator is null. Null or empty text clears GuidSyncIntegrator;
        /// Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id { get { return this.GuidSyncIntegrator.ToString(); } set { GuidSyncIntegrator = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

        /// <summary>
        /// Bytes is the display text, so Bytes 2048 gives "2048" and a null Bytes gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            if (this.Bytes.HasValue)
                return this.Bytes.ToString();
            else
                return "";
        }

        [SystemProperty]
        public Guid? GuidSyncIntegrator { get; set; }

        public Guid? GuidSyncMatchDef { get; set; }

        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Date only, in the current culture's short date format. Null or empty input is ignored,
        /// so this setter cannot clear CreatedDate, and Convert.ToDateTime throws FormatException
        /// on text it cannot read.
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

        public Guid? CreatedBy { get; set; }

        public Guid? OwnerCompany { get; set; }

        public int? Bytes { get; set; }

        /// <summary>
        /// Text written here goes to _BytesText and is never parsed into Bytes. With Bytes 512 and
        /// no text set, the getter returns "512". After setting "abc" it returns "abc" while Bytes
        /// stays 512, and setting "" returns to the derived value.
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

        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which keeps the time and does not
        /// depend on culture. The setter ignores empty input and throws on malformed text, as
        /// CreatedDateText does.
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

        /// <summary>
        /// Id of the linked company. In GetBusinessObject it takes precedence over OwnerCompany,
        /// which only fills it when it is null.
        /// </summary>
        public Guid? FksecCompany { get; set; }

        public string FksecCompanyText { get; set; }

        public Guid? FksecSyncMatchDef { get; set; }

        public string FksecSyncMatchDefText { get; set; }



        /// <summary>
        /// Copies only the scalar values. The source's Fk* ids, their texts and the override texts
        /// are not copied, so this model keeps its own.
        /// </summary>
        public void Bind(secSyncIntegratorModel model)
        {
            this.GuidSyncIntegrator = model.GuidSyncIntegrator;
            this.GuidSyncMatchDef = model.GuidSyncMatchDef;
            this.CreatedDate = model.CreatedDate;
            this.CreatedBy = model.CreatedBy;
            this.OwnerCompany = model.OwnerCompany;
            this.Bytes = model.Bytes;
            this.UpdatedDate = model.UpdatedDate;

        }

        /// <summary>
        /// Copies each nullable value only when it is set, so unset values keep whatever default a
        /// new secSyncIntegrator has.
        /// </summary>
        public secSyncIntegrator GetBusinessObject()
        {
            secSyncIntegrator item = new secSyncIntegrator();

            if (this.GuidSyncIntegrator.HasValue) 
                item.GuidSyncIntegrator = this.GuidSyncIntegrator.Value;

            if (this.GuidSyncMatchDef.HasValue) 
                item.GuidSyncMatchDef = this.GuidSyncMatchDef.Value;

            if (this.CreatedDate.HasValue)
            {
                if (this.CreatedDate.HasValue)
                    item.CreatedDate = this.CreatedDate.Value;
            }

            if (this.CreatedBy.HasValue) 
                item.CreatedBy = this.CreatedBy.Value;

            if (this.OwnerCompany.HasValue) 
                item.OwnerCompany = this.OwnerCompany.Value;

            if (this.Bytes.HasValue) 
                item.Bytes = this.Bytes.Value;

            if (this.UpdatedDate.HasValue)
            {
                if (this.UpdatedDate.HasValue)
                    item.UpdatedDate = this.UpdatedDate.Value;
            }

            // If FksecCompany is null and OwnerCompany is G, FksecCompany becomes G on this model
            // and a secCompany stub holding only GuidCompany G is linked. If both are set,
            // FksecCompany wins; if neither is set, no company is attached.
            if (this.FksecCompany.HasValue || this.OwnerCompany.HasValue)
            {
                if (this.OwnerCompany.HasValue  && !this.FksecCompany.HasValue)
                    this.FksecCompany = this.OwnerCompany;

                item.secCompany = new secCompany() 
                {
                    GuidCompany = this.FksecCompany.Value
                };
            }

            // The match definition follows the same precedence: FksecSyncMatchDef is kept when
            // set, otherwise it is filled from GuidSyncMatchDef before the stub is linked.
            if (this.FksecSyncMatchDef.HasValue || this.GuidSyncMatchDef.HasValue)
            {
                if (this.GuidSyncMatchDef.HasValue  && !this.FksecSyncMatchDef.HasValue)
                    this.FksecSyncMatchDef = this.GuidSyncMatchDef;

                item.secSyncMatchDef = new secSyncMatchDef() 
                {
                    GuidSyncMatchDef = this.FksecSyncMatchDef.Value
                };
            }

            return item;
        }

        /// <summary>
        /// Keeps the source in BusinessObjectObject, then copies nullable values only when they are
        /// set, so a value already on the model survives a null in the source.
        /// </summary>
        public void Bind(secSyncIntegrator businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidSyncIntegrator = businessObject.GuidSyncIntegrator;

            if (businessObject.GuidSyncMatchDef.HasValue)
                this.GuidSyncMatchDef = businessObject.GuidSyncMatchDef.Value;

            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.CreatedBy.HasValue)
                this.CreatedBy = businessObject.CreatedBy.Value;

            if (businessObject.OwnerCompany.HasValue)
                this.OwnerCompany = businessObject.OwnerCompany.Value;

            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;

            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;

            // Each linked object supplies both the Fk id and its display text, and a null Name
            // becomes an empty string.
            if (businessObject.secCompany != null)
            {
                this.FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                this.FksecCompany = businessObject.secCompany.GuidCompany;
            }

            if (businessObject.secSyncMatchDef != null)
            {
                this.FksecSyncMatchDefText = businessObject.secSyncMatchDef.Name != null ? businessObject.secSyncMatchDef.Name.ToString() : "";
                this.FksecSyncMatchDef = businessObject.secSyncMatchDef.GuidSyncMatchDef;
            }
        }
    }
}
