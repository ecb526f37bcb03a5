/*
 * Converts postal-code records between the API model and the secGeoZipCode business object. The
 * constructor taking a business object calls Bind to fill the model, GetBusinessObject creates a
 * new business object from the model, and Bind(model) copies every field from another model.
 * Outgoing text is normalized by trimming and stripping tab characters, while incoming text is
 * copied as stored.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secGeoZipCodes
{
	/// <summary>
	/// ModelView de Códigos Postales 
	/// </summary>
	public class secGeoZipCodeModel : SOLLAVO.Core.Api.Models.ModelBase 
	{
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public secGeoZipCodeModel(SOLLAVO.Core.Security.BusinessObjects.secGeoZipCode resultObj) {
			Bind(resultObj);
		}
		/// <summary>
		/// Constructor por defecto
		/// </summary>
		public secGeoZipCodeModel() : base() {
		}


		/// <summary>
		/// Identificador alfanumérico del Registro
		/// </summary>
		public override String Id 
		{ 
        	// A null GuidZipCode gives an empty string. Setting null or empty text clears
        	// GuidZipCode, and Guid.Parse throws a FormatException on text that is not a Guid.
        	get{ return GuidZipCode.ToString(); } 
        	set{ GuidZipCode = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        } 

        
        /// <summary>
        /// Descripción del objeto
        /// </summary>
		public override String ToString() {
			if(AdminCode1 != null)
	        return AdminCode1.ToString(); 
        else
	        return ""; 
		}

 
		[SOLLAVO.Core.Common.Entities.Metadata.SystemProperty]
		public System.Guid? GuidZipCode { get; set; }
		 
         
		public System.String AdminCode1 { get; set; }
		 
         
		public System.String AdminCode2 { get; set; }
		 
         
		public System.String AdminCode3 { get; set; }
		 
         
		public System.String AdminName1 { get; set; }
		 
         
		public System.String AdminName2 { get; set; }
		 
         
		public System.String AdminName3 { get; set; }
		 
         
		public double? Lng { get; set; }
		 
         
		public double? Lat { get; set; }
		 
         
		public System.String CountryCode { get; set; }
		 
         
		public System.String PostalCode { get; set; }
		 
         
		public System.String PlaceName { get; set; }
		 

		


		// BINDING

        public void Bind(secGeoZipCodeModel model) {
            
            // Copies all twelve fields unconditionally, so null values in the source overwrite
            // values here.
            GuidZipCode = model.GuidZipCode;
            AdminCode1 = model.AdminCode1;
            AdminCode2 = model.AdminCode2;
            AdminCode3 = model.AdminCode3;
            AdminName1 = model.AdminName1;
            AdminName2 = model.AdminName2;
            AdminName3 = model.AdminName3;
            Lng = model.Lng;
            Lat = model.Lat;
            CountryCode = model.CountryCode;
            PostalCode = model.PostalCode;
            PlaceName = model.PlaceName;
        }


        // BUSINESS OBJECT

        /// <summary>
        /// Transforma el objeto ModelView en un objeto de Negocio
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secGeoZipCode GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secGeoZipCode obj = new SOLLAVO.Core.Security.BusinessObjects.secGeoZipCode();
    
            // Each field is copied only when set, so null model values leave the new business
            // object's fields at whatever its constructor gives them.
            if(GuidZipCode != null)
		        obj.GuidZipCode = GuidZipCode.Value;

            // Strings are trimmed and then have embedded tabs removed: " 28\t01 " becomes "28\t01"
            // after Trim and "2801" after Replace. Other inner whitespace such as spaces stays.
            if(AdminCode1 != null)
		        obj.AdminCode1 = AdminCode1.Trim().Replace("\t", string.Empty);

            if(AdminCode2 != null)
		        obj.AdminCode2 = AdminCode2.Trim().Replace("\t", string.Empty);

            if(AdminCode3 != null)
		        obj.AdminCode3 = AdminCode3.Trim().Replace("\t", string.Empty);

            if(AdminName1 != null)
		        obj.AdminName1 = AdminName1.Trim().Replace("\t", string.Empty);

            if(AdminName2 != null)
		        obj.AdminName2 = AdminName2.Trim().Replace("\t", string.Empty);

            if(AdminName3 != null)
		        obj.AdminName3 = AdminName3.Trim().Replace("\t", string.Empty);

            // Coordinates are copied as given when present.
            if(Lng != null)
		        obj.Lng = Lng.Value;

            if(Lat != null)
		        obj.Lat = Lat.Value;

            if(CountryCode != null)
		        obj.CountryCode = CountryCode.Trim().Replace("\t", string.Empty);

            if(PostalCode != null)
		        obj.PostalCode = PostalCode.Trim().Replace("\t", string.Empty);

            if(PlaceName != null)
		        obj.PlaceName = PlaceName.Trim().Replace("\t", string.Empty);

            return obj;

        }


        /// <summary>
        /// Transforma el objeto de Negocio en un objeto ModelView
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secGeoZipCode businessObject)
        {
            // Para no perder la relación
            this.BusinessObjectObject = businessObject;
            
    
        // GuidZipCode is assigned even when null, which clears any key the model held; the other
        // fields below are assigned only when the business object has a value.
        GuidZipCode = businessObject.GuidZipCode;
        

            // Because null source fields are skipped, binding onto a model that already has data
            // keeps its old value for each field the business object leaves null. Strings come in
            // without trimming.
            if(businessObject.AdminCode1 != null)
		        AdminCode1 = businessObject.AdminCode1;


            if(businessObject.AdminCode2 != null)
		        AdminCode2 = businessObject.AdminCode2;


            if(businessObject.AdminCode3 != null)
		        AdminCode3 = businessObject.AdminCode3;


            if(businessObject.AdminName1 != null)
		        AdminName1 = businessObject.AdminName1;


            if(businessObject.AdminName2 != null)
		        AdminName2 = businessObject.AdminName2;


            if(businessObject.AdminName3 != null)
		        AdminName3 = businessObject.AdminName3;


        // A missing coordinate keeps the model's previous one, because .Value is read only after
        // the null check.
        if(businessObject.Lng != null)
            Lng = businessObject.Lng.Value;

        if(businessObject.Lat != null)
            Lat = businessObject.Lat.Value;

            if(businessObject.CountryCode != null)
		        CountryCode = businessObject.CountryCode;


            if(businessObject.PostalCode != null)
		        PostalCode = businessObject.PostalCode;


            if(businessObject.PlaceName != null)
		        PlaceName = businessObject.PlaceName;



        }
	}
}
