using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secGeoCities
{
    /// <summary>
    /// A city is a relatively large and permanent settlement. There is no single common definition but much more rigid ones within each institution The term "city" may also refer to the governing body of the population contained within the city limits, in the form of city governments. In the case of small cities, this body may also be called a town or borough.
    /// </summary>
    public class secGeoCityModel : ModelBase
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
        /// Backing field to Population when value is null return an empty string
        /// </summary>
        public String _PopulationText = null;

        /// <summary>
        /// constructor initializing instance of secGeoCityModel with a secGeoCity parameter
        /// </summary>
        /// <param name="resultObj"></param>
        public secGeoCityModel(secGeoCity resultObj)
        {
            // calling bind method to binds current class properties with source secGeoCity properties
            Bind(resultObj);
        }

        /// <summary>
        /// parameterless constructor
        /// </summary>
        public secGeoCityModel()
        {
        }

        /// <summary>
        ///Override Id Property to represent GuidCity object which is human readable
        /// </summary>
        public override String Id
        {
            // A null GuidCity gives an empty string instead of throwing.
            get { return GuidCity.ToString(); }
            // Null or empty text clears GuidCity; Guid.Parse throws on malformed text.
            set { GuidCity = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// gets the most human readable value of secGeoCityModel as a string
        /// </summary>
        public override String ToString()
        {
            // Returns "" for a missing Name so that callers never receive null.
            if (Name != null) return Name.ToString(); else return "";
        }

        public String Name { get; set; }

        public String OtherNames { get; set; }

        public Guid? GuidState { get; set; }

        /// <summary>
        /// GuidCity is the key that Id exposes, and it is copied from the business object even when
        /// null.
        /// </summary>
        [SystemProperty]
        public Guid? GuidCity { get; set; }

        public Int32? GeonameId { get; set; }

        /// <summary>
        /// secGeoCityModel String GeonameIdText Property That returns empty string GeonameId is null
        /// </summary>
        public String GeonameIdText
        {
            get
            {
                // Text the client supplied wins over GeonameId, so input that could not be parsed
                // can still be shown again.
                if (string.IsNullOrEmpty(_GeonameIdText))
                {
                    if (GeonameId.HasValue) return GeonameId.ToString(); else return string.Empty;
                }
                else
                    return _GeonameIdText;
            }
            set
            {
                // Only stored for display. GeonameId is not changed and is not sent to
                // GetBusinessObject.
                _GeonameIdText = value;
            }
        }

        public String Asciiname { get; set; }

        public Double? Latitude { get; set; }

        public Double? Longitude { get; set; }

        public String Timezone { get; set; }

        public DateTime? SyncDate { get; set; }

        /// <summary>
        /// secGeoCityModel String SyncDateText Property That returns empty string SyncDate is null
        /// </summary>
        public String SyncDateText
        {
            get
            {
                // Shown in the current culture's short date format, without the time.
                if (SyncDate.HasValue)
                    return SyncDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // An empty value leaves SyncDate unchanged. Text that is not a date throws a
                // FormatException.
                if (!string.IsNullOrEmpty(value))
                    SyncDate = Convert.ToDateTime(value);
            }
        }

        public String AdminCode1 { get; set; }

        public String Fcode { get; set; }

        public String CountryCode { get; set; }

        public Int32? Children { get; set; }

        /// <summary>
        /// secGeoCityModel String ChildrenText Property That returns empty string Children is null
        /// </summary>
        public String ChildrenText
        {
            get
            {
                // The stored text wins over Children. Children 3 with no text shows as "3".
                if (string.IsNullOrEmpty(_ChildrenText))
                {
                    if (Children.HasValue) return Children.ToString(); else return string.Empty;
                }
                else
                    return _ChildrenText;
            }
            set
            {
                _ChildrenText = value;
            }
        }

        public String ToponymName { get; set; }

        public String AdminName1 { get; set; }

        public Guid? GuidParent { get; set; }

        public Int32? Bytes { get; set; }

        /// <summary>
        /// secGeoCityModel String BytesText Property That returns empty string Bytes is null
        /// </summary>
        public String BytesText
        {
            get
            {
                // The stored text wins over Bytes, and null Bytes with no text gives "".
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue) return Bytes.ToString(); else return string.Empty;
                }
                else
                    return _BytesText;
            }
            set
            {
                _BytesText = value;
            }
        }

        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// secGeoCityModel String CreatedDateText Property That returns empty string CreatedDate is null
        /// </summary>
        public String CreatedDateText
        {
            get
            {
                // Culture-dependent short date with no time, so the time of day is lost if this
                // text is posted back.
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                // An empty value keeps the existing CreatedDate, and invalid text throws.
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// secGeoCityModel String UpdatedDateText Property That returns empty string UpdatedDate is null
        /// </summary>
        public String UpdatedDateText
        {
            get
            {
                // Uses the sortable "s" pattern, for example 2019-03-04T15:07:09, so the time is
                // kept and the text does not vary by culture.
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                // An empty value leaves UpdatedDate unchanged instead of setting it to null.
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public String AdminCode2 { get; set; }

        public String AdminCode3 { get; set; }

        public String PostalCode { get; set; }

        public Int64? Population { get; set; }

        /// <summary>
        /// secGeoCityModel String PopulationText Property That returns empty string Population is null
        /// </summary>
        public String PopulationText
        {
            get
            {
                // Population is Int64 because city counts can pass the Int32 limit of
                // 2,147,483,647. The stored text still wins when it is set.
                if (string.IsNullOrEmpty(_PopulationText))
                {
                    if (Population.HasValue) return Population.ToString(); else return string.Empty;
                }
                else
                    return _PopulationText;
            }
            set
            {
                // Never parsed into Population, so only the numeric value reaches the business
                // object.
                _PopulationText = value;
            }
        }

        public Guid? FksecGeoState { get; set; }

        /// <summary>
        /// String value for FksecGeoState Definition
        /// </summary>
        public String FksecGeoStateText { get; set; }

        /// <summary>
        /// Foreign key for GuidCity definition
        /// </summary>		
        public Guid? FkParentCity { get; set; }

        /// <summary>
        /// String value for FkParentCity Definition
        /// </summary>
        public String FkParentCityText { get; set; }

        /// <summary>
        /// Bind properties of current object with secGeoCityModel properties
        /// </summary> 
        public void Bind(secGeoCityModel model)
        {
            // Copies every value field, including nulls. The text overrides and the FksecGeoState
            // and FkParentCity links and their texts are not copied.
            Name = model.Name;
            OtherNames = model.OtherNames;
            GuidState = model.GuidState;
            GuidCity = model.GuidCity;
            GeonameId = model.GeonameId;
            Asciiname = model.Asciiname;
            Latitude = model.Latitude;
            Longitude = model.Longitude;
            Timezone = model.Timezone;
            SyncDate = model.SyncDate;
            AdminCode1 = model.AdminCode1;
            Fcode = model.Fcode;
            CountryCode = model.CountryCode;
            Children = model.Children;
            ToponymName = model.ToponymName;
            AdminName1 = model.AdminName1;
            GuidParent = model.GuidParent;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
            AdminCode2 = model.AdminCode2;
            AdminCode3 = model.AdminCode3;
            PostalCode = model.PostalCode;
            Population = model.Population;
        }


        /// <summary>
        /// Initialize secGeoCity Object from secGeoCityModel Properties
        /// </summary>
        /// <returns></returns>
        public secGeoCity GetBusinessObject()
        {
            var businessObject = new secGeoCity();
            // Strings are trimmed and all tabs are removed. "\tSpringfield " becomes
            // "Springfield".
            if (Name != null) businessObject.Name = Name.Trim().Replace("\t", string.Empty);
            if (OtherNames != null) businessObject.OtherNames = OtherNames.Trim().Replace("\t", string.Empty);
            // GuidState is passed through as a nullable value, while GuidCity is unwrapped with
            // .Value.
            if (GuidState.HasValue) businessObject.GuidState = GuidState;
            if (GuidCity.HasValue) businessObject.GuidCity = GuidCity.Value;
            if (GeonameId.HasValue) businessObject.GeonameId = GeonameId;
            if (Asciiname != null) businessObject.Asciiname = Asciiname.Trim().Replace("\t", string.Empty);
            if (Latitude.HasValue) businessObject.Latitude = (double)Latitude;
            if (Longitude.HasValue) businessObject.Longitude = (double)Longitude;
            if (Timezone != null) businessObject.Timezone = Timezone.Trim().Replace("\t", string.Empty);
            if (SyncDate.HasValue) if (SyncDate.HasValue) businessObject.SyncDate = SyncDate;
            if (AdminCode1 != null) businessObject.AdminCode1 = AdminCode1.Trim().Replace("\t", string.Empty);
            if (Fcode != null) businessObject.Fcode = Fcode.Trim().Replace("\t", string.Empty);
            if (CountryCode != null) businessObject.CountryCode = CountryCode.Trim().Replace("\t", string.Empty);
            if (Children.HasValue) businessObject.Children = Children;
            if (ToponymName != null) businessObject.ToponymName = ToponymName.Trim().Replace("\t", string.Empty);
            if (AdminName1 != null) businessObject.AdminName1 = AdminName1.Trim().Replace("\t", string.Empty);
            if (GuidParent.HasValue) businessObject.GuidParent = GuidParent;
            if (Bytes.HasValue) businessObject.Bytes = Bytes;
            if (CreatedDate.HasValue) if (CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate;
            if (UpdatedDate.HasValue) if (UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate;
            if (AdminCode2 != null) businessObject.AdminCode2 = AdminCode2.Trim().Replace("\t", string.Empty);
            if (AdminCode3 != null) businessObject.AdminCode3 = AdminCode3.Trim().Replace("\t", string.Empty);
            if (PostalCode != null) businessObject.PostalCode = PostalCode.Trim().Replace("\t", string.Empty);
            if (Population.HasValue) businessObject.Population = Population;

            // A state link is built only when FksecGeoState or GuidState has a value.
            // FksecGeoState takes priority, and GuidState is only a fallback.
            if (FksecGeoState.HasValue || this.GuidState.HasValue)
            {
                if (this.GuidState.HasValue && !FksecGeoState.HasValue)
                    FksecGeoState = this.GuidState;
                // The cast cannot fail because FksecGeoState has a value at this point. The new
                // state carries only its key.
                businessObject.secGeoState = new secGeoState() { GuidState = (Guid)FksecGeoState };
            }

            // The parent city link follows the same rule. FkParentCity takes priority over
            // GuidParent, and with neither set, ParentCity stays null.
            if (FkParentCity.HasValue || this.GuidParent.HasValue)
            {
                if (this.GuidParent.HasValue && !FkParentCity.HasValue)
                    FkParentCity = this.GuidParent;
                // Only the parent's key is set, as a reference to an existing city.
                businessObject.ParentCity = new secGeoCity() { GuidCity = (Guid)FkParentCity };
            }

            return businessObject;
        }

        /// <summary>
        /// Bind properties of current object with secGeoCity properties
        /// </summary> 
        public void Bind(secGeoCity businessObject)
        {
            // Keeps the source object on the model before any field is copied.
            BusinessObjectObject = businessObject;
            // Unlike the state model, Name is copied as it is and is not trimmed, and a null name
            // stays null.
            if (businessObject.Name != null) Name = businessObject.Name;
            if (businessObject.OtherNames != null) OtherNames = businessObject.OtherNames;
            if (businessObject.GuidState.HasValue) GuidState = businessObject.GuidState;
            // Copied unconditionally, so a null source key clears the model's Id.
            GuidCity = businessObject.GuidCity;
            if (businessObject.GeonameId.HasValue) GeonameId = businessObject.GeonameId;
            if (businessObject.Asciiname != null) Asciiname = businessObject.Asciiname;
            if (businessObject.Latitude.HasValue) Latitude = (double)businessObject.Latitude;
            if (businessObject.Longitude.HasValue) Longitude = (double)businessObject.Longitude;
            if (businessObject.Timezone != null) Timezone = businessObject.Timezone;
            if (businessObject.SyncDate.HasValue) SyncDate = businessObject.SyncDate;
            if (businessObject.AdminCode1 != null) AdminCode1 = businessObject.AdminCode1;
            if (businessObject.Fcode != null) Fcode = businessObject.Fcode;
            if (businessObject.CountryCode != null) CountryCode = businessObject.CountryCode;
            if (businessObject.Children.HasValue) Children = businessObject.Children;
            if (businessObject.ToponymName != null) ToponymName = businessObject.ToponymName;
            if (businessObject.AdminName1 != null) AdminName1 = businessObject.AdminName1;
            if (businessObject.GuidParent.HasValue) GuidParent = businessObject.GuidParent;
            if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes;
            if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate;
            if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate;
            if (businessObject.AdminCode2 != null) AdminCode2 = businessObject.AdminCode2;
            if (businessObject.AdminCode3 != null) AdminCode3 = businessObject.AdminCode3;
            if (businessObject.PostalCode != null) PostalCode = businessObject.PostalCode;
            if (businessObject.Population.HasValue) Population = businessObject.Population;
            // The state text uses the state's Name, and a null name gives "". It is filled only
            // when the state object is loaded.
            if (businessObject.secGeoState != null)
            {
                FksecGeoStateText = businessObject.secGeoState.Name != null ? businessObject.secGeoState.Name.ToString() : "";
                FksecGeoState = businessObject.secGeoState.GuidState;
            }
            // The parent city text is its Name, or "" when it has none. It is set only when
            // ParentCity is loaded, not from GuidParent.
            if (businessObject.ParentCity != null)
            {
                FkParentCityText = businessObject.ParentCity.Name != null ? businessObject.ParentCity.Name.ToString() : "";
                FkParentCity = businessObject.ParentCity.GuidCity;
            }
        }
    }
}
