/*
 * Maps the link between a membership level and a feature concept between the secMemLevelFeature
 * business object and a nullable API model. The link carries the feature's value as a boolean, an
 * integer, limited and unlimited flags, a decimal and a byte count. Bind(secMemLevelFeature) loads
 * the model from a record, GetBusinessObject builds a new record, and
 * Bind(secMemLevelFeatureModel) copies values between models. Each value has a Text property whose
 * non-empty override wins over the formatted value and never reaches the record. Two foreign keys,
 * FksecMembershipLevel and FksecFeatureConcept, are filled from the record's loaded relations and
 * turned back into key-only stubs on the way out.
 */
namespace SOLLAVO.Core.Security.Api.Models.secMemLevelFeatures
{
    #region using

    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Common.Entities.Metadata;
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;

    #endregion using

    /// <summary>
    /// Class model for business object secMemLevelFeature - api mode
    /// </summary>
    public class secMemLevelFeatureModel : ModelBase
    {
        #region Declarations

        /// <summary>
        /// Override strings behind the Text properties. While an override is null or empty, its
        /// getter formats the typed value instead. Nothing in this class copies them to another
        /// model or to the record.
        /// </summary>
        public String _ValueBooleanText = null;
        public String _ValueIntText = null;
        public String _ValueUnlimitedText = null;
        public String _ValueLimitedText = null;
        public String _ValueDecimalText = null;
        public String _BytesText = null;
        #endregion Declarations

        /// <summary>
        /// Loads the model through Bind(secMemLevelFeature), which dereferences the record, so null
        /// is not accepted.
        /// </summary>
        public secMemLevelFeatureModel(secMemLevelFeature resultObj)
        {
            Bind(resultObj);
        }

