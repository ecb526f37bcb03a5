/*
 * Carries the fields of a secCompAppBizObject between the API and the business layer, converting
 * in both directions. The constructor that takes a business object and Bind(businessObject) copy
 * values in, GetBusinessObject copies them back out, and Bind(model) copies one model's stored
 * values onto another. Numeric and date values are nullable, and the conversions into and out of
 * business objects copy only the values that are present, so an absent source value leaves the
 * target's current or default value. The *Text properties give a string view of the values: counts
 * fall back to their numbers unless an override string was set, and dates are formatted and parsed
 * as text.
 */
using SOLLAVO.Core.Api.Models;
using System;

namespace SOLLAVO.Core.Security.Api.Models.secCompAppBizObjects
{
    public class secCompAppBizObjectModel : ModelBase
    {
        /// <summary>
        /// Override strings behind TotalDeletedText, TotalItemsText and BytesText; while one is
        /// null or empty, its getter formats the matching number instead. For example, with
        /// TotalDeleted at 5 and no override, TotalDeletedText reads "5"; after it is set to "five"
        /// it reads "five" whatever TotalDeleted holds, and setting it back to empty restores "5".
        /// </summary>
        public string _TotalDeletedText = null;
        public string _TotalItemsText = null;
        public string _BytesText = null;

        public secCompAppBizObjectModel(SOLLAVO.Core.Security.BusinessObjects.secCompAppBizObject resultObj)
        {
            Bind(resultObj);
        }

        public secCompAppBizObjectModel()
        {
        }

        public override string Id
        {
            get
            {
                // If GuidCompAppBizObject is null, this returns an empty string. Null or empty text
                // clears GuidCompAppBizObject; Guid.Parse throws on malformed text.
                return GuidCompAppBizObject.ToString();
            }
            set
            {
                GuidCompAppBizObject = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        /// <summary>
        /// A model with no TotalDeleted value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            if (TotalDeleted.HasValue) return TotalDeleted.ToString(); else return "";
        }

        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty]
        public System.Nullable<System.Guid> GuidCompAppBizObject { get; set; }

        public System.Nullable<System.Guid> GuidCompanyModule { get; set; }

        public System.Nullable<System.Guid> GuidBusinessObject { get; set; }

        public System.Nullable<double> TotalBytes { get; set; }

        public System.Nullable<int> TotalDeleted { get; set; }

        public string TotalDeletedText
        {
            get
            {
                if (string.IsNullOrEmpty(_TotalDeletedText))
                {
                    if (TotalDeleted.HasValue) return TotalDeleted.ToString(); else return string.Empty;
                }
                else
                {
                    return _TotalDeletedText;
                }
            }
            set
            {
                _TotalDeletedText = value;
            }
        }

        public System.Nullable<int> TotalItems { get; set; }

        public string TotalItemsText
        {
            get
            {
                if (string.IsNullOrEmpty(_TotalItemsText))
                {
                    if (TotalItems.HasValue) return TotalItems.ToString(); else return string.Empty;
                }
                else
                {
                    return _TotalItemsText;
                }
            }
            set
            {
                _TotalItemsText = value;
            }
        }

        public DateTime? TotalsUpdated { get; set; }

        /// <summary>
        /// The getter keeps only the date part in the current culture's short format, so the time
        /// of day is lost if the text is read back in. The setter ignores null or empty input
        /// rather than clearing TotalsUpdated, and Convert.ToDateTime throws FormatException on
        /// text it cannot parse.
        /// </summary>
        public string TotalsUpdatedText
        {
            get
            {
                if (TotalsUpdated.HasValue) return TotalsUpdated.Value.ToShortDateString(); else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) TotalsUpdated = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDateTotals { get; set; }

        /// <summary>
        /// Same pattern as TotalsUpdatedText: short date out, culture-dependent parse in, and empty
        /// input leaves the value unchanged.
        /// </summary>
        public string UpdatedDateTotalsText
        {
            get
            {
                if (UpdatedDateTotals.HasValue) return UpdatedDateTotals.Value.ToShortDateString(); else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) UpdatedDateTotals = Convert.ToDateTime(value);
            }
        }

        public System.Nullable<int> Bytes { get; set; }

        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue) return Bytes.ToString(); else return string.Empty;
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

        public System.Nullable<System.DateTime> CreatedDate { get; set; }

