/*
 * Carries an app template record between the API layer and the secAppTemplate business object. A
 * model is filled in one of three ways: from a business object through the constructor or
 * Bind(businessObject), from another model through Bind(model), or it is turned back into a new
 * business object by GetBusinessObject. Each nullable number or date has a Text twin for form
 * binding. The number texts keep an override string, and the date texts parse on set.
 * GetBusinessObject and Bind(businessObject) skip null values, so the target keeps its default or
 * earlier value.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secAppTemplates
{
	public class secAppTemplateModel : ModelBase
	{
		/// <summary>
		/// Override text for BytesText. While it holds a non-empty string, BytesText returns it
		/// instead of formatting Bytes.
		/// </summary>
		public string _BytesText = null;
		/// <summary>
		/// Fills the model through Bind(businessObject), which also records resultObj as
		/// BusinessObjectObject.
		/// </summary>
		public secAppTemplateModel(SOLLAVO.Core.Security.BusinessObjects.secAppTemplate resultObj)
		{
			Bind(resultObj);	
		}

		public secAppTemplateModel()
		{

		}
		/// <summary>
		/// Null or empty text clears GuidAppTemplate; Guid.Parse throws on malformed text. A null
		/// GuidAppTemplate reads back as an empty string.
		/// </summary>
		public override string Id { get => GuidAppTemplate.ToString(); set => GuidAppTemplate = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		/// <summary>
		/// Title is the display text, and a null Title gives an empty string rather than null.
		/// </summary>
		public override string ToString()
        {
			if (Title == null) return "";
			return Title.ToString();
        }

		#region declare fields

		[SystemProperty]
		public System.Guid? GuidAppTemplate {get;set;}
		public string Title {get;set;}
		public string RelativeHttpPath {get;set;}
		public System.Guid? GuidExclusiveModule {get;set;}
		public string Description {get;set;}
		public int? Bytes {get;set;}
		/// <summary>
		/// Setting BytesText does not parse into Bytes. The text is stored as is and read back
		/// until it is set to null or empty; for example, setting "12a" reads back "12a" while
		/// Bytes stays unchanged.
		/// </summary>
		public string BytesText{
			get{
				if (String.IsNullOrEmpty(_BytesText))
				{
					if (Bytes.HasValue)
				   			return Bytes.ToString();
				else
						return String.Empty;
				}
				else
				{
					return _BytesText;
				}
			}
			set{
				_BytesText = value;
			}
		}
		public System.DateTime? CreatedDate {get;set;}
		/// <summary>
		/// Reads as the current culture's short date, so the time of day is dropped. The setter
		/// parses with Convert.ToDateTime, which throws FormatException on text it cannot read, and
		/// it ignores null or empty text, so this property can never clear CreatedDate.
		/// </summary>
		public string CreatedDateText
		{
			get{
				if (CreatedDate.HasValue)
				   return CreatedDate.Value.ToShortDateString();
				else
					return String.Empty;
			}
			set{
				if (!String.IsNullOrEmpty(value))
				CreatedDate = Convert.ToDateTime(value);
			}
		}
		public System.DateTime? UpdatedDate {get;set;}
		/// <summary>
		/// Reads in the sortable "s" pattern yyyy-MM-ddTHH:mm:ss, so unlike CreatedDateText the
		/// time is kept.
		/// </summary>
		public string UpdatedDateText
		{
			get{
				if (UpdatedDate.HasValue)
				   return UpdatedDate.Value.ToString("s");
				else
					return String.Empty;
			}
			set{
				if (!String.IsNullOrEmpty(value))
				UpdatedDate = Convert.ToDateTime(value);
			}
		}

		#endregion

		#region bind functions
	/// <summary>
	/// Copies every data value, nulls included, so the target ends up matching the source. The text
	/// overrides and BusinessObjectObject are not copied.
	/// </summary>
	public void Bind(secAppTemplateModel model)
			{
			GuidAppTemplate = model.GuidAppTemplate;
			Title = model.Title;
			RelativeHttpPath = model.RelativeHttpPath;
			GuidExclusiveModule = model.GuidExclusiveModule;
			Description = model.Description;
			Bytes = model.Bytes;
			CreatedDate = model.CreatedDate;
			UpdatedDate = model.UpdatedDate;
			 }
		/// <summary>
		/// Builds a fresh business object. Strings are trimmed and then stripped of tabs, so " a\tb
		/// " becomes "ab", and unset values leave the new object's defaults.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secAppTemplate GetBusinessObject()
			{
				SOLLAVO.Core.Security.BusinessObjects.secAppTemplate businessObject = new SOLLAVO.Core.Security.BusinessObjects.secAppTemplate();
				if (GuidAppTemplate.HasValue) businessObject.GuidAppTemplate = GuidAppTemplate.Value;
				if (Title != null) businessObject.Title = Title.Trim().Replace("\t", String.Empty);
				if (RelativeHttpPath != null) businessObject.RelativeHttpPath = RelativeHttpPath.Trim().Replace("\t", String.Empty);
				if (GuidExclusiveModule.HasValue) businessObject.GuidExclusiveModule = GuidExclusiveModule;
				if (Description != null) businessObject.Description = Description.Trim().Replace("\t", String.Empty);
				if (Bytes.HasValue) businessObject.Bytes = Bytes;
				if (CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate;
				if (UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate;
					return businessObject;
			}

		/// <summary>
		/// Keeps the source in BusinessObjectObject. Only GuidAppTemplate is always assigned; the
		/// other values are copied only when non-null, so binding onto a filled model keeps its old
		/// values wherever the business object has none.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secAppTemplate businessObject)
			{
				BusinessObjectObject = businessObject;
			GuidAppTemplate = businessObject.GuidAppTemplate;
			if (businessObject.Title != null) Title = businessObject.Title;
			if (businessObject.RelativeHttpPath != null) RelativeHttpPath = businessObject.RelativeHttpPath;
			if (businessObject.GuidExclusiveModule.HasValue) GuidExclusiveModule = businessObject.GuidExclusiveModule.Value;
			if (businessObject.Description != null) Description = businessObject.Description;
			if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
			if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
				}
		#endregion
	}
}
