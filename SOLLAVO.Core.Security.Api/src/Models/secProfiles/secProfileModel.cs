/*
 * Maps a user profile between its API model and its business object, keyed by GuidUser, including
 * six links to country, state and city records for actual and work places. Bind(businessObject),
 * run by the constructor, copies values in as they are and fills each Fk id and its display text
 * from the linked record. GetBusinessObject copies values out with text trimmed and tabs removed
 * and builds a stub link holding only the id for each place. Each Fk id is paired with a Guid
 * field, and GetBusinessObject fills an empty Fk from its pair, so calling it changes the model.
 */
using System;
using SOLLAVO.Core.Common.Entities;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secProfiles
{
    public class secProfileModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Bind reads the argument immediately, so passing null throws NullReferenceException.
        /// </summary>
        public secProfileModel(SOLLAVO.Core.Security.BusinessObjects.secProfile resultObj) 
        {
            this.Bind(resultObj);
        }

        public secProfileModel()
        {
        }

        /// <summary>
        /// Id is the string form of GuidUser. When GuidUser is null the getter returns an empty
        /// string, since a null nullable prints as "". Null or empty text clears GuidUser;
        /// Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id 
        { 
            get 
            {
                return this.GuidUser.ToString();
            }
            set 
            {
                this.GuidUser = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); 
            }
        }

        /// <summary>
        /// Shows FirstName only, or "" when it is null; the other name parts are not included.
        /// </summary>
        public override string ToString()
        {
            if (this.FirstName != null)
                return this.FirstName.ToString();
            else
                return "";
        }


        public String FirstName { get; set; }

        public String LastName { get; set; }

        public String LastName2 { get; set; }

        public String ActualAddress { get; set; }

        public DateTime? BirthDay { get; set; }
        /// <summary>
        /// Shows the current culture's short date. The setter parses with Convert.ToDateTime,
        /// throws FormatException on bad text and ignores null or empty text, so BirthDay cannot be
        /// cleared through this property.
        /// </summary>
        public string BirthDayText 
        {
            get
            {
                if (this.BirthDay.HasValue)
                    return this.BirthDay.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.BirthDay = Convert.ToDateTime(value);
            }
        }

        public String HomePhone { get; set; }

        public String WorkPhone { get; set; }

        public String MobilePhone { get; set; }

        public String Email { get; set; }

        public String WebAddress { get; set; }

        public String IM_msn { get; set; }

        public String IM_yahoo { get; set; }

        public String IM_AIM { get; set; }

        public String IM_google { get; set; }

        public int? Sex { get; set; }

        /// <summary>
        /// Backs SexText; neither Bind method nor GetBusinessObject copies it.
        /// </summary>
        public String _SexText = null;

        /// <summary>
        /// Returns the stored text when it is non-empty, else Sex as digits, else "". Setting the
        /// text never changes Sex: with Sex 1 and "x" set, the getter returns "x" while Sex stays
        /// 1; setting "" brings back "1".
        /// </summary>
        public string SexText 
        {
            get
            {
                if (String.IsNullOrEmpty(this._SexText))
                {
                    if (this.Sex.HasValue)
                        return this.Sex.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._SexText;
                }
            }
            set
            {
                this._SexText = value;
            }
        }

        public String ExtensibleInfo { get; set; }

        public int? IdCompanyFavorite { get; set; }

        /// <summary>
        /// Backs IdCompanyFavoriteText and, like the other stored texts, is not copied anywhere.
        /// </summary>
        public String _IdCompanyFavoriteText = null;

        /// <summary>
        /// Same rule as SexText: non-empty stored text wins over the formatted IdCompanyFavorite,
        /// and writing never parses into the number.
        /// </summary>
        public string IdCompanyFavoriteText 
        {
            get
            {
                if (String.IsNullOrEmpty(this._IdCompanyFavoriteText))
                {
                    if (this.IdCompanyFavorite.HasValue)
                        return this.IdCompanyFavorite.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._IdCompanyFavoriteText;
                }
            }
            set
            {
                this._IdCompanyFavoriteText = value;
            }
        }

        public String LocalizacionFavorite { get; set; }

        /// <summary>
        /// Each of the six place ids from here on is paired with an Fk field below;
        /// GetBusinessObject copies the place id into its Fk partner when that partner is empty.
        /// </summary>
        public Guid? GuidActualCountry { get; set; }

        public Guid? GuidWorkCountry { get; set; }

        public Guid? GuidActualState { get; set; }

        public Guid? GuidWorkState { get; set; }

        public Guid? GuidActualCity { get; set; }

        public Guid? GuidWorkCity { get; set; }

        [SystemProperty]
        public Guid? GuidUser { get; set; }

        public int? Bytes { get; set; }

        /// <summary>
        /// Backs BytesText and is not copied by either Bind method.
        /// </summary>
        public String _BytesText = null;

        /// <summary>
        /// Stored text first, then Bytes as digits, then ""; the setter stores text only and leaves
        /// Bytes unchanged.
        /// </summary>
        public string BytesText 
        {
            get
            {
                if (String.IsNullOrEmpty(this._BytesText))
                {
                    if (this.Bytes.HasValue)
                        return this.Bytes.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._BytesText;
                }
            }
            set
            {
                this._BytesText = value;
            }
        }

        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// The short date drops the time, so writing this text back sets CreatedDate to midnight of
        /// that day. Null or empty text is ignored, and bad text throws FormatException.
        /// </summary>
        public string CreatedDateText 
        {
            get
            {
                if (this.CreatedDate.HasValue)
                    return this.CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.CreatedDate = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// The "s" pattern keeps the time to the second; the setter works like CreatedDateText's.
        /// </summary>
        public string UpdatedDateText 
        {
            get
            {
                if (this.UpdatedDate.HasValue)
                    return this.UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Id of the actual country link. Bind(businessObject) sets it from secGeoCountry, and
        /// GetBusinessObject fills it from GuidActualCountry when it is empty.
        /// </summary>
        public Guid? FksecGeoCountry { get; set; }

        /// <summary>
        /// Display text for that link, set by Bind(businessObject) from the country's ISO_CODE, or
        /// "" when that is null.
        /// </summary>
        public string FksecGeoCountryText { get; set; }

        /// <summary>
        /// Work country link: set from secGeoCountry1 on Bind and filled from GuidWorkCountry by
        /// GetBusinessObject when empty.
        /// </summary>
        public Guid? FksecGeoCountry1 { get; set; }

        public string FksecGeoCountry1Text { get; set; }

        /// <summary>
        /// Actual city link, paired with GuidActualCity; its text comes from the city's Name.
        /// </summary>
        public Guid? FksecGeoCity { get; set; }

        public string FksecGeoCityText { get; set; }

        /// <summary>
        /// Work city link, paired with GuidWorkCity and set from secGeoCity1.
        /// </summary>
        public Guid? FksecGeoCity1 { get; set; }

        public string FksecGeoCity1Text { get; set; }

        /// <summary>
        /// Actual state link, paired with GuidActualState; its text comes from the state's Name.
        /// </summary>
        public Guid? FksecGeoState { get; set; }

        public string FksecGeoStateText { get; set; }

        /// <summary>
        /// Work state link, paired with GuidWorkState and set from secGeoState1.
        /// </summary>
        public Guid? FksecGeoState1 { get; set; }

        public string FksecGeoState1Text { get; set; }


        //<summary>
        // Bind to WebAPI Model. 
        // This method sets all propeties to each other.
        // </summary>
        public void Bind(secProfileModel model)
        {
            // Copies every plain value, nulls included. The twelve Fk ids and display texts, the
            // three stored texts and BusinessObjectObject are left as they were on the target.
            this.FirstName = model.FirstName;
            this.LastName = model.LastName;
            this.LastName2 = model.LastName2;
            this.ActualAddress = model.ActualAddress;
            this.BirthDay = model.BirthDay;
            this.HomePhone = model.HomePhone;
            this.WorkPhone = model.WorkPhone;
            this.MobilePhone = model.MobilePhone;
            this.Email = model.Email;
            this.WebAddress = model.WebAddress;
            this.IM_msn = model.IM_msn;
            this.IM_yahoo = model.IM_yahoo;
            this.IM_AIM = model.IM_AIM;
            this.IM_google = model.IM_google;
            this.Sex = model.Sex;
            this.ExtensibleInfo = model.ExtensibleInfo;
            this.IdCompanyFavorite = model.IdCompanyFavorite;
            this.LocalizacionFavorite = model.LocalizacionFavorite;
            this.GuidActualCountry = model.GuidActualCountry;
            this.GuidWorkCountry = model.GuidWorkCountry;
            this.GuidActualState = model.GuidActualState;
            this.GuidWorkState = model.GuidWorkState;
            this.GuidActualCity = model.GuidActualCity;
            this.GuidWorkCity = model.GuidWorkCity;
            this.GuidUser = model.GuidUser;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }
    
        // <summary>
        // GetBusinessObject
        // </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secProfile GetBusinessObject()
        {
            // Null values here leave the new object's defaults. Each text field is trimmed and
            // then loses its inner tabs, so " ab\t cd " becomes "ab cd".
            SOLLAVO.Core.Security.BusinessObjects.secProfile result = new SOLLAVO.Core.Security.BusinessObjects.secProfile();

            if (this.FirstName != null)
                result.FirstName = this.FirstName.Trim().Replace("\t", string.Empty);

            if (this.LastName != null)
                result.LastName = this.LastName.Trim().Replace("\t", string.Empty);

            if (this.LastName2 != null)
                result.LastName2 = this.LastName2.Trim().Replace("\t", string.Empty);

            if (this.ActualAddress != null)
                result.ActualAddress = this.ActualAddress.Trim().Replace("\t", string.Empty);

            if ((this.BirthDay != null) && this.BirthDay.HasValue)
            {
                if (this.BirthDay != null && this.BirthDay.HasValue)
                    result.BirthDay = this.BirthDay.Value;
            }

            if (this.HomePhone != null)
                result.HomePhone = this.HomePhone.Trim().Replace("\t", string.Empty);

            if (this.WorkPhone != null)
                result.WorkPhone = this.WorkPhone.Trim().Replace("\t", string.Empty);

            if (this.MobilePhone != null)
                result.MobilePhone = this.MobilePhone.Trim().Replace("\t", string.Empty);

            if (this.Email != null)
                result.Email = this.Email.Trim().Replace("\t", string.Empty);

            if (this.WebAddress != null)
                result.WebAddress = this.WebAddress.Trim().Replace("\t", string.Empty);

            if (this.IM_msn != null)
                result.IM_msn = this.IM_msn.Trim().Replace("\t", string.Empty);

            if (this.IM_yahoo != null)
                result.IM_yahoo = this.IM_yahoo.Trim().Replace("\t", string.Empty);

            if (this.IM_AIM != null)
                result.IM_AIM = this.IM_AIM.Trim().Replace("\t", string.Empty);

            if (this.IM_google != null)
                result.IM_google = this.IM_google.Trim().Replace("\t", string.Empty);

            if ((this.Sex != null) && this.Sex.HasValue)
                result.Sex = this.Sex.Value;

            if (this.ExtensibleInfo != null)
                result.ExtensibleInfo = this.ExtensibleInfo.Trim().Replace("\t", string.Empty);

            if ((this.IdCompanyFavorite != null) && this.IdCompanyFavorite.HasValue)
                result.IdCompanyFavorite = this.IdCompanyFavorite.Value;

            if (this.LocalizacionFavorite != null)
                result.LocalizacionFavorite = this.LocalizacionFavorite.Trim().Replace("\t", string.Empty);

            if ((this.GuidActualCountry != null) && this.GuidActualCountry.HasValue)
                result.GuidActualCountry = this.GuidActualCountry.Value;

            if ((this.GuidWorkCountry != null) && this.GuidWorkCountry.HasValue)
                result.GuidWorkCountry = this.GuidWorkCountry.Value;

            if ((this.GuidActualState != null) && this.GuidActualState.HasValue)
                result.GuidActualState = this.GuidActualState.Value;

            if ((this.GuidWorkState != null) && this.GuidWorkState.HasValue)
                result.GuidWorkState = this.GuidWorkState.Value;

            if ((this.GuidActualCity != null) && this.GuidActualCity.HasValue)
                result.GuidActualCity = this.GuidActualCity.Value;

            if ((this.GuidWorkCity != null) && this.GuidWorkCity.HasValue)
                result.GuidWorkCity = this.GuidWorkCity.Value;

            // Unlike Bind(businessObject), which copies GuidUser even when null, this assigns it
            // only when it has a value.
            if ((this.GuidUser != null) && this.GuidUser.HasValue)
                result.GuidUser = this.GuidUser.Value;

            if ((this.Bytes != null) && this.Bytes.HasValue)
                result.Bytes = this.Bytes.Value;

            if ((this.CreatedDate != null) && this.CreatedDate.HasValue)
            {
                if (this.CreatedDate != null && this.CreatedDate.HasValue)
                    result.CreatedDate = this.CreatedDate.Value;
            }

            if ((this.UpdatedDate != null) && this.UpdatedDate.HasValue)
            {
                if (this.UpdatedDate != null && this.UpdatedDate.HasValue)
                    result.UpdatedDate = this.UpdatedDate.Value;
            }

            // The Fk id wins: the link is built when either FksecGeoCountry or GuidActualCountry
            // has a value, and GuidActualCountry is used only when FksecGeoCountry is empty. With
            // GuidActualCountry A and no Fk, FksecGeoCountry becomes A on this model and the link
            // gets GuidCountry A. With Fk B and GuidActualCountry A, the link gets B while
            // result.GuidActualCountry stays A.
            if ((this.FksecGeoCountry != null) && this.FksecGeoCountry.HasValue || (this.GuidActualCountry.HasValue))
            {
                // This writes to the model itself, so later reads of FksecGeoCountry see the
                // copied id.
                if (this.GuidActualCountry.HasValue && !this.FksecGeoCountry.HasValue) this.FksecGeoCountry = this.GuidActualCountry;

                // The linked record carries only its id; no other country values are set on it.
                result.secGeoCountry = new SOLLAVO.Core.Security.BusinessObjects.secGeoCountry()
                {

                    GuidCountry = this.FksecGeoCountry.Value
                };
            }

            // Same rule for the work country: FksecGeoCountry1 wins over GuidWorkCountry and is
            // filled from it when empty.
            if ((this.FksecGeoCountry1 != null) && this.FksecGeoCountry1.HasValue || (this.GuidWorkCountry.HasValue))
            {
                if (this.GuidWorkCountry.HasValue && !this.FksecGeoCountry1.HasValue) this.FksecGeoCountry1 = this.GuidWorkCountry;

                result.secGeoCountry1 = new SOLLAVO.Core.Security.BusinessObjects.secGeoCountry()
                {

                    GuidCountry = this.FksecGeoCountry1.Value
                };
            }

            // Actual city: FksecGeoCity wins over GuidActualCity and is filled from it when empty,
            // before a stub city holding only GuidCity is attached.
            if ((this.FksecGeoCity != null) && this.FksecGeoCity.HasValue || (this.GuidActualCity.HasValue))
            {
                if (this.GuidActualCity.HasValue && !this.FksecGeoCity.HasValue) this.FksecGeoCity = this.GuidActualCity;

                result.secGeoCity = new SOLLAVO.Core.Security.BusinessObjects.secGeoCity()
                {

                    GuidCity = this.FksecGeoCity.Value
                };
            }

            // Work city follows the same rule with FksecGeoCity1 and GuidWorkCity.
            if ((this.FksecGeoCity1 != null) && this.FksecGeoCity1.HasValue || (this.GuidWorkCity.HasValue))
            {
                if (this.GuidWorkCity.HasValue && !this.FksecGeoCity1.HasValue) this.FksecGeoCity1 = this.GuidWorkCity;

                result.secGeoCity1 = new SOLLAVO.Core.Security.BusinessObjects.secGeoCity()
                {

                    GuidCity = this.FksecGeoCity1.Value
                };
            }

            // Actual state: FksecGeoState is filled from GuidActualState when empty, and a stub
            // state holding only GuidState is attached.
            if ((this.FksecGeoState != null) && this.FksecGeoState.HasValue || (this.GuidActualState.HasValue))
            {
                if (this.GuidActualState.HasValue && !this.FksecGeoState.HasValue) this.FksecGeoState = this.GuidActualState;

                result.secGeoState = new SOLLAVO.Core.Security.BusinessObjects.secGeoState()
                {

                    GuidState = this.FksecGeoState.Value
                };
            }

            // Work state follows the same rule with FksecGeoState1 and GuidWorkState.
            if ((this.FksecGeoState1 != null) && this.FksecGeoState1.HasValue || (this.GuidWorkState.HasValue))
            {
                if (this.GuidWorkState.HasValue && !this.FksecGeoState1.HasValue) this.FksecGeoState1 = this.GuidWorkState;

                result.secGeoState1 = new SOLLAVO.Core.Security.BusinessObjects.secGeoState()
                {

                    GuidState = this.FksecGeoState1.Value
                };
            }

            return result;
        }
    
        // <summary>
        // Bind
        // </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secProfile businessObject)
        {
            // The source is kept before any field is read from it.
            this.BusinessObjectObject = businessObject;

            // Text fields are taken as they are, with no trimming, and only when non-null, so a
            // null on the source keeps the model's current value.
            if (businessObject.FirstName != null)
                this.FirstName = businessObject.FirstName;

            if (businessObject.LastName != null)
                this.LastName = businessObject.LastName;

            if (businessObject.LastName2 != null)
                this.LastName2 = businessObject.LastName2;

            if (businessObject.ActualAddress != null)
                this.ActualAddress = businessObject.ActualAddress;

            // Nullable values are copied only when they have a value; otherwise the model's
            // earlier value remains.
            if (businessObject.BirthDay != null && businessObject.BirthDay.HasValue)
                this.BirthDay = businessObject.BirthDay.Value;

            if (businessObject.HomePhone != null)
                this.HomePhone = businessObject.HomePhone;

            if (businessObject.WorkPhone != null)
                this.WorkPhone = businessObject.WorkPhone;

            if (businessObject.MobilePhone != null)
                this.MobilePhone = businessObject.MobilePhone;

            if (businessObject.Email != null)
                this.Email = businessObject.Email;

            if (businessObject.WebAddress != null)
                this.WebAddress = businessObject.WebAddress;

            if (businessObject.IM_msn != null)
                this.IM_msn = businessObject.IM_msn;

            if (businessObject.IM_yahoo != null)
                this.IM_yahoo = businessObject.IM_yahoo;

            if (businessObject.IM_AIM != null)
                this.IM_AIM = businessObject.IM_AIM;

            if (businessObject.IM_google != null)
                this.IM_google = businessObject.IM_google;

            if (businessObject.Sex != null && businessObject.Sex.HasValue)
                this.Sex = businessObject.Sex.Value;

            if (businessObject.ExtensibleInfo != null)
                this.ExtensibleInfo = businessObject.ExtensibleInfo;

            if (businessObject.IdCompanyFavorite != null && businessObject.IdCompanyFavorite.HasValue)
                this.IdCompanyFavorite = businessObject.IdCompanyFavorite.Value;

            if (businessObject.LocalizacionFavorite != null)
                this.LocalizacionFavorite = businessObject.LocalizacionFavorite;

            if (businessObject.GuidActualCountry != null && businessObject.GuidActualCountry.HasValue)
                this.GuidActualCountry = businessObject.GuidActualCountry.Value;

            if (businessObject.GuidWorkCountry != null && businessObject.GuidWorkCountry.HasValue)
                this.GuidWorkCountry = businessObject.GuidWorkCountry.Value;

            if (businessObject.GuidActualState != null && businessObject.GuidActualState.HasValue)
                this.GuidActualState = businessObject.GuidActualState.Value;

            if (businessObject.GuidWorkState != null && businessObject.GuidWorkState.HasValue)
                this.GuidWorkState = businessObject.GuidWorkState.Value;

            if (businessObject.GuidActualCity != null && businessObject.GuidActualCity.HasValue)
                this.GuidActualCity = businessObject.GuidActualCity.Value;

            if (businessObject.GuidWorkCity != null && businessObject.GuidWorkCity.HasValue)
                this.GuidWorkCity = businessObject.GuidWorkCity.Value;

                // GuidUser is copied with no check, so the model's Id follows the source even when
                // the source has no value.
                this.GuidUser = businessObject.GuidUser;

            if (businessObject.Bytes != null && businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate != null && businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate != null && businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;

            // When a linked country is present, its id goes to the Fk field and its ISO_CODE, or
            // "", to the display text. When it is absent, both keep their current values.
            if (businessObject.secGeoCountry != null)
            {
                this.FksecGeoCountryText = businessObject.secGeoCountry.ISO_CODE != null ? businessObject.secGeoCountry.ISO_CODE.ToString() : "";
                this.FksecGeoCountry = businessObject.secGeoCountry.GuidCountry;
            }

            // The work country link fills FksecGeoCountry1 and its text the same way.
            if (businessObject.secGeoCountry1 != null)
            {
                this.FksecGeoCountry1Text = businessObject.secGeoCountry1.ISO_CODE != null ? businessObject.secGeoCountry1.ISO_CODE.ToString() : "";
                this.FksecGeoCountry1 = businessObject.secGeoCountry1.GuidCountry;
            }

            // Cities and states use Name for the display text instead of ISO_CODE.
            if (businessObject.secGeoCity != null)
            {
                this.FksecGeoCityText = businessObject.secGeoCity.Name != null ? businessObject.secGeoCity.Name.ToString() : "";
                this.FksecGeoCity = businessObject.secGeoCity.GuidCity;
            }

            if (businessObject.secGeoCity1 != null)
            {
                this.FksecGeoCity1Text = businessObject.secGeoCity1.Name != null ? businessObject.secGeoCity1.Name.ToString() : "";
                this.FksecGeoCity1 = businessObject.secGeoCity1.GuidCity;
            }

            // States fill FksecGeoState and its text from the linked record's GuidState and Name,
            // as cities do.
            if (businessObject.secGeoState != null)
            {
                this.FksecGeoStateText = businessObject.secGeoState.Name != null ? businessObject.secGeoState.Name.ToString() : "";
                this.FksecGeoState = businessObject.secGeoState.GuidState;
            }

            if (businessObject.secGeoState1 != null)
            {
                this.FksecGeoState1Text = businessObject.secGeoState1.Name != null ? businessObject.secGeoState1.Name.ToString() : "";
                this.FksecGeoState1 = businessObject.secGeoState1.GuidState;
            }
        }
    }        
}