        /// <summary>
        /// Leaves every value null, so GetBusinessObject copies nothing until the model is filled.
        /// </summary>
        public secMemLevelFeatureModel()
        {
        }
        /// <summary>
        /// Text form of GuidMemLevelFeature. Null or empty text clears GuidMemLevelFeature;
        /// Guid.Parse throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return GuidMemLevelFeature.ToString();
            }
            set { GuidMemLevelFeature = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// Uses the integer value as the display string, so ValueInt 10 gives "10" and a null
        /// ValueInt gives an empty string rather than null.
        /// </summary>
        public override String ToString()
        {
            if (ValueInt != null)
                return ValueInt.ToString();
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
        /// 
        ///             Campo que mantiene el identiicador del MembershipLevel
        ///   
        /// </summary>
        public Guid? GuidMembershipLevel { get; set; }
        /// <summary>
        /// Gets or Sets GuidMemLevelFeature
        /// </summary>
        [SystemProperty]
        public Guid? GuidMemLevelFeature { get; set; }
        /// <summary>
        /// Valor de la característica (Boolean)
        /// </summary>
        public Boolean? ValueBoolean { get; set; }
        /// <summary>
        /// Falls back to Boolean's own text, which is capitalised: true gives "True" and false
        /// gives "False". A non-empty override replaces it, and null gives an empty string.
        /// </summary>
        public String ValueBooleanText
        {
            get
            {
                if (String.IsNullOrEmpty(_ValueBooleanText))
                {
                    if (ValueBoolean != null)
                        return ValueBoolean.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _ValueBooleanText;
                }
            }
            set { _ValueBooleanText = value; }
        }
        /// <summary>
        /// Valor de la característica (Int32 )
        /// </summary>
        public Int32? ValueInt { get; set; }
        /// <summary>
        /// Returns _ValueIntText when it is non-empty, otherwise ValueInt as a plain integer. With
        /// ValueInt 3 and an override of "three", it shows "three" while ValueInt stays 3.
        /// </summary>
        public String ValueIntText
        {
            get
            {
                if (String.IsNullOrEmpty(_ValueIntText))
                {
                    if (ValueInt != null)
                        return ValueInt.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _ValueIntText;
                }
            }
            set { _ValueIntText = value; }
        }
        /// <summary>
        /// Valor de la característica (ilimitado)
        /// </summary>
        public Boolean? ValueUnlimited { get; set; }
        /// <summary>
        /// Same rule as ValueBooleanText for the unlimited flag, giving "True", "False" or an empty
        /// string when there is no override.
        /// </summary>
        public String ValueUnlimitedText
        {
            get
            {
                if (String.IsNullOrEmpty(_ValueUnlimitedText))
                {
                    if (ValueUnlimited != null)
                        return ValueUnlimited.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _ValueUnlimitedText;
                }
            }
            set { _ValueUnlimitedText = value; }
        }
        /// <summary>
        /// Valor de la característica (Limitado)
        /// </summary>
        public Boolean? ValueLimited { get; set; }
        /// <summary>
        /// Same rule for the limited flag. Nothing here keeps ValueLimited and ValueUnlimited
        /// consistent, so both can be true, false or null at once.
        /// </summary>
        public String ValueLimitedText
        {
            get
            {
                if (String.IsNullOrEmpty(_ValueLimitedText))
                {
                    if (ValueLimited != null)
                        return ValueLimited.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _ValueLimitedText;
                }
            }
            set { _ValueLimitedText = value; }
        }
        /// <summary>
        /// Campo que define el valor descimal de la caracteristica
        /// </summary>
        public Decimal? ValueDecimal { get; set; }
        /// <summary>
        /// Falls back to ValueDecimal's default decimal form under the current culture, which keeps
        /// the scale, so 1.50 shows as "1.50".
        /// </summary>
        public String ValueDecimalText
        {
            get
            {
                if (String.IsNullOrEmpty(_ValueDecimalText))
                {
                    if (ValueDecimal != null)
                        return ValueDecimal.ToString();
                    else
                        return String.Empty;
                }
                else
                {
                    return _ValueDecimalText;
                }
            }
            set { _ValueDecimalText = value; }
        }
        /// <summary>
        /// Campo que define el valor de bytes 
        /// </summary>
        public Int32? Bytes { get; set; }
        /// <summary>
        /// Formats Bytes as a plain integer, so 512 gives "512", unless a non-empty override is
        /// set.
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
        /// culture's short date pattern, which drops the time.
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
                // Null or empty text leaves CreatedDate unchanged. Other text is parsed by
                // Convert.ToDateTime under the current culture and throws FormatException when
                // unreadable.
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
        /// Uses the culture-independent sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), so the time
        /// survives, unlike in CreatedDateText.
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
                // Empty text cannot clear UpdatedDate; assign UpdatedDate directly to null it.
                if (!String.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }
        /// <summary>
        /// Foreign Key table secMembershipLevel 
        /// </summary>
        public Guid? FksecMembershipLevel { get; set; }
        /// <summary>
        /// Display name of the linked membership level, filled by Bind(secMemLevelFeature) and not
        /// read by GetBusinessObject.
        /// </summary>
        public String FksecMembershipLevelText { get; set; }
        /// <summary>
        /// Foreign Key table secFeatureConcept 
        /// </summary>
        public Guid? FksecFeatureConcept { get; set; }
        /// <summary>
        /// Display name of the linked feature concept, filled the same way as
        /// FksecMembershipLevelText.
        /// </summary>
        public String FksecFeatureConceptText { get; set; }

        /// <summary>
        /// Copies the three keys, every value, and both dates from another model, nulls included.
        /// The foreign-key fields, their texts, the overrides and the bound business object are not
        /// copied.
        /// </summary>
        public void Bind(secMemLevelFeatureModel model)
        {
            GuidFeatureConcept = model.GuidFeatureConcept;
            GuidMembershipLevel = model.GuidMembershipLevel;
            GuidMemLevelFeature = model.GuidMemLevelFeature;
            ValueBoolean = model.ValueBoolean;
            ValueInt = model.ValueInt;
            ValueUnlimited = model.ValueUnlimited;
            ValueLimited = model.ValueLimited;
            ValueDecimal = model.ValueDecimal;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
        }

        /// <summary>
        /// Builds a new record from the non-null values only, leaving the others as the record's
        /// constructor set them. No text members are trimmed here because every value is a key,
        /// number, flag or date.
        /// </summary>
        public secMemLevelFeature GetBusinessObject()
        {
            secMemLevelFeature result = new secMemLevelFeature();

            if (this.GuidFeatureConcept != null)
                result.GuidFeatureConcept = this.GuidFeatureConcept.Value;

            if (this.GuidMembershipLevel != null)
                result.GuidMembershipLevel = this.GuidMembershipLevel.Value;

            if (this.GuidMemLevelFeature != null)
                result.GuidMemLevelFeature = this.GuidMemLevelFeature.Value;

            if (this.ValueBoolean != null)
                result.ValueBoolean = this.ValueBoolean.Value;

            if (this.ValueInt != null)
                result.ValueInt = this.ValueInt.Value;

            if (this.ValueUnlimited != null)
                result.ValueUnlimited = this.ValueUnlimited.Value;

            if (this.ValueLimited != null)
                result.ValueLimited = this.ValueLimited.Value;

            if (this.ValueDecimal != null)
                result.ValueDecimal = this.ValueDecimal.Value;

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

            // Attaches a key-only secMembershipLevel stub when either FksecMembershipLevel or
            // GuidMembershipLevel is set, and FksecMembershipLevel wins when both are. When only
            // GuidMembershipLevel is set, it is copied into FksecMembershipLevel on this model
            // first, so the Value read below has a value.
            if ((FksecMembershipLevel != null) || (GuidMembershipLevel != null))
            {
                if ((GuidMembershipLevel != null) && (FksecMembershipLevel == null))
                    FksecMembershipLevel = GuidMembershipLevel;

                result.secMembershipLevel = new secMembershipLevel
                {
                    GuidMembershipLevel = FksecMembershipLevel.Value
                };
            }

            // The feature-concept link follows the same rule, independently of the membership
            // link, so a record can get neither stub, one or both.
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
        /// Loads the model from a record and stores a reference to it in the inherited
        /// BusinessObjectObject. Each member is assigned only when the record has a value, so
        /// earlier values survive where the record is null.
        /// </summary>
        public void Bind(secMemLevelFeature businessObject)
        {
            this.BusinessObjectObject = businessObject;

            if (businessObject.GuidFeatureConcept != null)
                GuidFeatureConcept = businessObject.GuidFeatureConcept;

            if (businessObject.GuidMembershipLevel != null)
                GuidMembershipLevel = businessObject.GuidMembershipLevel;

            // The link's own key is assigned without a null check, unlike the members around it,
            // so rebinding always replaces it.
            GuidMemLevelFeature = businessObject.GuidMemLevelFeature;

            if (businessObject.ValueBoolean != null)
                ValueBoolean = businessObject.ValueBoolean.Value;

            if (businessObject.ValueInt != null)
                ValueInt = businessObject.ValueInt.Value;

            if (businessObject.ValueUnlimited != null)
                ValueUnlimited = businessObject.ValueUnlimited.Value;

            if (businessObject.ValueLimited != null)
                ValueLimited = businessObject.ValueLimited.Value;

            if (businessObject.ValueDecimal != null)
                ValueDecimal = businessObject.ValueDecimal.Value;

            if (businessObject.Bytes != null)
                Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate != null)
                CreatedDate = businessObject.CreatedDate;

            if (businessObject.UpdatedDate != null)
                UpdatedDate = businessObject.UpdatedDate;

            // When the membership level is loaded, its key and its name, or an empty string, fill
            // FksecMembershipLevel and FksecMembershipLevelText. Otherwise both keep their earlier
            // values.
            if (businessObject.secMembershipLevel != null)
            {
                FksecMembershipLevelText = businessObject.secMembershipLevel.Name != null ? businessObject.secMembershipLevel.Name.ToString() : "";
                FksecMembershipLevel = businessObject.secMembershipLevel.GuidMembershipLevel;
            }

            // The loaded feature concept fills FksecFeatureConcept and FksecFeatureConceptText the
            // same way.
            if (businessObject.secFeatureConcept != null)
            {
                FksecFeatureConceptText = businessObject.secFeatureConcept.Name != null ? businessObject.secFeatureConcept.Name.ToString() : "";
                FksecFeatureConcept = businessObject.secFeatureConcept.GuidFeatureConcept;
            }
        }
    }
}
