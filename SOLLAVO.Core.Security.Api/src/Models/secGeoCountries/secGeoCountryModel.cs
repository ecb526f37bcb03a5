/*
 * Maps a country record between this API model and the secGeoCountry business object, and exposes
 * numeric and date fields as text for display and input. Data enters either through
 * Bind(secGeoCountry), which merges non-null values and keeps the source object in
 * BusinessObjectObject, or through Bind(secGeoCountryModel), which overwrites every typed field.
 * GetBusinessObject sends data the other way, building a fresh business object with trimmed,
 * tab-free strings. The public _*Text fields hold display overrides that the matching *Text
 * getters prefer, and neither Bind nor GetBusinessObject reads or resets them.
 */
using System;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secGeoCountries
{
    /// <summary>
    /// API model for a country record. It copies fields to and from secGeoCountry and offers
    /// numeric and date values as display text.
    /// </summary>
    public class secGeoCountryModel : ModelBase
    {
        /// <summary>
        /// Merges the business object into a model whose fields all start null, so the result holds
        /// its non-null values plus GuidCountry. A null resultObj throws NullReferenceException
        /// inside Bind, at the first member read after BusinessObjectObject is set.
        /// </summary>
        public secGeoCountryModel(secGeoCountry resultObj){
            Bind(resultObj);
        }
        /// <summary>
        /// Leaves every field null, so Id reads "" and each *Text getter returns an empty string
        /// until values are assigned.
        /// </summary>
        public secGeoCountryModel(){
        }

        /// <summary>
        /// Public backing fields for the *Text setters. Assigning null or an empty string makes the
        /// getter format the typed value again; these overrides survive every Bind call and never
        /// reach the business object.
        /// </summary>
        public string _ISO_NUMERICText = null;
        public string _AreaText = null;
        public string _GeonameIdText = null;
        public string _BytesText = null;

        /// <summary>
        /// A null GuidCountry reads as "". Null or empty text clears GuidCountry; Guid.Parse throws
        /// on malformed text.
        /// </summary>
        public override string Id{
            get => GuidCountry.ToString();
            set => this.GuidCountry = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
        }

        public override string ToString(){
            // Displays the country by ISO_CODE rather than Name. The result is an empty string
            // when ISO_CODE is null.
            return ISO_CODE != null ? ISO_CODE.ToString() : "";
        }

        public string ISO_CODE { get; set; }
        public string Name { get; set; }
        public string OtherNames { get; set; }
        [SystemProperty]
        public Guid? GuidCountry { get; set; }
        public string ISO_CODE3 { get; set; }
        public int? ISO_NUMERIC { get; set; }
        public string ISO_NUMERICText {
            get
            {
                // A non-empty override wins. Otherwise the number formats without padding, so 4
                // reads "4" and not "004".
                if (string.IsNullOrEmpty(_ISO_NUMERICText)) {
                    if (ISO_NUMERIC.HasValue)
                        return ISO_NUMERIC.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _ISO_NUMERICText;
                }
            }
            set { _ISO_NUMERICText = value; }
        }
        public string fips { get; set; }
        public string Capital { get; set; }
        public decimal? Area { get; set; }
        public string AreaText {
            get
            {
                // Area formats with the current culture's decimal separator, for example 1234.5
                // may read "1234,5".
                if (string.IsNullOrEmpty(_AreaText)) {
                    if (Area.HasValue)
                        return Area.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _AreaText;
                }
            }
            set { _AreaText = value; }
        }
        public string Continent { get; set; }
        public int? GeonameId { get; set; }
        public string GeonameIdText {
            get
            {
                // The override text is returned unchecked and does not update GeonameId.
                if (string.IsNullOrEmpty(_GeonameIdText)) {
                    if (GeonameId.HasValue)
                        return GeonameId.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _GeonameIdText;
                }
            }
            set { _GeonameIdText = value; }
        }
        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public string PhoneCode { get; set; }
        public string Languages { get; set; }
        public DateTime? SyncDate { get; set; }
        public string SyncDateText {
            get
            {
                // Only the date part is shown, in the current culture's short pattern, so the time
                // of SyncDate is not visible here.
                if (SyncDate.HasValue)
                    return SyncDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // Empty text keeps SyncDate. Other text is parsed with the current culture and
                // throws if it is invalid.
                if (!string.IsNullOrEmpty(value))
                    SyncDate = System.Convert.ToDateTime(value);
            }
        }
        public int? Bytes { get; set; }
        public string BytesText {
            get
            {
                // Same override rule as the other numeric texts: with _BytesText set to "1 KB" and
                // Bytes 1024 the getter returns "1 KB", and with _BytesText null it returns
                // "1024".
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
        public string CreatedDateText {
            get
            {
                // Round-tripping loses the time of day: a CreatedDate of 5 Mar 2019 14:07 reads as
                // a short date such as "3/5/2019", and writing that text back through the setter
                // yields midnight of that day.
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // Text can set CreatedDate but never clear it; to make it null, assign the
                // CreatedDate property directly.
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = System.Convert.ToDateTime(value);
            }
        }
        public DateTime? UpdatedDate { get; set; }
        public string UpdatedDateText {
            get
            {
                // The "s" pattern gives the same text under every culture, for example
                // "2019-03-05T14:07:00".
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                // Text produced by the getter parses back here, but the "s" pattern drops
                // fractional seconds, so 14:07:00.250 comes back as 14:07:00.
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = System.Convert.ToDateTime(value);
            }
        }
        public string ZipCode { get; set; }

        /// <summary>
        /// Copies all typed fields, nulls included. Text overrides and BusinessObjectObject are not
        /// copied.
        /// </summary>
        public void Bind(secGeoCountryModel model)
        {

            // Plain assignments that need no particular order. A null model throws
            // NullReferenceException on this first read, before any field has changed.
            ISO_CODE = model.ISO_CODE;
            Name = model.Name;
            OtherNames = model.OtherNames;
            GuidCountry = model.GuidCountry;
            ISO_CODE3 = model.ISO_CODE3;
            ISO_NUMERIC = model.ISO_NUMERIC;
            fips = model.fips;
            Capital = model.Capital;
            Area = model.Area;
            Continent = model.Continent;
            GeonameId = model.GeonameId;
            CurrencyCode = model.CurrencyCode;
            CurrencyName = model.CurrencyName;
            PhoneCode = model.PhoneCode;
            Languages = model.Languages;
            SyncDate = model.SyncDate;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
            ZipCode = model.ZipCode;
            }

        /// <summary>
        /// Null fields are skipped. Strings are trimmed, then all inner tabs are removed, so
        /// "Mexico\tCity " becomes "MexicoCity". Numbers and dates pass through unchanged.
        /// </summary>
        public secGeoCountry GetBusinessObject()
        {
            // Every field skipped below keeps whatever default secGeoCountry gives it, so a null
            // on the model can never clear a value through this method.
            var businessObject = new secGeoCountry();
            // A whitespace-only ISO_CODE such as "  " passes the null check and is stored as ""
            // rather than null; the same holds for each string field below.
            if (ISO_CODE != null) businessObject.ISO_CODE = ISO_CODE.Trim().Replace("\t", string.Empty);
            if (Name != null) businessObject.Name = Name.Trim().Replace("\t", string.Empty);
            if (OtherNames != null) businessObject.OtherNames = OtherNames.Trim().Replace("\t", string.Empty);
            // The null check keeps GuidCountry at the business object's default when the model has
            // no Id; reading GuidCountry.Value without it would throw InvalidOperationException.
            if (GuidCountry != null) businessObject.GuidCountry = GuidCountry.Value;
            if (ISO_CODE3 != null) businessObject.ISO_CODE3 = ISO_CODE3.Trim().Replace("\t", string.Empty);
            if (ISO_NUMERIC != null) businessObject.ISO_NUMERIC = ISO_NUMERIC.Value;
            if (fips != null) businessObject.fips = fips.Trim().Replace("\t", string.Empty);
            if (Capital != null) businessObject.Capital = Capital.Trim().Replace("\t", string.Empty);
            // Area is copied exactly as stored; no rounding or culture formatting applies here,
            // unlike AreaText.
            if (Area != null) businessObject.Area = Area.Value;
            if (Continent != null) businessObject.Continent = Continent.Trim().Replace("\t", string.Empty);
            if (GeonameId != null) businessObject.GeonameId = GeonameId.Value;
            if (CurrencyCode != null) businessObject.CurrencyCode = CurrencyCode.Trim().Replace("\t", string.Empty);
            if (CurrencyName != null) businessObject.CurrencyName = CurrencyName.Trim().Replace("\t", string.Empty);
            if (PhoneCode != null) businessObject.PhoneCode = PhoneCode.Trim().Replace("\t", string.Empty);
            if (Languages != null) businessObject.Languages = Languages.Trim().Replace("\t", string.Empty);
            if (SyncDate != null) businessObject.SyncDate = SyncDate;
            if (Bytes != null) businessObject.Bytes = Bytes.Value;
            if (CreatedDate != null) businessObject.CreatedDate = CreatedDate;
            if (UpdatedDate != null) businessObject.UpdatedDate = UpdatedDate;
            if (ZipCode != null) businessObject.ZipCode = ZipCode.Trim().Replace("\t", string.Empty);
            return businessObject;
        }
        
        /// <summary>
        /// Null values on the business object do not clear this model's fields. GuidCountry is
        /// copied unconditionally.
        /// </summary>
        public void Bind(secGeoCountry businessObject)
        {
            // Stores the source object in BusinessObjectObject before any field is read.
            // Bind(secGeoCountryModel) does not touch it, so it keeps pointing at this object
            // after a later model-to-model copy.
            this.BusinessObjectObject = businessObject;
            if (businessObject.ISO_CODE != null) ISO_CODE = businessObject.ISO_CODE;
            if (businessObject.Name != null) Name = businessObject.Name;
            if (businessObject.OtherNames != null) OtherNames = businessObject.OtherNames;
            GuidCountry = businessObject.GuidCountry;
            if (businessObject.ISO_CODE3 != null) ISO_CODE3 = businessObject.ISO_CODE3;
            if (businessObject.ISO_NUMERIC != null) ISO_NUMERIC = businessObject.ISO_NUMERIC;
            if (businessObject.fips != null) fips = businessObject.fips;
            if (businessObject.Capital != null) Capital = businessObject.Capital;
            // Example of the merge: a model holding Area 100 that is bound to an object whose Area
            // is null keeps 100, so binding from two different objects in turn can leave a mix of
            // their values.
            if (businessObject.Area != null) Area = businessObject.Area;
            if (businessObject.Continent != null) Continent = businessObject.Continent;
            if (businessObject.GeonameId != null) GeonameId = businessObject.GeonameId;
            if (businessObject.CurrencyCode != null) CurrencyCode = businessObject.CurrencyCode;
            if (businessObject.CurrencyName != null) CurrencyName = businessObject.CurrencyName;
            if (businessObject.PhoneCode != null) PhoneCode = businessObject.PhoneCode;
            if (businessObject.Languages != null) Languages = businessObject.Languages;
            if (businessObject.SyncDate != null) SyncDate = businessObject.SyncDate;
            if (businessObject.Bytes != null) Bytes = businessObject.Bytes;
            if (businessObject.CreatedDate != null) CreatedDate = businessObject.CreatedDate;
            if (businessObject.UpdatedDate != null) UpdatedDate = businessObject.UpdatedDate;
            if (businessObject.ZipCode != null) ZipCode = businessObject.ZipCode;
        }
    }
}
