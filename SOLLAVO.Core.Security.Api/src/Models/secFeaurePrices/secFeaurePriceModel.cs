/*
 * Maps a feature price entry between the secFeaurePrice business object and an API model with
 * nullable fields. The entry holds integer Min and Max values, prices as a base amount, US dollars
 * and Mexican pesos, three PriceBy texts and a byte count. Bind(secFeaurePrice) loads the model
 * from a record, GetBusinessObject creates a new record from it, and Bind(secFeaurePriceModel)
 * copies values between models. Numeric fields pair with Text properties whose non-empty override
 * wins over the formatted value and never reaches the record. The owning feature concept is
 * referenced both by GuidFeatureConcept and by FksecFeatureConcept, and the latter's display name
 * comes from the record's secFeatureConcept.
 */
namespace SOLLAVO.Core.Security.Api.Models.secFeaurePrices
{
    #region using

    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Common.Entities.Metadata;
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;

    #endregion using

    /// <summary>
    /// Class model for business object secFeaurePrice - api mode
    /// </summary>
    public class secFeaurePriceModel : ModelBase
    {
        #region Declarations

        /// <summary>
        /// Override strings behind the Text properties. While an override is null or empty, its
        /// Text getter formats the numeric value. Neither Bind overload nor GetBusinessObject reads
        /// or copies them.
        /// </summary>
        public String _MinText = null;
        public String _MaxText = null;
        public String _PriceText = null;
        public String _Price_USDText = null;
        public String _Price_MXNText = null;
        public String _BytesText = null;
        #endregion Declarations

        /// <summary>
        /// Loads the model through Bind(secFeaurePrice), which dereferences the record, so null is
        /// not accepted.
        /// </summary>
        public secFeaurePriceModel(secFeaurePrice resultObj)
        {
            Bind(resultObj);
        }

