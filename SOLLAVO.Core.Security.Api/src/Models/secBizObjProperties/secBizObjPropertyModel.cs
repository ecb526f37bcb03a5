/*
 * Maps a secBizObjProperty entity to and from a flat model whose fields are all nullable, with
 * text properties that format or take in the number and dates. Bind(secBizObjProperty) fills the
 * model from an entity and keeps that entity in BusinessObjectObject. It also takes the linked
 * business object's key and name into FksecBusinessObject and FksecBusinessObjectText.
 * GetBusinessObject goes the other way, building a new entity from whichever fields are set.
 * Bind(secBizObjPropertyModel) copies the data fields from another model.
 */
namespace SOLLAVO.Core.Security.Api.Models.secBizObjProperties
{
	using System;
	using Newtonsoft.Json;	
	using System.ComponentModel.DataAnnotations;
	using SOLLAVO.Core.Api.Models;
	using SOLLAVO.Core.Common.Entities;
	using SOLLAVO.Core.Common.Entities.Metadata;
	using SOLLAVO.Core.Security.BusinessObjects;

	public class secBizObjPropertyModel : ModelBase
	{
		/// <summary>
		/// Text override for BytesText; while it is null or empty, BytesText falls back to
		/// formatting Bytes.
		/// </summary>
		public string _BytesText = null;

		public secBizObjPropertyModel(secBizObjProperty resultObj)
		{
			Bind(resultObj);
		}

		public secBizObjPropertyModel()
		{
		}
	
		/// <summary>
		/// Null or empty text clears GuidBizObjProperty; Guid.Parse throws on malformed text.
		/// Reading Id with no key set gives an empty string.
		/// </summary>
		public override string Id
		{
			get { return GuidBizObjProperty.ToString(); }
			set { GuidBizObjProperty = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		}

		public override string ToString()
		{
			if (Name != null)
				return (Name).ToString();
			else
				return "";
		}
	
		[SystemProperty]
        	public Guid? GuidBizObjProperty { get; set; } 
            
	
		public string Name { get; set; }
	
		public Guid? GuidBusinessObject { get; set; }
    
        	public Int32? Bytes { get; set; } 
            
		/// <summary>
		/// Setting this stores the text only and never parses it into Bytes. Example: with Bytes =
		/// 512 and no override it reads "512"; after setting "abc" it reads "abc" while Bytes stays
		/// 512.
		/// </summary>
		public String BytesText
		{
				get
				{
					if(string.IsNullOrEmpty(_BytesText))
					{
						if(Bytes.HasValue)
							return Bytes.ToString();
						else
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

        	public DateTime? CreatedDate { get; set; } 
            
		/// <summary>
		/// Reads as the current culture's short date, so the time part is dropped. Null or empty
		/// text leaves CreatedDate unchanged rather than clearing it, and Convert.ToDateTime throws
		/// on text it cannot parse.
		/// </summary>
		public String CreatedDateText
		{
				get
				{
					if(CreatedDate.HasValue)
						return CreatedDate.Value.ToShortDateString();
					else
						return String.Empty;
				}

				set
				{
					if(!string.IsNullOrEmpty(value))
						CreatedDate = Convert.ToDateTime(value);
				}
		}

        	public DateTime? UpdatedDate { get; set; } 
            
		/// <summary>
		/// Reads in the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), so unlike CreatedDateText the
		/// time of day survives a round trip. Null or empty text leaves UpdatedDate as it was.
		/// </summary>
		public String UpdatedDateText
		{
				get
				{
					if(UpdatedDate.HasValue)
						return UpdatedDate.Value.ToString("s");
					else
						return String.Empty;
				}

				set
				{
					if(!string.IsNullOrEmpty(value))
						UpdatedDate = Convert.ToDateTime(value);
				}
		}
	
		public Guid? FksecBusinessObject { get; set; } 
	
		public String FksecBusinessObjectText {get;set;}
	
		/// <summary>
		/// Copies only the six data properties; FksecBusinessObject, its text and the text
		/// overrides keep this model's own values.
		/// </summary>
		public void Bind(secBizObjPropertyModel model)
		{
			GuidBizObjProperty = model.GuidBizObjProperty;
			Name = model.Name;
			GuidBusinessObject = model.GuidBusinessObject;
			Bytes = model.Bytes;
			CreatedDate = model.CreatedDate;
			UpdatedDate = model.UpdatedDate;
		}

		public secBizObjProperty GetBusinessObject()
        {
            secBizObjProperty result = new secBizObjProperty();
			if(GuidBizObjProperty.HasValue)				
				result.GuidBizObjProperty = GuidBizObjProperty.Value;			
			
			// Names are trimmed and stripped of every tab before they reach the entity; unset
			// fields leave the entity's defaults.
			if(Name != null)
				result.Name = Name.Trim().Replace("\t", string.Empty);
			if(GuidBusinessObject.HasValue)
				result.GuidBusinessObject = GuidBusinessObject.Value;
			if(Bytes.HasValue)
				result.Bytes = Bytes.Value;
			if(CreatedDate.HasValue)
				if(CreatedDate.HasValue)
					result.CreatedDate = CreatedDate.Value;
			if(UpdatedDate.HasValue)
				if(UpdatedDate.HasValue)
					result.UpdatedDate = UpdatedDate.Value;
				// Runs on every call, not only when UpdatedDate is set. FksecBusinessObject wins
				// over GuidBusinessObject, and when only GuidBusinessObject is set it is first
				// copied into FksecBusinessObject, so this method changes the model. Example: Guid
				// = A, Fk = null gives Fk = A and a reference to A; Fk = B, Guid = A gives
				// result.GuidBusinessObject A but a reference to B.
				if (FksecBusinessObject.HasValue || GuidBusinessObject.HasValue)
				{	if (GuidBusinessObject.HasValue && !FksecBusinessObject.HasValue)
						FksecBusinessObject = GuidBusinessObject;

					result.secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject()
					{
						GuidBusinessObject = FksecBusinessObject.Value
					};
				}

            return result;
        }

        /// <summary>
        /// A null value on the entity leaves the model's current value in place; only
        /// GuidBizObjProperty is copied unconditionally.
        /// </summary>
        public void Bind(secBizObjProperty businessObject)
        {
            this.BusinessObjectObject = businessObject;			
			GuidBizObjProperty = businessObject.GuidBizObjProperty;
			if(businessObject.Name != null)
				Name = businessObject.Name;
			if(businessObject.GuidBusinessObject.HasValue)
				GuidBusinessObject = businessObject.GuidBusinessObject.Value;
			if(businessObject.Bytes.HasValue)
				Bytes = businessObject.Bytes.Value;
			if(businessObject.CreatedDate.HasValue)
				CreatedDate = businessObject.CreatedDate.Value;
			if(businessObject.UpdatedDate.HasValue)
				UpdatedDate = businessObject.UpdatedDate.Value;
						// The linked object's name feeds FksecBusinessObjectText, or an empty
						// string when the name is null.
						if(businessObject.secBusinessObject != null)
			{
				FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? (businessObject.secBusinessObject.Name).ToString() : "";
				FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
			}

		
		}
	}
}
