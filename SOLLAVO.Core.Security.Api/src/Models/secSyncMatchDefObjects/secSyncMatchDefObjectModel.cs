/*
 * Converts between the secSyncMatchDefObject business object and a UI model with string views of
 * its number and dates. Binding from a business object copies present values, stores the source in
 * BusinessObjectObject, and fills key and name text for the linked business object and match
 * definition. GetBusinessObject builds a new business object with key-only stubs for those two
 * links. Bind on another model copies the plain values but no link text or Fk values. The business
 * object's NameComputed is also the text that secSyncItemModel and secSyncMatchPropertyModel show
 * for a link to this object.
 */
using System;

using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secSyncMatchDefObjects
{
	// Model used by UI
	public partial class secSyncMatchDefObjectModel : ModelBase
	{
		
        #region Members 

        #region HasValueFields

        /// <summary>
        /// Override text for BytesText. Null or empty means BytesText reads from Bytes instead.
        /// </summary>
        public string _BytesText = null;

        #endregion HasValueFields

        #endregion Members 

        #region Constructors
    	
		/// <summary>
		/// Bind runs on a fresh model, so values missing on the business object stay null.
		/// </summary>
		public secSyncMatchDefObjectModel (SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefObject resultObj)
		{
			Bind(resultObj);
		}

		public secSyncMatchDefObjectModel()
		{
		}

        #endregion Constructors 

        #region Overrides

        /// <summary>
        /// Id is the text form of GuidSyncMatchDefObject. Null or empty text clears
        /// GuidSyncMatchDefObject; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id
        {
            // An unset key reads back as "", since a nullable Guid with no value formats as an
            // empty string.
            get { return GuidSyncMatchDefObject.ToString(); }
            set { GuidSyncMatchDefObject = string.IsNullOrEmpty(value) ? null : System.Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Display text is NameComputed, or "" when it is null.
            return NameComputed == null ? "" : NameComputed.ToString();
        }

        #endregion Overrides

        #region Domain properties encapsulation for type secSyncMatchDefObject

        [SystemProperty]
		public System.Guid? GuidSyncMatchDefObject {get; set;}
        
		/// <summary>
		/// Fallback key for the secSyncMatchDef stub when FksecSyncMatchDef is empty.
		/// </summary>
		public System.Guid? GuidSyncMatchDef {get; set;}
        
		/// <summary>
		/// Fallback key for the secBusinessObject stub when FksecBusinessObject is empty.
		/// </summary>
		public System.Guid? GuidBusinessObject {get; set;}
        
		public System.Int32? Bytes {get; set;}

        /// <summary>
        /// Bytes 7 with no override reads "7". Setting BytesText to "" removes the override, not
        /// Bytes, so it reads "7" again.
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
                    // The current culture's short date pattern is used and the time is lost.
                    return CreatedDate.Value.ToShortDateString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Empty text is ignored rather than clearing CreatedDate. Text the current culture
                // cannot parse throws FormatException.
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
                    // The sortable "s" pattern keeps hours, minutes and seconds.
                    return UpdatedDate.Value.ToString("s");
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Same parsing rules as CreatedDateText.
                if (!String.IsNullOrEmpty(value)) UpdatedDate = System.Convert.ToDateTime(value);
            }
        }
        
		public System.Guid? FksecBusinessObject {get; set;}

        /// <summary>
        /// Name of the linked business object, set by Bind. GetBusinessObject ignores it.
        /// </summary>
        public System.String FksecBusinessObjectText {get; set;}
        
		public System.Guid? FksecSyncMatchDef {get; set;}

        /// <summary>
        /// Name of the linked match definition, set by Bind and never sent back.
        /// </summary>
        public System.String FksecSyncMatchDefText {get; set;}
        
		public System.String NameComputed {get; set;}

        #endregion Domain properties encapsulation for type secSyncMatchDefObject

        #region Update and Produce BusinessObject methods
        
		/// <summary>
		/// Unconditional copy: a null on the source model replaces a value here. Fk values, link
		/// text and the BytesText override are untouched.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.Api.Models.secSyncMatchDefObjects.secSyncMatchDefObjectModel model)
		{
					
			GuidSyncMatchDefObject = model.GuidSyncMatchDefObject;
					
			GuidSyncMatchDef = model.GuidSyncMatchDef;
					
			GuidBusinessObject = model.GuidBusinessObject;
					
			Bytes = model.Bytes;
					
			CreatedDate = model.CreatedDate;
					
			UpdatedDate = model.UpdatedDate;
					
			NameComputed = model.NameComputed;
			
		}
		
		public SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefObject GetBusinessObject()
		{
			SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefObject resultObj = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefObject();                     
			
			// Each nullable value is set on the new object only when it holds a value.
			if ((GuidSyncMatchDefObject.HasValue)) resultObj.GuidSyncMatchDefObject = GuidSyncMatchDefObject.Value;
			
			if ((GuidSyncMatchDef.HasValue)) resultObj.GuidSyncMatchDef = GuidSyncMatchDef;
			
			if ((GuidBusinessObject.HasValue)) resultObj.GuidBusinessObject = GuidBusinessObject;
			
			if ((Bytes.HasValue)) resultObj.Bytes = Bytes;
			
			if ((CreatedDate.HasValue)) if ((CreatedDate.HasValue)) resultObj.CreatedDate = CreatedDate.Value;
			
			if ((UpdatedDate.HasValue)) if ((UpdatedDate.HasValue)) resultObj.UpdatedDate = UpdatedDate.Value;
			
			// FksecBusinessObject wins when set. If only GuidBusinessObject holds X, X is first
			// copied into FksecBusinessObject on this model, and the stub is keyed X.
			if (FksecBusinessObject.HasValue || GuidBusinessObject.HasValue)
			{
				if (GuidBusinessObject.HasValue && !FksecBusinessObject.HasValue) FksecBusinessObject = GuidBusinessObject;
				// Only the key is set on the stub.
				resultObj.secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject(){GuidBusinessObject = FksecBusinessObject.Value };
			}
			
			
			// Same priority for the match definition link: the Fk value first, GuidSyncMatchDef as
			// fallback.
			if (FksecSyncMatchDef.HasValue || GuidSyncMatchDef.HasValue)
			{
				if (GuidSyncMatchDef.HasValue && !FksecSyncMatchDef.HasValue) FksecSyncMatchDef = GuidSyncMatchDef;
				resultObj.secSyncMatchDef = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef(){GuidSyncMatchDef = FksecSyncMatchDef.Value };
			}
			
			
			// Outer whitespace is trimmed and inner tabs removed, so "Name\tA " becomes "NameA".
			if (!(NameComputed == null)) resultObj.NameComputed = NameComputed.Trim().Replace("\t", string.Empty);
			
			
			return resultObj;
		}
		
		/// <summary>
		/// The source is kept in BusinessObjectObject. The key is copied even when null, other
		/// values only when present.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefObject businessObject)
		{
			BusinessObjectObject = businessObject;
					
			GuidSyncMatchDefObject = businessObject.GuidSyncMatchDefObject;
					
			if ((businessObject.GuidSyncMatchDef.HasValue)) GuidSyncMatchDef = businessObject.GuidSyncMatchDef;
					
			if ((businessObject.GuidBusinessObject.HasValue)) GuidBusinessObject = businessObject.GuidBusinessObject;
					
			if ((businessObject.Bytes.HasValue)) Bytes = businessObject.Bytes;
					
			if ((businessObject.CreatedDate.HasValue)) CreatedDate = businessObject.CreatedDate;
					
			if ((businessObject.UpdatedDate.HasValue)) UpdatedDate = businessObject.UpdatedDate;
					
			if (!(businessObject.NameComputed == null)) NameComputed = businessObject.NameComputed;
				
			
			// Entered only when the link is loaded. If it is not, FksecBusinessObject and its text
			// keep whatever they held before.
			if ((businessObject.secBusinessObject != null))
			{
				if ((businessObject.secBusinessObject != null))
					FksecBusinessObjectText = (businessObject.secBusinessObject.Name != null) ? businessObject.secBusinessObject.Name.ToString() : "";
				else
					FksecBusinessObjectText = "";
				
                // The key is read from the linked object, not from GuidBusinessObject.
                FksecBusinessObject = (businessObject.secBusinessObject != null) ? businessObject.secBusinessObject.GuidBusinessObject : new Guid?();      
			}
			
			
			// Same handling for the match definition link, using its Name for the text.
			if ((businessObject.secSyncMatchDef != null))
			{
				if ((businessObject.secSyncMatchDef != null))
					FksecSyncMatchDefText = (businessObject.secSyncMatchDef.Name != null) ? businessObject.secSyncMatchDef.Name.ToString() : "";
				else
					FksecSyncMatchDefText = "";
				
                // The key comes from the linked match definition itself.
                FksecSyncMatchDef = (businessObject.secSyncMatchDef != null) ? businessObject.secSyncMatchDef.GuidSyncMatchDef : new Guid?();      
			}
		}
	    
		#endregion Update and Produce BusinessObject methods
	}
}