        /// <summary>
        /// Leaves all values null, which GetBusinessObject treats as nothing supplied.
        /// </summary>
        public secFeaurePriceModel()
        {
        }
        /// <summary>
        /// Text form of GuidFeaturePrice. Null or empty text clears GuidFeaturePrice; Guid.Parse
        /// throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return GuidFeaturePrice.ToString();
            }
            set { GuidFeaturePrice = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// Uses the Spanish PriceBy_ES text as the display string and falls back to an empty
        /// string, so it never returns null.
        /// </summary>
        public override String ToString()
        {
            if (PriceBy_ES != null)
                return PriceBy_ES.ToString();
            else
                return "";
        }

        /// <summary>
        /// 
        ///             Campo que mantiene el identificador del featureconcept 
        ///   
        /// </summary>
        public Guid? GuidFeatureConcept { get; set; }
        /// <summary>
        /// Gets or Sets GuidFeaturePrice
        /// </summary>
        [SystemProperty]
        public Guid? GuidFeaturePrice { get; set; }
        /// <summary>
        /// Campo que define el mínimo que se puede usar en el calculo del precio
        /// </summary>
        public Int32? Min { get; set; }
        /// <summary>
        /// Returns _MinText when it is non-empty, otherwise Min as a plain integer, otherwise an
        /// empty string. With Min 5 and no override it gives "5"; after setting "five" it gives
        /// "five" while Min stays 5.
        /// </summary>
        public String MinText
        {
            get
            {
                if (String.IsNullOrEmpty(_MinText))
                {
                    if (Min != null)
                        return Min.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _MinText;
                }
            }
            set { _MinText = value; }
        }
        /// <summary>
        /// Campo que define el máximo que se puede usar en el calculo del precio
        /// </summary>
        public Int32? Max { get; set; }
        /// <summary>
        /// Mirrors MinText for Max. The text and the integer are independent, so changing one does
        /// not update the other.
        /// </summary>
        public String MaxText
        {
            get
            {
                if (String.IsNullOrEmpty(_MaxText))
                {
                    if (Max != null)
                        return Max.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _MaxText;
                }
            }
            set { _MaxText = value; }
        }
        /// <summary>
        /// Campo que define el precio
        /// </summary>
        public Decimal? Price { get; set; }
        /// <summary>
        /// Falls back to Price's default decimal form under the current culture, not the currency
        /// format. Because decimal keeps its scale, 12.50 shows as "12.50". A non-empty _PriceText
        /// takes precedence.
        /// </summary>
        public String PriceText
        {
            get
            {
                if (String.IsNullOrEmpty(_PriceText))
                {
                    if (Price != null)
                        return Price.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _PriceText;
                }
            }
            set { _PriceText = value; }
        }
        /// <summary>
        /// 
        ///             Campo que define el costo de la característica en US DOLLAR
        ///   
        /// </summary>
        public Decimal? Price_USD { get; set; }
        /// <summary>
        /// Same override-or-format rule for Price_USD. An override set here is for display only and
        /// is never passed on by GetBusinessObject.
        /// </summary>
        public String Price_USDText
        {
            get
            {
                if (String.IsNullOrEmpty(_Price_USDText))
                {
                    if (Price_USD != null)
                        return Price_USD.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _Price_USDText;
                }
            }
            set { _Price_USDText = value; }
        }
        /// <summary>
        /// 
        ///             Campo que define el costo de la característica en MX PESOS
        ///   
        /// </summary>
        public Decimal? Price_MXN { get; set; }
        /// <summary>
        /// Same rule for Price_MXN; clearing the override to null or empty shows the formatted
        /// Price_MXN again.
        /// </summary>
        public String Price_MXNText
        {
            get
            {
                if (String.IsNullOrEmpty(_Price_MXNText))
                {
                    if (Price_MXN != null)
                        return Price_MXN.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _Price_MXNText;
                }
            }
            set { _Price_MXNText = value; }
        }
        /// <summary>
        /// Texto para el precio en moneda extranjera
        /// </summary>
        public String PriceBy_ES { get; set; }
        /// <summary>
        /// Texto para el precio en moneda extranjera
        /// </summary>
        public String PriceBy { get; set; }
        /// <summary>
        /// Texto para el precio en moneda extranjera
        /// </summary>
        public String PriceBy_EN { get; set; }
        /// <summary>
        /// Campo que define el rango de bytes
        /// </summary>
        public Int32? Bytes { get; set; }
        /// <summary>
        /// Formats Bytes as a plain integer, so 1024 gives "1024", unless a non-empty override is
        /// set. With no override and a null Bytes, it gives an empty string.
        /// </summary>
        public String BytesText
        {
            get
            {
                if (String.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes != null)
                        return Bytes.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _BytesText;
                }
            }
            set { _BytesText = value; }
        }
        /// <summary>
        /// 
        ///             Fecha de creación del registro
        ///   
        /// </summary>
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// This property has no override field. It always derives from CreatedDate using the
        /// culture's short date pattern, which drops the time, and the setter writes parsed text
        /// back into CreatedDate.
        /// </summary>
        public String CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return String.Empty;
            }
            set
            {
                // Null or empty text is ignored, so this setter never clears CreatedDate. Other
                // text goes through Convert.ToDateTime under the current culture, which throws
                // FormatException when the text is unreadable.
                if (!String.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// 
        ///             Fecha de actualización del registro
        ///   
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// Uses the culture-independent sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which keeps the
        /// time that CreatedDateText drops.
        /// </summary>
        public String UpdatedDateText
        {
            get
            {
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return String.Empty;
            }
            set
            {
                // As with CreatedDateText, empty text leaves UpdatedDate as it was, and bad text
                // throws.
                if (!String.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }
        /// <summary>
        /// Foreign Key table secFeatureConcept 
        /// </summary>
        public Guid? FksecFeatureConcept { get; set; }
        /// <summary>
        /// Display name of the linked feature concept, filled by Bind(secFeaurePrice) from
        /// secFeatureConcept.Name; GetBusinessObject does not read it.
        /// </summary>
        public String FksecFeatureConceptText { get; set; }

        /// <summary>
        /// Copies every value member of another model, nulls included, so nulls in the source
        /// overwrite the target. Text overrides, FksecFeatureConcept, FksecFeatureConceptText and
        /// the bound business object are left alone.
        /// </summary>
        public void Bind(secFeaurePriceModel model)
        {
            GuidFeatureConcept = model.GuidFeatureConcept;
            GuidFeaturePrice = model.GuidFeaturePrice;
            Min = model.Min;
            Max = model.Max;
            Price = model.Price;
            Price_USD = model.Price_USD;
            Price_MXN = model.Price_MXN;
            PriceBy_ES = model.PriceBy_ES;
            PriceBy = model.PriceBy;
            PriceBy_EN = model.PriceBy_EN;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
        }

        /// <summary>
        /// Creates a new record and copies only the non-null values into it. Null values leave the
        /// record members as its constructor set them.
        /// </summary>
        public secFeaurePrice GetBusinessObject()
        {
            secFeaurePrice result = new secFeaurePrice();

            if (this.GuidFeatureConcept != null)
                result.GuidFeatureConcept = this.GuidFeatureConcept.Value;

            if (this.GuidFeaturePrice != null)
                result.GuidFeaturePrice = this.GuidFeaturePrice.Value;

            if (this.Min != null)
                result.Min = this.Min.Value;

            if (this.Max != null)
                result.Max = this.Max.Value;

            if (this.Price != null)
                result.Price = this.Price.Value;

            if (this.Price_USD != null)
                result.Price_USD = this.Price_USD.Value;

            if (this.Price_MXN != null)
                result.Price_MXN = this.Price_MXN.Value;

            // PriceBy texts are trimmed and then lose any inner tabs, so "\tper GB " becomes "per
            // GB". Inner spaces are kept.
            if (this.PriceBy_ES != null)
                result.PriceBy_ES = this.PriceBy_ES.Trim().Replace("\t", String.Empty);

            if (this.PriceBy != null)
                result.PriceBy = this.PriceBy.Trim().Replace("\t", String.Empty);

            if (this.PriceBy_EN != null)
                result.PriceBy_EN = this.PriceBy_EN.Trim().Replace("\t", String.Empty);

            if (this.Bytes != null)
                result.Bytes = this.Bytes.Value;

            if (this.CreatedDate != null)
            {
                if (this.CreatedDate != null)
                    result.CreatedDate = this.CreatedDate.Value;
            }

            if (this.UpdatedDate != null)
            {
                if (this.UpdatedDate != null)
                    result.UpdatedDate = this.UpdatedDate.Value;
            }

            // Attaches a stub secFeatureConcept holding only its key when either
            // FksecFeatureConcept or GuidFeatureConcept is set, and FksecFeatureConcept wins when
            // both are set. When only GuidFeatureConcept is set, it is first copied into
            // FksecFeatureConcept on this model. That guarantees the Value read below has a value.
            if ((FksecFeatureConcept != null) || (GuidFeatureConcept != null))
            {
                if ((GuidFeatureConcept != null) && (FksecFeatureConcept == null))
                    FksecFeatureConcept = GuidFeatureConcept;

                result.secFeatureConcept = new secFeatureConcept
                {
                    GuidFeatureConcept = FksecFeatureConcept.Value
                };
            }

            return result;
        }

        /// <summary>
        /// Loads the model from a record and keeps a reference to it in the inherited
        /// BusinessObjectObject. Each member is assigned only when the record has a value, so a
        /// reused model keeps older values where the record is null.
        /// </summary>
        public void Bind(secFeaurePrice businessObject)
        {
            this.BusinessObjectObject = businessObject;

            if (businessObject.GuidFeatureConcept != null)
                GuidFeatureConcept = businessObject.GuidFeatureConcept;

            // The entry's own key is assigned without a null check, unlike the members around it,
            // so rebinding always replaces it.
            GuidFeaturePrice = businessObject.GuidFeaturePrice;

            if (businessObject.Min != null)
                Min = businessObject.Min.Value;

            if (businessObject.Max != null)
                Max = businessObject.Max.Value;

            if (businessObject.Price != null)
                Price = businessObject.Price.Value;

            if (businessObject.Price_USD != null)
                Price_USD = businessObject.Price_USD;

            if (businessObject.Price_MXN != null)
                Price_MXN = businessObject.Price_MXN;

            if (businessObject.PriceBy_ES != null)
                PriceBy_ES = businessObject.PriceBy_ES;

            if (businessObject.PriceBy != null)
                PriceBy = businessObject.PriceBy;

            if (businessObject.PriceBy_EN != null)
                PriceBy_EN = businessObject.PriceBy_EN;

            if (businessObject.Bytes != null)
                Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate != null)
                CreatedDate = businessObject.CreatedDate;

            if (businessObject.UpdatedDate != null)
                UpdatedDate = businessObject.UpdatedDate;

            // When the related concept is loaded, its key goes to FksecFeatureConcept and its
            // name, or an empty string, to FksecFeatureConceptText. Otherwise both keep their
            // previous values.
            if (businessObject.secFeatureConcept != null)
            {
                FksecFeatureConceptText = businessObject.secFeatureConcept.Name != null ? businessObject.secFeatureConcept.Name.ToString() : "";
                FksecFeatureConcept = businessObject.secFeatureConcept.GuidFeatureConcept;
            }
        }
    }
}