        public string CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString(); else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value);
            }
        }

        public System.Nullable<System.DateTime> UpdatedDate { get; set; }

        /// <summary>
        /// Unlike the other date texts, this uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss),
        /// which keeps the time to the second and does not depend on culture; the setter still
        /// ignores empty input.
        /// </summary>
        public string UpdatedDateText
        {
            get
            {
                if (UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s"); else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public System.Nullable<double> TotalBytesDeleted { get; set; }

        public System.Nullable<System.Guid> FksecBusinessObject { get; set; }

        /// <summary>
        /// Filled only by Bind(businessObject), from the linked business object's Name;
        /// GetBusinessObject does not read it.
        /// </summary>
        public string FksecBusinessObjectText { get; set; }

        public System.Nullable<System.Guid> FksecCompanyModule { get; set; }

        /// <summary>
        /// Filled only by Bind(businessObject), from the linked company module's CustomDomain;
        /// GetBusinessObject does not read it.
        /// </summary>
        public string FksecCompanyModuleText { get; set; }

        public string PluralName { get; set; }

        public string ModuleComputed { get; set; }

        public string SizeText { get; set; }

        public string SizeDeletedText { get; set; }

        /// <summary>
        /// Copies another model's stored values onto this one, including nulls, so missing values
        /// in the source clear this model's values. The Fk* keys, their Text labels and the
        /// override strings behind the count texts are not copied and keep what this model already
        /// held.
        /// </summary>
        public void Bind(secCompAppBizObjectModel model)
        {
            GuidCompAppBizObject = model.GuidCompAppBizObject;

            GuidCompanyModule = model.GuidCompanyModule;

            GuidBusinessObject = model.GuidBusinessObject;

            TotalBytes = model.TotalBytes;

            TotalDeleted = model.TotalDeleted;

            TotalItems = model.TotalItems;

            TotalsUpdated = model.TotalsUpdated;

            UpdatedDateTotals = model.UpdatedDateTotals;

            Bytes = model.Bytes;

            CreatedDate = model.CreatedDate;

            UpdatedDate = model.UpdatedDate;

            TotalBytesDeleted = model.TotalBytesDeleted;

            PluralName = model.PluralName;

            ModuleComputed = model.ModuleComputed;

            SizeText = model.SizeText;

            SizeDeletedText = model.SizeDeletedText;
        }

        /// <summary>
        /// Builds a new business object from this model. Nullable values are copied only when
        /// present, so missing ones keep whatever the new business object starts with. The links to
        /// secBusinessObject and secCompanyModule are new objects holding only the key, and filling
        /// an empty Fk* key from its Guid* key writes back into this model, so calling this method
        /// changes the model.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secCompAppBizObject GetBusinessObject()
        {
            var result = new SOLLAVO.Core.Security.BusinessObjects.secCompAppBizObject();

            if (GuidCompAppBizObject.HasValue) result.GuidCompAppBizObject = GuidCompAppBizObject.Value;

            if (GuidCompanyModule.HasValue) result.GuidCompanyModule = GuidCompanyModule.Value;

            if (GuidBusinessObject.HasValue) result.GuidBusinessObject = GuidBusinessObject.Value;

            if (TotalBytes.HasValue) result.TotalBytes = TotalBytes.Value;

            if (TotalDeleted.HasValue) result.TotalDeleted = TotalDeleted.Value;

            if (TotalItems.HasValue) result.TotalItems = TotalItems.Value;

            if (TotalsUpdated.HasValue) if(TotalsUpdated.HasValue) result.TotalsUpdated = TotalsUpdated.Value;

            if (UpdatedDateTotals.HasValue) if(UpdatedDateTotals.HasValue) result.UpdatedDateTotals = UpdatedDateTotals.Value;

            if (Bytes.HasValue) result.Bytes = Bytes.Value;

            if (CreatedDate.HasValue) if(CreatedDate.HasValue) result.CreatedDate = CreatedDate.Value;

            if (UpdatedDate.HasValue) if(UpdatedDate.HasValue) result.UpdatedDate = UpdatedDate.Value;

            if (TotalBytesDeleted.HasValue) result.TotalBytesDeleted = (double)TotalBytesDeleted.Value;

            // The Fk key takes precedence and the Guid key is used only when the Fk key is empty.
            // Example: with FksecBusinessObject null and GuidBusinessObject set to G,
            // FksecBusinessObject becomes G and the linked object carries G; if both hold
            // different values, the linked object carries the Fk value. After this fallback the
            // key always has a value, so the cast cannot throw.
            if (FksecBusinessObject.HasValue || GuidBusinessObject.HasValue)
            {
                if (GuidBusinessObject.HasValue && !FksecBusinessObject.HasValue)
                   FksecBusinessObject = GuidBusinessObject;
                result.secBusinessObject = new BusinessObjects.secBusinessObject { GuidBusinessObject = (System.Guid)FksecBusinessObject };
            }
            // Same precedence for the company module: FksecCompanyModule wins, and
            // GuidCompanyModule fills it only when it is empty.
            if (FksecCompanyModule.HasValue || GuidCompanyModule.HasValue)
            {
                if (GuidCompanyModule.HasValue && !FksecCompanyModule.HasValue)
                    FksecCompanyModule = GuidCompanyModule;
                result.secCompanyModule = new BusinessObjects.secCompanyModule { GuidCompanyModule = (System.Guid)FksecCompanyModule };
            }
            // Strings are trimmed and have every tab removed, including tabs inside the text; for
            // example "  Orders\tList " becomes "OrdersList". Null strings are skipped, while a
            // whitespace-only string becomes empty.
            if (PluralName != null) result.PluralName = PluralName.Trim().Replace("\t", string.Empty);

            if (ModuleComputed != null) result.ModuleComputed = ModuleComputed.Trim().Replace("\t", string.Empty);

            if (SizeText != null) result.SizeText = SizeText.Trim().Replace("\t", string.Empty);

            if (SizeDeletedText != null) result.SizeDeletedText = SizeDeletedText.Trim().Replace("\t", string.Empty);

            return result;
        }

        /// <summary>
        /// Copies a business object into this model and keeps a reference to it in
        /// BusinessObjectObject. Apart from GuidCompAppBizObject, which is assigned
        /// unconditionally, each value is copied only when the source has one, so binding onto a
        /// model that already holds data merges rather than replaces it.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secCompAppBizObject businessObject)
        {
            BusinessObjectObject = businessObject;

            GuidCompAppBizObject = businessObject.GuidCompAppBizObject;

            if (businessObject.GuidCompanyModule.HasValue)
                GuidCompanyModule = businessObject.GuidCompanyModule.Value;

            if (businessObject.GuidBusinessObject.HasValue)
                GuidBusinessObject = businessObject.GuidBusinessObject.Value;

            if (businessObject.TotalBytes.HasValue)
                TotalBytes = businessObject.TotalBytes.Value;

            if (businessObject.TotalDeleted.HasValue)
                TotalDeleted = businessObject.TotalDeleted.Value;

            if (businessObject.TotalItems.HasValue)
                TotalItems = businessObject.TotalItems.Value;

            if (businessObject.TotalsUpdated.HasValue)
                TotalsUpdated = businessObject.TotalsUpdated.Value;

            if (businessObject.UpdatedDateTotals.HasValue)
                UpdatedDateTotals = businessObject.UpdatedDateTotals.Value;

            if (businessObject.Bytes.HasValue)
                Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate.HasValue)
                CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate.HasValue)
                UpdatedDate = businessObject.UpdatedDate.Value;

            if (businessObject.TotalBytesDeleted.HasValue)
                TotalBytesDeleted = (double)businessObject.TotalBytesDeleted.Value;

            if (businessObject.PluralName != null)
                PluralName = businessObject.PluralName;

            if (businessObject.ModuleComputed != null)
                ModuleComputed = businessObject.ModuleComputed;

            if (businessObject.SizeText != null)
                SizeText = businessObject.SizeText;

            if (businessObject.SizeDeletedText != null)
                SizeDeletedText = businessObject.SizeDeletedText;

            // The Fk key and its label come from the linked object when it is present, with an
            // empty label when Name is null; when no linked object is present, the Fk fields keep
            // their previous values.
            if (businessObject.secBusinessObject != null)
            {
                FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
                FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
            }
            // The company module's label is its CustomDomain, or an empty string when that is
            // null.
            if (businessObject.secCompanyModule != null)
            {
                FksecCompanyModuleText = businessObject.secCompanyModule.CustomDomain != null ? businessObject.secCompanyModule.CustomDomain.ToString() : "";
                FksecCompanyModule = businessObject.secCompanyModule.GuidCompanyModule;
            }
        }
    }
}
