/*
 * Maps the secSyncMatchProperty business object to and from a UI model that links three other
 * records: a business object property, a match definition object and a match definition property.
 * Bind from a business object keeps the source in BusinessObjectObject, copies present values and,
 * for each loaded link, records its key and display name. GetBusinessObject builds a new business
 * object and a key-only stub per link, preferring the Fk value and filling it from the matching
 * Guid when empty. Bind from another model copies the plain values, nulls included, and leaves the
 * link fields alone. ComputedEntityName is the display text.
 */
using System;

using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secSyncMatchProperties
{
	// Model used by UI
	public partial class secSyncMatchPropertyModel : ModelBase
	{
		
        #region Members 

        #region HasValueFields

        /// <summary>
        /// Override for BytesText. An empty or null value lets the getter fall back to Bytes.
        /// </summary>
        public string _BytesText = null;

        #endregion HasValueFields

        #endregion Members 

        #region Constructors
    	
		/// <summary>
		/// Bind runs on an empty model, so fields the business object leaves null stay null.
		/// </summary>
		public secSyncMatchPropertyModel (SOLLAVO.Core.Security.BusinessObjects.secSyncMatchProperty resultObj)
		{
			Bind(resultObj);
		}

		public secSyncMatchPropertyModel()
		{
		}

        #endregion Constructors 

        #region Overrides

        /// <summary>
        /// Id is the text form of GuidSyncMatchProp. Null or empty text clears GuidSyncMatchProp;
        /// Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id
        {
            // A missing key formats as "", since a nullable Guid with no value prints nothing.
            get { return GuidSyncMatchProp.ToString(); }
            set { GuidSyncMatchProp = string.IsNullOrEmpty(value) ? null : System.Guid.Parse(value); }
        }

        public override string ToString()
        {
            // ComputedEntityName, or "" when it is null.
            return ComputedEntityName == null ? "" : ComputedEntityName.ToString();
        }

        #endregion Overrides

        #region Domain properties encapsulation for type secSyncMatchProperty

        [SystemProperty]
		public System.Guid? GuidSyncMatchProp {get; set;}
        
		/// <summary>
		/// Fallback key for the secSyncMatchDefProp stub when FksecSyncMatchDefProp is empty.
		/// </summary>
		public System.Guid? GuidSyncMacthDefProp {get; set;}
        
		/// <summary>
		/// Fallback key for the secBizObjProperty stub when FksecBizObjProperty is empty.
		/// </summary>
		public System.Guid? GuidBizObjProperty {get; set;}
        
		/// <summary>
		/// Pairs with FksecSyncMatchDefObject despite the different name, and serves as that stub's
		/// fallback key.
		/// </summary>
		public System.Guid? GuidSyncMatchDefObjects {get; set;}
        
		public System.Int32? Bytes {get; set;}

        /// <summary>
        /// Bytes 5 with no override reads "5". An override such as "five" is returned as is, and
        /// GetBusinessObject still sends 5.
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
                    // Short date in the current culture, time dropped.
                    return CreatedDate.Value.ToShortDateString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Empty text keeps the current CreatedDate. Unparseable text throws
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
                    // The "s" pattern keeps the time to the second.
                    return UpdatedDate.Value.ToString("s");
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Same rules as the CreatedDateText setter.
                if (!String.IsNullOrEmpty(value)) UpdatedDate = System.Convert.ToDateTime(value);
            }
        }
        
		public System.Guid? FksecBizObjProperty {get; set;}

        /// <summary>
        /// Set by Bind from the linked property's Name.
        /// </summary>
        public System.String FksecBizObjPropertyText {get; set;}
        
		public System.Guid? FksecSyncMatchDefObject {get; set;}

        /// <summary>
        /// Set by Bind from the linked object's NameComputed, the same field
        /// secSyncMatchDefObjectModel uses as its display text.
        /// </summary>
        public System.String FksecSyncMatchDefObjectText {get; set;}
        
		public System.Guid? FksecSyncMatchDefProp {get; set;}

        /// <summary>
        /// Set by Bind from the linked object's PropertyMacthName, the same field
        /// secSyncMatchDefPropModel displays.
        /// </summary>
        public System.String FksecSyncMatchDefPropText {get; set;}
        
		public System.String ComputedEntityName {get; set;}

        #endregion Domain properties encapsulation for type secSyncMatchProperty

        #region Update and Produce BusinessObject methods
        
		/// <summary>
		/// Overwrites each listed value, nulls included. The three Fk values, their text and the
		/// BytesText override are not copied.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.Api.Models.secSyncMatchProperties.secSyncMatchPropertyModel model)
		{
					
			GuidSyncMatchProp = model.GuidSyncMatchProp;
					
			GuidSyncMacthDefProp = model.GuidSyncMacthDefProp;
					
			GuidBizObjProperty = model.GuidBizObjProperty;
					
			GuidSyncMatchDefObjects = model.GuidSyncMatchDefObjects;
					
			Bytes = model.Bytes;
					
			CreatedDate = model.CreatedDate;
					
			UpdatedDate = model.UpdatedDate;
					
			ComputedEntityName = model.ComputedEntityName;
			
		}
		
		/// <summary>
		/// Creates a new business object per call and does not consult BusinessObjectObject.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secSyncMatchProperty GetBusinessObject()
		{
			SOLLAVO.Core.Security.BusinessObjects.secSyncMatchProperty resultObj = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchProperty();                     
			
			if ((GuidSyncMatchProp.HasValue)) resultObj.GuidSyncMatchProp = GuidSyncMatchProp.Value;
			
			if ((GuidSyncMacthDefProp.HasValue)) resultObj.GuidSyncMacthDefProp = GuidSyncMacthDefProp;
			
			if ((GuidBizObjProperty.HasValue)) resultObj.GuidBizObjProperty = GuidBizObjProperty;
			
			if ((GuidSyncMatchDefObjects.HasValue)) resultObj.GuidSyncMatchDefObjects = GuidSyncMatchDefObjects;
			
			// Unset values are skipped, leaving whatever the business object's constructor set.
			if ((Bytes.HasValue)) resultObj.Bytes = Bytes;
			
			if ((CreatedDate.HasValue)) if ((CreatedDate.HasValue)) resultObj.CreatedDate = CreatedDate.Value;
			
			if ((UpdatedDate.HasValue)) if ((UpdatedDate.HasValue)) resultObj.UpdatedDate = UpdatedDate.Value;
			
			// FksecBizObjProperty wins when set. If only GuidBizObjProperty holds P, P is first
			// written into FksecBizObjProperty on this model, and the stub is keyed P.
			if (FksecBizObjProperty.HasValue || GuidBizObjProperty.HasValue)
			{
				if (GuidBizObjProperty.HasValue && !FksecBizObjProperty.HasValue) FksecBizObjProperty = GuidBizObjProperty;
				resultObj.secBizObjProperty = new SOLLAVO.Core.Security.BusinessObjects.secBizObjProperty(){GuidBizObjProperty = FksecBizObjProperty.Value };
			}
			
			
			// If both FksecSyncMatchDefObject and GuidSyncMatchDefObjects are empty, no stub is
			// made and the link stays as the constructor left it.
			if (FksecSyncMatchDefObject.HasValue || GuidSyncMatchDefObjects.HasValue)
			{
				if (GuidSyncMatchDefObjects.HasValue && !FksecSyncMatchDefObject.HasValue) FksecSyncMatchDefObject = GuidSyncMatchDefObjects;
				resultObj.secSyncMatchDefObject = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefObject(){GuidSyncMatchDefObject = FksecSyncMatchDefObject.Value };
			}
			
			
			// Same priority for the match definition property link, with GuidSyncMacthDefProp as
			// the fallback.
			if (FksecSyncMatchDefProp.HasValue || GuidSyncMacthDefProp.HasValue)
			{
				if (GuidSyncMacthDefProp.HasValue && !FksecSyncMatchDefProp.HasValue) FksecSyncMatchDefProp = GuidSyncMacthDefProp;
				resultObj.secSyncMatchDefProp = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp(){GuidSyncMacthDefProp = FksecSyncMatchDefProp.Value };
			}
			
			// Trims and removes inner tabs, so " A\tB " becomes "AB". A whitespace-only name
			// becomes "" rather than null.
			if (!(ComputedEntityName == null)) resultObj.ComputedEntityName = ComputedEntityName.Trim().Replace("\t", string.Empty);
			
			return resultObj;
		}
		
		/// <summary>
		/// The key is copied even when null. Every other value is copied only when present, so
		/// older values survive where the source is null.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secSyncMatchProperty businessObject)
		{
			BusinessObjectObject = businessObject;
					
			GuidSyncMatchProp = businessObject.GuidSyncMatchProp;
					
			if ((businessObject.GuidSyncMacthDefProp.HasValue)) GuidSyncMacthDefProp = businessObject.GuidSyncMacthDefProp;
					
			if ((businessObject.GuidBizObjProperty.HasValue)) GuidBizObjProperty = businessObject.GuidBizObjProperty;
					
			if ((businessObject.GuidSyncMatchDefObjects.HasValue)) GuidSyncMatchDefObjects = businessObject.GuidSyncMatchDefObjects;
					
			if ((businessObject.Bytes.HasValue)) Bytes = businessObject.Bytes;
					
			if ((businessObject.CreatedDate.HasValue)) CreatedDate = businessObject.CreatedDate;
					
			if ((businessObject.UpdatedDate.HasValue)) UpdatedDate = businessObject.UpdatedDate;
					
			if (!(businessObject.ComputedEntityName == null)) ComputedEntityName = businessObject.ComputedEntityName;
				
			
			// Skipped when the link is not loaded, so the previous FksecBizObjProperty and its
			// text stay.
			if ((businessObject.secBizObjProperty != null))
			{
				if ((businessObject.secBizObjProperty != null))
					FksecBizObjPropertyText = (businessObject.secBizObjProperty.Name != null) ? businessObject.secBizObjProperty.Name.ToString() : "";
				else
					FksecBizObjPropertyText = "";
				
                // The key comes from the loaded property, not from GuidBizObjProperty.
                FksecBizObjProperty = (businessObject.secBizObjProperty != null) ? businessObject.secBizObjProperty.GuidBizObjProperty : new Guid?();      
			}
			
			
			// Same handling for the match definition object link, using its NameComputed for the
			// text.
			if ((businessObject.secSyncMatchDefObject != null))
			{
				if ((businessObject.secSyncMatchDefObject != null))
					FksecSyncMatchDefObjectText = (businessObject.secSyncMatchDefObject.NameComputed != null) ? businessObject.secSyncMatchDefObject.NameComputed.ToString() : "";
				else
					FksecSyncMatchDefObjectText = "";
				
                // Read from the linked object, so it can differ from GuidSyncMatchDefObjects.
                FksecSyncMatchDefObject = (businessObject.secSyncMatchDefObject != null) ? businessObject.secSyncMatchDefObject.GuidSyncMatchDefObject : new Guid?();      
			}
			
			
			// The match definition property link takes its text from PropertyMacthName, or "" when
			// that is null.
			if ((businessObject.secSyncMatchDefProp != null))
			{
				if ((businessObject.secSyncMatchDefProp != null))
					FksecSyncMatchDefPropText = (businessObject.secSyncMatchDefProp.PropertyMacthName != null) ? businessObject.secSyncMatchDefProp.PropertyMacthName.ToString() : "";
				else
					FksecSyncMatchDefPropText = "";
				
                // The key is taken from the linked object, not from GuidSyncMacthDefProp.
                FksecSyncMatchDefProp = (businessObject.secSyncMatchDefProp != null) ? businessObject.secSyncMatchDefProp.GuidSyncMacthDefProp : new Guid?();      
			}
		}
	    
		#endregion Update and Produce BusinessObject methods
	}
}
