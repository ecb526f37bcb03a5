using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secGeoStates
{
    /// <summary>
    /// GeoStates  is the partition of a geopolitical entity, typically a country, that subdivides it into two or more administrative divisions including states, cities and provinces . Within a state a number of governing and administrative jurisdictions exist, including cities. Above the states in such political hierarchy are the federal entities, where the law of the states does not contradict constitutional law.
    /// </summary>
    public class secGeoStateModel : ModelBase
    {
        /// <summary>
        /// Backing field to GeonameId when value is null return an empty string
        /// </summary>
        public String _GeonameIdText = null;
        /// <summary>
        /// Backing field to Children when value is null return an empty string
        /// </summary>
        public String _ChildrenText = null;
        /// <summary>
        /// Backing field to Bytes when value is null return an empty string
        /// </summary>
        public String _BytesText = null;

        /// <summary>
        /// constructor initializing instance of secGeoStateModel with a secGeoState parameter
        /// </summary>
        /// <param name="resultObj"></param>
        public secGeoStateModel(secGeoState resultObj)
        {
            // calling bind method to binds current class properties with source secGeoState properties
            Bind(resultObj);
        }

        /// <summary>
        /// parameterless constructor
        /// </summary>
        public secGeoStateModel()
        {
        }

        /// <summary>
        ///Override Id Property to represent GuidState object which is human readable
        /// </summary>
        public override String Id
        {
            // A null GuidState gives an empty string here, since ToString on an empty nullable
            // returns "".
            get { return GuidState.ToString(); }
            // Null or empty text clears GuidState; Guid.Parse throws on malformed text.
            set { GuidState = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// gets the most human readable value of secGeoStateModel as a string
        /// </summary>
        public override String ToString()
        {
            // Never returns null, so a missing Name shows as blank text rather than failing in a
            // caller.
            if (Name != null) return Name.ToString(); else return "";
        }

        /// <summary>
        /// Name of the state in local language
        /// </summary>		
        [Required]
        public String Name { get; set; }

        /// <summary>
        /// Secondary / alternative names for the state (alphanumeric, transliterated, abbreviated)
        /// </summary>		
        public String OtherNames { get; set; }

        /// <summary>
        /// Two-character country code as per ISO 3166 http://en.wikipedia.org/wiki/ISO_3166-1_alpha-2
        /// </summary>		
        public String Code { get; set; }

        public Guid? GuidCountry { get; set; }

        /// <summary>
        /// GuidState is the record key that Id reads and writes, and Bind(secGeoState) copies it
        /// even when it is null.
        /// </summary>
        [SystemProperty]
        public Guid? GuidState { get; set; }

        /// <summary>
        /// Internal foreign key for Geoname Id
        /// </summary>		
        public Int32? GeonameId { get; set; }

        /// <summary>
        /// secGeoStateModel String GeonameIdText Property That returns empty string GeonameId is null
        /// </summary>
        public String GeonameIdText
        {
            get
            {
                // Text set by the client takes priority over GeonameId. This keeps a value that
                // could not be parsed, for example "12a", available for echoing back, while
                // GeonameId stays null.
                if (string.IsNullOrEmpty(_GeonameIdText))
                {
                    // Only falls back to the number when no override text is set. For example,
                    // GeonameId 5128581 shows as "5128581", and null shows as "".
                    if (GeonameId.HasValue) return GeonameId.ToString(); else return string.Empty;
                }
                else
                    return _GeonameIdText;
            }
            set
            {
                // This only stores the text. It never updates GeonameId, so GetBusinessObject
                // ignores anything set here.
                _GeonameIdText = value;
            }
        }

        /// <summary>
        /// Ascii
        /// </summary>		
        public String Asciiname { get; set; }

        /// <summary>
        /// Latitude (WGS84)
        /// </summary>		
        public Double? Latitude { get; set; }

        /// <summary>
        /// Longitude (WGS84)
        /// </summary>		
        public Double? Longitude { get; set; }

        /// <summary>
        /// Time zone identifier
        /// </summary>		
        public String Timezone { get; set; }

        /// <summary>
        /// Date of last modification or correction of the record
        /// </summary>		
        public DateTime? ModificationDate { get; set; }

        /// <summary>
        /// secGeoStateModel String ModificationDateText Property That returns empty string ModificationDate is null
        /// </summary>
        public String ModificationDateText
        {
            get
            {
                // The short date format depends on the current culture, so the same date can read
                // 3/4/2019 or 04.03.2019 on different servers.
                if (ModificationDate.HasValue)
                    return ModificationDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // An empty or null value leaves ModificationDate unchanged instead of clearing it.
                // Text that is not a date makes Convert.ToDateTime throw a FormatException.
                if (!string.IsNullOrEmpty(value))
                    ModificationDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// SyncDate
        /// </summary>		
        public DateTime? SyncDate { get; set; }

        /// <summary>
        /// secGeoStateModel String SyncDateText Property That returns empty string SyncDate is null
        /// </summary>
        public String SyncDateText
        {
            get
            {
                if (SyncDate.HasValue)
                    return SyncDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // An empty value keeps the existing SyncDate, and text that cannot be parsed
                // throws a FormatException.
                if (!string.IsNullOrEmpty(value))
                    SyncDate = Convert.ToDateTime(value);
            }
        }

        public Int32? Children { get; set; }

        /// <summary>
        /// secGeoStateModel String ChildrenText Property That returns empty string Children is null
        /// </summary>
        public String ChildrenText
        {
            get
            {
                // As with GeonameIdText, the stored text wins over Children, so "abc" is returned
                // as it was given.
                if (string.IsNullOrEmpty(_ChildrenText))
                {
                    if (Children.HasValue) return Children.ToString(); else return string.Empty;
                }
                else
                    return _ChildrenText;
            }
            set
            {
                // Setting this never changes Children, and only the numeric property goes into the
                // business object.
                _ChildrenText = value;
            }
        }

        /// <summary>
        /// The officially endonymwhich is in use in the geopolitical entity
        /// </summary>		
        public String ToponymName { get; set; }

        /// <summary>
        /// Name of the state's political/administrative parent
        /// </summary>		
        public String AdminName1 { get; set; }

        /// <summary>
        /// ISO-3166 2-letter country code
        /// </summary>		
        public String CountryCode { get; set; }

        /// <summary>
        /// FIPS or ISO 3166-2 state code
        /// </summary>		
        public String AdminCode1 { get; set; }

        public String Fcode { get; set; }

        public Int32? Bytes { get; set; }

        /// <summary>
        /// secGeoStateModel String BytesText Property That returns empty string Bytes is null
        /// </summary>
        public String BytesText
        {
            get
            {
                // The stored text wins over Bytes. Bytes 2048 with no text shows as "2048".
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue) return Bytes.ToString(); else return string.Empty;
                }
                else
                    return _BytesText;
            }
            set
            {
                // This is only stored for display and is not parsed into Bytes.
                _BytesText = value;
            }
        }

        /// <summary>
        /// CreatedDate
        /// </summary>		
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// secGeoStateModel String CreatedDateText Property That returns empty string CreatedDate is null
        /// </summary>
        public String CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // An empty value keeps the existing CreatedDate, and text that is not a date
                // throws a FormatException.
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// UpdatedDate
        /// </summary>		
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// secGeoStateModel String UpdatedDateText Property That returns empty string UpdatedDate is null
        /// </summary>
        public String UpdatedDateText
        {
            get
            {
                // Unlike the other dates, this uses the sortable "s" pattern, for example
                // 2019-03-04T15:07:09. That text is culture independent and carries the time, so
                // it can be sent back without losing precision.
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                // An empty value leaves UpdatedDate unchanged, so a form that posts an empty field
                // does not erase it.
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Foreign key for GuidCountry definition
        /// </summary>		
        public Guid? FksecGeoCountry { get; set; }

        /// <summary>
        /// String value for FksecGeoCountry Definition
        /// </summary>
        public String FksecGeoCountryText { get; set; }

        /// <summary>
        /// Bind properties of current object with secGeoStateModel properties
        /// </summary> 
        public void Bind(secGeoStateModel model)
        {
            // Copies every value field, including nulls, so the target ends up as an exact copy of
            // those fields. The text overrides, FksecGeoCountry and its text are left as they
            // were.
            Name = model.Name;
            OtherNames = model.OtherNames;
            Code = model.Code;
            GuidCountry = model.GuidCountry;
            GuidState = model.GuidState;
            GeonameId = model.GeonameId;
            Asciiname = model.Asciiname;
            Latitude = model.Latitude;
            Longitude = model.Longitude;
            Timezone = model.Timezone;
            ModificationDate = model.ModificationDate;
            SyncDate = model.SyncDate;
            Children = model.Children;
            ToponymName = model.ToponymName;
            AdminName1 = model.AdminName1;
            CountryCode = model.CountryCode;
            AdminCode1 = model.AdminCode1;
            Fcode = model.Fcode;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
        }


        /// <summary>
        /// Initialize secGeoState Object from secGeoStateModel Properties
        /// </summary>
        /// <returns></returns>
        public secGeoState GetBusinessObject()
        {
            var businessObject = new secGeoState();
            // Each string is trimmed and has all tabs removed, including inner ones, before it is
            // stored. "\tOhio \t" becomes "Ohio".
            if (Name != null) businessObject.Name = Name.Trim().Replace("\t", string.Empty);
            if (OtherNames != null) businessObject.OtherNames = OtherNames.Trim().Replace("\t", string.Empty);
            if (Code != null) businessObject.Code = Code.Trim().Replace("\t", string.Empty);
            // A null guid is skipped, so the business object keeps its own default for it.
            if (GuidCountry.HasValue) businessObject.GuidCountry = GuidCountry.Value;
            if (GuidState.HasValue) businessObject.GuidState = GuidState.Value;
            if (GeonameId.HasValue) businessObject.GeonameId = GeonameId;
            if (Asciiname != null) businessObject.Asciiname = Asciiname.Trim().Replace("\t", string.Empty);
            if (Latitude.HasValue) businessObject.Latitude = (double)Latitude;
            if (Longitude.HasValue) businessObject.Longitude = (double)Longitude;
            if (Timezone != null) businessObject.Timezone = Timezone.Trim().Replace("\t", string.Empty);
            if (ModificationDate.HasValue)
                if (ModificationDate.HasValue) businessObject.ModificationDate = ModificationDate;
            if (SyncDate.HasValue) if (SyncDate.HasValue) businessObject.SyncDate = SyncDate;
            if (Children.HasValue) businessObject.Children = Children;
            if (ToponymName != null) businessObject.ToponymName = ToponymName.Trim().Replace("\t", string.Empty);
            if (AdminName1 != null) businessObject.AdminName1 = AdminName1.Trim().Replace("\t", string.Empty);
            if (CountryCode != null) businessObject.CountryCode = CountryCode.Trim().Replace("\t", string.Empty);
            if (AdminCode1 != null) businessObject.AdminCode1 = AdminCode1.Trim().Replace("\t", string.Empty);
            if (Fcode != null) businessObject.Fcode = Fcode.Trim().Replace("\t", string.Empty);
            if (Bytes.HasValue) businessObject.Bytes = Bytes;
            if (CreatedDate.HasValue) if (CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate;
            if (UpdatedDate.HasValue) if (UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate;

            // A country link is built only when FksecGeoCountry or GuidCountry has a value. With
            // neither, secGeoCountry stays null.
            if (FksecGeoCountry.HasValue || this.GuidCountry.HasValue)
            {
                // FksecGeoCountry takes priority over GuidCountry when both are set. GuidCountry
                // is only a fallback, and copying it into FksecGeoCountry changes this model as a
                // side effect.
                if (this.GuidCountry.HasValue && !FksecGeoCountry.HasValue)
                    FksecGeoCountry = this.GuidCountry;
                // The cast is safe at this point because the previous step guarantees
                // FksecGeoCountry has a value. Only the key is filled in on the new country, as a
                // reference.
                businessObject.secGeoCountry = new secGeoCountry() { GuidCountry = (Guid)FksecGeoCountry };
            }

            return businessObject;
        }

        /// <summary>
        /// Bind properties of current object with secGeoState properties
        /// </summary> 
        public void Bind(secGeoState businessObject)
        {
            // Keeps the source object on the model before any field is copied.
            BusinessObjectObject = businessObject;
            // Name is the only field cleaned on the way in. It is never left null, because a
            // missing name becomes "".
            Name = businessObject.Name != null ? businessObject.Name.Trim().Replace("\t", string.Empty) : "";
            // The remaining fields are copied only when the source has a value. If a model is
            // bound twice, an earlier value survives a later null.
            if (businessObject.OtherNames != null) OtherNames = businessObject.OtherNames;
            if (businessObject.Code != null) Code = businessObject.Code;
            if (businessObject.GuidCountry.HasValue) GuidCountry = businessObject.GuidCountry;
            // Copied unconditionally, so a null key on the source clears the model's Id.
            GuidState = businessObject.GuidState;
            if (businessObject.GeonameId.HasValue) GeonameId = businessObject.GeonameId;
            if (businessObject.Asciiname != null) Asciiname = businessObject.Asciiname;
            if (businessObject.Latitude.HasValue) Latitude = (double)businessObject.Latitude;
            if (businessObject.Longitude.HasValue) Longitude = (double)businessObject.Longitude;
            if (businessObject.Timezone != null) Timezone = businessObject.Timezone;
            if (businessObject.ModificationDate.HasValue) ModificationDate = businessObject.ModificationDate;
            if (businessObject.SyncDate.HasValue) SyncDate = businessObject.SyncDate;
            if (businessObject.Children.HasValue) Children = businessObject.Children;
            if (businessObject.ToponymName != null) ToponymName = businessObject.ToponymName;
            if (businessObject.AdminName1 != null) AdminName1 = businessObject.AdminName1;
            if (businessObject.CountryCode != null) CountryCode = businessObject.CountryCode;
            if (businessObject.AdminCode1 != null) AdminCode1 = businessObject.AdminCode1;
            if (businessObject.Fcode != null) Fcode = businessObject.Fcode;
            if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes;
            if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate;
            if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate;
            if (businessObject.secGeoCountry != null)
            {
                // The display text for the country is its ISO_CODE, and a missing code gives "".
                // Both values are set only when the country object is loaded, not from GuidCountry
                // alone.
                FksecGeoCountryText = businessObject.secGeoCountry.ISO_CODE != null ? businessObject.secGeoCountry.ISO_CODE.ToString() : "";
                FksecGeoCountry = businessObject.secGeoCountry.GuidCountry;
            }
        }
    }
}
