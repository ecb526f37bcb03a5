/*
 * Converts between an API model and a secReusableCatalogValue business object, in both directions.
 * The constructor that takes a business object calls Bind on it. Bind copies each non-null field
 * and reads the linked secReusableCatalog to fill FksecReusableCatalog and its display text.
 * GetBusinessObject goes the other way: it trims strings and attaches a stub catalog that carries
 * only its Guid. Each *Text property returns the raw text last set, or else the matching typed
 * value formatted as text.
 */
using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;



namespace SOLLAVO.Core.Security.Api.Models.secReusableCatalogValues
{
    public class secReusableCatalogValueModel : ModelBase
    {
        #region Constructor

        /// <summary>
        /// The model constructor.
        /// </summary>
        /// <param name="resultObj">The business object to bind.</param>
        public secReusableCatalogValueModel(secReusableCatalogValue resultObj)
        {
            Bind(resultObj);
        }

        public secReusableCatalogValueModel()
        { }

        #endregion


        #region Override Properties
        /// <summary>
        /// Id round-trips GuidReusableCatalogValue. Reading it while the key is null gives an empty
        /// string, because a null Guid? formats as empty. Setting null or empty text clears the
        /// key, and malformed text makes Guid.Parse throw a FormatException.
        /// </summary>
        public override string Id
        {
            get
            {
                return GuidReusableCatalogValue.ToString();
            }

            set
            {
                GuidReusableCatalogValue = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);

            }
        }

        #endregion

        #region  Override Methods

        /// <summary>
        /// Returns Title, or an empty string when Title is null, so it never returns null.
        /// </summary>
        public override string ToString()
        {
            if (Title != null) return Title.ToString(); else return "";
        }

        #endregion
        [SystemProperty]
        public Guid? GuidReusableCatalogValue { get; set; }

        public Guid? GuidReusableCatalog { get; set; }

        /// <summary>
        /// This is the Value [string].
        /// </summary>        
        public string ValueString { get; set; }

        /// <summary>
        /// The valueint [int]
        /// </summary>
        public int? ValueInt { get; set; }
 
         /// <summary>
         /// Raw text held for ValueIntText. It is never parsed into ValueInt, and GetBusinessObject
         /// reads only ValueInt, so text set here does not reach the business object.
         /// </summary>
         public string _ValueIntText = null; 
        public string ValueIntText
        {
            // Null or empty stored text falls back to ValueInt. For example, ValueInt 42 with no
            // text gives "42", and no value gives an empty string.
            get { if (string.IsNullOrEmpty(_ValueIntText)) { if (ValueInt.HasValue) return ValueInt.ToString(); else return string.Empty; } else { return _ValueIntText; } }
            set { _ValueIntText = value; }
        }

        /// <summary>
        /// This is the ValueBoolean [bool].
        /// </summary>        
        public bool? ValueBoolean { get; set; }
 
         public string _ValueBooleanText = null; 
        public string ValueBooleanText
        {
            // With no stored text, a set ValueBoolean formats as "True" or "False".
            get { if (string.IsNullOrEmpty(_ValueBooleanText)) { if (ValueBoolean.HasValue) return ValueBoolean.ToString(); else return string.Empty; } else { return _ValueBooleanText; } }
            set { _ValueBooleanText = value; }
        }

        public decimal? ValueDecimal { get; set; }
 
         public string _ValueDecimalText = null; 
        public string ValueDecimalText
        {
            // Falls back to ValueDecimal formatted with the current culture, so the decimal
            // separator can vary.
            get { if (string.IsNullOrEmpty(_ValueDecimalText)) { if (ValueDecimal.HasValue) return ValueDecimal.ToString(); else return string.Empty; } else { return _ValueDecimalText; } }
            set { _ValueDecimalText = value; }
        }

        public int? OrderOption { get; set; }
 
         public string _OrderOptionText = null; 
        public string OrderOptionText
        {
            get { if (string.IsNullOrEmpty(_OrderOptionText)) { if (OrderOption.HasValue) return OrderOption.ToString(); else return string.Empty; } else { return _OrderOptionText; } }
            set { _OrderOptionText = value; }
        }

        public string Title { get; set; }
        /// <summary>
        /// Id of the linked catalog. When GetBusinessObject builds the catalog reference, this id
        /// takes precedence over GuidReusableCatalog.
        /// </summary>
        public Guid? FksecReusableCatalog { get; set; }
        public string FksecReusableCatalogText { get; set; } 


