/*
 * Carries one property-description record between the API and the secBizPropertyDescription
 * business object. Bind(secBizPropertyDescription) copies values in and fills the Fk key and
 * display-text pairs from the related objects. GetBusinessObject copies the values back out,
 * trimming strings and attaching related objects that carry only their keys. Bind(model) copies
 * scalar values from another model. The Text properties give string views of the nullable values,
 * and the _Text fields hold raw text that those getters return in place of the typed value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
 namespace SOLLAVO.Core.Security.Api.Models.secBizPropertyDescriptions {
	public class secBizPropertyDescriptionModel : ModelBase {
/// <summary>
/// Raw text kept by the BytesText setter. While it is non-empty, BytesText returns it instead of
/// Bytes, and nothing here parses it into Bytes.
/// </summary>
public string _BytesText = null ;
  /// <summary>
  /// Fills the model through Bind, which reads the argument's members, so a null business object
  /// throws NullReferenceException.
  /// </summary>
  public secBizPropertyDescriptionModel(secBizPropertyDescription resultObj)
	{			Bind(resultObj);	}
	
	public secBizPropertyDescriptionModel()
	{		}

	
		/// <summary>
		/// Id is the text form of GuidBizPropertyDescription. When the key is null it reads as an
		/// empty string. Null or empty text clears GuidBizPropertyDescription; Guid.Parse throws on
		/// malformed text.
		/// </summary>
		public override String Id {
			get {					
				return GuidBizPropertyDescription.ToString();
			}			
			set {
				GuidBizPropertyDescription = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}
		
		/// <summary>
		/// Display text is Name, or an empty string when Name is null.
		/// </summary>
		public override String ToString()
		{
			if (Name != null) 
			return Name.ToString();
			else 
			return "";
		}
		
			/// <summary>
			/// Primary key, read and written through Id; it starts as null on a model built with
			/// the empty constructor.
			/// </summary>
			[SystemProperty]
			public Guid? GuidBizPropertyDescription {
 get;
 set; 
 }			
			public Guid? GuidBizObjProperty {
 get;
 set; 
 }			
			public String UICulture {
 get;
 set; 
 }			
			public String Name {
 get;
 set; 
 }			
			public String ShortDescription {
 get;
 set; 
 }			
			public String ShortWarning {
 get;
 set; 
 }			
			public String LongDescription {
 get;
 set; 
 }			
			public Guid? GuidBusinessObject {
 get;
 set; 
 }			
			public Guid? OwnerComptany {
 get;
 set; 
 }			
			public String ResourceKey {
 get;
 set; 
 }			
			public String PluralName {
 get;
 set; 
 }			
			public DateTime? CreatedDate {
 get;
 set; 
 }			
			/// <summary>
			/// Short-date form of CreatedDate in the current culture, so any time of day is dropped
			/// from the text; empty when CreatedDate is null.
			/// </summary>
			public String CreatedDateText {
				get {
					if (CreatedDate != null)
					return (CreatedDate.Value).ToShortDateString();
					else
					return string.Empty;
				}
				// Empty text leaves CreatedDate unchanged, so this setter cannot clear it. Other
				// text goes through Convert.ToDateTime in the current culture and throws
				// FormatException when it cannot be read.
				set {
					if(!string.IsNullOrEmpty(value))
					CreatedDate = Convert.ToDateTime(value);
				}
			}
			public DateTime? UpdatedDate {
 get;
 set; 
 }			
			/// <summary>
			/// Unlike CreatedDateText, this uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss),
			/// which does not depend on culture.
			/// </summary>
			public String UpdatedDateText {
				get {
					if (UpdatedDate != null)
					return ((DateTime)UpdatedDate).ToString("s");
					else
					return string.Empty;
				}
				// Same rule as CreatedDateText: empty text keeps the old UpdatedDate.
				set {
					if(!string.IsNullOrEmpty(value))
					UpdatedDate = Convert.ToDateTime(value);
				}
			}
			public Guid? UpdatedBy {
 get;
 set; 
 }			
			public Int32? Bytes {
 get;
 set; 
 }			
			/// <summary>
			/// With Bytes = 42 and no raw text this reads "42". After "abc" is set it reads "abc",
			/// while Bytes stays 42. Setting null or "" falls back to Bytes again.
			/// </summary>
			public String BytesText
			{ 
				get { 
					if (string.IsNullOrEmpty(_BytesText))
					{ 
						if (Bytes != null) return Bytes.ToString(); 
						else return string.Empty; 
					}
					else
					{
						return _BytesText; 
					}
				} 
				set { 
					_BytesText = value; 
				}
			}
			public String PlaceHolder {
 get;
 set; 
 }			
			/// <summary>
			/// Key of the related property record. When it is null, GetBusinessObject copies
			/// GuidBizObjProperty into it.
			/// </summary>
			public Guid? FksecBizObjProperty { get; set; }
			/// <summary>
			/// Bind(secBizPropertyDescription) sets this from the related record's Name;
			/// GetBusinessObject never reads it.
			/// </summary>
			public String FksecBizObjPropertyText { get; set; }
			public Guid? FksecBusinessObject { get; set; }
			public String FksecBusinessObjectText { get; set; }
			public Guid? FksecCompany { get; set; }
			public String FksecCompanyText { get; set; }
		
		/// <summary>
		/// Copies the scalar values from another model, nulls included, so a null there overwrites
		/// a value here. The Fk pairs, the raw _Text fields and BusinessObjectObject are not
		/// copied.
		/// </summary>
		public void Bind(secBizPropertyDescriptionModel model)
		{ 
		 			GuidBizPropertyDescription = model.GuidBizPropertyDescription;
			GuidBizObjProperty = model.GuidBizObjProperty;
			UICulture = model.UICulture;
			Name = model.Name;
			ShortDescription = model.ShortDescription;
			ShortWarning = model.ShortWarning;
			LongDescription = model.LongDescription;
			GuidBusinessObject = model.GuidBusinessObject;
			OwnerComptany = model.OwnerComptany;
			ResourceKey = model.ResourceKey;
			PluralName = model.PluralName;
			CreatedDate = model.CreatedDate;
			UpdatedDate = model.UpdatedDate;
			UpdatedBy = model.UpdatedBy;
			Bytes = model.Bytes;
			PlaceHolder = model.PlaceHolder;



		}
		
		/// <summary>
		/// Builds a new business object. Null model values are skipped, so the business object
		/// keeps its defaults for them.
		/// </summary>
		public secBizPropertyDescription GetBusinessObject()
		{			secBizPropertyDescription businessObject = new secBizPropertyDescription();
			if (GuidBizPropertyDescription != null) businessObject.GuidBizPropertyDescription = (Guid)GuidBizPropertyDescription;
			if (GuidBizObjProperty != null) businessObject.GuidBizObjProperty = (Guid)GuidBizObjProperty;
			// Strings are trimmed and then every tab is removed, so " Ab\tc " becomes "Abc".
			if (UICulture != null) businessObject.UICulture = UICulture.Trim().Replace("\t", string.Empty);
			if (Name != null) businessObject.Name = Name.Trim().Replace("\t", string.Empty);
			if (ShortDescription != null) businessObject.ShortDescription = ShortDescription.Trim().Replace("\t", string.Empty);
			if (ShortWarning != null) businessObject.ShortWarning = ShortWarning.Trim().Replace("\t", string.Empty);
			if (LongDescription != null) businessObject.LongDescription = LongDescription.Trim().Replace("\t", string.Empty);
			if (GuidBusinessObject != null) businessObject.GuidBusinessObject = (Guid)GuidBusinessObject;
			if (OwnerComptany != null) businessObject.OwnerComptany = (Guid)OwnerComptany;
			if (ResourceKey != null) businessObject.ResourceKey = ResourceKey.Trim().Replace("\t", string.Empty);
			if (PluralName != null) businessObject.PluralName = PluralName.Trim().Replace("\t", string.Empty);
			if (CreatedDate != null) businessObject.CreatedDate = (DateTime)CreatedDate;
			if (UpdatedDate != null) businessObject.UpdatedDate = (DateTime)UpdatedDate;
			if (UpdatedBy != null) businessObject.UpdatedBy = (Guid)UpdatedBy;
			if (Bytes != null) businessObject.Bytes = (Int32)Bytes;
			if (PlaceHolder != null) businessObject.PlaceHolder = PlaceHolder.Trim().Replace("\t", string.Empty);

			// For each related record the Fk key wins over the plain key. If only
			// GuidBizObjProperty is set, it is first copied into FksecBizObjProperty, which also
			// changes this model, so the cast below sees a non-null value. If both are set and
			// differ, GuidBizObjProperty fills the scalar field but the related object gets the Fk
			// key.
			if(FksecBizObjProperty != null || GuidBizObjProperty != null){
				if(GuidBizObjProperty != null && FksecBizObjProperty == null) FksecBizObjProperty = GuidBizObjProperty;
				// The related object carries only its key, none of its other values.
				businessObject.secBizObjProperty = new secBizObjProperty{ GuidBizObjProperty = (Guid)FksecBizObjProperty };
			}
			if(FksecBusinessObject != null || GuidBusinessObject != null){
				if(GuidBusinessObject != null && FksecBusinessObject == null) FksecBusinessObject = GuidBusinessObject;
				businessObject.secBusinessObject = new secBusinessObject{ GuidBusinessObject = (Guid)FksecBusinessObject };
			}
			// OwnerComptany pairs with FksecCompany and becomes the secCompany's GuidCompany.
			if(FksecCompany != null || OwnerComptany != null){
				if(OwnerComptany != null && FksecCompany == null) FksecCompany = OwnerComptany;
				businessObject.secCompany = new secCompany{ GuidCompany = (Guid)FksecCompany };
			}
			return businessObject; 
		}
		
		/// <summary>
		/// Stores the business object as BusinessObjectObject, then copies values in. The key is
		/// copied unconditionally; other values are copied only when non-null, so a null in the
		/// business object keeps whatever the model already held.
		/// </summary>
		public void Bind (secBizPropertyDescription businessObject)
		{
			this.BusinessObjectObject = businessObject;
			GuidBizPropertyDescription = businessObject.GuidBizPropertyDescription;
			if (businessObject.GuidBizObjProperty != null) GuidBizObjProperty = (Guid)businessObject.GuidBizObjProperty;
			if (businessObject.UICulture != null) UICulture = businessObject.UICulture;
			if (businessObject.Name != null) Name = businessObject.Name;
			if (businessObject.ShortDescription != null) ShortDescription = businessObject.ShortDescription;
			if (businessObject.ShortWarning != null) ShortWarning = businessObject.ShortWarning;
			if (businessObject.LongDescription != null) LongDescription = businessObject.LongDescription;
			if (businessObject.GuidBusinessObject != null) GuidBusinessObject = (Guid)businessObject.GuidBusinessObject;
			if (businessObject.OwnerComptany != null) OwnerComptany = (Guid)businessObject.OwnerComptany;
			if (businessObject.ResourceKey != null) ResourceKey = businessObject.ResourceKey;
			if (businessObject.PluralName != null) PluralName = businessObject.PluralName;
			if (businessObject.CreatedDate != null) CreatedDate = (DateTime)businessObject.CreatedDate;
			if (businessObject.UpdatedDate != null) UpdatedDate = (DateTime)businessObject.UpdatedDate;
			if (businessObject.UpdatedBy != null) UpdatedBy = (Guid)businessObject.UpdatedBy;
			if (businessObject.Bytes != null) Bytes = (Int32)businessObject.Bytes;
			if (businessObject.PlaceHolder != null) PlaceHolder = businessObject.PlaceHolder;

			// Each related object that is present sets its Fk key and display text, the text being
			// its Name or "" when Name is null. An absent related object leaves both untouched.
			if(businessObject.secBizObjProperty != null){
				FksecBizObjPropertyText = businessObject.secBizObjProperty.Name != null ? businessObject.secBizObjProperty.Name.ToString() : "";
				FksecBizObjProperty = businessObject.secBizObjProperty.GuidBizObjProperty;
			}
			if(businessObject.secBusinessObject != null){
				FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
				FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
			}
			if(businessObject.secCompany != null){
				FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
				FksecCompany = businessObject.secCompany.GuidCompany;
			}

		}
		

	}
}
