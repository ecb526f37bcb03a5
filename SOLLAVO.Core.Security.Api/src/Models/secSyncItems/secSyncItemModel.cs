/*
 * Converts between the secSyncItem business object and a flat model whose numbers and dates can
 * also be read and written as strings. The constructor that takes a business object, and Bind on a
 * business object, pull values in, keep the source in BusinessObjectObject and copy key and
 * display text for the two linked objects. GetBusinessObject goes the other way and builds a fresh
 * business object with key-only stubs for those links. Bind on another model copies the plain
 * values but not the Fk or Text properties. GetBusinessObject reads only the typed properties,
 * never the Text ones.
 */
using System;

using System.ComponentModel.DataAnnotations;

using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secSyncItems
{
	// Model used by UI
	public partial class secSyncItemModel : ModelBase
	{
		
        #region Members 

        #region HasValueFields

        /// <summary>
        /// Override text for BytesText. While it is null or empty, the getter falls back to Bytes,
        /// and setting it never changes Bytes.
        /// </summary>
        public string _BytesText = null;

        #endregion HasValueFields

        #endregion Members 

        #region Constructors
    	
		/// <summary>
		/// Bind runs on an empty model, so anything it skips because the business object holds null
		/// stays null here.
		/// </summary>
		public secSyncItemModel (SOLLAVO.Core.Security.BusinessObjects.secSyncItem resultObj)
		{
			Bind(resultObj);
		}

		/// <summary>
		/// Nullable values start null and OrigId starts at Guid.Empty, so converting this model
		/// untouched sets only OrigId on the new business object.
		/// </summary>
		public secSyncItemModel()
		{
		}

        #endregion Constructors 

        #region Overrides

        /// <summary>
        /// Id is the text form of GuidSyncItem. Null or empty text clears GuidSyncItem; Guid.Parse
        /// throws on malformed text.
        /// </summary>
        public override string Id
        {
            // A null GuidSyncItem gives "" here, because a nullable Guid with no value formats as
            // an empty string.
            get { return GuidSyncItem.ToString(); }
            set { GuidSyncItem = string.IsNullOrEmpty(value) ? null : System.Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Bytes 42 gives "42", and an unset Bytes gives "".
            return Bytes == null ? "" : Bytes.ToString();
        }

        #endregion Overrides

        #region Domain properties encapsulation for type secSyncItem

        [SystemProperty]
		public System.Guid? GuidSyncItem {get; set;}
        
		/// <summary>
		/// Copied straight to the business object. GetBusinessObject also uses it as the fallback
		/// key for FksecSyncMatchDefObject.
		/// </summary>
		public System.Guid? GuidSyncMatchDefObject {get; set;}

        /// <summary>
        /// Required never sees null on this non-nullable Guid. An unset value is Guid.Empty, and
        /// both Bind overloads and GetBusinessObject pass it along unchecked.
        /// </summary>
        [Required()]
		public System.Guid OrigId {get; set;}
        
		/// <summary>
		/// Fallback key for FksecSyncIntegrator in GetBusinessObject.
		/// </summary>
		public System.Guid? GuidSyncIntegrator {get; set;}
        
		public System.Int32? Bytes {get; set;}

        /// <summary>
        /// Bytes 42 with no override reads "42". After BytesText is set to "abc" it reads "abc",
        /// while Bytes stays 42 and GetBusinessObject still sends 42.
        /// </summary>
        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if ((this.Bytes.HasValue))
                    {
                        return Bytes.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return this._BytesText;
                }
            }
            set { this._BytesText = value; }
        }
        
		public System.DateTime? CreatedDate {get; set;}

        public string CreatedDateText
        {
            get
            {
                if ((this.CreatedDate.HasValue))
                {
                    // ToShortDateString follows the current culture and drops the time, so writing
                    // this text back sets midnight of that day.
                    return CreatedDate.Value.ToShortDateString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Null or empty text is ignored, so this setter cannot clear CreatedDate. Text
                // that Convert.ToDateTime cannot parse in the current culture throws
                // FormatException.
                if (!String.IsNullOrEmpty(value)) CreatedDate = System.Convert.ToDateTime(value);
            }
        }
        
		public System.DateTime? UpdatedDate {get; set;}

        public string UpdatedDateText
        {
            get
            {
                if ((this.UpdatedDate.HasValue))
                {
                    // The "s" pattern (yyyy-MM-ddTHH:mm:ss) keeps the time to the second, unlike
                    // CreatedDateText, but drops fractions of a second.
                    return UpdatedDate.Value.ToString("s");
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // As with CreatedDateText, empty text leaves UpdatedDate unchanged and unreadable
                // text throws.
                if (!String.IsNullOrEmpty(value)) UpdatedDate = System.Convert.ToDateTime(value);
            }
        }
        
		public System.Guid? FksecSyncMatchDefObject {get; set;}

        /// <summary>
        /// Filled by Bind from the linked object's NameComputed. GetBusinessObject never reads it.
        /// </summary>
        public System.String FksecSyncMatchDefObjectText {get; set;}
        
		public System.Guid? FksecSyncIntegrator {get; set;}

        /// <summary>
        /// Filled by Bind from the linked integrator's Bytes value, not from a name.
        /// </summary>
        public System.String FksecSyncIntegratorText {get; set;}
        
		public System.String EntityComputed {get; set;}
        
		public System.String ModuleComputed {get; set;}
        
		public System.String TextComputed {get; set;}

        #endregion Domain properties encapsulation for type secSyncItem

        #region Update and Produce BusinessObject methods
        
		/// <summary>
		/// Copies values as they are, nulls included, so a null on the source model overwrites a
		/// value here. Fk and Text properties and the BytesText override are left as they were.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.Api.Models.secSyncItems.secSyncItemModel model)
		{
					
			GuidSyncItem = model.GuidSyncItem;
					
			GuidSyncMatchDefObject = model.GuidSyncMatchDefObject;
					
			OrigId = model.OrigId;
					
			GuidSyncIntegrator = model.GuidSyncIntegrator;
					
			Bytes = model.Bytes;
					
			CreatedDate = model.CreatedDate;
					
			UpdatedDate = model.UpdatedDate;
					
			EntityComputed = model.EntityComputed;
					
			ModuleComputed = model.ModuleComputed;
					
			TextComputed = model.TextComputed;
			
		}
		
		/// <summary>
		/// Builds a new business object on every call. Nothing is read back from
		/// BusinessObjectObject, so fields this model does not hold are not carried over.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secSyncItem GetBusinessObject()
		{
			SOLLAVO.Core.Security.BusinessObjects.secSyncItem resultObj = new SOLLAVO.Core.Security.BusinessObjects.secSyncItem();                     
			
			// Unset values are skipped, leaving whatever the business object's constructor set.
			if ((GuidSyncItem.HasValue)) resultObj.GuidSyncItem = GuidSyncItem.Value;
			
			if ((GuidSyncMatchDefObject.HasValue)) resultObj.GuidSyncMatchDefObject = GuidSyncMatchDefObject;
			
			resultObj.OrigId = OrigId;
			
			if ((GuidSyncIntegrator.HasValue)) resultObj.GuidSyncIntegrator = GuidSyncIntegrator;
			
			if ((Bytes.HasValue)) resultObj.Bytes = Bytes;
			
			if ((CreatedDate.HasValue)) if ((CreatedDate.HasValue)) resultObj.CreatedDate = CreatedDate.Value;
			
			if ((UpdatedDate.HasValue)) if ((UpdatedDate.HasValue)) resultObj.UpdatedDate = UpdatedDate.Value;
			
			// The Fk value wins when both are set: Fk A with Guid B gives a stub keyed A, while
			// resultObj.GuidSyncMatchDefObject is B. With only Guid B set, Fk is first set to B on
			// this model, so the call changes the model itself.
			if (FksecSyncMatchDefObject.HasValue || GuidSyncMatchDefObject.HasValue)
			{
				if (GuidSyncMatchDefObject.HasValue && !FksecSyncMatchDefObject.HasValue) FksecSyncMatchDefObject = GuidSyncMatchDefObject;
				// The stub carries only the key, none of the linked object's other values.
				resultObj.secSyncMatchDefObject = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefObject(){GuidSyncMatchDefObject = FksecSyncMatchDefObject.Value };
			}
			
			
			// Same rule for the integrator link: FksecSyncIntegrator takes priority and is filled
			// from GuidSyncIntegrator when empty.
			if (FksecSyncIntegrator.HasValue || GuidSyncIntegrator.HasValue)
			{
				if (GuidSyncIntegrator.HasValue && !FksecSyncIntegrator.HasValue) FksecSyncIntegrator = GuidSyncIntegrator;
				resultObj.secSyncIntegrator = new SOLLAVO.Core.Security.BusinessObjects.secSyncIntegrator(){GuidSyncIntegrator = FksecSyncIntegrator.Value };
			}

			// Trim strips outer whitespace and Replace then removes inner tabs, so "  a\tb "
			// becomes "ab". A whitespace-only string ends as "" rather than null.
			if (!(EntityComputed == null)) resultObj.EntityComputed = EntityComputed.Trim().Replace("\t", string.Empty);
			
			if (!(ModuleComputed == null)) resultObj.ModuleComputed = ModuleComputed.Trim().Replace("\t", string.Empty);
			
			if (!(TextComputed == null)) resultObj.TextComputed = TextComputed.Trim().Replace("\t", string.Empty);
			
			return resultObj;
		}
		
		/// <summary>
		/// GuidSyncItem and OrigId are copied even when null or empty; other values only when
		/// present. Binding onto a filled model therefore keeps old values wherever the source is
		/// null.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secSyncItem businessObject)
		{
			BusinessObjectObject = businessObject;
					
			GuidSyncItem = businessObject.GuidSyncItem;
					
			if ((businessObject.GuidSyncMatchDefObject.HasValue)) GuidSyncMatchDefObject = businessObject.GuidSyncMatchDefObject;
					
			OrigId = businessObject.OrigId;
					
			if ((businessObject.GuidSyncIntegrator.HasValue)) GuidSyncIntegrator = businessObject.GuidSyncIntegrator;
					
			if ((businessObject.Bytes.HasValue)) Bytes = businessObject.Bytes;
					
			if ((businessObject.CreatedDate.HasValue)) CreatedDate = businessObject.CreatedDate;
					
			if ((businessObject.UpdatedDate.HasValue)) UpdatedDate = businessObject.UpdatedDate;
					
			if (!(businessObject.EntityComputed == null)) EntityComputed = businessObject.EntityComputed;
					
			if (!(businessObject.ModuleComputed == null)) ModuleComputed = businessObject.ModuleComputed;
					
			if (!(businessObject.TextComputed == null)) TextComputed = businessObject.TextComputed;
				
			
			// Runs only when the link is loaded. Otherwise FksecSyncMatchDefObject and its text
			// keep their previous values.
			if ((businessObject.secSyncMatchDefObject != null))
			{
				if ((businessObject.secSyncMatchDefObject != null))
					FksecSyncMatchDefObjectText = (businessObject.secSyncMatchDefObject.NameComputed != null) ? businessObject.secSyncMatchDefObject.NameComputed.ToString() : "";
				else
					FksecSyncMatchDefObjectText = "";
				
                // The key comes from the linked object, not from GuidSyncMatchDefObject, so the
                // two can differ.
                FksecSyncMatchDefObject = (businessObject.secSyncMatchDefObject != null) ? businessObject.secSyncMatchDefObject.GuidSyncMatchDefObject : new Guid?();      
			}
			
			
			// For the integrator link, the display text is that object's Bytes value as a string,
			// or "" when it is null.
			if ((businessObject.secSyncIntegrator != null))
			{
				if ((businessObject.secSyncIntegrator != null))
					FksecSyncIntegratorText = (businessObject.secSyncIntegrator.Bytes != null) ? businessObject.secSyncIntegrator.Bytes.ToString() : "";
				else
					FksecSyncIntegratorText = "";
				
                // The key is taken from the loaded integrator itself.
                FksecSyncIntegrator = (businessObject.secSyncIntegrator != null) ? businessObject.secSyncIntegrator.GuidSyncIntegrator : new Guid?();      
			}
		}
	    
		#endregion Update and Produce BusinessObject methods
	}
}