        /// <summary>
        /// This method copies the properties of another API-level model into this model.
        /// </summary>
        /// <param name="model">The API-level model.</param>
        public void Bind(secReusableCatalogValueModel model)
        {
            // Copies the eight value fields, nulls included, so a null in the source clears the
            // target. The Fk id, its display text and the *Text overrides are left as they are.
            GuidReusableCatalogValue = model.GuidReusableCatalogValue;

            GuidReusableCatalog = model.GuidReusableCatalog;

            ValueString = model.ValueString;

            ValueInt = model.ValueInt;

            ValueBoolean = model.ValueBoolean;

            ValueDecimal = model.ValueDecimal;

            OrderOption = model.OrderOption;

            Title = model.Title;
        }

        /// <summary>
        /// This method gets the equivalent Business Domain object.
        /// </summary>
        /// <returns>Returns the secReusableCatalogValue business domain object.</returns>
        public secReusableCatalogValue GetBusinessObject()
        {
            secReusableCatalogValue result = new secReusableCatalogValue();

            if (GuidReusableCatalogValue.HasValue) result.GuidReusableCatalogValue = GuidReusableCatalogValue.Value;

            if (GuidReusableCatalog.HasValue) result.GuidReusableCatalog = GuidReusableCatalog.Value;

            // Trim strips outer whitespace, tabs included, and Replace then drops inner tabs. For
            // example, a space, A, a tab, B and a space become AB.
            if (ValueString != null) result.ValueString = ValueString.Trim().Replace("\t", string.Empty);

            if (ValueInt.HasValue) result.ValueInt = ValueInt.Value;

            if (ValueBoolean.HasValue) result.ValueBoolean = ValueBoolean.Value;

            if (ValueDecimal.HasValue) result.ValueDecimal = ValueDecimal.Value;

            if (OrderOption.HasValue) result.OrderOption = OrderOption.Value;

            if (Title != null) result.Title = Title.Trim().Replace("\t", string.Empty);
            // If GuidReusableCatalog is G and there is no Fk id, G is copied into
            // FksecReusableCatalog on this model and the result gets a catalog carrying only G. If
            // an Fk id F is set, F is used instead. With neither, no catalog is attached.
            if (FksecReusableCatalog.HasValue || GuidReusableCatalog.HasValue)
            {
                if (GuidReusableCatalog.HasValue && !FksecReusableCatalog.HasValue) FksecReusableCatalog = GuidReusableCatalog;
                result.secReusableCatalog = new secReusableCatalog() { GuidReusableCatalog = FksecReusableCatalog.Value };
            }
            return result;
        }

        /// <summary>
        /// This method binds the new state of an existing SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue-level business object to this API model object.
        /// </summary>
        /// <param name="businessObject">The SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue-level business object.</param>
        public void Bind(secReusableCatalogValue businessObject)
        {
            BusinessObjectObject = businessObject;
            // The key is assigned as is. Every other field below is copied only when the business
            // object has a value, so earlier model values survive nulls.
            GuidReusableCatalogValue = businessObject.GuidReusableCatalogValue;

            if (businessObject.GuidReusableCatalog.HasValue) GuidReusableCatalog = businessObject.GuidReusableCatalog.Value;


            if (businessObject.ValueString != null) ValueString = businessObject.ValueString;

            if (businessObject.ValueInt.HasValue) ValueInt = businessObject.ValueInt.Value;

            if (businessObject.ValueBoolean.HasValue) ValueBoolean = businessObject.ValueBoolean.Value;

            if (businessObject.ValueDecimal.HasValue) ValueDecimal = businessObject.ValueDecimal.Value;

            if (businessObject.OrderOption.HasValue) OrderOption = businessObject.OrderOption.Value;

            if (businessObject.Title != null) Title = businessObject.Title;


            if (businessObject.secReusableCatalog != null)
            {
                // The display text is the catalog's NameKey, or an empty string when NameKey is
                // null.
                FksecReusableCatalogText = businessObject.secReusableCatalog.NameKey != null ? businessObject.secReusableCatalog.NameKey.ToString() : "";
                FksecReusableCatalog = businessObject.secReusableCatalog.GuidReusableCatalog;
            }
        }
    }
}
