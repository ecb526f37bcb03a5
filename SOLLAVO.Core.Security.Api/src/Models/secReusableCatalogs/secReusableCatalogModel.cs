using System;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;



namespace SOLLAVO.Core.Security.Api.Models.secReusableCatalogs
{
    /// <summary>
    /// API model for a reusable catalog. Id round-trips GuidReusableCatalog.
    /// </summary>
    public class secReusableCatalogModel : ModelBase
    {
        #region Constructor

        /// <summary>
        /// The model constructor.
        /// </summary>
        /// <param name="resultObj">The business object to bind.</param>
        public secReusableCatalogModel(secReusableCatalog resultObj)
        {
            Bind(resultObj);
        }

        public secReusableCatalogModel()
        { }

        #endregion


        #region Override Properties
        public override string Id
        {
            get
            {
                return GuidReusableCatalog.ToString();
            }

            set
            {
                // Null or empty text clears GuidReusableCatalog; Guid.Parse throws on malformed text.
                GuidReusableCatalog = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);

            }
        }

        #endregion

        #region  Override Methods

        public override string ToString()
        {
            if (NameKey != null) return NameKey.ToString(); else return "";
        }

        #endregion
        [SystemProperty]
        public Guid? GuidReusableCatalog { get; set; }

        /// <summary>
        /// This is the NameKey [string].
        /// </summary>        
        public string NameKey { get; set; }

        public Guid? DataType { get; set; }

        /// <summary>
        /// This is the Title [string].
        /// </summary>        
        public string Title { get; set; }
        public Guid? FksecReusableCatalogValue { get; set; }
        public string FksecReusableCatalogValueText { get; set; } 


        /// <summary>
        /// This method copies the properties of another API-level model into this model.
        /// </summary>
        /// <param name="model">The API-level model.</param>
        public void Bind(secReusableCatalogModel model)
        {
            GuidReusableCatalog = model.GuidReusableCatalog;

            NameKey = model.NameKey;

            DataType = model.DataType;

            Title = model.Title;
        }

        /// <summary>
        /// This method gets the equivalent Business Domain object.
        /// </summary>
        /// <returns>Returns the secReusableCatalog business domain object.</returns>
        public secReusableCatalog GetBusinessObject()
        {
            secReusableCatalog result = new secReusableCatalog();

            if (GuidReusableCatalog.HasValue) result.GuidReusableCatalog = GuidReusableCatalog.Value;

            // Trims the ends and strips all tabs before handing the value to the business object.
            if (NameKey != null) result.NameKey = NameKey.Trim().Replace("\t", string.Empty);

            if (DataType.HasValue) result.DataType = DataType.Value;

            if (Title != null) result.Title = Title.Trim().Replace("\t", string.Empty);
            // DataType serves as the fallback id of the linked secReusableCatalogValue. The
            // reference is built only when one of the two Guids is set.
            if (FksecReusableCatalogValue.HasValue || DataType.HasValue)
            {
                if (DataType.HasValue && !FksecReusableCatalogValue.HasValue) FksecReusableCatalogValue = DataType;
                result.secReusableCatalogValue = new secReusableCatalogValue() { GuidReusableCatalogValue = FksecReusableCatalogValue.Value };
            }
            return result;
        }

        /// <summary>
        /// This method binds the new state of an existing SOLLAVO.Core.Security.BusinessObjects.secReusableCatalog-level business object to this API model object.
        /// </summary>
        /// <param name="businessObject">The SOLLAVO.Core.Security.BusinessObjects.secReusableCatalog-level business object.</param>
        public void Bind(secReusableCatalog businessObject)
        {
            BusinessObjectObject = businessObject;
            GuidReusableCatalog = businessObject.GuidReusableCatalog;

            if (businessObject.NameKey != null) NameKey = businessObject.NameKey;

            if (businessObject.DataType.HasValue) DataType = businessObject.DataType.Value;

            if (businessObject.Title != null) Title = businessObject.Title;


            if (businessObject.secReusableCatalogValue != null)
            {
                // Display text comes from the linked value's Title, or is empty when Title is
                // null.
                FksecReusableCatalogValueText = businessObject.secReusableCatalogValue.Title != null ? businessObject.secReusableCatalogValue.Title.ToString() : "";
                FksecReusableCatalogValue = businessObject.secReusableCatalogValue.GuidReusableCatalogValue;
            }
        }
    }
}
