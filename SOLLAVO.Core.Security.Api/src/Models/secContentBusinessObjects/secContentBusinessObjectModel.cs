/*
 * Maps a link record between a content item and a business object in both directions. The
 * constructor that takes a secContentBusinessObject calls Bind to fill the model from it,
 * GetBusinessObject builds a new business object from the model, and Bind(model) copies another
 * model's keys. Besides the two key Guids and the record's own Guid, the model carries a Guid and
 * a display text for each related entity. Bind fills these from the loaded related objects, and
 * GetBusinessObject turns them back into stub related objects that hold only their Guid.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secContentBusinessObjects
{
	/// <summary>
	/// ModelView de Contenidos de Múltiples BusinessObjects 
	/// </summary>
	public class secContentBusinessObjectModel : SOLLAVO.Core.Api.Models.ModelBase 
	{
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public secContentBusinessObjectModel(SOLLAVO.Core.Security.BusinessObjects.secContentBusinessObject resultObj) {
			Bind(resultObj);
		}
		/// <summary>
		/// Constructor por defecto
		/// </summary>
		public secContentBusinessObjectModel() : base() {
		}


		/// <summary>
		/// Identificador alfanumérico del Registro
		/// </summary>
		public override String Id 
		{ 
        	// A null GuidContentBusinessObject yields an empty string, since
        	// Nullable<Guid>.ToString returns empty when there is no value.
        	get{ return GuidContentBusinessObject.ToString(); } 
        	// Null or empty text clears GuidContentBusinessObject; Guid.Parse throws on malformed text.
        	set{ GuidContentBusinessObject = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        } 

        
        /// <summary>
        /// Descripción del objeto
        /// </summary>
		public override String ToString() {
	        return GuidContent.ToString(); 
		}

 
         [Required]
		public System.Guid GuidContent { get; set; }
		 
 
         [Required]
		public System.Guid GuidBusinessObject { get; set; }
		 
		[SOLLAVO.Core.Common.Entities.Metadata.SystemProperty]
		public System.Guid? GuidContentBusinessObject { get; set; }
		 

		     public System.Guid? FksecBusinessObject { get; set; }
     public String FksecBusinessObjectText { get; set; }
     public System.Guid? FksecContent { get; set; }
     public String FksecContentText { get; set; }
     


		// BINDING

        public void Bind(secContentBusinessObjectModel model) {
            
            // Copies only the three Guids; the foreign-key Guids and their display texts keep
            // their current values.
            GuidContent = model.GuidContent;
            GuidBusinessObject = model.GuidBusinessObject;
            GuidContentBusinessObject = model.GuidContentBusinessObject;
        }


        // BUSINESS OBJECT

        /// <summary>
        /// Transforma el objeto ModelView en un objeto de Negocio
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secContentBusinessObject GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secContentBusinessObject obj = new SOLLAVO.Core.Security.BusinessObjects.secContentBusinessObject();
    
                // GuidContent and GuidBusinessObject are non-nullable Guids, so these two checks
                // always pass and both are always copied; only GuidContentBusinessObject can be
                // skipped.
                if(GuidContent != null)
        obj.GuidContent = GuidContent;

    if(GuidBusinessObject != null)
        obj.GuidBusinessObject = GuidBusinessObject;

    if(GuidContentBusinessObject != null)
        obj.GuidContentBusinessObject = GuidContentBusinessObject.Value;

            
            // Falls back to GuidBusinessObject when no foreign key was set, and writes it back
            // into this model. Since GuidBusinessObject cannot be null, FksecBusinessObject is
            // non-null afterwards and .Value below cannot throw. A foreign key that was already
            // set wins over GuidBusinessObject for the stub.
            if(FksecBusinessObject == null && GuidBusinessObject != null)
                FksecBusinessObject = GuidBusinessObject;

            // The related object is a stub carrying only its Guid, not a loaded record.
            SOLLAVO.Core.Security.BusinessObjects.secBusinessObject _secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject();
            _secBusinessObject.GuidBusinessObject = FksecBusinessObject.Value;
            obj.secBusinessObject = _secBusinessObject;
            
            // Same fallback for the content side: FksecContent takes GuidContent when unset, so
            // .Value below always has a value.
            if(FksecContent == null && GuidContent != null)
                FksecContent = GuidContent;
            SOLLAVO.Core.Security.BusinessObjects.secContent _secContent = new SOLLAVO.Core.Security.BusinessObjects.secContent();
            _secContent.GuidContent = FksecContent.Value;
            obj.secContent = _secContent;

            return obj;

        }


        /// <summary>
        /// Transforma el objeto de Negocio en un objeto ModelView
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secContentBusinessObject businessObject)
        {
            // Para no perder la relación
            this.BusinessObjectObject = businessObject;
            
    
        GuidContent = businessObject.GuidContent;


        GuidBusinessObject = businessObject.GuidBusinessObject;


        GuidContentBusinessObject = businessObject.GuidContentBusinessObject;


            // The texts and foreign keys are filled only when the related objects are loaded;
            // otherwise they keep whatever the model held. A missing Name or Title gives an empty
            // text.
            if(businessObject.secBusinessObject != null)
            {
                FksecBusinessObjectText = (businessObject.secBusinessObject.Name != null) ? businessObject.secBusinessObject.Name.ToString() : "";
                FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
            }
            if(businessObject.secContent != null)
            {
                FksecContentText = (businessObject.secContent.Title != null) ? businessObject.secContent.Title.ToString() : "";
                FksecContent = businessObject.secContent.GuidContent;
            }

        }
	}
}
