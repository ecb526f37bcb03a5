/*
 * Maps a feature-concept record between the secFeatureConcept business object and an API model
 * whose fields are all nullable. Bind(secFeatureConcept) fills the model from a loaded record.
 * GetBusinessObject builds a new record from the model. Bind(secFeatureConceptModel) copies the
 * value fields from another model. Each numeric field has a paired Text property that returns a
 * caller-set override when one is non-empty and otherwise formats the value; these overrides are
 * never written to the record. The module link is held both as GuidModule and as FksecModule, and
 * FksecModule and its display name FksecModuleText are filled from the record's secModule.
 */
namespace SOLLAVO.Core.Security.Api.Models.secFeatureConcepts
{
    #region using

    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Common.Entities.Metadata;
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;

    #endregion using

    /// <summary>
    /// Class model for business object secFeatureConcept - api mode
    /// </summary>
    public class secFeatureConceptModel : ModelBase
    {
        #region Declarations

        /// <summary>
        /// Override strings behind the matching Text properties. While an override is null or
        /// empty, its Text getter formats the numeric value instead. These are public fields, so
        /// code can set them without going through the property.
        /// </summary>
        public String _Price_USDText = null;
        public String _Price_MXNText = null;
        public String _PriceText = null;
        public String _BytesText = null;
        public String _DiscountForCompanyText = null;
        #endregion Declarations

        /// <summary>
        /// Fills the model through Bind(secFeatureConcept), which reads the argument's members, so
        /// a null record is not accepted.
        /// </summary>
        public secFeatureConceptModel(secFeatureConcept resultObj)
        {
            Bind(resultObj);
        }

