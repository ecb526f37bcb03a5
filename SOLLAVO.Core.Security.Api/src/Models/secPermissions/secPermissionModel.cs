/*
 * Maps permission records between the API model and the secPermission business object. The
 * constructor taking a business object calls Bind, GetBusinessObject builds a new business object,
 * and Bind(model) copies another model's stored values. Text wrappers expose Bytes and the two
 * dates as strings for display and form binding, with a separate override field for the Bytes
 * text. Name and PermissionKey are normalized in both directions, the other strings only on the
 * way out.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secPermissions
{
	/// <summary>
	/// ModelView de Permisos 
	/// </summary>
	public class secPermissionModel : SOLLAVO.Core.Api.Models.ModelBase 
	{
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public secPermissionModel(SOLLAVO.Core.Security.BusinessObjects.secPermission resultObj) {
			Bind(resultObj);
		}
		/// <summary>
		/// Constructor por defecto
		/// </summary>
		public secPermissionModel() : base() {
		}


		/// <summary>
		/// Identificador alfanumérico del Registro
		/// </summary>
		public override String Id 
		{ 
        	// A null GuidPermission gives an empty Id. The setter clears it on null or empty text,
        	// and Guid.Parse throws on malformed text.
        	get{ return GuidPermission.ToString(); } 
        	set{ GuidPermission = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        } 

        
        /// <summary>
        /// Descripción del objeto
        /// </summary>
		public override String ToString() {
			if(Name != null)
	        return Name.ToString(); 
        else
	        return ""; 
		}

         [Required]
        
		public System.String Name { get; set; }
		 
		[SOLLAVO.Core.Common.Entities.Metadata.IsVisible(false)]
		public System.String NameLocalizable { get; set; }
		 
         [Required]
        
		public System.String PermissionKey { get; set; }
		 
 
		[SOLLAVO.Core.Common.Entities.Metadata.SystemProperty]
		public System.Guid? GuidPermission { get; set; }
		 
         
		public System.String Name_ES { get; set; }
		 
         
		public System.String Name_EN { get; set; }
		 
        
		public System.Int32? Bytes { get; set; }
		 
        /// <summary>
        /// When this holds non-empty text, BytesText returns it instead of the Bytes value. The
        /// setter only stores text here and never parses it into Bytes.
        /// </summary>
        public string _BytesText = null;
        public System.String BytesText {get{
                              // Example: with no override and Bytes = 512, BytesText reads "512";
                              // with Bytes null it reads an empty string.
                              if(String.IsNullOrEmpty(_BytesText)){
				                	if(Bytes != null)
	                            		return Bytes.ToString(); 
	                            	else
		                            	return String.Empty; 
                              } else {
                                  return _BytesText;
                              }
                            } 
                            set { _BytesText = value; } }

		 
        
		public System.DateTime? CreatedDate { get; set; }
		 
        
        
		     public string CreatedDateText {
		         // Reads the date part only, in the current culture's short date format, so the
		         // time of day is lost in the text.
		         get {
		         					if(CreatedDate != null)
		                       			return CreatedDate.Value.ToShortDateString(); 
		                       		else
		                       			return String.Empty;
				                   }
				                   // Empty text is ignored and keeps the current date. Other text
				                   // is parsed by Convert.ToDateTime under the current culture,
				                   // which throws a FormatException if it cannot be read.
				                   set {
				                       if(!String.IsNullOrEmpty(value))
				                          CreatedDate = Convert.ToDateTime(value);
				                   }
				     }



		 
        
		public System.DateTime? UpdatedDate { get; set; }
		 
        
        
		     public string UpdatedDateText {
		         get {
		         					// Uses the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss, so
		         					// unlike CreatedDateText the time is kept and the text does
		         					// not depend on culture.
		         					if(UpdatedDate != null)
		                       			return UpdatedDate.Value.ToString("s"); 
		                       		else
		                       			return String.Empty;
				                   }
				                   set {
				                       if(!String.IsNullOrEmpty(value))
				                          UpdatedDate = Convert.ToDateTime(value);
				                   }
				     }



		


		// BINDING

        public void Bind(secPermissionModel model) {
            
            // Copies the stored values only; the _BytesText override is not carried over.
            Name = model.Name;
            NameLocalizable = model.NameLocalizable;
            PermissionKey = model.PermissionKey;
            GuidPermission = model.GuidPermission;
            Name_ES = model.Name_ES;
            Name_EN = model.Name_EN;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
        }


        // BUSINESS OBJECT

        /// <summary>
        /// Transforma el objeto ModelView en un objeto de Negocio
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secPermission GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secPermission obj = new SOLLAVO.Core.Security.BusinessObjects.secPermission();
    
            // Strings are trimmed with embedded tabs removed. Null fields are skipped, so the new
            // object keeps its defaults.
            if(Name != null)
		        obj.Name = Name.Trim().Replace("\t", string.Empty);

            if(NameLocalizable != null)
		        obj.NameLocalizable = NameLocalizable.Trim().Replace("\t", string.Empty);

            if(PermissionKey != null)
		        obj.PermissionKey = PermissionKey.Trim().Replace("\t", string.Empty);

            if(GuidPermission != null)
		        obj.GuidPermission = GuidPermission.Value;

            if(Name_ES != null)
		        obj.Name_ES = Name_ES.Trim().Replace("\t", string.Empty);

            if(Name_EN != null)
		        obj.Name_EN = Name_EN.Trim().Replace("\t", string.Empty);

            if(Bytes != null)
		        obj.Bytes = Bytes.Value;

		    if(CreatedDate != null)
                if(CreatedDate != null)
                	obj.CreatedDate = CreatedDate.Value;
            
		    if(UpdatedDate != null)
                if(UpdatedDate != null)
                	obj.UpdatedDate = UpdatedDate.Value;
            

            return obj;

        }


        /// <summary>
        /// Transforma el objeto de Negocio en un objeto ModelView
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secPermission businessObject)
        {
            // Para no perder la relación
            this.BusinessObjectObject = businessObject;
            
    
        // Name and PermissionKey are normalized as in GetBusinessObject, and a null becomes an
        // empty string, so both always end up non-null. The other strings are copied raw and left
        // unchanged when null.
        Name = (businessObject.Name != null) ? businessObject.Name.Trim().Replace("\t", string.Empty) : "";
        

            if(businessObject.NameLocalizable != null)
		        NameLocalizable = businessObject.NameLocalizable;


        PermissionKey = (businessObject.PermissionKey != null) ? businessObject.PermissionKey.Trim().Replace("\t", string.Empty) : "";
        

        // Assigned even when null, clearing any earlier key.
        GuidPermission = businessObject.GuidPermission;
        

            if(businessObject.Name_ES != null)
		        Name_ES = businessObject.Name_ES;


            if(businessObject.Name_EN != null)
		        Name_EN = businessObject.Name_EN;


        if(businessObject.Bytes != null)
            Bytes = businessObject.Bytes.Value;



        if(businessObject.CreatedDate != null)
               CreatedDate = businessObject.CreatedDate.Value;
        

        if(businessObject.UpdatedDate != null)
               UpdatedDate = businessObject.UpdatedDate.Value;



        }
	}
}
