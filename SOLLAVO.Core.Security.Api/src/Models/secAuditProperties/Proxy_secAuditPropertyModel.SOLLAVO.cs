/*
 * Maps one audit property record between the API model and the secAuditProperty business object.
 * Bind(secAuditProperty) fills the model from a loaded object, keeps that object on the base model
 * and pulls the linked secAudit's key and actionkey text into FksecAudit and FksecAuditText.
 * GetBusinessObject builds a new object back from the model, trimming strings and attaching a stub
 * secAudit that carries only a key. Bind(secAuditPropertyModel) copies stored values from another
 * model, and the Text property holds raw text beside the typed value without changing it.
 */
using SOLLAVO.Core.Api.Models;
using System;
using System.ComponentModel.DataAnnotations;

using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;


// Security
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secAuditProperties;


namespace SOLLAVO.Core.Security.Api.Models.secAuditProperties
{
	public  class secAuditPropertyModel : ModelBase
	{
		/// <summary>
		/// Fills the model straight from a loaded business object; resultObj must not be null,
		/// since Bind reads its members at once.
		/// </summary>
		public secAuditPropertyModel(secAuditProperty resultObj)
		{
		    Bind(resultObj);
		}
		public secAuditPropertyModel()
		{
		
		}


		//********************************Start: ID Convert********************************
		
		public override string Id
		{
			// Nullable<Guid>.ToString gives an empty string when GuidProperty has no value, so a
			// new record reads as an empty Id.
			get { return GuidProperty.ToString(); }
			set {
				// Null or empty text clears GuidProperty; Guid.Parse throws on malformed text.
				GuidProperty = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}
		
		//********************************Start: END********************************

		public override string ToString()
		{
		    if (PropertyName == null)
		        return "";
		    else
		        return PropertyName.ToString();
		} 

		/// <summary>
		/// MANDATORY
		/// </summary>
		[Required]
		public Guid AuditId { get; set; }

		/// <summary>
		/// MANDATORY
		/// </summary>
		[Required]
		public string PropertyName { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public int? PropertyValueInt { get; set; }
		public string _PropertyValueIntText=null;
		public string PropertyValueIntText
		{
			// A non-empty override text wins; otherwise the typed value is formatted, so
			// PropertyValueInt 42 with no override gives "42" and no value gives an empty string.
			// Setting this text never changes PropertyValueInt.
			get { if (string.IsNullOrEmpty(_PropertyValueIntText)){ if(PropertyValueInt.HasValue) return PropertyValueInt.ToString(); else return string.Empty;} else { return _PropertyValueIntText;}}
			set { _PropertyValueIntText = value;}
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public string PropertyValueText { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public Guid? propertyValueGuid { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public byte[] propertyValueBinary { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public string PropertyType { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public string PropertyDisplay { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public string PropertyValue { get; set; }

		/// <summary>
		/// primary key
		/// </summary>
		[SystemProperty]
		public Guid? GuidProperty { get; set; }

		/// <summary>
		/// Semantic logical key, Key for Audit
		/// </summary>
		public Guid? FksecAudit { get; set; }
		public string FksecAuditText { get; set; }


		/// <summary>
		/// Copies the stored values from another model, but not FksecAudit, FksecAuditText or the
		/// override text behind PropertyValueIntText.
		/// </summary>
		public void Bind(secAuditPropertyModel model)
		{
			AuditId = model.AuditId;
			PropertyName = model.PropertyName;
			PropertyValueInt = model.PropertyValueInt;
			PropertyValueText = model.PropertyValueText;
			propertyValueGuid = model.propertyValueGuid;
			propertyValueBinary = model.propertyValueBinary;
			PropertyType = model.PropertyType;
			PropertyDisplay = model.PropertyDisplay;
			PropertyValue = model.PropertyValue;
			GuidProperty = model.GuidProperty;
		}

		public secAuditProperty GetBusinessObject()
		{
		    secAuditProperty result = new secAuditProperty();
			if (AuditId != null)
			    result.AuditId = AuditId;
			if (PropertyName != null)
			    result.PropertyName = PropertyName.Trim().Replace("\t", String.Empty);
			if (PropertyValueInt != null)
			    result.PropertyValueInt = PropertyValueInt;
			if (PropertyValueText != null)
			    result.PropertyValueText = PropertyValueText.Trim().Replace("\t", String.Empty);
			if (propertyValueGuid != null)
			    result.propertyValueGuid = propertyValueGuid;
			if (propertyValueBinary != null)
			    result.propertyValueBinary = propertyValueBinary;
			if (PropertyType != null)
			    result.PropertyType = PropertyType.Trim().Replace("\t", String.Empty);
			if (PropertyDisplay != null)
			    result.PropertyDisplay = PropertyDisplay.Trim().Replace("\t", String.Empty);
			if (PropertyValue != null)
			    result.PropertyValue = PropertyValue.Trim().Replace("\t", String.Empty);
			if (GuidProperty != null)
			    result.GuidProperty = GuidProperty.Value;
			// When FksecAudit is unset it takes AuditId, so the stub secAudit on the next step
			// always has a key, while a FksecAudit already set wins; this also changes the model
			// itself.
			if (AuditId != null)
			    if (FksecAudit == null)
			        FksecAudit = AuditId;
			result.secAudit = (new secAudit() { AuditId = FksecAudit.Value });
		    return result;
		}

		public void Bind(secAuditProperty businessObject)
		{
			this.BusinessObjectObject = businessObject;
			AuditId = businessObject.AuditId;
			// A null name becomes an empty string, and a bound name is trimmed with tabs removed,
			// unlike the other strings, which are copied as they are.
			PropertyName = businessObject.PropertyName == null ? "" : businessObject.PropertyName.Trim().Replace("\t", String.Empty);
			// Nullable values overwrite only when the source has one, so a null in the object
			// leaves whatever the model already held.
			if(businessObject.PropertyValueInt != null)
			    PropertyValueInt = businessObject.PropertyValueInt;
			if(businessObject.PropertyValueText != null)
			    PropertyValueText = businessObject.PropertyValueText;
			if(businessObject.propertyValueGuid != null)
			    propertyValueGuid = businessObject.propertyValueGuid;
			if(businessObject.propertyValueBinary != null)
			    propertyValueBinary = businessObject.propertyValueBinary;
			if(businessObject.PropertyType != null)
			    PropertyType = businessObject.PropertyType;
			if(businessObject.PropertyDisplay != null)
			    PropertyDisplay = businessObject.PropertyDisplay;
			if(businessObject.PropertyValue != null)
			    PropertyValue = businessObject.PropertyValue;
			GuidProperty = businessObject.GuidProperty;
			// Without a loaded secAudit, FksecAudit and FksecAuditText keep their previous values,
			// and GetBusinessObject then falls back to AuditId.
			if (businessObject.secAudit != null)
            {
				FksecAuditText = businessObject.secAudit.actionkey == null ? "" : businessObject.secAudit.actionkey.ToString();
				FksecAudit = businessObject.secAudit.AuditId;
			}
		}
	}
}
