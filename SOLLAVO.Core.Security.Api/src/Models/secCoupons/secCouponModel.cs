/*
 * Maps a coupon record between a secCoupon business object and an API model that also offers text
 * forms of its values for display and form binding. Bind(secCoupon) fills the model from a loaded
 * object and keeps a reference to that object. Bind(secCouponModel) copies typed values from
 * another model, and GetBusinessObject builds a fresh secCoupon from this one. The business
 * partner and coupon type references each travel two ways: as a raw Guid, and as an Fk pair of key
 * plus display text. GetBusinessObject turns each of these references into an object that carries
 * only its key. Each *Text property can be overridden by raw text held in a public underscore
 * field.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common;

namespace SOLLAVO.Core.Security.Api.Models.secCoupons
{
    /// <summary>
    /// CouponCode is the only member marked [Required], and GuidCoupon is marked [SystemProperty];
    /// Id and BusinessObjectObject come from ModelBase.
    /// </summary>
    public class secCouponModel : ModelBase
    {
        /// <summary>
        /// Override texts for the matching *Text getters: null or empty means the getter formats
        /// the typed value instead. Setting one of these never changes the typed property it
        /// shadows.
        /// </summary>
        public string _IsDeletedText = null;
        public string _IsReusableText = null;
        public string _UseLimitText = null;
        public string _PriceText = null;
        public string _FreeCreditsText = null;
        public string _PercentDiscountText = null;
        public string _BytesText = null;

        /// <summary>
        /// Fills a new model straight from a loaded business object through Bind, so any value that
        /// object lacks stays null here.
        /// </summary>
        public secCouponModel(SOLLAVO.Core.Security.BusinessObjects.secCoupon resultObj)
        {
            this.Bind(resultObj);
        }

        public secCouponModel()
            : base()
        {

        }

        /// <summary>
        /// The string key is GuidCoupon. A null GuidCoupon reads back as an empty string, because
        /// Nullable&lt;Guid&gt;.ToString returns "" when there is no value.
        /// </summary>
        public override string Id
        {
            get
            {
                return GuidCoupon.ToString();
            }
            set
            {
                // Null or empty text clears GuidCoupon; Guid.Parse throws on malformed text.
                if (string.IsNullOrEmpty(value))
                    this.GuidCoupon = null;
                else
                    this.GuidCoupon = Guid.Parse(value);
            }
        }

        /// <summary>
        /// Shows the coupon by its code, or "" when the code is null.
        /// </summary>
        public override string ToString()
        {
            if (this.CouponCode != null)
                return this.CouponCode.ToString();
            return "";
        }

///Param = @Guid p Guid GuidCoupon
        [SystemProperty]
        public System.Guid? GuidCoupon { get; set; }

///Param = @Nullable`1 p Nullable`1 CreatedBy
        public System.Guid? CreatedBy { get; set; }

///Param = @Nullable`1 p Nullable`1 UpdatedBy
        public System.Guid? UpdatedBy { get; set; }

///Param = @Nullable`1 p Nullable`1 CreatedDate
        public System.DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Display form of CreatedDate in the current culture's short date pattern, which drops the
        /// time of day.
        /// </summary>
        public System.String CreatedDateText
        {
            get
            {
                if (this.CreatedDate != null)
                {
                    //conver to CreatedDateText
                    return this.CreatedDate.Value.ToShortDateString();
                }
                else return string.Empty;
            }
            set
            {
                // Empty or null text, or text equal to the current text form, keeps the existing
                // date; other text that Convert.ToDateTime cannot read throws FormatException.
                if (!string.IsNullOrEmpty(value) && value != this.CreatedDateText)
                {
                    // Skipping text equal to the displayed short date keeps the stored time:
                    // reparsing that text would set the time to midnight.
                    this.CreatedDate = Convert.ToDateTime(value);
                }
            }
        }

///Param = @Nullable`1 p Nullable`1 UpdatedDate
        public System.DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Unlike CreatedDateText, this uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which
        /// keeps the time to the second. Its setter parses any non-empty text, even text equal to
        /// the current value.
        /// </summary>
        public System.String UpdatedDateText
        {
            get
            {
                if (this.UpdatedDate != null)
                {
                    //conver to UpdatedDateText
                    return this.UpdatedDate.Value.ToString("s");
                }
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.UpdatedDate = Convert.ToDateTime(value);
                }
            }
        }

///Param = @Nullable`1 p Nullable`1 IsDeleted
        public System.Boolean? IsDeleted { get; set; }

        /// <summary>
        /// Returns the override text if one is set. Otherwise it returns IsDeleted as "True" or
        /// "False", or "" when IsDeleted is null.
        /// </summary>
        public System.String IsDeletedText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._IsDeletedText))
                {
                    if (this.IsDeleted != null)
                        return this.IsDeleted.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._IsDeletedText;
                }

            }
            set { this._IsDeletedText = value; }

        }

///Param = @Nullable`1 p Nullable`1 GuidBizPartner
        public System.Guid? GuidBizPartner { get; set; }

///Param = @Nullable`1 p Nullable`1 ExpirationDate
        public System.DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Short date form of ExpirationDate. The setter ignores null or empty text, so this
        /// property cannot clear the date; only ExpirationDate itself can.
        /// </summary>
        public System.String ExpirationDateText
        {
            get
            {
                if (this.ExpirationDate != null)
                {
                    //conver to ExpirationDateText
                    return this.ExpirationDate.Value.ToShortDateString();
                }
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.ExpirationDate = Convert.ToDateTime(value);
                }
            }
        }

///Param = @string j string CouponCode
        [Required]
        public System.String CouponCode { get; set; }

///Param = @Nullable`1 p Nullable`1 IsReusable
        public System.Boolean? IsReusable { get; set; }

        /// <summary>
        /// Same three-way choice as IsDeletedText, applied to IsReusable.
        /// </summary>
        public System.String IsReusableText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._IsReusableText))
                {
                    if (this.IsReusable != null)
                        return this.IsReusable.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._IsReusableText;
                }

            }
            set { this._IsReusableText = value; }

        }

///Param = @Nullable`1 p Nullable`1 UseLimit
        public System.Int32? UseLimit { get; set; }

        /// <summary>
        /// Example: with UseLimit 5 and no override this reads "5". After UseLimitText = "ten" it
        /// reads "ten", while UseLimit stays 5.
        /// </summary>
        public System.String UseLimitText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._UseLimitText))
                {
                    if (this.UseLimit.HasValue)
                        return this.UseLimit.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._UseLimitText;
                }

            }
            set { this._UseLimitText = value; }

        }

///Param = @Nullable`1 p Nullable`1 Price
        public System.Decimal? Price { get; set; }

        /// <summary>
        /// Price is formatted with decimal's default ToString in the current culture, so a stored
        /// scale survives: 12.50m reads "12.50" where the culture uses a dot.
        /// </summary>
        public System.String PriceText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._PriceText))
                {
                    if (this.Price.HasValue)
                        return this.Price.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._PriceText;
                }

            }
            set { this._PriceText = value; }

        }

///Param = @Nullable`1 p Nullable`1 FreeCredits
        public System.Decimal? FreeCredits { get; set; }

        /// <summary>
        /// Same override-or-format pattern for FreeCredits, with "" when FreeCredits is null.
        /// </summary>
        public System.String FreeCreditsText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._FreeCreditsText))
                {
                    if (this.FreeCredits.HasValue)
                        return this.FreeCredits.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._FreeCreditsText;
                }

            }
            set { this._FreeCreditsText = value; }

        }

///Param = @Nullable`1 p Nullable`1 PercentDiscount
        public System.Decimal? PercentDiscount { get; set; }

        /// <summary>
        /// Same pattern for PercentDiscount. The number is shown as stored, with no percent sign or
        /// scaling.
        /// </summary>
        public System.String PercentDiscountText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._PercentDiscountText))
                {
                    if (this.PercentDiscount.HasValue)
                        return this.PercentDiscount.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._PercentDiscountText;
                }

            }
            set { this._PercentDiscountText = value; }

        }

///Param = @Nullable`1 p Nullable`1 GuidCouponType
        public System.Guid? GuidCouponType { get; set; }

///Param = @Nullable`1 p Nullable`1 Bytes
        public System.Int32? Bytes { get; set; }

        /// <summary>
        /// Same pattern for Bytes, an Int32 shown in the current culture's integer format.
        /// </summary>
        public System.String BytesText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._BytesText))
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
            set { this._BytesText = value; }

        }

///Param = @Guid f BOReference FksecBizPartner
        public Guid? FksecBizPartner { get; set; }

        /// <summary>
        /// Display text for the partner reference. Bind(secCoupon) fills it from the loaded
        /// partner's Bytes value; GetBusinessObject never reads it.
        /// </summary>
        public string FksecBizPartnerText { get; set; }
///Param = @Guid f BOReference FksecReusableCatalogValue
        public Guid? FksecReusableCatalogValue { get; set; }

        /// <summary>
        /// Display text for the coupon type reference, filled by Bind(secCoupon) from the catalog
        /// value's Title.
        /// </summary>
        public string FksecReusableCatalogValueText { get; set; }

        /// <summary>
        /// Copies only the typed properties from another model. The Fk keys, Fk texts, override
        /// texts and business object reference on this instance are left as they were.
        /// </summary>
        public void Bind(Models.secCoupons.secCouponModel model)
        {
            this.GuidCoupon = model.GuidCoupon;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.IsDeleted = model.IsDeleted;
            this.GuidBizPartner = model.GuidBizPartner;
            this.ExpirationDate = model.ExpirationDate;
            this.CouponCode = model.CouponCode;
            this.IsReusable = model.IsReusable;
            this.UseLimit = model.UseLimit;
            this.Price = model.Price;
            this.FreeCredits = model.FreeCredits;
            this.PercentDiscount = model.PercentDiscount;
            this.GuidCouponType = model.GuidCouponType;
            this.Bytes = model.Bytes;
        }

        /// <summary>
        /// Builds a new secCoupon from the model. A null model value is skipped, so that member
        /// keeps whatever the new secCoupon starts with.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secCoupon GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secCoupon item = new SOLLAVO.Core.Security.BusinessObjects.secCoupon();
            
            if (this.GuidCoupon.HasValue)
                item.GuidCoupon = this.GuidCoupon.Value;
			
            if (this.CreatedBy.HasValue)
                item.CreatedBy = this.CreatedBy.Value;
			
            if (this.UpdatedBy.HasValue)
                item.UpdatedBy = this.UpdatedBy.Value;
			
            if (this.CreatedDate.HasValue)
                item.CreatedDate = this.CreatedDate.Value;
			
            if (this.UpdatedDate.HasValue)
                item.UpdatedDate = this.UpdatedDate.Value;
			
            if (this.IsDeleted.HasValue)
                item.IsDeleted = this.IsDeleted.Value;
			
            if (this.GuidBizPartner.HasValue)
                item.GuidBizPartner = this.GuidBizPartner.Value;
			
            if (this.ExpirationDate.HasValue)
                item.ExpirationDate = this.ExpirationDate.Value;
			
            // The code is trimmed and every tab removed, so " AB\tC " becomes "ABC". A null code
            // is left unset on the item.
            if (this.CouponCode != null)
                item.CouponCode = this.CouponCode.Trim().Replace("\t", string.Empty);
			
            if (this.IsReusable.HasValue)
                item.IsReusable = this.IsReusable.Value;
			
            if (this.UseLimit.HasValue)
                item.UseLimit = this.UseLimit.Value;
			
            if (this.Price.HasValue)
                item.Price = this.Price.Value;
			
            if (this.FreeCredits.HasValue)
                item.FreeCredits = this.FreeCredits.Value;
			
            if (this.PercentDiscount.HasValue)
                item.PercentDiscount = this.PercentDiscount.Value;
			
            if (this.GuidCouponType.HasValue)
                item.GuidCouponType = this.GuidCouponType.Value;
			
            if (this.Bytes.HasValue)
                item.Bytes = this.Bytes.Value;
			// The partner key comes from FksecBizPartner first and falls back to GuidBizPartner.
			// Example: with Fk null and GuidBizPartner G, the stub gets G and G is also written
			// into FksecBizPartner, so this call changes the model. If both are set and differ,
			// the Fk key goes into the stub while item.GuidBizPartner keeps the raw value.
			if (this.FksecBizPartner.HasValue || this.GuidBizPartner.HasValue)
            {
                if (this.GuidBizPartner.HasValue && this.FksecBizPartner == null)
                    this.FksecBizPartner = this.GuidBizPartner;
                // The stub carries only the partner key; no other partner member is filled.
                item.secBizPartner = new SOLLAVO.Core.Security.BusinessObjects.secBizPartner()
                    { GuidBizPartner = this.FksecBizPartner.Value };
            }
			// Same fallback for the coupon type: FksecReusableCatalogValue first, then
			// GuidCouponType, which is copied into the Fk field when that field is empty.
			if (this.FksecReusableCatalogValue.HasValue || this.GuidCouponType.HasValue)
            {
                if (this.GuidCouponType.HasValue && this.FksecReusableCatalogValue == null)
                    this.FksecReusableCatalogValue = this.GuidCouponType;
                item.secReusableCatalogValue = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue()
                    { GuidReusableCatalogValue = this.FksecReusableCatalogValue.Value };
            }

            return item;
        }

        /// <summary>
        /// Fills the model from a loaded secCoupon and keeps that object in BusinessObjectObject.
        /// Members that are null on the object are skipped, not cleared, so binding onto a model
        /// that already holds values keeps its old values for those members.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secCoupon businessObject)
        {
            this.BusinessObjectObject = businessObject;
            // GuidCoupon is copied without the HasValue check that the other members get.
            this.GuidCoupon = businessObject.GuidCoupon;

            if (businessObject.CreatedBy.HasValue)
                this.CreatedBy = businessObject.CreatedBy.Value;
			
            if (businessObject.UpdatedBy.HasValue)
                this.UpdatedBy = businessObject.UpdatedBy.Value;
			
            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;
			
            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
			
            if (businessObject.IsDeleted.HasValue)
                this.IsDeleted = businessObject.IsDeleted.Value;
			
            if (businessObject.GuidBizPartner.HasValue)
                this.GuidBizPartner = businessObject.GuidBizPartner.Value;
			
            if (businessObject.ExpirationDate.HasValue)
                this.ExpirationDate = businessObject.ExpirationDate.Value;
			
            // The code is cleaned the same way as in GetBusinessObject, but a null code becomes ""
            // rather than null, so ToString and the [Required] check see an empty string.
            this.CouponCode = (businessObject.CouponCode != null) ? businessObject.CouponCode.Trim().Replace("\t", string.Empty) : ""; ;
			
            if (businessObject.IsReusable.HasValue)
                this.IsReusable = businessObject.IsReusable.Value;
			
            if (businessObject.UseLimit.HasValue)
                this.UseLimit = businessObject.UseLimit.Value;
			
            if (businessObject.Price.HasValue)
                this.Price = businessObject.Price.Value;
			
            if (businessObject.FreeCredits.HasValue)
                this.FreeCredits = businessObject.FreeCredits.Value;
			
            if (businessObject.PercentDiscount.HasValue)
                this.PercentDiscount = businessObject.PercentDiscount.Value;
			
            if (businessObject.GuidCouponType.HasValue)
                this.GuidCouponType = businessObject.GuidCouponType.Value;
			
            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;
			// When the partner object is loaded, its key and its Bytes as text ("" when null) fill
			// the Fk pair. When it is not loaded, the Fk pair keeps its previous values.
			if (businessObject.secBizPartner != null)
            {
                this.FksecBizPartnerText = (businessObject.secBizPartner.Bytes != null) ? businessObject.secBizPartner.Bytes.ToString() : "";
				this.FksecBizPartner = businessObject.secBizPartner.GuidBizPartner;
            }
			// Same for the coupon type, with the catalog value's Title as display text.
			if (businessObject.secReusableCatalogValue != null)
            {
                this.FksecReusableCatalogValueText = (businessObject.secReusableCatalogValue.Title != null) ? businessObject.secReusableCatalogValue.Title.ToString() : "";
				this.FksecReusableCatalogValue = businessObject.secReusableCatalogValue.GuidReusableCatalogValue;
            }
			
        }
    }
}
