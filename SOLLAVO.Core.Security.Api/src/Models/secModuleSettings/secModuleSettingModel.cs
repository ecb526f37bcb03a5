/*
 * Carries a module setting, with int, boolean, decimal and string value slots, between the API
 * layer and the secModuleSetting business object. Besides its own key it refers to a module, a
 * setting and a default setting value. The Fk properties hold those related keys together with
 * display text taken from the related objects. Bind(businessObject) fills the model and the Fk
 * text, and GetBusinessObject builds a new business object with stub related objects keyed by the
 * Fk or foreign-key values. Bind(model) copies plain values only.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secModuleSettings
{
	public class secModuleSettingModel : ModelBase
	{
		/// <summary>
		/// Each of these four fields overrides its matching Text property while non-empty. Their
		/// setters store text without parsing it into the typed value.
		/// </summary>
		public string _BytesText = null;
		public string _ValueIntText = null;
		public string _ValueBooleanText = null;
		public string _ValueDecimalText = null;
		public secModuleSettingModel(SOLLAVO.Core.Security.BusinessObjects.secModuleSetting resultObj)
		{
			Bind(resultObj);	
		}

		public secModuleSettingModel()
		{

		}
		/// <summary>
		/// Null or empty text clears GuidModuleSetting; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { get => GuidModuleSetting.ToString(); set => GuidModuleSetting = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		/// <summary>
		/// ValueString is the display text, so a setting held only in ValueInt, ValueBoolean or
		/// ValueDecimal shows as an empty string.
		/// </summary>
		public override string ToString()
        {
			if (ValueString == null) return "";
			return ValueString.ToString();
        }

		#region declare fields

		[SystemProperty]
		public System.Guid? GuidModuleSetting {get;set;}
		public System.Guid? GuidModule {get;set;}
		public System.Guid? GuidSetting {get;set;}
		public System.Guid? GuidSettingVaueDefault {get;set;}
		public int? Bytes {get;set;}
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
		/// The short-date read drops the time, so writing the read text back through the setter
		/// resets CreatedDate to midnight. Null or empty input is ignored rather than clearing the
		/// date.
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
		/// Unlike CreatedDateText, reads in the sortable "s" pattern and keeps the time of day.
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
		public int? ValueInt {get;set;}
		/// <summary>
		/// Falls back to ValueInt when no override text is set; for example, ValueInt 5 reads "5"
		/// and a null ValueInt reads empty.
		/// </summary>
		public string ValueIntText{
			get{
				if (String.IsNullOrEmpty(_ValueIntText))
				{
					if (ValueInt.HasValue)
				   			return ValueInt.ToString();
				else
						return String.Empty;
				}
				else
				{
					return _ValueIntText;
				}
			}
			set{
				_ValueIntText = value;
			}
		}
		public bool? ValueBoolean {get;set;}
		/// <summary>
		/// Without an override, reads "True" or "False" from bool.ToString, or empty when
		/// ValueBoolean is null.
		/// </summary>
		public string ValueBooleanText{
			get{
				if (String.IsNullOrEmpty(_ValueBooleanText))
				{
					if (ValueBoolean.HasValue)
				   			return ValueBoolean.ToString();
				else
						return String.Empty;
				}
				else
				{
					return _ValueBooleanText;
				}
			}
			set{
				_ValueBooleanText = value;
			}
		}
		public decimal? ValueDecimal {get;set;}
		/// <summary>
		/// Without an override, formats with the current culture, so the decimal separator depends
		/// on the server; 1.5 may read "1,5".
		/// </summary>
		public string ValueDecimalText{
			get{
				if (String.IsNullOrEmpty(_ValueDecimalText))
				{
					if (ValueDecimal.HasValue)
				   			return ValueDecimal.ToString();
				else
						return String.Empty;
				}
				else
				{
					return _ValueDecimalText;
				}
			}
			set{
				_ValueDecimalText = value;
			}
		}
		public string ValueString {get;set;}

		#endregion

		#region Extended Model View
  		/// <summary>
  		/// Related keys plus display names from the related objects. GetBusinessObject reads the
  		/// keys, and Bind(businessObject) fills both keys and names.
  		/// </summary>
  		public System.Guid? FksecModule {get;set;}
		public string FksecModuleText {get;set;}
		public System.Guid? FksecSetting {get;set;}
		public string FksecSettingText {get;set;}
		public System.Guid? FksecSettingValue {get;set;}
		public string FksecSettingValueText {get;set;}
		#endregion

		#region bind functions
	/// <summary>
	/// Copies nulls too, so the target mirrors the source's plain values. The Fk properties, text
	/// overrides and BusinessObjectObject stay as they were.
	/// </summary>
	public void Bind(secModuleSettingModel model)
			{
			GuidModuleSetting = model.GuidModuleSetting;
			GuidModule = model.GuidModule;
			GuidSetting = model.GuidSetting;
			GuidSettingVaueDefault = model.GuidSettingVaueDefault;
			Bytes = model.Bytes;
			CreatedDate = model.CreatedDate;
			UpdatedDate = model.UpdatedDate;
			ValueInt = model.ValueInt;
			ValueBoolean = model.ValueBoolean;
			ValueDecimal = model.ValueDecimal;
			ValueString = model.ValueString;
			 }
		/// <summary>
		/// Builds a new business object from the non-null values, trimming ValueString and removing
		/// its tabs.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secModuleSetting GetBusinessObject()
			{
				SOLLAVO.Core.Security.BusinessObjects.secModuleSetting businessObject = new SOLLAVO.Core.Security.BusinessObjects.secModuleSetting();
				if (GuidModuleSetting.HasValue) businessObject.GuidModuleSetting = GuidModuleSetting.Value;
				if (GuidModule.HasValue) businessObject.GuidModule = GuidModule;
				if (GuidSetting.HasValue) businessObject.GuidSetting = GuidSetting;
				if (GuidSettingVaueDefault.HasValue) businessObject.GuidSettingVaueDefault = GuidSettingVaueDefault;
				if (Bytes.HasValue) businessObject.Bytes = Bytes;
				if (CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate;
				if (UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate;
				if (ValueInt.HasValue) businessObject.ValueInt = ValueInt;
				if (ValueBoolean.HasValue) businessObject.ValueBoolean = ValueBoolean;
				if (ValueDecimal.HasValue) businessObject.ValueDecimal = ValueDecimal;
				if (ValueString != null) businessObject.ValueString = ValueString.Trim().Replace("\t", String.Empty);
  				// A related stub is attached when either key is set. If only GuidModule is set, it
  				// is first copied into FksecModule, so this method changes the model. If both are
  				// set, FksecModule wins: GuidModule A with FksecModule B gives
  				// businessObject.GuidModule A but secModule.GuidModule B.
  				if (FksecModule.HasValue || GuidModule.HasValue)
				{
					if (GuidModule.HasValue && !FksecModule.HasValue) //Check for Id field suport
						FksecModule = GuidModule;
					businessObject.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule(){ GuidModule = FksecModule.Value};
				}
  				// The setting stub follows the same rule, with FksecSetting taking precedence over
  				// GuidSetting.
  				if (FksecSetting.HasValue || GuidSetting.HasValue)
				{
					if (GuidSetting.HasValue && !FksecSetting.HasValue) //Check for Id field suport
						FksecSetting = GuidSetting;
					businessObject.secSetting = new SOLLAVO.Core.Security.BusinessObjects.secSetting(){ GuidSetting = FksecSetting.Value};
				}
  				// GuidSettingVaueDefault pairs with FksecSettingValue, and its stub carries the
  				// key in GuidSettingVaue.
  				if (FksecSettingValue.HasValue || GuidSettingVaueDefault.HasValue)
				{
					if (GuidSettingVaueDefault.HasValue && !FksecSettingValue.HasValue) //Check for Id field suport
						FksecSettingValue = GuidSettingVaueDefault;
					businessObject.secSettingValue = new SOLLAVO.Core.Security.BusinessObjects.secSettingValue(){ GuidSettingVaue = FksecSettingValue.Value};
				}
					return businessObject;
			}

		/// <summary>
		/// Records the source in BusinessObjectObject and always overwrites GuidModuleSetting.
		/// Other values are copied only when non-null, so existing model values survive nulls.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secModuleSetting businessObject)
			{
				BusinessObjectObject = businessObject;
			GuidModuleSetting = businessObject.GuidModuleSetting;
			if (businessObject.GuidModule.HasValue) GuidModule = businessObject.GuidModule.Value;
			if (businessObject.GuidSetting.HasValue) GuidSetting = businessObject.GuidSetting.Value;
			if (businessObject.GuidSettingVaueDefault.HasValue) GuidSettingVaueDefault = businessObject.GuidSettingVaueDefault.Value;
			if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
			if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
			if (businessObject.ValueInt.HasValue) ValueInt = businessObject.ValueInt.Value;
			if (businessObject.ValueBoolean.HasValue) ValueBoolean = businessObject.ValueBoolean.Value;
			if (businessObject.ValueDecimal.HasValue) ValueDecimal = businessObject.ValueDecimal.Value;
			if (businessObject.ValueString != null) ValueString = businessObject.ValueString;
			// Each loaded related object supplies the Fk key and its display text: Name for module
			// and setting, Title for the setting value. A null name gives empty text, and an
			// absent related object leaves its Fk properties unchanged.
			if (businessObject.secModule != null)
				{
					FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString():"";
					FksecModule = businessObject.secModule.GuidModule;
				}
			if (businessObject.secSetting != null)
				{
					FksecSettingText = businessObject.secSetting.Name != null ? businessObject.secSetting.Name.ToString():"";
					FksecSetting = businessObject.secSetting.GuidSetting;
				}
			if (businessObject.secSettingValue != null)
				{
					FksecSettingValueText = businessObject.secSettingValue.Title != null ? businessObject.secSettingValue.Title.ToString():"";
					FksecSettingValue = businessObject.secSettingValue.GuidSettingVaue;
				}
				}
		#endregion
	}
}
