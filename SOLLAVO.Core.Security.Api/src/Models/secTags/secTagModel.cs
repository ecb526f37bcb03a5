/*
 * Maps tag records between the API model and the secTag business object. The constructor taking a
 * business object calls Bind, GetBusinessObject builds a new business object from the model, and
 * Bind(model) copies another model's stored values. BytesText and the two date texts wrap their
 * typed values for display and form binding. Title is normalized in both directions and never left
 * null by Bind, while the other strings are normalized only on the way out.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secTags
{
	/// <summary>
	/// ModelView de Etiquetas 
	/// </summary>
	public class secTagModel : SOLLAVO.Core.Api.Models.ModelBase 
	{
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public secTagModel(SOLLAVO.Core.Security.BusinessObjects.secTag resultObj) {
			Bind(resultObj);
		}
		/// <summary>
		/// Constructor por defecto
		/// </summary>
		public secTagModel() : base() {
		}


		/// <summary>
		/// Identificador alfanumérico del Registro
		/// </summary>
		public override String Id 
		{ 
        	// A null GuidTag gives an empty Id. Null or empty text clears GuidTag, and Guid.Parse
        	// throws a FormatException on malformed text.
        	get{ return GuidTag.ToString(); } 
        	set{ GuidTag = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        } 

        
        /// <summary>
        /// Descripción del objeto
        /// </summary>
		public override String ToString() {
			if(Title != null)
	        return Title.ToString(); 
        else
	        return ""; 
		}

 
		[SOLLAVO.Core.Common.Entities.Metadata.SystemProperty]
		public System.Guid? GuidTag { get; set; }
		 
         [Required]
        
		public System.String Title { get; set; }
		 
         
		public System.String Title_EN { get; set; }
		 
         
		public System.String Title_ES { get; set; }
		 
         
		public System.String TagKey { get; set; }
		 
        
		public System.Int32? Bytes { get; set; }
		 
        /// <summary>
        /// Non-empty text here wins over Bytes in BytesText; setting BytesText stores text only and
        /// leaves Bytes unchanged.
        /// </summary>
        public string _BytesText = null;
        public System.String BytesText {get{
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
		         get {
		         					// Short date in the current culture, so the time of day is not
		         					// shown.
		         					if(CreatedDate != null)
		                       			return CreatedDate.Value.ToShortDateString(); 
		                       		else
		                       			return String.Empty;
				                   }
				                   set {
				                       // Empty text keeps the current date. Other text is parsed
				                       // by Convert.ToDateTime under the current culture, which
				                       // throws a FormatException when it cannot be read.
				                       if(!String.IsNullOrEmpty(value))
				                          CreatedDate = Convert.ToDateTime(value);
				                   }
				     }



		 
        
		public System.DateTime? UpdatedDate { get; set; }
		 
        
        
		     public string UpdatedDateText {
		         get {
		         					// Sortable "s" pattern yyyy-MM-ddTHH:mm:ss,
		         					// culture-independent and with the time kept.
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

        public void Bind(secTagModel model) {
            
            // Copies stored values only; the _BytesText override is not carried over.
            GuidTag = model.GuidTag;
            Title = model.Title;
            Title_EN = model.Title_EN;
            Title_ES = model.Title_ES;
            TagKey = model.TagKey;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
        }


        // BUSINESS OBJECT

        /// <summary>
        /// Transforma el objeto ModelView en un objeto de Negocio
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secTag GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secTag obj = new SOLLAVO.Core.Security.BusinessObjects.secTag();
    
            // Each field is copied only when set. Strings are trimmed and lose embedded tabs, so "
            // news\tfeed " becomes "newsfeed".
            if(GuidTag != null)
		        obj.GuidTag = GuidTag.Value;

            if(Title != null)
		        obj.Title = Title.Trim().Replace("\t", string.Empty);

            if(Title_EN != null)
		        obj.Title_EN = Title_EN.Trim().Replace("\t", string.Empty);

            if(Title_ES != null)
		        obj.Title_ES = Title_ES.Trim().Replace("\t", string.Empty);

            if(TagKey != null)
		        obj.TagKey = TagKey.Trim().Replace("\t", string.Empty);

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
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secTag businessObject)
        {
            // Para no perder la relación
            this.BusinessObjectObject = businessObject;
            
    
        // GuidTag is assigned even when null, clearing any earlier key.
        GuidTag = businessObject.GuidTag;
        

        // Title is normalized as in GetBusinessObject, and a null becomes an empty string, so
        // after Bind it is never null. The other strings are copied raw and keep the model's
        // earlier value when null.
        Title = (businessObject.Title != null) ? businessObject.Title.Trim().Replace("\t", string.Empty) : "";
        

            if(businessObject.Title_EN != null)
		        Title_EN = businessObject.Title_EN;


            if(businessObject.Title_ES != null)
		        Title_ES = businessObject.Title_ES;


            if(businessObject.TagKey != null)
		        TagKey = businessObject.TagKey;


        // Bytes and the dates keep the model's previous value when the business object has none.
        if(businessObject.Bytes != null)
            Bytes = businessObject.Bytes.Value;



        if(businessObject.CreatedDate != null)
               CreatedDate = businessObject.CreatedDate.Value;
        

        if(businessObject.UpdatedDate != null)
               UpdatedDate = businessObject.UpdatedDate.Value;



        }
	}
}