        /// <summary>
        /// Leaves every value null, so GetBusinessObject copies nothing from a model that has not
        /// been filled.
        /// </summary>
        public secFeatureConceptModel()
        {
        }
        /// <summary>
        /// Reads as the text form of GuidFeatureConcept, which is empty when the guid is null.
        /// Null or empty text clears GuidFeatureConcept; Guid.Parse throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return GuidFeatureConcept.ToString();
            }
            set { GuidFeatureConcept = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// Uses Name as the display string and falls back to an empty string, so it never returns
        /// null.
        /// </summary>
        public override String ToString()
        {
            if (Name != null)
                return Name.ToString();
            else
                return "";
        }

        /// <summary>
        /// Gets or Sets GuidFeatureConcept
        /// </summary>
        [SystemProperty]
        public Guid? GuidFeatureConcept { get; set; }
        /// <summary>
        /// 
        ///             Campo que define el nombre del concepto de la característica
        ///   
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// Nombre del concepto en Español para la caracteristica
        /// </summary>
        public String Name_ES { get; set; }
        /// <summary>
        /// Nombre del concepto en Inglés para la caracteristica
        /// </summary>
        public String Name_EN { get; set; }
        /// <summary>
        /// Clave del Idioma
        /// </summary>
        public String NameKey { get; set; }
        /// <summary>
        /// 
        ///             Campo que define el identificador del módulo al que pertenece el concepto dela característica
        ///   
        /// </summary>
        public Guid? GuidModule { get; set; }
        /// <summary>
        /// 
        ///             Campo que define el costo de la característica en US DOLLAR
        ///   
        /// </summary>
        public Decimal? Price_USD { get; set; }
        /// <summary>
        /// Returns the override in _Price_USDText when it is non-empty. Otherwise it returns
        /// Price_USD in the current culture's default decimal form, or empty when Price_USD is
        /// null. For example, with Price_USD 10.5 and no override it gives "10.5" under en-US;
        /// after setting "ten" it gives "ten" while Price_USD stays 10.5. Setting null or empty
        /// brings back the formatted value.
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
        /// Same override-or-format rule as Price_USDText, applied to Price_MXN. Writing this text
        /// never changes Price_MXN, and GetBusinessObject ignores it.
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
        /// Campo que define el precio de la caracteristica
        /// </summary>
        public Decimal? Price { get; set; }
        /// <summary>
        /// Unlike the other Text properties, the fallback uses the current culture's currency
        /// format, so Price 1234.5 shows as "$1,234.50" under en-US. A non-empty _PriceText still
        /// takes precedence.
        /// </summary>
        public String PriceText
        {
            get
            {
                if (String.IsNullOrEmpty(_PriceText))
                {
                    if (Price != null)
                        return String.Format("{0:C}",Price);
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
        /// Campo que define el rango de bytes
        /// </summary>
        public Int32? Bytes { get; set; }
        /// <summary>
        /// Formats Bytes as a plain integer when no override is set, so 2048 becomes "2048". If
        /// there is no override and Bytes is null, the result is an empty string.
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
        /// This property has no override field. The getter always derives from CreatedDate using
        /// the culture's short date pattern, which drops the time, and the setter parses the text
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
                // Null or empty text leaves CreatedDate unchanged rather than clearing it. Other
                // text is parsed by Convert.ToDateTime under the current culture, which throws
                // FormatException when the text cannot be read.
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
        /// Reads back in the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss). That pattern keeps the
        /// time and does not vary with culture, unlike CreatedDateText.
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
                // As with CreatedDateText, empty text is ignored, so this setter cannot clear
                // UpdatedDate; only assigning UpdatedDate directly does.
                if (!String.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }
        /// <summary>
        /// Foreign Key table secModule 
        /// </summary>
        public Guid? FksecModule { get; set; }
        /// <summary>
        /// Display name of the linked module, set by Bind(secFeatureConcept) from secModule.Name;
        /// GetBusinessObject does not read it.
        /// </summary>
        public String FksecModuleText { get; set; }

        /// <summary>
        /// Campo que define el descuento por empresa
        /// </summary>
        public Decimal? DiscountForCompany { get; set; }
        /// <summary>
        /// Same override-or-format rule as the other numeric Text properties, falling back to
        /// DiscountForCompany's default decimal form.
        /// </summary>
        public String DiscountForCompanyText
        {
            get
            {
                if (String.IsNullOrEmpty(_DiscountForCompanyText))
                {
                    if (DiscountForCompany != null)
                        return DiscountForCompany.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _DiscountForCompanyText;
                }
            }
            set { _DiscountForCompanyText = value; }
        }

        /// <summary>
        /// Copies the value members of another model, nulls included, so a null in the source
        /// clears the target. Text overrides, FksecModule, FksecModuleText and the bound business
        /// object are not copied.
        /// </summary>
        public void Bind(secFeatureConceptModel model)
        {
            GuidFeatureConcept = model.GuidFeatureConcept;
            Name = model.Name;
            Name_ES = model.Name_ES;
            Name_EN = model.Name_EN;
            NameKey = model.NameKey;
            GuidModule = model.GuidModule;
            Price_USD = model.Price_USD;
            Price_MXN = model.Price_MXN;
            Price = model.Price;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
            DiscountForCompany = model.DiscountForCompany;
        }

        /// <summary>
        /// Builds a fresh record from the model. Each non-null value is copied, and each null
        /// leaves the record member as the constructor set it, so the result carries only what was
        /// supplied.
        /// </summary>
        public secFeatureConcept GetBusinessObject()
        {
            secFeatureConcept result = new secFeatureConcept();

            if (this.GuidFeatureConcept != null)
                result.GuidFeatureConcept = this.GuidFeatureConcept.Value;

            // Text is trimmed and then stripped of inner tabs, so "  Storage\tPlan " is stored as
            // "StoragePlan". Spaces inside the text are kept.
            if (this.Name != null)
                result.Name = this.Name.Trim().Replace("\t", String.Empty);

            if (this.Name_ES != null)
                result.Name_ES = this.Name_ES.Trim().Replace("\t", String.Empty);

            if (this.Name_EN != null)
                result.Name_EN = this.Name_EN.Trim().Replace("\t", String.Empty);

            if (this.NameKey != null)
                result.NameKey = this.NameKey.Trim().Replace("\t", String.Empty);

            if (this.GuidModule != null)
                result.GuidModule = this.GuidModule.Value;

            if (this.Price_USD != null)
                result.Price_USD = this.Price_USD.Value;

            if (this.Price_MXN != null)
                result.Price_MXN = this.Price_MXN.Value;

            if (this.Price != null)
                result.Price = this.Price.Value;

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

            // Attaches a stub secModule carrying only its key whenever FksecModule or GuidModule
            // is set, and FksecModule wins when both are set. When only GuidModule is set, it is
            // first copied into FksecModule. That changes this model, and it ensures
            // FksecModule.Value below has a value.
            if ((FksecModule != null) || (GuidModule != null))
            {
                if ((GuidModule != null) && (FksecModule == null))
                    FksecModule = GuidModule;

                result.secModule = new secModule
                {
                    GuidModule = FksecModule.Value
                };
            }

            if (this.DiscountForCompany != null)
                result.DiscountForCompany = this.DiscountForCompany.Value;

            return result;
        }

        /// <summary>
        /// Fills the model from a record and keeps a reference to it in the inherited
        /// BusinessObjectObject. GuidFeatureConcept is assigned without a null check, but every
        /// other member is assigned only when the record has a value. A reused model therefore
        /// keeps its earlier values wherever the record is null.
        /// </summary>
        public void Bind(secFeatureConcept businessObject)
        {
            this.BusinessObjectObject = businessObject;

            GuidFeatureConcept = businessObject.GuidFeatureConcept;

            if (businessObject.Name != null)
                Name = businessObject.Name;

            if (businessObject.Name_ES != null)
                Name_ES = businessObject.Name_ES;

            if (businessObject.Name_EN != null)
                Name_EN = businessObject.Name_EN;

            if (businessObject.NameKey != null)
                NameKey = businessObject.NameKey;

            if (businessObject.GuidModule != null)
                GuidModule = businessObject.GuidModule;

            if (businessObject.Price_USD != null)
                Price_USD = businessObject.Price_USD;

            if (businessObject.Price_MXN != null)
                Price_MXN = businessObject.Price_MXN;

            if (businessObject.Price != null)
                Price = businessObject.Price.Value;

            if (businessObject.Bytes != null)
                Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate != null)
                CreatedDate = businessObject.CreatedDate;

            if (businessObject.UpdatedDate != null)
                UpdatedDate = businessObject.UpdatedDate;

            if (businessObject.DiscountForCompany != null)
                DiscountForCompany = businessObject.DiscountForCompany.Value;

            // When the related module is loaded, its key fills FksecModule and its name, or an
            // empty string, fills FksecModuleText. Otherwise both keep their previous values.
            if (businessObject.secModule != null)
            {
                FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
                FksecModule = businessObject.secModule.GuidModule;
            }
        }
    }
}
