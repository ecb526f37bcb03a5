/*
 * Carries one company configuration setting between the API and its secCompanyConfiguration
 * business object. The constructor that takes an entity fills the model through Bind, and
 * GetBusinessObject builds a new entity back from the model. The integer, boolean and byte-count
 * values each have a text companion that prefers stored text over the value, and the two dates
 * have text forms that parse on write. The company and reusable-catalog references travel as an Fk
 * key plus display text. Bind fills them from the loaded references, and GetBusinessObject turns
 * them back into key-only reference objects, which can also fill the Fk keys on the model itself.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Newtonsoft.Json;

using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;

using SOLLAVO.Core.Security.BusinessObjects;  

namespace SOLLAVO.Core.Security.Api.Models.secCompanyConfigurations
{
    /// <summary>
    /// Model class for workflow entity Security.secCompanyConfiguration.
    /// </summary>
    public class secCompanyConfigurationModel: ModelBase
    {
        /// <summary>
        /// Backing texts for the three numeric text properties below. While one is null or empty,
        /// its getter falls back to the number, and nothing here parses the text back into that
        /// number.
        /// </summary>
        public string _ValueIntText = null;
        public string _ValueBooleanText = null;
        public string _BytesText = null;

        #region Constructor

        /// <summary>
        /// Runs the parameterless constructor first, then copies the entity's values through Bind,
        /// which reads resultObj at once, so resultObj must not be null.
        /// </summary>
        public secCompanyConfigurationModel(secCompanyConfiguration resultObj)
            : this()
        {
            Bind(resultObj);
        }

        public secCompanyConfigurationModel()
            : base()
        {
		
        }

        #endregion

        #region Propertiess

        /// <summary>
        /// The identifier is GuidCompany alone as text, and a null GuidCompany reads as an empty
        /// string. GuidReusableCatalog plays no part in it, although it is also marked as a key.
        /// </summary>
        public override string Id
        {
            get
            {
                return GuidCompany.ToString();
            }
            set
            {
                // Null or empty text clears GuidCompany; Guid.Parse throws on malformed text.
                GuidCompany = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }
        
        /// <summary>
        /// Display text is the setting's string value, or an empty string when none is set.
        /// </summary>
        public override string ToString()
        {
            if (ValueString != null)
                return ValueString.ToString();
            return "";
        }

        /// <summary>
        /// Entity 'secCompanyConfiguration' primary key property 'GuidCompany'.
        /// </summary>

		[SystemProperty]
        public Guid? GuidCompany { get; set; }
        /// <summary>
        /// Entity 'secCompanyConfiguration' primary key property 'GuidReusableCatalog'.
        /// </summary>

		[SystemProperty]
        public Guid? GuidReusableCatalog { get; set; }
        /// <summary>
        /// Value contains company setting 
        /// </summary>

        public string ValueString { get; set; }
        /// <summary>
        /// Value contains company setting 
        /// </summary>

        public int? ValueInt { get; set; }
        public string ValueIntText
        {
            get
            {
                // A non-empty stored text wins over ValueInt. For example, after ValueIntText is
                // set to "abc" with ValueInt 5, this returns "abc"; with no stored text it returns
                // "5".
                if (String.IsNullOrEmpty(_ValueIntText))
                {
                    if (ValueInt.HasValue)
                        return ValueInt.ToString();
                    return String.Empty;
				}
				else
				{
					return _ValueIntText;
				}
            }
            set
			{		
				// Only stores the text. ValueInt is left unchanged, and GetBusinessObject reads
				// ValueInt, not this text.
				_ValueIntText = value;
			}
        }

        /// <summary>
        /// Value contains company setting 
        /// </summary>

        public bool? ValueBoolean { get; set; }
        public string ValueBooleanText
        {
            get
            {
                if (String.IsNullOrEmpty(_ValueBooleanText))
                {
                    // With no stored text, bool.ToString gives "True" or "False".
                    if (ValueBoolean.HasValue)
                        return ValueBoolean.ToString();
                    return String.Empty;
				}
				else
				{
					return _ValueBooleanText;
				}
            }
            set
			{		
				_ValueBooleanText = value;
			}
        }

        /// <summary>
        /// Custom Value contains company setting 
        /// </summary>

        public int? Bytes { get; set; }
        public string BytesText
        {
            get
            {
                if (String.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue)
                        return Bytes.ToString();
                    return String.Empty;
				}
				else
				{
					return _BytesText;
				}
            }
            set
			{		
				_BytesText = value;
			}
        }

        /// <summary>
        /// Property 'CreatedDate'.
        /// </summary>
        
        public DateTime? CreatedDate { get; set; }
        
        public string CreatedDateText
        {
            get
            {
                // ToShortDateString follows the current culture and drops the time part, unlike
                // UpdatedDateText.
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                return String.Empty;
            }
            set
            {
                // Null or empty text is ignored, so this property cannot clear the date. Other
                // text is parsed by Convert.ToDateTime with the current culture and throws
                // FormatException when it cannot be read.
                if (!String.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Property 'UpdatedDate'.
        /// </summary>
        
        public DateTime? UpdatedDate { get; set; }
        
        public string UpdatedDateText
        {
            get
            {
                // The "s" format gives sortable yyyy-MM-ddTHH:mm:ss text with the time kept.
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                return String.Empty;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Property 'secReusableCatalog'.
        /// </summary>
        
        public Guid? FksecReusableCatalog { get; set; }
        
        /// <summary>
        /// Display text filled by Bind from the catalog's NameKey; GetBusinessObject does not read
        /// it.
        /// </summary>
        public string FksecReusableCatalogText { get; set; }
        /// <summary>
        /// Property 'secCompany'.
        /// </summary>
        
        public Guid? FksecCompany { get; set; }
        
        public string FksecCompanyText { get; set; }
        
        #endregion

        #region Methods

        /// <summary>
        /// Method to map ALL properties from another model to this model.
        /// </summary>
        public void Bind(secCompanyConfigurationModel model)
        {
            // Copies only the key, value and date properties. The Fk keys, their display texts and
            // this model's stored text backing fields keep whatever they held.
            this.GuidCompany = model.GuidCompany;
            this.GuidReusableCatalog = model.GuidReusableCatalog;
            this.ValueString = model.ValueString;
            this.ValueInt = model.ValueInt;
            this.ValueBoolean = model.ValueBoolean;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;

        }

        /// <summary>
        /// Method to map ALL properties of model to entity object.
        /// </summary>
        public secCompanyConfiguration GetBusinessObject()
        {
            // Each property is assigned only when it has a value, so a null on the model leaves
            // the new entity's default in place.
            var item = new secCompanyConfiguration();

            if (GuidCompany.HasValue)
                item.GuidCompany = GuidCompany.Value;
            if (GuidReusableCatalog.HasValue)
                item.GuidReusableCatalog = GuidReusableCatalog.Value;
            // Trim runs before the tab removal. Text made of two spaces, "on", a tab, "off" and
            // two spaces becomes "onoff".
            if (ValueString != null)
                item.ValueString = ValueString.Trim().Replace("\t", String.Empty);
            if (ValueInt.HasValue)
                item.ValueInt = ValueInt.Value;
            if (ValueBoolean.HasValue)
                item.ValueBoolean = ValueBoolean.Value;
            if (Bytes.HasValue)
                item.Bytes = Bytes.Value;
            if (CreatedDate.HasValue)
                if (CreatedDate.HasValue)
                    item.CreatedDate = CreatedDate.Value;
            if (UpdatedDate.HasValue)
                if (UpdatedDate.HasValue)
                    item.UpdatedDate = UpdatedDate.Value;
			// Each reference is created only when one key of its pair is present; when both
			// FksecReusableCatalog and GuidReusableCatalog are null it is left unset.
			if (GuidReusableCatalog.HasValue && !FksecReusableCatalog.HasValue)
                FksecReusableCatalog = GuidReusableCatalog;
            if (FksecReusableCatalog.HasValue)
                item.secReusableCatalog = new secReusableCatalog() { GuidReusableCatalog = FksecReusableCatalog.Value };
			// An explicit FksecCompany wins over GuidCompany, and filling it here changes the
			// model itself; without either key the reference is left unset.
			if (GuidCompany.HasValue && !FksecCompany.HasValue)
                FksecCompany = GuidCompany;
            if (FksecCompany.HasValue)
                item.secCompany = new secCompany() { GuidCompany = FksecCompany.Value };

            return item;
        }

        public void Bind(secCompanyConfiguration businessObject)
        {
            // Keeps the source entity on the base model before copying its values.
            this.BusinessObjectObject = businessObject;
            this.GuidCompany = businessObject.GuidCompany;
            this.GuidReusableCatalog = businessObject.GuidReusableCatalog;
                // Unlike the two keys above, which are always copied, these values overwrite the
                // model only when the entity has them. A null in the entity keeps whatever the
                // model already held.
                if (businessObject.ValueString != null)
                    this.ValueString = businessObject.ValueString;
                if (businessObject.ValueInt.HasValue)
                    this.ValueInt = businessObject.ValueInt.Value;
                if (businessObject.ValueBoolean.HasValue)
                    this.ValueBoolean = businessObject.ValueBoolean.Value;
                if (businessObject.Bytes.HasValue)
                    this.Bytes = businessObject.Bytes.Value;
                if (businessObject.CreatedDate.HasValue)
                    this.CreatedDate = businessObject.CreatedDate.Value;
                if (businessObject.UpdatedDate.HasValue)
                    this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.secReusableCatalog != null)
            {
                // A missing NameKey gives an empty display text rather than null. When the
                // reference itself is null, both Fk fields keep their earlier values.
                FksecReusableCatalogText = businessObject.secReusableCatalog.NameKey != null ? businessObject.secReusableCatalog.NameKey.ToString() : "";
                FksecReusableCatalog = businessObject.secReusableCatalog.GuidReusableCatalog;
            }
            if (businessObject.secCompany != null)
            {
                // Same pattern for the company reference, using its Name as the display text.
                FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                FksecCompany = businessObject.secCompany.GuidCompany;
            }

        }

        #endregion
    }

}
